/*
 * Plays the classic mode through the Game harness with scripted tap, wait, hold, press and release
 * commands. Results are read from the screen text (Game.Show), the log (Game.Log) and saved grades
 * (GameArchives). Level keys start at 1001. As the assertions check, -1 means locked, 0 means open
 * but unplayed, 1 to 3 are stars and 4 is a crown shown as three. The helpers open the level list,
 * start the first level, or save passed grades without playing. The waits give panel transitions
 * time to finish before the next tap.
 */
using UnityEngine;
using Xunit;

namespace DrawIn.Tests
{
    public class ClassicTests
    {
        /// <summary>
        /// The first level's select button sits inside the NewPlayerTer tutorial item. Later levels
        /// are reached under Content/&lt;index&gt;.
        /// </summary>
        const string Level1 = "NewPlayerTer/0/something/Select";

        static void OpenList()
        {
            // The list panel gets the longer 1.5 s wait before its items are tapped.
            Game.Run("tap btn_start", "wait 1", "tap btn_general", "wait 1.5");
        }

        static void PlayLevel1()
        {
            OpenList();
            Game.Run("tap " + Level1, "wait 1");
        }

        static void PassLevels(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                // Saves grade 1 for keys 1001 up to 1000+count. For example, count 15 passes 1001
                // to 1015, so 1016 becomes the current level; the list test checks Map_1016_0.
                GameArchives.SetGarde((1000 + i).ToString(), 1);
            }
        }

        [Fact]
        public void ModeSelectShowsPassedLevelsLocksJigsawAndGoesBack()
        {
            Game.Start();
            Game.Run("tap btn_start", "wait 1", "tap btn_endless");
            string screen = Game.Show();
            // With a fresh save, no level of 20 is passed, so the jigsaw mode asks for 10 more.
            Assert.Contains("levelSlider text=\"0/20\"", screen);
            Assert.Contains("needstar text=\"You need pass <color=#429492FF>10</color> more levels", screen);
            Assert.NotNull(Player.Find("general/new"));
            Assert.Null(Player.Find("endless/new"));

            // Closes the locked-mode popup, then checks that the coming-soon button raises a tip
            // panel and no TipsPopup.
            Game.Run("tap btn_close", "tap btn_comesoon", "wait 0.5");
            Assert.Contains("PopupTipsPanel anim=NoState\n      Text text=\"COMING SOON\"", Game.Show());
            Assert.DoesNotContain("TipsPopup", Game.Show());

            Game.Run("tap btn_general", "wait 1", "tap BackHome", "wait 1");
            Assert.Contains("MapClassPanel", Game.Show());
            // The "new" marker on the general mode disappears once its list has been opened.
            Assert.Null(Player.Find("general/new"));

            Game.Run("tap MapClassPanel/btn_back", "wait 1");
            Assert.Contains("GameHome", Game.Show());
            Assert.DoesNotContain("MapClassPanel", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void LevelListShowsTutorialLocksAndScrollsToTheCurrentLevel()
        {
            Game.Start();
            OpenList();
            string screen = Game.Show();
            Assert.Contains("lb_title text=\"LEVEL  1-20\"", screen);
            Assert.Contains("NewPlayerTer\n      0\n        something\n          Select\n            Icon texture=Map_1001_0", screen);
            Assert.NotNull(Player.Find("NewPlayerTer/0/pos/fingerTween"));
            Assert.NotNull(Player.Find("Content/1/something/Select/NoGarde"));

            // Tapping a locked level shows the unlock tip and does not start the level.
            Game.Run("tap Content/1/something/Select", "wait 0.5");
            Assert.Contains("Text text=\"Pass The Previous Level To Unlock\"", Game.Show());
            Assert.DoesNotContain("MapBuilder", Game.Show());

            Game.Run("tap BackHome", "wait 1");
            Assert.Contains("MapClassPanel", Game.Show());
            Assert.DoesNotContain("MapListPanel", Game.Show());

            // After 15 passes, the reopened list has scrolled (content anchored y above 0), has
            // dropped the tutorial finger, and shows 1016.
            PassLevels(15);
            Game.Run("tap btn_general", "wait 1.5");
            Assert.Null(Player.Find("fingerTween"));
            Assert.True(((RectTransform)Player.Find("Scroll View/Content").transform).anchoredPosition.y > 0);
            Assert.Contains("Icon texture=Map_1016_0", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void PlayingALevelGradesSavesAndOpensTheNextOrTheSameAgain()
        {
            Game.Start();
            PlayLevel1();
            // A 1.82 s hold is a perfect draw: icon frame 3, three stars on the animator, the win
            // sound, and grade 4 saved, matching the GradeBands table.
            Game.Run("hold MapBuilder 1.82", "wait 2.5");
            string screen = Game.Show();
            Assert.Contains("MapIcon texture=Map_1001_3", screen);
            Assert.Contains("lb_remark text=\"Perfect!\"", screen);
            Assert.Contains("sp_remark02", screen);
            Assert.Contains("StageFirework", screen);
            Assert.Equal(3, Player.Find("MapBuilder/GameingPanel/StarControl").GetComponent<Animator>().GetInteger("star"));
            Assert.Contains("[Sound] play SFX:win", Game.Log());
            Assert.Equal(4, GameArchives.GetGarde("1001", 1));

            // After the result the next level, 1002, comes up. A 1.1 s hold fails it with the lose
            // sound, and the same level is offered again.
            Game.Run("wait 2.5", "hold MapBuilder 1.1", "wait 2.5");
            Assert.Contains("MapIcon texture=Map_1002_0", Game.Show());
            Assert.Contains("sp_remark01", Game.Show());
            Assert.Contains("[Sound] play SFX:lose", Game.Log());

            Game.Run("wait 2.5", "hold MapBuilder 1.5", "wait 2.5");
            Assert.Contains("MapIcon texture=Map_1002_1", Game.Show());
            // Passing 1002 with grade 1 opens 1003, which reads 0.
            Assert.Equal(1, GameArchives.GetGarde("1002", 2));
            Assert.Equal(0, GameArchives.GetGarde("1003", 3));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void SecondFingerOnTheLevelDrawsAndGradesOnce()
        {
            Game.Start();
            PlayLevel1();
            // Two presses followed by one release must still draw and grade once, with a perfect
            // result.
            Game.Run("press MapBuilder", "press MapBuilder", "wait 1.75", "release MapBuilder", "wait 2.5");
            Assert.Contains("MapIcon texture=Map_1001_3", Game.Show());
            Assert.Contains("lb_remark text=\"Perfect!\"", Game.Show());
        }

        [Fact]
        public void OnlyTheTopPanelTakesTapsAndAFadedOutOneNone()
        {
            Game.Start();
            PlayLevel1();
            Game.Run("tap btn_setting", "wait 1");
            // Opens the guide panel above the settings panel and the level. The asserts check that
            // only the top panel blocks raycasts, and that after FadeOut and 0.5 s the guide no
            // longer blocks either.
            GuidePanel guide = PanelManager.Create<GuidePanel>("GuidePanel", GameObject.Find("Canvas"), r => r.mMapTemplate = MapTemplate.Tem("1001"));
            Game.Run("wait 1");
            Assert.False(Player.Find("MapBuilder").GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.False(Player.Find("SettingPanel").GetComponent<CanvasGroup>().blocksRaycasts);
            Assert.True(guide.GetComponent<CanvasGroup>().blocksRaycasts);

            guide.FadeOut();
            Game.Run("wait 0.5");
            Assert.False(guide.GetComponent<CanvasGroup>().blocksRaycasts);
        }

        [Fact]
        public void SettingsSwitchSoundsOffersNoAdsAndReturnToLevelOrList()
        {
            Game.Start();
            PlayLevel1();
            // The 5 s wait covers the grading and the move to the next level before settings are
            // opened.
            Game.Run("hold MapBuilder 1.82", "wait 5", "tap btn_setting", "wait 1");
            Assert.Contains("lb_noads text=\"No Ads  $1.99\"", Game.Show());
            Assert.Contains("to_sound\n      on\n    to_music\n      on\n", Game.Show());

            // Both sound toggles flip off. The no-ads purchase and the leaderboard call are only
            // logged, and the price label stays the same afterwards.
            Game.Run("tap to_sound", "tap to_music", "tap btn_NoAds", "tap btn_ranking");
            Assert.Contains("to_sound\n      off\n    to_music\n      off\n", Game.Show());
            Assert.False(Common.IsHaveSoundEffect);
            Assert.True(WJSound2D.MuteBackground);
            Assert.Contains("[Billing] purchase com.drawin.noads", Game.Log());
            Assert.Contains("[Social] ShowLeaderboardUI", Game.Log());
            Assert.Contains("lb_noads text=\"No Ads  $1.99\"", Game.Show());

            Game.Run("tap SettingPanel/btn_back", "wait 1");
            Assert.DoesNotContain("SettingPanel", Game.Show());
            Assert.Contains("MapBuilder", Game.Show());

            Game.Run("tap btn_setting", "wait 1", "tap btn_tomaplist", "wait 1.5");
            string screen = Game.Show();
            Assert.DoesNotContain("MapBuilder", screen);
            Assert.Contains("Icon texture=Map_1001_3\n              crown\n            StarControl\n              star_00 sprite=Star_On\n              star_01 sprite=Star_On\n              star_02 sprite=Star_On", screen);
            Assert.Contains("Icon texture=Map_1002_0", screen);
            Assert.DoesNotContain("error:", Game.Log());

            // After a restart the sound choices are still off, so they were saved.
            Game.Restart();
            Assert.False(Common.IsHaveSoundEffect);
            Assert.True(WJSound2D.MuteBackground);
        }

        [Fact]
        public void AuditPackageSettingsHideGuideNoAdsAndRanking()
        {
            Game.Start();
            // The flag is set after Start and cleared in finally, so later tests see it unset.
            TORVILOR.SettingReader.ScriptableObject.IsAuditPackage = true;
            try
            {
                PlayLevel1();
                Game.Run("hold MapBuilder 1.82", "wait 5", "tap btn_setting", "wait 1");
                string screen = Game.Show();
                Assert.Contains("btn_tomaplist", screen);
                Assert.DoesNotContain("btn_guide", screen);
                Assert.DoesNotContain("btn_NoAds", screen);
                Assert.DoesNotContain("btn_ranking", screen);
            }
            finally
            {
                TORVILOR.SettingReader.ScriptableObject.IsAuditPackage = false;
            }
        }

        /// <summary>
        /// Runs once with the default culture and once with another, and expects the same tip
        /// texts.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("fa-IR")]
        public void GuideDemoLoopsShrinksOnTapAndClosesWhenTheLevelIsTouched(string culture)
        {
            Game.Start(culture: culture);
            PlayLevel1();
            Game.Run("tap btn_setting", "wait 1", "tap btn_guide", "wait 1");
            Assert.Contains("tips text=\"Hold!\"", Game.Show());
            Assert.DoesNotContain("SettingPanel", Game.Show());

            // 3.5 s into the guide demo, the tip changes to Release and the demo grades perfect.
            // 2.5 s later the loop starts again with Hold.
            Game.Run("wait 3.5");
            string screen = Game.Show();
            Assert.Contains("tips text=\"Release!\"", screen);
            Assert.Contains("perfect sprite=perfect", screen);
            Assert.Equal(3, Player.Find("GuidePanel/GameingPanel/StarControl").GetComponent<Animator>().GetInteger("star"));

            Game.Run("wait 2.5");
            Assert.Contains("tips text=\"Hold!\"", Game.Show());
            Assert.DoesNotContain("perfect sprite=perfect", Game.Show());

            // Tapping the click area halves the panel's scale and removes that area.
            Game.Run("tap click", "wait 1");
            Assert.Equal(0.5f, Player.Find("GuidePanel").transform.localScale.x, 3);
            Assert.Null(Player.Find("GuidePanel/click"));

            // Touching the level itself closes the guide and grades the draw as usual.
            Game.Run("hold MapBuilder 1.82", "wait 1");
            Assert.DoesNotContain("GuidePanel", Game.Show());
            Assert.Contains("MapIcon texture=Map_1001_3", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        /// <summary>
        /// Maps hold time to grade and icon. 1.1 s gives 0; 1.1333 to 1.4667 give 1; 1.5 to 1.7333
        /// give 2; 1.7667 and 1.8 give 3. 1.8333 gives crown grade 4 but keeps icon frame 3. 1.8667
        /// overshoots back to 0.
        /// </summary>
        [Theory]
        [InlineData(1.1, 0, "Map_1001_0")]
        [InlineData(1.1333, 1, "Map_1001_1")]
        [InlineData(1.4667, 1, "Map_1001_1")]
        [InlineData(1.5, 2, "Map_1001_2")]
        [InlineData(1.7333, 2, "Map_1001_2")]
        [InlineData(1.7667, 3, "Map_1001_3")]
        [InlineData(1.8, 3, "Map_1001_3")]
        [InlineData(1.8333, 4, "Map_1001_3")]
        [InlineData(1.8667, 0, "Map_1001_0")]
        public void GradeBandsFollowTheLineFractionsAndTheEndOfThePath(double hold, int garde, string icon)
        {
            Game.Start();
            PlayLevel1();
            Game.Run("hold MapBuilder " + hold.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 2.5");
            Assert.Contains("MapIcon texture=" + icon, Game.Show());
            Assert.Equal(garde, GameArchives.GetGarde("1001", 1));
            // "Too Long!" appears exactly when the hold exceeds 1.85 s, which is only the last
            // row.
            Assert.Equal(hold > 1.85, Game.Show().Contains("lb_remark text=\"Too Long!\""));
        }

        [Fact]
        public void LevelsOpenInOrderAndKeepTheBestGrade()
        {
            Game.Start();
            // Grades keep the best value: 3 followed by 1 and 0 still reads 3. Passing 1001 opens
            // 1002 (0) but not 1003 (-1), and the current level key becomes 1002.
            Assert.Equal(0, GameArchives.GetGarde("1001", 1));
            Assert.Equal(-1, GameArchives.GetGarde("1002", 2));
            GameArchives.SetGarde("1001", 3);
            GameArchives.SetGarde("1001", 1);
            GameArchives.SetGarde("1001", 0);
            Assert.Equal(3, GameArchives.GetGarde("1001", 1));
            Assert.Equal(0, GameArchives.GetGarde("1002", 2));
            Assert.Equal(-1, GameArchives.GetGarde("1003", 3));
            Assert.Equal(1002, GameArchives.GetNowLevelKey());
        }

        [Fact]
        public void HomeCountsStarsWithCrownsAsThree()
        {
            Game.Start();
            // Grades 4, 2 and 3 count as 3 + 2 + 3 = 8 stars with one crown. The mode slider
            // counts 3 passed levels.
            GameArchives.SetGarde("1001", 4);
            GameArchives.SetGarde("1002", 2);
            GameArchives.SetGarde("1003", 3);
            Game.Run("wait 0.5");
            Assert.Contains("lb_starcount text=\"8\"", Game.Show());
            Assert.Equal(1, GameArchives.GetAllCrownCount());
            Game.Run("tap btn_start", "wait 1");
            Assert.Contains("levelSlider text=\"3/20\"", Game.Show());
        }

        [Fact]
        public void JigsawOpensOnceUnlockCountLevelsArePassed()
        {
            Game.Start();
            // The unlock threshold is 10 levels. With 9 passed, one more is needed.
            Assert.Equal(10, GameArchives.UnLockEndlessLevelCount);
            PassLevels(9);
            Game.Run("tap btn_start", "wait 1", "tap btn_endless");
            Assert.Contains("needstar text=\"You need pass <color=#429492FF>1</color> more levels", Game.Show());

            PassLevels(10);
            // Closes the popup and goes back home, then opens the mode select again so it shows
            // the new progress.
            Game.Run("tap btn_close", "tap MapClassPanel/btn_back", "wait 1", "tap btn_start", "wait 1");
            Assert.NotNull(Player.Find("endless/new"));
            Assert.Null(Player.Find("ModeMask"));
            Game.Run("tap btn_endless", "wait 1");
            Assert.Contains("JigaswListPanel", Game.Show());
            Assert.DoesNotContain("MapClassPanel", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }
    }
}
