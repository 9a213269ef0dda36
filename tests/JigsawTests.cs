/*
 * Tests for the Jigsaw mode that drive the game through Game's text commands and then check the
 * screen dump from Game.Show(), the log from Game.Log() and the saved grades in GameArchives. Each
 * test first builds its starting save with OpenList, which writes the classic and puzzle grades
 * before tapping through to the list. Every test begins with Game.Start on a new save folder, so
 * tests share no progress. They still share static game state such as Services.Ads, which is why
 * the assembly runs tests one at a time.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace DrawIn.Tests
{
    public class JigsawTests
    {
        /// <summary>
        /// Path prefix of the list's entries: a child index is appended, so Item + "0/Select" taps
        /// the first entry of the content as it is currently scrolled, not always puzzle 1.
        /// </summary>
        const string Item = "JigaswListPanel/Scroll View/Viewport/Content/";

        /// A player who passed the 10 classic levels Jigsaw needs and the given puzzles opens the Jigsaw list.
        static void OpenList(int completePuzzles = 0, string culture = "")
        {
            Game.Start(culture: culture);
            for (int i = 0; i < 10; i++)
            {
                // Grade 3 on levels "1001" to "1010" marks all ten classic levels as passed, so
                // the Jigsaw list can be opened.
                GameArchives.SetGarde((1001 + i).ToString(), 3);
            }
            // Puzzles whose JigaswIndex is at most completePuzzles are marked complete by giving
            // them their full ModuleMapCount as the grade. IsNull templates are skipped because
            // they stand for the empty "coming soon" entry. With OpenList(59), puzzles up to index
            // 59 are done and 60 is the current one.
            foreach (JigaswTemplate temp in JigaswTemplate.Lis().Where(t => !t.IsNull && t.JigaswIndex <= completePuzzles))
            {
                GameArchives.SetJigsawGarde(temp.key, temp.ModuleMapCount);
            }
            Game.Run("tap btn_start", "wait 1", "tap btn_endless", "wait 1.5");
        }

        static int Count(string text, string part)
        {
            // Regex.Escape makes the part match literally, and Matches counts non-overlapping
            // occurrences, so Count("NoGarde NoGarde", "NoGarde") is 2.
            return Regex.Matches(text, Regex.Escape(part)).Count;
        }

        [Fact]
        public void ListShowsFirstPuzzleOpenOthersLockedAndBackReturns()
        {
            OpenList();
            string screen = Game.Show();
            Assert.Contains("JigaswListPanel", screen);
            // On a fresh list, exactly one entry is open and unplayed ("Question"), the other nine
            // visible ones are locked ("NoGarde"), and no piece dot is lit yet.
            Assert.Equal(1, Count(screen, "Question"));
            Assert.Equal(9, Count(screen, "NoGarde"));
            Assert.Equal(0, Count(screen, "dot_on"));

            Game.Run("tap " + Item + "1/Select");
            // Tapping the second, locked entry only pops the unlock tip and never opens the puzzle
            // screen.
            Assert.Contains("PopupTipsPanel anim=NoState\n      Text text=\"Pass The Previous Level To Unlock\"", Game.Show());
            Assert.DoesNotContain("JigsawController", Game.Show());

            Game.Run("tap BackHome", "wait 1");
            Assert.Contains("MapClassPanel", Game.Show());
            Assert.DoesNotContain("JigaswListPanel", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void ListScrollsToCurrentPuzzleWithItsPiecesAndComingSoon()
        {
            OpenList(59);
            // Puzzle 60 gets two of its pieces. The list is then reopened, so it is rebuilt from
            // the new save and scrolls to this puzzle, which shows both won pieces plus three
            // empty dots.
            GameArchives.SetJigsawGarde("101060", 2);
            Game.Run("tap BackHome", "wait 1", "tap btn_endless", "wait 1.5");
            string screen = Game.Show();
            Assert.Contains("Null", screen);
            Assert.Contains("texture=Jigasw_Win_60_1", screen);
            Assert.Contains("texture=Jigasw_Win_60_2", screen);
            Assert.DoesNotContain("Jigasw_Win_60_3", screen);
            Assert.DoesNotContain("Jigasw_Win_1_1", screen);
            Assert.DoesNotContain("Question", screen);
            Assert.DoesNotContain("NoGarde", screen);
            Assert.Equal(3, Count(screen, "dot_off"));
        }

        [Fact]
        public void ModulesPlayInOrderAndWonPiecesMoveIntoThePuzzle()
        {
            OpenList();
            Game.Run("tap " + Item + "0/Select", "wait 1");
            Assert.Contains("MapName text=\"Step 1\"", Game.Show());

            // In this level a 1.8-second hold draws enough to win. The won piece 111001 then
            // appears in slot 1 of the puzzle, and the next module, "Step 2", opens.
            Game.Run("hold MapJigsaw 1.8", "wait 4");
            string screen = Game.Show();
            Assert.Contains("JigaswIcon\n      1\n        111001 texture=Jigasw_Win_1_1\n      2\n      3\n", screen);
            Assert.Contains("MapName text=\"Step 2\"", screen);
            Assert.Contains("[Sound] play SFX:win", Game.Log());

            // Key d skips the current module as a win, which fills slot 2 with piece 111002.
            Game.Run("key d", "wait 1");
            screen = Game.Show();
            Assert.Contains("      2\n        111002 texture=Jigasw_Win_1_2\n      3\n", screen);
            Assert.Contains("MapName text=\"Step 3\"", screen);

            Game.Run("tap btn_setting", "wait 1", "tap btn_tomaplist", "wait 1.5");
            screen = Game.Show();
            Assert.Contains("JigaswListPanel", screen);
            Assert.DoesNotContain("JigsawController", screen);
            Assert.DoesNotContain("SettingPanel", screen);
            // Leaving through settings in the middle of a puzzle saves nothing: the puzzle stays
            // at grade 0 even though two modules were won.
            Assert.Equal(0, GameArchives.GetJigsawGarde("101001"));
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void ControllerOpenedWithBothCallbacksRunsEachOnce()
        {
            OpenList();
            int created = 0, moved = 0;
            // Both callbacks are passed: the first sets the template before the panel runs, and
            // the second runs after the MoveIn tween. Each counter is expected to reach exactly 1.
            PanelManager.CreateOtherPanel<JigsawController>("JigsawController", GameObject.Find("Canvas"), panel =>
            {
                panel.mJigaswTemplate = JigaswTemplate.Tem("101001");
                created++;
            }, PanelManager.CloseType.MoveIn, 0.3f, DG.Tweening.Ease.InOutSine, panel => moved++);
            Game.Run("wait 1");
            Assert.Equal(1, created);
            Assert.Equal(1, moved);
            Assert.Contains("MapName text=\"Step 1\"", Game.Show());
        }

        [Fact]
        public void SecondFingerOrSecondSkipEndsTheModuleOnce()
        {
            OpenList();
            // A second press while the first finger is still down must not start a second drawing.
            // The single held line wins the module, and no lose sound is played.
            Game.Run("tap " + Item + "0/Select", "wait 1", "press MapJigsaw", "press MapJigsaw", "wait 1.75", "release MapJigsaw", "wait 4");
            Assert.Contains("MapName text=\"Step 2\"", Game.Show());
            Assert.DoesNotContain("[Sound] play SFX:lose", Game.Log());

            // A double skip advances only one step, from Step 2 to Step 3.
            Game.Run("key d", "key d", "wait 1");
            Assert.Contains("MapName text=\"Step 3\"", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Theory]
        [InlineData("")]
        [InlineData("fa-IR")]
        public void LostModuleOffersContinueOnceAndRewardedVideoReplaysWithTipsLine(string culture)
        {
            OpenList(0, culture);
            // A 0.3-second hold loses the module. The continue offer names the lost step, and the
            // test runs with a non-invariant number format to check the flow does not depend on
            // it.
            Game.Run("tap " + Item + "0/Select", "wait 1", "hold MapJigsaw 0.3", "wait 4.5");
            string screen = Game.Show();
            Assert.Contains("JigsawContinue", screen);
            Assert.Contains("plan text=\"Step 1\"", screen);
            Assert.Contains("[Sound] play SFX:lose", Game.Log());

            // With a ready video that gives its reward, Continue replays the same step and shows
            // the tips line. A second loss then goes straight to the result, because the offer is
            // made once per run.
            Services.Ads.RewardVideoReady = true;
            Services.Ads.RewardVideoRewards = true;
            Game.Run("tap Btn_Continue", "wait 1");
            screen = Game.Show();
            Assert.DoesNotContain("JigsawContinue", screen);
            Assert.Contains("MapName text=\"Step 1\"", screen);
            Assert.Contains("HintLine_Tips", screen);

            Game.Run("hold MapJigsaw 0.3", "wait 4.5");
            screen = Game.Show();
            Assert.DoesNotContain("JigsawContinue", screen);
            Assert.Contains("JigsawResult", screen);
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Theory]
        [InlineData("wait 10.5", false)]
        [InlineData("tap mask", false)]
        [InlineData("tap Btn_Continue", false)]
        [InlineData("tap Btn_Continue", true)]
        public void ContinueOfferEndsTheRunUnlessRewarded(string command, bool videoReady)
        {
            OpenList();
            Game.Run("tap " + Item + "0/Select", "wait 1", "hold MapJigsaw 0.3", "wait 4.5");
            // The video state is set after the offer opened, and the offer is still up 6 seconds
            // later. Timing out, tapping the mask, or Continue without a reward each close it and
            // show the result. The last case sets ready but not RewardVideoRewards.
            Services.Ads.RewardVideoReady = videoReady;
            Game.Run("wait 6");
            Assert.Contains("JigsawContinue", Game.Show());

            Game.Run(command, "wait 1");
            string screen = Game.Show();
            Assert.DoesNotContain("JigsawContinue", screen);
            Assert.DoesNotContain("JigsawController", screen);
            Assert.Contains("JigsawResult", screen);
        }

        [Fact]
        public void ResultOfCompletePuzzleSavesSharesAndOpensTheNext()
        {
            OpenList();
            // Three skips finish all three modules of puzzle 1. The save then holds grade 3 for
            // it, and the next puzzle goes from locked to 0, meaning open and unplayed.
            Game.Run("tap " + Item + "0/Select", "wait 1", "key d", "wait 1", "key d", "wait 1", "key d", "wait 2");
            string screen = Game.Show();
            Assert.Contains("crown", screen);
            Assert.Contains("btn_next", screen);
            Assert.DoesNotContain("btn_finish", screen);
            Assert.Equal(3, Count(screen, "icon texture=Jigasw_Win_1_"));
            Assert.DoesNotContain("question", screen);
            Assert.Equal(3, GameArchives.GetJigsawGarde("101001"));
            Assert.Equal(0, GameArchives.GetJigsawGarde("101002"));

            Game.Run("tap btn_shera");
            // Sharing writes the snapshot into the save folder and passes its path to the share
            // call.
            string png = Path.Combine(Game.DataPath, "_lastSnapShoot.png");
            Assert.True(File.Exists(png));
            Assert.Contains("[Share] 'I am playing #DrawIn! Let's play together!' http://jigsaw.example/share " + png, Game.Log());

            Game.Run("tap btn_next", "wait 1", "key d", "wait 1");
            Assert.Contains("111004 texture=Jigasw_Win_2_1", Game.Show());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void PiecesSavedKeepTheBestAndIncompletePuzzleKeepsNextLocked()
        {
            OpenList();
            // One module is won by skip and one is lost. Waiting 15 seconds lets the continue
            // offer expire, so the result shows one piece and two question marks, and the next
            // puzzle stays at -1, which is locked.
            Game.Run("tap " + Item + "0/Select", "wait 1", "key d", "wait 1", "hold MapJigsaw 0.3", "wait 15");
            string screen = Game.Show();
            Assert.Contains("JigsawResult", screen);
            Assert.Contains("low", screen);
            Assert.DoesNotContain("crown", screen);
            Assert.DoesNotContain("btn_next", screen);
            Assert.Equal(2, Count(screen, "question"));
            Assert.Equal(1, GameArchives.GetJigsawGarde("101001"));
            Assert.Equal(-1, GameArchives.GetJigsawGarde("101002"));

            // A retry that wins nothing keeps the saved best of 1 rather than lowering it to 0.
            Game.Run("tap btn_retry", "wait 1", "hold MapJigsaw 0.3", "wait 15");
            Assert.Contains("sp_question", Game.Show());
            Assert.Equal(1, GameArchives.GetJigsawGarde("101001"));

            Game.Run("tap btn_back", "wait 1.5");
            screen = Game.Show();
            Assert.Contains("JigaswListPanel", screen);
            Assert.Equal(1, Count(screen, "dot_on"));
        }

        [Fact]
        public void LastPuzzleEndsWithFinishInsteadOfNext()
        {
            OpenList(58);
            // With 58 puzzles done, child 8 of the scrolled list holds puzzle 59, which has four
            // modules, so four skips finish it. Since it is not the last puzzle, its result offers
            // next.
            Game.Run("tap " + Item + "8/Select", "wait 1", "key d", "wait 1", "key d", "wait 1", "key d", "wait 1", "key d", "wait 2");
            Assert.Contains("icon texture=Jigasw_Win_59_4", Game.Show());
            Assert.Contains("btn_next", Game.Show());
            Assert.DoesNotContain("btn_finish", Game.Show());

            Game.Run("tap btn_next", "wait 1");
            // Puzzle 60 has five modules, and being the last puzzle, its result offers finish
            // instead of next.
            for (int i = 0; i < 5; i++)
            {
                Game.Run("key d", "wait 1");
            }
            Game.Run("wait 1");
            string screen = Game.Show();
            Assert.Contains("icon texture=Jigasw_Win_60_5", screen);
            Assert.Contains("btn_finish", screen);
            // The check is limited to the text after the last JigsawResult, so it only looks at
            // the newest result panel.
            Assert.DoesNotContain("btn_next", screen.Substring(screen.LastIndexOf("JigsawResult")));

            Game.Run("tap btn_finish", "wait 1");
            Assert.Contains("JigaswListPanel", Game.Show());
            // 58 preset puzzles plus the two played here give 60 passed puzzles.
            Assert.Equal(60, GameArchives.GetJigsawPassLevelCount());
        }
    }
}
