using System;
using System.Globalization;
using System.IO;
using DrawIn.Example;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DrawIn.Tests
{
    /// Starts the game the way the example does, on a fresh save folder, and drives it with the example's commands.
    static class Game
    {
        /// <summary>
        /// Set by Start and reused by Restart, so a restart opens the same save.
        /// </summary>
        public static string DataPath;

        /// `culture` is the device's number format ("" for the invariant one).
        public static void Start(bool acceptConsent = true, string culture = "")
        {
            // new CultureInfo("") is the invariant culture. The game runs under the culture set
            // here.
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            DataPath = Path.Combine(Path.GetTempPath(), "drawin-tests", Guid.NewGuid().ToString("N"));
            Host.Start(DataPath);
            if (acceptConsent)
            {
                // Accepting consent lets the start screen follow.
                Run("tap btn_accept");
            }
            // Half a second lets the opening panels settle.
            Run("wait 0.5");
        }

        /// Starts again on the same save, as a player opening the game a second time.
        public static void Restart()
        {
            Host.Start(DataPath);
        }

        public static string Run(params string[] lines)
        {
            string output = string.Empty;
            foreach (string line in lines)
            {
                // The output of each command is appended in the order given.
                output += Host.Run(line);
            }
            return output;
        }

        public static string Show()
        {
            return Player.Show();
        }

        public static string Log()
        {
            return string.Join("\n", Player.Log);
        }
    }
}
