/*
 * Drives the game through the Game helper's scripted commands (wait, tap, key) and checks the
 * first start, the kept consent choice, the back key and the start button. Each check is made
 * against the text dump from Game.Show or the event lines from Game.Log.
 */
using DrawIn.Example;
using UnityEngine;
using Xunit;

namespace DrawIn.Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstStartShowsHomeWithConsentTipAndMusic()
        {
            // With acceptConsent false, the home screen is expected to carry the TopGdprTips tip,
            // and the log must hold the background music line and no error line.
            Game.Start(acceptConsent: false);
            Game.Run("wait 1");
            string screen = Game.Show();
            Assert.Contains("GameHome", screen);
            Assert.Contains("btn_start", screen);
            Assert.Contains("TopGdprTips", screen);
            Assert.Contains("[Sound] background BGM:bg", Game.Log());
            Assert.DoesNotContain("error:", Game.Log());
        }

        [Fact]
        public void AcceptedConsentIsKeptForLaterStarts()
        {
            Game.Start(acceptConsent: false);
            Game.Run("tap btn_accept", "wait 0.5");
            Assert.DoesNotContain("TopGdprTips", Game.Show());
            Assert.Contains("[MT] gdpr", Game.Log());

            // The tip must still be absent after Restart, which is what shows the accepted consent
            // outlasts a new start.
            Game.Restart();
            Game.Run("wait 0.5");
            Assert.DoesNotContain("TopGdprTips", Game.Show());
            Assert.Contains("GameHome", Game.Show());
        }

        [Fact]
        public void EscapeSendsTheBackKeyAction()
        {
            Game.Start();
            Game.Run("key Escape");
            // Only the logged native action number is checked here, not any change on screen.
            Assert.Contains("[Native] action 16", Game.Log());
        }

        [Fact]
        public void StartButtonOpensModeSelectWithLevelsPassed()
        {
            Game.Start();
            Game.Run("tap btn_start", "wait 1");
            string screen = Game.Show();
            Assert.Contains("MapClassPanel", screen);
            Assert.DoesNotContain("GameHome", screen);
            // A default start is expected to show the slider text exactly as 0/20.
            Assert.Contains("levelSlider text=\"0/20\"", screen);
        }
    }
}
