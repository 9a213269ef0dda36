/*
 * Checks single components by building small scenes object by object, or from a Resources folder
 * holding one prefab, and stepping the player loop directly with Player.Frame, Player.Wait and
 * scripted touches. Each test starts from Player.Reset with a new temporary folder. The camera
 * tests share one layout: a UI root with its camera and a widget collider, a target at the origin,
 * an optional wall, and a following camera with fixed limits. Results are read back from component
 * fields, transforms, screen text and the log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DrawIn.Tests
{
    /// The components views and scenes attach, each on objects laid out as a scene would, driven by the player loop.
    public class ComponentTests
    {
        /// <summary>
        /// Counts OnDoRefresh calls. The last test expects one refresh at start, and one more after
        /// two Dirty calls made in the same frame.
        /// </summary>
        class Refresher : DirtyObject
        {
            public int Count;
            protected override void OnDoRefresh() { Count++; }
        }

        static string NewFolder()
        {
            // A GUID makes each folder unique under the temp path. Nothing here deletes it.
            return Path.Combine(Path.GetTempPath(), "drawin-tests", Guid.NewGuid().ToString("N"));
        }

        /// A fresh scene whose Resources hold just this view (for an Animator's clips), instantiated under a Canvas.
        static GameObject View(string name, string text)
        {
            // The prefab gets a folder of its own, passed as the second Reset argument so
            // Resources.Load can find it. The first argument is a separate new folder.
            string root = NewFolder();
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, name + ".prefab"), text);
            Player.Reset(NewFolder(), root);
            GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name));
            go.name = name;
            // Parented under a new Canvas with worldPositionStays false, so the prefab's local
            // layout is kept.
            go.transform.SetParent(new GameObject("Canvas").AddComponent<Canvas>().transform, false);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        static Touch Finger(int id, float x, float y, TouchPhase phase)
        {
            // fingerId links a Began touch to its Moved touch in the next frame.
            return new Touch { fingerId = id, position = new Vector2(x, y), phase = phase };
        }

        /// NGUI's UI Root with its orthographic UI camera (far above the world) and a widget collider at the screen centre;
        /// the target at the origin and the main camera following it.
        static AutoFollowingCamera LayCamera(int wallLayer = -1, Vector3 wallCenter = default(Vector3), Vector3 wallSize = default(Vector3))
        {
            Player.Reset(NewFolder());
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            // The UI root sits 1000 units up, away from the world objects. The widget is on layer
            // 5, 10 units in front of the orthographic UI camera, with a 2x2 collider.
            uiRoot.transform.position = new Vector3(0, 1000, 0);
            GameObject uiCamera = Child(uiRoot, "Camera");
            uiCamera.AddComponent<Camera>().orthographic = true;
            uiCamera.AddComponent<UICamera>();
            GameObject widget = Child(uiRoot, "btn_ui");
            widget.layer = 5;
            widget.transform.localPosition = new Vector3(0, 0, 10);
            widget.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
            // The default wallLayer of -1 skips the wall.
            if (wallLayer >= 0)
            {
                GameObject wall = new GameObject("Wall");
                wall.layer = wallLayer;
                wall.transform.position = wallCenter;
                wall.AddComponent<BoxCollider>().size = wallSize;
            }
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            AutoFollowingCamera follow = camera.AddComponent<AutoFollowingCamera>();
            follow.Target = new GameObject("Target");
            follow.OpenSmooth = false;
            // The mask 1 << 8 = 256 means only layer-8 colliders act as boundaries. Smoothing is
            // off, so the first frame places the camera exactly where the asserts expect.
            follow.BoundaryLayer = 1 << 8;
            follow.MinDistance = 11;
            Player.Frame();
            return follow;
        }

        /// <summary>
        /// Each array is one frame of touches. A final frame with no touches lifts every finger, so
        /// the next Drag starts fresh.
        /// </summary>
        static void Drag(params Touch[][] frames)
        {
            foreach (Touch[] touches in frames)
            {
                Player.SetTouches(touches);
                Player.Frame();
            }
            Player.SetTouches();
            Player.Frame();
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            // Compares vectors by the length of their difference, within 1e-3.
            Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + " got " + actual);
        }

        [Fact]
        public void CameraFollowsItsTargetAndTakesDragAndPinch()
        {
            AutoFollowingCamera follow = LayCamera();
            Transform cam = follow.transform;
            // The start values are distance 12, height 8 and angle 0, giving (12, 8, 0) looking at
            // the target at the origin.
            AssertNear(new Vector3(12, 8, 0), cam.position);
            AssertNear(-cam.position.normalized, cam.forward);

            follow.Target.transform.position = new Vector3(0, 0, 5);
            Player.Frame();
            AssertNear(new Vector3(12, 8, 5), cam.position);

            // Dragging from (100,100) to (180,200) moves 80 px sideways and 100 px up. That turns
            // the camera 10° and lowers its height from 8 to 7, so x = 12·cos10° and z = 5 −
            // 12·sin10°.
            Drag(new[] { Finger(0, 100, 100, TouchPhase.Began) }, new[] { Finger(0, 180, 200, TouchPhase.Moved) });
            Assert.Equal(10f, follow.Angle, 3);
            Assert.Equal(7f, follow.Height, 3);
            AssertNear(new Vector3(12 * Mathf.Cos(10 * Mathf.Deg2Rad), 7, 5 - 12 * Mathf.Sin(10 * Mathf.Deg2Rad)), cam.position);
            AssertNear((follow.Target.transform.position - cam.position).normalized, cam.forward);

            // The fingers start 200 px apart and end 250 px apart. The 50 px spread shortens the
            // distance by 50/720·2 ≈ 0.139, to about 11.861.
            Drag(new[] { Finger(0, 260, 200, TouchPhase.Began), Finger(1, 460, 200, TouchPhase.Began) },
                 new[] { Finger(0, 235, 200, TouchPhase.Moved), Finger(1, 485, 200, TouchPhase.Moved) });
            Assert.Equal(12f - 50f / 720f * 2f, follow.Distance, 3);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void TouchOnTheUiLeavesTheCameraAloneUntilLifted()
        {
            AutoFollowingCamera follow = LayCamera();
            // This touch lands on the UI widget, so the drag leaves the angle, height and position
            // alone. After the lift, a drag elsewhere turns the camera again.
            Drag(new[] { Finger(0, 360, 640, TouchPhase.Began) }, new[] { Finger(0, 440, 740, TouchPhase.Moved) });
            Assert.Equal(0f, follow.Angle);
            Assert.Equal(8f, follow.Height);
            AssertNear(new Vector3(12, 8, 0), follow.transform.position);

            Drag(new[] { Finger(0, 100, 100, TouchPhase.Began) }, new[] { Finger(0, 180, 100, TouchPhase.Moved) });
            Assert.Equal(10f, follow.Angle, 3);
        }

        [Theory]
        [InlineData(100, 100, 100, 2100, 0f, 0f)]       // dragged far up: no lower than MinHeight
        [InlineData(100, 2100, 100, 100, 10f, 0f)]      // dragged far down: no higher than MaxHeight
        [InlineData(100, 100, 1100, 100, 8f, 11.25f)]   // a sideways drag turns at most AngleSlideLimit px a move
        public void DragStaysWithinTheLimits(float x0, float y0, float x1, float y1, float height, float angle)
        {
            AutoFollowingCamera follow = LayCamera();
            Drag(new[] { Finger(0, x0, y0, TouchPhase.Began) }, new[] { Finger(0, x1, y1, TouchPhase.Moved) });
            Assert.Equal(height, follow.Height, 3);
            Assert.Equal(angle, follow.Angle, 3);
            // With the target at the origin, the camera's y equals its Height.
            Assert.Equal(height, follow.transform.position.y, 3);
        }

        [Theory]
        [InlineData(300, 400, 100, 600, 11f)]   // spread: no nearer than MinDistance
        [InlineData(100, 600, 300, 400, 12f)]   // pinched: no farther than MaxDistance
        public void PinchStaysWithinTheLimits(float a0, float b0, float a1, float b1, float distance)
        {
            AutoFollowingCamera follow = LayCamera();
            Drag(new[] { Finger(0, a0, 200, TouchPhase.Began), Finger(1, b0, 200, TouchPhase.Began) },
                 new[] { Finger(0, a1, 200, TouchPhase.Moved), Finger(1, b1, 200, TouchPhase.Moved) });
            Assert.Equal(distance, follow.Distance, 3);
            // The horizontal distance from camera to target matches Distance.
            Assert.Equal(distance, new Vector2(follow.transform.position.x, follow.transform.position.z).magnitude, 3);
        }

        [Theory]
        [InlineData(8, 10.5f, 7f)]   // a ceiling on BoundaryLayer between camera and target: the camera comes under it
        [InlineData(9, 12f, 8f)]     // on another layer: ignored
        public void BoundaryBetweenPullsTheCameraIn(int layer, float x, float y)
        {
            // The wall spans x 9 to 12 and y 7 to 8. On layer 8 it lies between camera and target,
            // so the camera slides along its line to the target until it sits under the wall: (12,
            // 8)·0.875 = (10.5, 7).
            AutoFollowingCamera follow = LayCamera(layer, new Vector3(10.5f, 7.5f, 0), new Vector3(3, 1, 4));
            Assert.Equal(0f, follow.Angle);
            AssertNear(new Vector3(x, y, 0), follow.transform.position);
        }

        [Fact]
        public void WallWithinDistanceTurnsTheCameraPastItsEdge()
        {
            // A tall wall at x 6, spanning z −3 to 3, blocks the start angle. The camera turns to
            // −30°, where the ray from the target back to the camera hits nothing on layer 8, and
            // a sideways drag cannot turn it back.
            AutoFollowingCamera follow = LayCamera(8, new Vector3(6, 4, 0), new Vector3(1, 20, 6));
            Assert.Equal(-30f, follow.Angle);
            Assert.False(Physics.Raycast(Vector3.zero, follow.transform.position, follow.transform.position.magnitude, 1 << 8));

            Drag(new[] { Finger(0, 100, 100, TouchPhase.Began) }, new[] { Finger(0, 190, 100, TouchPhase.Moved) });
            Assert.Equal(-30f, follow.Angle);
        }

        [Fact]
        public void BillBoardFacesTheMainCamera()
        {
            Player.Reset(NewFolder());
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(30, 45, 0);
            GameObject board = new GameObject("Board");
            board.transform.position = new Vector3(5, 0, 2);
            board.AddComponent<BillBoard>();
            Player.Frame();
            // The board's forward must equal the camera's forward, not point toward the camera's
            // position.
            AssertNear(camera.transform.forward, board.transform.forward);
        }

        [Fact]
        public void RawImageMoveAndShaderMoveScrollTheirTextures()
        {
            Player.Reset(NewFolder());
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject bg = Child(canvas, "bg");
            ((RectTransform)bg.transform).sizeDelta = new Vector2(800, 100);
            bg.AddComponent<RawImage>().texture = new Texture2D(2, 2) { name = "stripe" };
            bg.AddComponent<RawImageMove>();
            GameObject line = new GameObject("Line");
            line.AddComponent<LineRenderer>().material = new Material(Shader.Find("Sprites/Default"));
            line.AddComponent<ShaderMove>().VerticalSpeed = 3;
            Player.Wait(1);
            Rect uv = bg.GetComponent<RawImage>().uvRect;
            Assert.Equal(-5f, uv.x, 3);
            Assert.Equal(80f, uv.width, 3);
            Assert.Equal(-3f, line.GetComponent<LineRenderer>().material.GetTextureOffset("_MainTex").x, 3);   // ten steps of 0.1 s in a second, at 3 a second
            Assert.Contains("bg texture=stripe", Game.Show());
        }

        [Fact]
        public void ButtonEffectSoundsOnUguiAndNguiButtons()
        {
            Player.Reset(NewFolder());
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject button = Child(canvas, "btn_ugui");
            button.AddComponent<Button>();
            button.AddComponent<ButtonEffect>();
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            GameObject uiButton = Child(uiRoot, "btn_ngui");
            uiButton.AddComponent<BoxCollider>();
            uiButton.AddComponent<UIButton>();
            uiButton.AddComponent<ButtonEffect>();
            Player.Frame();

            Player.Tap("btn_ugui");
            // Assert.Single with a value requires exactly one log line equal to it.
            Assert.Single(Player.Log, "[Sound] play Common:button");
            Player.Tap("btn_ngui");
            Assert.Equal(2, Player.Log.Count(line => line == "[Sound] play Common:button"));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void ScoreJumpyCountsUpThenCallsBackOnce()
        {
            Player.Reset(NewFolder());
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject label = Child(canvas, "lb_score");
            label.AddComponent<Text>().text = "0";
            label.AddComponent<Animator>();
            ParticleSystem light = Child(label, "scoreLight").AddComponent<ParticleSystem>();
            ScoreJumpy jumpy = label.AddComponent<ScoreJumpy>();
            // Counting up to 3 with a "+" prefix: it shows +1 at 0.2 s and +3 by 0.6 s. The end
            // callback runs only after more time has passed, and only once.
            jumpy.ResultValue = 3;
            jumpy.PrefixStr = "+";
            int ends = 0;
            jumpy.AddEndCallback = () => ends++;

            Player.Wait(0.2f);
            Assert.Contains("lb_score text=\"+1\"", Game.Show());
            Assert.True(light.isPlaying);
            Player.Wait(0.4f);
            Assert.Contains("lb_score text=\"+3\"", Game.Show());
            Assert.Equal(0, ends);
            Player.Wait(1);
            Assert.Contains("lb_score text=\"+3\"", Game.Show());
            Assert.Equal(1, ends);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void StarPanelShowsTheSavedStarsAndCrowns()
        {
            Player.Reset(NewFolder());
            // Grades 2 and 4 give 2 + 3 = 5 stars. The crown and X objects do not show, yet after
            // a later save the crown label holds "1".
            GameArchives.SetGarde("1001", 2);
            GameArchives.SetGarde("1002", 4);
            GameObject canvas = new GameObject("Canvas");
            canvas.AddComponent<Canvas>();
            GameObject panel = Child(canvas, "StarPanel");
            foreach (string name in new[] { "star", "crown", "starX", "crownX" })
            {
                // Builds pairs such as star/lb_starcount and starX/lb_starcountX, and
                // crown/lb_crowncount and crownX/lb_crowncountX.
                Child(Child(panel, name), "lb_" + name.Replace("X", "") + "count" + (name.EndsWith("X") ? "X" : "")).AddComponent<Text>();
            }
            panel.AddComponent<StarPanel>();
            Player.Frame();
            string screen = Game.Show();
            Assert.Contains("lb_starcount text=\"5\"", screen);
            Assert.DoesNotContain("crown", screen);
            Assert.DoesNotContain("starX", screen);

            GameArchives.SetGarde("1003", 1);
            Player.Wait(0.2f);
            Assert.Contains("lb_starcount text=\"6\"", Game.Show());
            Assert.Equal("1", WJUtils.FindComponent<Text>(panel, "lb_crowncount").text);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void StarControlShowsCountWithAndWithoutAnimator()
        {
            // The prefab's animator clip lasts 0.5 s, with a sound event at 0.1 s, so the 0.2 s
            // wait reaches it.
            GameObject animated = View("StarControl",
                "StarControl : Animator(clips=\"star_00:0.5 0.1=PlaySound_A\") StarControl(IsPlaySound_a=true)\n" +
                "  star_00 : Image\n  star_01 : Image\n  star_02 : Image\n");
            animated.GetComponent<StarControl>().SetStarCount(2);
            Player.Wait(0.2f);
            Assert.Equal(2, animated.GetComponent<Animator>().GetInteger("star"));
            Assert.Contains("[Sound] play SFX:star", Game.Log());

            GameObject plain = new GameObject("Stars");
            foreach (string name in new[] { "star_00", "star_01", "star_02" })
            {
                Child(plain, name).AddComponent<Image>();
            }
            // Without an animator, the sprites are set directly: a count of 2 turns on the first
            // two stars and leaves the third off.
            plain.AddComponent<StarControl>().SetStarCount(2);
            Player.Frame();
            string screen = Game.Show();
            Assert.Contains("star_01 sprite=Star_On", screen);
            Assert.Contains("star_02 sprite=Star_Off", screen);

            // Pressing U must leave the animated count at 2.
            Player.PressKey(KeyCode.U);
            Assert.Equal(2, animated.GetComponent<Animator>().GetInteger("star"));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void GiftPanelAnimationSoundsThenDestroysIt()
        {
            // A 1 s clip with a sound event at 0.4 s and a destroy event at 1 s. At 0.5 s the
            // sound has played once; by 1.1 s the panel is gone.
            GameObject gift = View("GiftPanel",
                "GiftPanel : Animator(clips=\"gift:1 0.4=PlayGiftSound 1=AnimationEndDestroy\", entry=\"gift\") UGUIAnimationEvent GiftPanel\n");
            Player.Frame();
            Player.Wait(0.5f);
            Assert.Single(Player.Log, "[Sound] play SFX:gift");
            Assert.Contains("GiftPanel", Game.Show());
            Player.Wait(0.6f);
            Assert.DoesNotContain("GiftPanel", Game.Show());
            Assert.True(gift == null);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void PanelBaseTakesItsEventMaskAwayWhenDestroyed()
        {
            Player.Reset(NewFolder());
            GameObject uiRoot = new GameObject("UI Root");
            // Done twice: each PBase puts one child under UI Root, and destroying the panel
            // removes it after a short wait.
            for (int i = 0; i < 2; i++)
            {
                PBase panel = new GameObject("Panel").AddComponent<PBase>();
                Player.Frame();
                Assert.Equal(1, uiRoot.transform.childCount);
                UnityEngine.Object.Destroy(panel.gameObject);
                Player.Wait(0.1f);
            }
            Assert.Equal(0, uiRoot.transform.childCount);
        }

        [Fact]
        public void DirtyObjectRefreshesOnceAfterEachDirty()
        {
            Player.Reset(NewFolder());
            // The first refresh comes after start. Two Dirty calls before the next frame cause a
            // single further refresh.
            Refresher item = new GameObject("Item").AddComponent<Refresher>();
            Player.Wait(0.2f);
            Assert.Equal(1, item.Count);
            item.Dirty();
            item.Dirty();
            Player.Wait(0.2f);
            Assert.Equal(2, item.Count);
        }
    }
}
