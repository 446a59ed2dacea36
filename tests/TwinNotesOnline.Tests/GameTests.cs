/*
 * Tests for the program's statistics and for how Game reads them back from the isolated-storage
 * file named Game. Restart loads the program's assembly a second time in a new
 * AssemblyLoadContext, so that copy's Game.Instance is built again from the saved file, as on the
 * next start. Its types are not the test's types, so the statistics come back as dynamic.
 * StartBlank and Restart are also used by JobTests, and every test shares the process-wide program
 * state and saved file, which is why parallel runs are turned off.
 */
using System;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.Loader;
using Memo;
using Xunit;

// The program's state (Application.Current, Game.Instance, the saved file) is one for the process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TwinNotesOnline.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Loads the program afresh, as its next start does, and gives back the statistics that
        /// Game read from storage.
        /// </summary>
        internal static dynamic Restart()
        {
            // The collectible context gets its own copy of the assembly and so its own static
            // Game.Instance, which reads storage afresh; the copy running the tests keeps its
            // instance untouched.
            Assembly program = new AssemblyLoadContext("next start", true).LoadFromAssemblyPath(typeof(Game).Assembly.Location);
            Type game = program.GetType("Memo.Game");
            object instance = game.GetProperty("Instance").GetValue(null);
            // GetStatistics is non-public, so it is found with instance and non-public binding
            // flags and invoked on the new copy's instance.
            return game.GetMethod("GetStatistics", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, null);
        }

        /// <summary>
        /// Gives this start blank statistics, as a first start has.
        /// </summary>
        internal static void StartBlank()
        {
            // Only the in-memory _bestResults of this copy is replaced, and the saved file is not
            // touched, so the file changes only when the game itself saves.
            typeof(Game).GetField("_bestResults", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game.Instance, new StatisticsValue());
        }

        internal static void DeleteSavedGame()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists("Game"))
                {
                    store.DeleteFile("Game");
                }
            }
        }

        [Fact]
        public void StatisticsKeepTheFiveBestInAscendingOrderWithTheirDatesAndCountEveryGame()
        {
            var stat = new StatisticsValue();
            // Empty statistics give an empty string for place 4.
            Assert.Equal("", stat[4]);

            // Seven games on days 1 to 7: the five best in ascending order are 20, 30, 40, 50 and
            // 60, so 10 and 5 drop out, yet GamesPlayed counts all 7. Score 20 was the fourth
            // game, hence day 4 in Dates[0], and 60, the fifth game, is at index 4 with day 5.
            int[] scores = { 30, 10, 50, 20, 60, 40, 5 };
            for (int i = 0; i < scores.Length; i++)
            {
                stat.AddResult(scores[i], new DateTime(2026, 1, i + 1, 18, 30, 0));
            }

            Assert.Equal(7, stat.GamesPlayed);
            Assert.Equal(new[] { 20, 30, 40, 50, 60 }, stat.Scores);
            Assert.Equal(new DateTime(2026, 1, 4, 18, 30, 0), stat.Dates[0]);
            DateTime best = new DateTime(2026, 1, 5, 18, 30, 0);
            Assert.Equal("60 points " + best.ToString("d") + " " + best.ToString("t"), stat[4]);
        }

        [Fact]
        public void AMissingSavedFileGivesBlankStatisticsAndAnUnreadableOneIsDeleted()
        {
            DeleteSavedGame();
            dynamic stat = Restart();
            Assert.Equal(0, stat.GamesPlayed);
            Assert.Equal("", stat[4]);

            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var file = store.CreateFile("Game"))
                {
                    // Three arbitrary bytes make an unreadable file, which the next start must
                    // treat as no statistics and then delete.
                    file.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
                Assert.Equal(0, Restart().GamesPlayed);
                Assert.False(store.FileExists("Game"));
            }
        }
    }
}
