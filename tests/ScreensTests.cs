/*
 * Tests for screens that are opened directly from code rather than by taps: the endless run and
 * its scoring, the category list, the hint-line view of a level, the top and popup tips, and the
 * language of the string table. The endless tests call EndlessScorePanel's static scoring directly
 * and also play maps through Game commands. Scores, best score and continue state live in statics
 * and in GameArchives, and each test resets them through Game.Start and StartEndless. The language
 * test builds its own resource folder and resets the cached settings and strings before and after
 * it runs.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TORVILOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace DrawIn.Tests
{
    /// The screens only a call opens: the endless run, the categories, a level's line view, the tips and the language.
    public class ScreensTests
    {
        /// Empties the string table the game caches, so the next call reads the settings again.
        class Strings : StringsTemplate
        {
            /// <summary>
            /// msData and msIsInit are reset together, so the next lookup rebuilds the table from
            /// whichever settings are loaded then.
            /// </summary>
            public static void Clear()
            {
                msData.Clear();
                msIsInit = false;
            }
        }

        static void StartEndless()
        {
            Game.Start();
            // Scoring is reset before the first map is created, and MapEndless is given the first
            // endless template from the save.
            EndlessScorePanel.StartEndlessGame(false);
            PanelManager.Create<MapEndless>("MapEndless", GameObject.Find("Canvas"), r => r.mMapTemplate = GameArchives.GetMapEndlessTemp(0));
            Game.Run("wait 0.5");
        }

        [Fact]
        public void EndlessRunAddsPointsDoublesAndEndsOnTheResult()
        {
            StartEndless();
            // Two fingers down and one release: the first map is still passed once, and its remark
            // shows +3.
            Game.Run("press MapEndless", "press MapEndless", "wait 1.7333", "release MapEndless", "wait 2");
            Assert.Contains("lb_remark text=\"+3\"", Game.Show());
            // The second pass scores 5, doubled to 10 as the second three-star pass in a row, so 3
            // + 10 gives 13. Key L leaves Map_1003 in place.
            Game.Run("wait 2", "hold Map_1002 2.0", "wait 4");
            Assert.Contains("Map_1003", Game.Show());
            Assert.Contains("lb_score text=\"13\"", Game.Show());
            Game.Run("key L", "wait 1");
            Assert.Contains("Map_1003", Game.Show());
            Assert.DoesNotContain("Map_1004", Game.Show());
            Game.Run("hold Map_1003 0.5", "wait 5");
            string screen = Game.Show();
            Assert.Contains("GameResultE", screen);
            Assert.Contains("score text=\"13\"", screen);
            // The level shown on the result counts the maps passed: two before losing on Map_1003.
            Assert.Contains("level text=\"Level 2\"", screen);
            Assert.Contains("highscore text=\"BEST 13\"", screen);
            GameObject result = Player.Find("GameResultE");
            Game.Run("tap btn_retry", "wait 0.1");
            // Just after tapping retry, the result stops taking taps while it closes, so a second
            // tap cannot restart the run twice.
            Assert.False(result.GetComponent<CanvasGroup>().blocksRaycasts);
            Game.Run("wait 0.9");
            Assert.Contains("Map_1001", Game.Show());
            Assert.Contains("lb_score text=\"0\"", Game.Show());
            Assert.Contains("[Sound] play SFX:lose", Game.Log());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Theory]
        [InlineData(new[] { 0 }, 0)]
        [InlineData(new[] { 1, 2, 3 }, 6)]
        [InlineData(new[] { 3, 4 }, 13)]
        [InlineData(new[] { 4, 2, 4 }, 12)]
        [InlineData(new[] { 4, 4, 3 }, 21)]
        public void EndlessPointsPerGradeAndTheDoubleFromTheSecondThreeStarPassInARow(int[] gardes, int score)
        {
            Game.Start();
            EndlessScorePanel.StartEndlessGame(false);
            foreach (int garde in gardes)
            {
                // Points per grade come from the table 0, 1, 2, 3, 5, indexed by grade. The totals
                // add the doubling: {3,4} gives 3 + 2×5 = 13, {4,4,3} gives 5 + 10 + 2×3 = 21, and
                // {4,2,4} breaks the streak, giving 5 + 2 + 5 = 12.
                Assert.Equal(new[] { 0, 1, 2, 3, 5 }[garde], EndlessScorePanel.AddEndlessScore(garde));
                EndlessScorePanel.AddEndlessDoubleScore(null);
            }
            Assert.Equal(score, EndlessScorePanel.EndlessScore);
        }

        [Theory]
        [InlineData(10, 3, 10)]
        [InlineData(10, 13, 13)]
        public void EndlessBestIsKeptWhenARunEnds(int best, int run, int kept)
        {
            Game.Start();
            GameArchives.EndlessHigScore = best;
            EndlessScorePanel.StartEndlessGame(false);
            EndlessScorePanel.EndlessScore = run;
            // Ending with false leaves the best untouched. Ending with true keeps the larger of
            // best and run, so 10 against 13 keeps 13, and the run score drops to 0.
            EndlessScorePanel.OverEndlessGame(false);
            Assert.Equal(best, GameArchives.EndlessHigScore);
            EndlessScorePanel.OverEndlessGame(true);
            Assert.Equal(kept, GameArchives.EndlessHigScore);
            Assert.Equal(0, EndlessScorePanel.EndlessScore);
        }

        [Theory]
        [InlineData(false, true, false, "GameResultE")]
        [InlineData(true, false, false, "GameResultE")]
        [InlineData(true, true, false, "GameContinue")]
        [InlineData(true, true, true, "GameResultE")]
        public void GameContinueIsOfferedOnceAfterAPassWithTheVideoReady(bool pass, bool ready, bool continuedBefore, string shown)
        {
            StartEndless();
            Services.Ads.RewardVideoReady = ready;
            Services.Ads.RewardVideoRewards = true;
            string map = "MapEndless";
            if (pass)
            {
                // Holding 1.8 seconds passes the first endless map, so the loss that follows
                // happens on Map_1002.
                Game.Run("hold MapEndless 1.8", "wait 4");
                map = "Map_1002";
            }
            if (continuedBefore)
            {
                // Accepting a rewarded continue sends the run back to MapEndless with one level
                // counted as passed. The next loss then shows the result, because the offer is not
                // made twice.
                Game.Run("hold " + map + " 0.5", "wait 5", "tap Btn_Continue", "wait 1");
                Assert.Contains("  MapEndless\n", Game.Show());
                Assert.Equal(1, EndlessScorePanel.UltimatelyPassLevel);
                map = "MapEndless";
            }
            Game.Run("hold " + map + " 0.5", "wait 5");
            Assert.Contains(shown, Game.Show());
            Assert.DoesNotContain(shown == "GameResultE" ? "GameContinue" : "GameResultE", Game.Show());
        }

        [Fact]
        public void GameContinueUnansweredForTenSecondsEndsOnTheResult()
        {
            StartEndless();
            Services.Ads.RewardVideoReady = true;
            // The offer is up 2.5 seconds after the loss. It is still open after 8.5 more seconds
            // and gone by 1.5 seconds later, giving the result for a run that passed one level.
            Game.Run("hold MapEndless 1.8", "wait 4", "hold Map_1002 0.5", "wait 2.5");
            Assert.Contains("GameContinue", Game.Show());
            Game.Run("wait 8.5");
            Assert.DoesNotContain("GameResultE", Game.Show());
            Game.Run("wait 1.5");
            Assert.Contains("GameResultE", Game.Show());
            Assert.Contains("level text=\"Level 1\"", Game.Show());
        }

        [Fact]
        public void CategoriesShowTheSixRowsAndOpenTheListForTheOneTapped()
        {
            Game.Start();
            PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"));
            Game.Run("wait 1");
            string screen = Game.Show();
            foreach (string name in new[] { "Basic", "Amateur", "Regular", "Advanced", "World Cup", "Coming Soon" })
            {
                Assert.Contains("lb_name text=\"" + name + "\"", screen);
            }
            // On a first visit, category 1001 sits under NewPlayerTer with a pointing finger.
            // Category 1005 has a "new" mark, and 1006 is the empty "Coming Soon" row whose tap
            // only pops a tip.
            Assert.NotNull(Player.Find("NewPlayerTer/1001/pos/fingerTween"));
            Assert.NotNull(Player.Find("1005/new"));
            Assert.NotNull(Player.Find("1006/null"));
            Assert.Equal(new Color(0.078f, 0.643f, 0.98f, 1f), Player.Find("1001").GetComponent<Image>().color);
            Game.Run("tap 1006", "wait 0.5");
            Assert.Contains("PopupTipsPanel", Game.Show());
            // Tapping a category and then a map in its list opens MapBuilder with that category's
            // template.
            Game.Run("tap 1002", "wait 1", "tap MapListPanel/NewPlayerTer/0/something/Select", "wait 1");
            Assert.Equal("1002", Player.Find("MapBuilder").GetComponent<MapBuilder>().mClassifyTemplate.key);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void CategoriesShowTheFingerOnlyAtTheFirstVisitAndGoBackToModes()
        {
            Game.Start();
            PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"));
            Game.Run("wait 1", "tap btn_back", "wait 1");
            Assert.Contains("MapClassPanel", Game.Show());
            // On a second visit, 1001 is placed under group and the finger is no longer shown.
            PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"));
            Game.Run("wait 1");
            Assert.DoesNotContain("fingerTween", Game.Show());
            Assert.NotNull(Player.Find("group/1001"));
        }

        /// Each hint line's pieces as "kind x+width", its uvRect width checked to be a eighth of its width.
        static string Pieces(int line)
        {
            // The hint line's pieces are the children of its basics node, in sibling order.
            Transform basics = Player.Find("HintLine_" + line + "/basics").transform;
            return string.Join(" ", Enumerable.Range(0, basics.childCount).Select(i =>
            {
                RectTransform piece = (RectTransform)basics.GetChild(i);
                // Each piece's texture is sampled at an eighth of its pixel width, to within 3
                // decimal places, so the pattern keeps its scale whatever the length.
                Assert.Equal(piece.sizeDelta.x / 8, piece.GetComponent<RawImage>().uvRect.width, 3);
                // Invariant formatting with "0.#" prints 81.6 as "81.6" and 0 as "0" on any device
                // culture. "(Clone)" is removed so pieces show their prefab name.
                return string.Format(CultureInfo.InvariantCulture, "{0} {1:0.#}+{2:0.#}", piece.name.Replace("(Clone)", ""), piece.anchoredPosition.x, piece.sizeDelta.x);
            }));
        }

        [Theory]
        [InlineData("")]
        [InlineData("fa-IR")]
        public void LineViewShowsTheLevelsHintLines(string culture)
        {
            // The same hint-line layout is expected under the invariant and fa-IR number formats.
            Game.Start(culture: culture);
            MapTexureEditor.Create(MapTemplate.Tem("1001"));
            Game.Run("wait 0.5");
            string screen = Game.Show();
            Assert.Contains("MapBuilderEditor", screen);
            Assert.Contains("pos_03", screen);
            Assert.Equal("common 0+102", Pieces(0));
            Assert.Equal("one_class 0+81.6 two_class 81.6+91.8 three_class 173.4+30.6", Pieces(3));
            Assert.DoesNotContain("error:", Game.Log());
        }

        /// Map_1001 is a 204 x 102 rectangle drawn up, right, down, left: segments of 102, 204, 102, 204 (612).
        [Theory]
        [InlineData(0.6f, 0.8f, 0.95f, "common 0+102|common 0+204|common 0+61.2 one_class 61.2+40.8|one_class 0+81.6 two_class 81.6+91.8 three_class 173.4+30.6")]
        [InlineData(0.1f, 0.2f, 0.3f, "common 0+61.2 one_class 61.2+40.8|one_class 0+20.4 two_class 20.4+61.2 three_class 81.6+122.4|three_class 0+102|three_class 0+204")]
        [InlineData(0.2f, 0.6f, 0.9f, "common 0+102|common 0+20.4 one_class 20.4+183.6|one_class 0+61.2 two_class 61.2+40.8|two_class 0+142.8 three_class 142.8+61.2")]
        public void LineViewSplitsEachSegmentAtTheThresholds(float one, float two, float three, string pieces)
        {
            Game.Start();
            // A hand-built template swaps in the thresholds as fractions of the total length. With
            // 0.1, 0.2 and 0.3, the cuts fall at 61.2, 122.4 and 183.6, so segment 102..306 splits
            // into one_class 20.4, two_class 61.2 and three_class 122.4.
            MapTexureEditor.Create(new MapTemplate { key = "1001", MapConfigName = "Map_1001", LineOne = one, LineTwo = two, LineThree = three });
            Game.Run("wait 0.5");
            // The four segments are joined with "|" in drawing order, each listed by Pieces.
            Assert.Equal(pieces, string.Join("|", Enumerable.Range(0, 4).Select(Pieces)));
        }

        [Fact]
        public void TipsQueueAtTheTopAndPopupReplacesItsText()
        {
            Game.Start();
            CanvasGroup top = Player.Find("TopTipsPanel").GetComponent<CanvasGroup>();
            // Texts queue instead of overlapping: "first" shows at once, "second" follows after
            // about 2.2 seconds, and the panel fades out when the queue empties. Key s brings it
            // back.
            TopTipsPanel.sTopTipsPanel.AddText("first");
            TopTipsPanel.sTopTipsPanel.AddText("second");
            Game.Run("wait 0.5");
            Assert.Contains("Text text=\"first\"", Game.Show());
            Assert.Equal(1f, top.alpha);
            Game.Run("wait 2.2");
            Assert.Contains("Text text=\"second\"", Game.Show());
            Game.Run("wait 2.5");
            Assert.Equal(0f, top.alpha);
            Game.Run("key s", "wait 0.5");
            Assert.Equal(1f, top.alpha);
            // The log must hold three notice plays at this point, one more than the two checked.
            Assert.Equal(2, Game.Log().Split('\n').Count(l => l == "[Sound] play Common:notice") - 1);

            PopupTipsPanel.PopupTips("one");
            Game.Run("wait 1");
            // A second popup replaces the text of the one already open, so only one PopupTipsPanel
            // line appears, and it closes about 2.5 seconds after the second call.
            PopupTipsPanel.PopupTips("two");
            Game.Run("wait 1.5");
            Assert.Single(Game.Show().Split('\n'), l => l.Contains("PopupTipsPanel"));
            Assert.Contains("Text text=\"two\"", Game.Show());
            Assert.DoesNotContain("Text text=\"one\"", Game.Show());
            Game.Run("wait 1.5");
            Assert.DoesNotContain("PopupTipsPanel", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Theory]
        [InlineData("Chinese", "点击开始", "初出茅庐")]
        [InlineData("French", "Tap to start", "Basic")]
        public void StringsFollowTheSettingsLanguage(string language, string tapToStart, string basic)
        {
            // The copy of the shipped settings differs only in its Language line, and only the
            // settings and the one prefab the test needs are copied into the new root.
            string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
            string root = Path.Combine(Path.GetTempPath(), "drawin-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Settings"));
            Directory.CreateDirectory(Path.Combine(root, "UI", "Prefab"));
            File.WriteAllText(Path.Combine(root, "Settings", "SettingAsset.asset"),
                File.ReadAllText(Path.Combine(shipped, "Settings", "SettingAsset.asset")).Replace("Language=English", "Language=" + language));
            File.Copy(Path.Combine(shipped, "UI", "Prefab", "GeneralClassifyPanel.prefab"), Path.Combine(root, "UI", "Prefab", "GeneralClassifyPanel.prefab"));
            try
            {
                // Player.Reset points the game at the new root instead of Game.Start. That is why
                // a Canvas is created by hand below: PanelManager finds it by name.
                Player.Reset(Path.Combine(root, "data"), root);
                // The cached settings object and string table are dropped so the new Language line
                // is read. "French" is expected to give the English texts.
                UnityEngine.Object.DestroyImmediate(SettingReader.ScriptableObject, true);
                Strings.Clear();
                new GameObject("Canvas").AddComponent<Canvas>();
                PanelManager.Create<GeneralClassifyPanel>("GeneralClassifyPanel", GameObject.Find("Canvas"));
                Game.Run("wait 0.5");
                Assert.Contains("lb_name text=\"" + basic + "\"", Game.Show());
                Assert.Equal(tapToStart, Common.GetString("@1001"));
                Assert.DoesNotContain("error:", Game.Log());
            }
            finally
            {
                // Cleanup repeats the reset so later tests do not keep this test's language.
                UnityEngine.Object.DestroyImmediate(SettingReader.ScriptableObject, true);
                Strings.Clear();
            }
        }
    }
}
