/*
 * Holds one shared game object with its settings and best-score table, and keeps that table in
 * isolated storage under the file name "Game". The static constructor loads the table the first
 * time the class is used, and deletes the file if it can't be read. Save writes the table back.
 * Only the statistics go to storage; Transpose and InstrumentForce stay in memory. Results flow
 * through AddResult into StatisticsValue, which counts games played and keeps the top five scores
 * sorted in ascending order with their dates.
 */
using System;
using System.Runtime.Serialization;
using System.IO.IsolatedStorage;
using System.IO;

using TwinNotesOnline;

namespace Memo
{
    [DataContract]
    public class Game
    {
        /// <summary>
        /// Transpose starts at 0 and InstrumentForce at 100. Neither is written by Save or read at
        /// load, so every run starts from these values.
        /// </summary>
        private int _transpose = 0;
        private StatisticsValue _bestResults = new StatisticsValue();
        private int _instrumentForce = 100;

        /// <summary>
        /// The constructor is private so that Instance is the only object; the static constructor
        /// then fills in its statistics.
        /// </summary>
        private Game()
        {
        }

        public int Transpose
        {
            get
            {
                return _transpose;
            }
            set
            {
                _transpose = value;
            }
        }

        public int InstrumentForce
        {
            get
            {
                return _instrumentForce;
            }
            set
            {
                _instrumentForce = value;
            }
        }
        /// <summary>
        /// Static field initializers run before the static constructor body, so _instance already
        /// exists when the loaded statistics are assigned into it.
        /// </summary>
        static Game _instance = new Game();
        public static Game Instance
        {
            get
            {
                return _instance;
            }
        }
        internal StatisticsValue GetStatistics()
        {
            return _bestResults;
        }
        internal void AddResult(int score, DateTime date)
        {
            _bestResults.AddResult(score, date);
        }

        static Game()
        {
            try
            {
                // Any failure here is absorbed by the outer catch, which leaves the empty
                // StatisticsValue made by the field initializer.
                using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    IsolatedStorageFileStream isStream = null;

                    try
                    {
                        // FileMode.Open throws when no file exists yet, as on the first run; the
                        // table then keeps its defaults.
                        isStream = new IsolatedStorageFileStream("Game", FileMode.Open, userStore);
                        var serializer = new DataContractSerializer(_instance._bestResults.GetType());
                        _instance._bestResults = (StatisticsValue)serializer.ReadObject(isStream);
                    }
                    catch (Exception)
                    {
                        isStream.Close();
                        // Deleting the unreadable file lets the next Save write a fresh table
                        // instead of the load hitting the same data on every launch.
                        userStore.DeleteFile("Game");
                    }
                    finally
                    {
                        isStream.Close();
                    }
                }
            }
            catch (Exception)
            {
                // Just start with blank state.
            }

        }
        /// <summary>
        /// FileMode.Create makes or truncates the file, so each call replaces the whole table.
        /// Serialization errors are swallowed, and the method returns true either way.
        /// </summary>
        internal static bool Save()
        {
            using (var userStore = IsolatedStorageFile.GetUserStoreForApplication())
            {
                using (var isStream = new IsolatedStorageFileStream("Game", FileMode.Create, userStore))
                {
                    try
                    {
                        var result = Instance.GetStatistics();
                        var serializer = new DataContractSerializer(result.GetType());
                        serializer.WriteObject(isStream, result);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            return true;
        }
    }

    [DataContract]
    public class StatisticsValue
    {
        /// <summary>
        /// Sets the number of best-score slots. Scores and Dates both have this length, and entries
        /// at the same index belong together.
        /// </summary>
        const int SCORES_NUM = 5;

        int _gamesPlayed;

        [DataMember]
        public int GamesPlayed
        {
            get
            {
                return _gamesPlayed;
            }
            set
            {
                _gamesPlayed = value;
            }
        }

        [DataMember]
        public int[] Scores = new int[SCORES_NUM];

        [DataMember]
        public DateTime[] Dates = new DateTime[SCORES_NUM];

        /// <summary>
        /// A score of -1 marks an empty slot. Any real score of 0 or more beats it, and the indexer
        /// shows an empty slot as an empty string.
        /// </summary>
        public StatisticsValue()
        {
            for (int i = 0; i < SCORES_NUM; i++)
            {
                Scores[i] = -1;
                Dates[i] = DateTime.MinValue;
            }
        }
        /// <summary>
        /// A result above the lowest slot overwrites it and the array is re-sorted, which keeps the
        /// five highest scores. Example: adding 40 to {-1,-1,-1,-1,-1} gives {-1,-1,-1,-1,40}. A
        /// score not above the lowest kept score is dropped, though GamesPlayed still counts it.
        /// </summary>
        public void AddResult(int score, DateTime date)
        {
            _gamesPlayed++;
            if (score <= Scores[0])
            {
                return;
            }
            Scores[0] = score;
            Dates[0] = date;

            // Sorts Scores in ascending order and moves each Dates entry along with its score, so
            // index 0 again holds the lowest score and index 4 the best.
            Array.Sort(Scores, Dates);
        }
        /// <summary>
        /// Formats slot i (0 to 4) as the score, the short date and the short time in the current
        /// culture. For example, 40 in slot 4 gives "40 points " followed by the date and time, and
        /// an empty slot gives "".
        /// </summary>
        public string this[int i]
        {
            get
            {
                if (Scores[i] >= 0)
                    return Scores[i].ToString() + " points " + Dates[i].ToString("d") + " " + Dates[i].ToString("t");
                else
                    return "";
            }
        }
    }





    public enum CleffEnum { Treble, Bass, Both };
    public enum ModeEnum { Advanced, Easy };
    public enum PairsEnum { Tone_vs_Note, Tone_vs_Tone };
}
