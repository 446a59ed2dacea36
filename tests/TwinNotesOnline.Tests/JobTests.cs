/*
 * Tests each job of the program through PluginHost.Host, which builds the Page and takes text
 * commands such as "click PanelCards 3", "enter …" and "leave …". xUnit makes a new JobTests for
 * each test, so each one starts from a fresh host and a fresh deal. The constructor sends console
 * output to m_Output, where the host's reports (sound played, browser actions, full screen) are
 * read, and Dispose restores the console. Cards and the helpers built on it read the grid's
 * children again at each use.
 */
using System;
using System.Collections.Generic;
using StringWriter = System.IO.StringWriter;
using TextWriter = System.IO.TextWriter;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Memo;
using PluginHost;
using Xunit;

namespace TwinNotesOnline.Tests
{
    /// <summary>
    /// Each job of the program, started and driven as the plug-in host does.
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// The console writer in use before the test, kept so Dispose can put it back.
        /// </summary>
        private readonly TextWriter m_Console = Console.Out;
        private readonly StringWriter m_Output = new StringWriter();
        private readonly Host m_Host;
        private readonly Page m_Page;

        public JobTests()
        {
            // Redirected before the Host is made, so everything the host writes lands in m_Output.
            Console.SetOut(m_Output);
            m_Host = new Host();
            m_Page = (Page)m_Host.Root;
        }

        public void Dispose()
        {
            Console.SetOut(m_Console);
        }

        /// <summary>
        /// The card order is the children's order, so an index here is the one the click command
        /// expects.
        /// </summary>
        private List<Card> Cards { get { return m_Page.PanelCards.Children.Cast<Card>().ToList(); } }

        /// <summary>
        /// Each pair has exactly one card with its note shown, so at the start this holds 15 cards.
        /// </summary>
        private List<Card> Written { get { return Cards.Where(c => c.IsNoteVisible).ToList(); } }

        private Card Twin(Card card)
        {
            // Single throws unless exactly one other card has the same note and octave.
            return Cards.Single(c => c != card && c.Note == card.Note && c.Octave == card.Octave);
        }

        private static string Name(Card card)
        {
            // The octave is shown one higher, so a card whose Note prints as C at octave 0 is
            // named c1.
            return card.Note.ToString().ToLower() + (card.Octave + 1);
        }

        private void Click(Card card)
        {
            m_Host.Execute("click PanelCards " + Cards.IndexOf(card));
        }

        private static Color Stroke(Card card)
        {
            return ((SolidColorBrush)card.Panel.Stroke).Color;
        }

        private int ScoreForMove()
        {
            // _scoreForMove is private, so it is read by reflection.
            return (int)typeof(Page).GetField("_scoreForMove", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_Page);
        }

        [Fact]
        public void StartShowsThePageWithItsMenuScoreZeroAndThirtyCardsDealtInPairs()
        {
            Assert.Equal(new Size(800, 600), new Size(m_Page.ActualWidth, m_Page.ActualHeight));
            Assert.All(new[] { "New Game", "Scores", "How to play", "Full screen", "Home" }, t => Assert.NotNull(m_Host.Find(t)));
            Assert.Equal("0", m_Page.Score.Text);
            Assert.Equal(6, m_Page.PanelCards.ColumnDefinitions.Count);
            Assert.Equal(5, m_Page.PanelCards.RowDefinitions.Count);
            Assert.Equal(30, Cards.Count);
            var pairs = Cards.GroupBy(Name).ToList();
            Assert.Equal(15, pairs.Count);
            // Ordered by IsNoteVisible, each pair must read false then true: one card shows the
            // note and its twin hides it.
            Assert.All(pairs, p => Assert.Equal(new[] { false, true }, p.Select(c => c.IsNoteVisible).OrderBy(v => v)));
        }

        [Fact]
        public void CardFaceDrawsTheNoteAtItsHeightWithItsLedgerLinesAndScalesInFours()
        {
            // For each note name, the start Y of every ledger line that should be visible; notes
            // not listed draw none.
            var ledgers = new Dictionary<string, double[]> { { "c1", new[] { -0.5 } }, { "a2", new[] { 1.0 } }, { "b2", new[] { 1.0 } }, { "c3", new[] { 1.0, 1.25 } } };
            foreach (Card card in Cards)
            {
                var drawn = card.LayoutRoot.Children.OfType<Path>()
                    .Where(p => p != card.Staff && p.Visibility == Visibility.Visible)
                    .Select(p => ((LineGeometry)p.Data).StartPoint.Y);
                // A card with its note hidden must show no ledger line and, below, a collapsed
                // staff.
                double[] expected = card.IsNoteVisible && ledgers.ContainsKey(Name(card)) ? ledgers[Name(card)] : new double[0];
                Assert.Equal(expected, drawn);
                Assert.Equal(card.IsNoteVisible ? Visibility.Visible : Visibility.Collapsed, card.Staff.Visibility);
                var note = (TranslateTransform)((GeometryGroup)card.Staff.Data).Children[2].Transform;
                // The note sits 0.125 lower per step up the scale: note index 4 at octave 0 gives
                // 0, and one octave higher adds 7 × 0.125 = 0.875, compared to 6 decimal places.
                Assert.Equal(0.125 * ((int)card.Note - 4 + 7 * card.Octave), note.Y, 6);
            }

            Card first = Cards[0];
            // The second transform in the staff geometry's group is its scale.
            var scale = (ScaleTransform)((TransformGroup)first.Staff.Data.Transform).Children[1];
            double small = scale.ScaleX;
            m_Page.Width = 1000;
            // An empty command, after which the tests expect the wider page to be laid out again.
            m_Host.Execute("");
            Assert.All(new[] { small, scale.ScaleX }, s => Assert.Equal(0, s % 4));
            // The scale is the card width over 2.6, rounded down to a multiple of 4: a width of
            // 130 gives 50, then 12.5 fours, so 12 × 4 = 48.
            Assert.Equal(Math.Floor(first.ActualWidth / 2.6 / 4) * 4, scale.ScaleX);
            Assert.True(scale.ScaleX > small);
        }

        [Fact]
        public void PickingMarksTheCardYellowPlaysTheHiddenNoteAndAChangedChoiceCostsAPoint()
        {
            Card first = Written[0];
            Card second = Written[1];
            Click(first);
            Assert.Equal(Colors.Yellow, Stroke(first));

            // Picking a second card moves the choice, so the first turns grey again.
            Click(second);
            Assert.Equal(Colors.Gray, Stroke(first));
            Assert.Equal(Colors.Yellow, Stroke(second));

            Click(Twin(second));
            // Clicking the hidden twin plays the chosen note's sound, Media/ plus its name plus
            // .wma.
            Assert.Contains("Sound: plays Media/" + Name(second) + ".wma", m_Output.ToString());
            // The match is worth 20, less 1 point for the changed choice.
            Assert.Equal("19", m_Page.Score.Text);
        }

        [Fact]
        public void AMatchScoresTwentyAndAMissTurnsRedIgnoresClicksThenTurnsGreyAndLowersTheNextMatch()
        {
            Card matched = Written[0];
            Click(matched);
            Click(Twin(matched));
            Assert.Equal(Visibility.Collapsed, matched.Visibility);
            Assert.Equal(Visibility.Collapsed, Twin(matched).Visibility);
            Assert.Equal("20", m_Page.Score.Text);

            Card card = Written[1];
            // The hidden card of a different pair, so this pick is a miss.
            Card wrong = Twin(Written[2]);
            Click(card);
            Click(wrong);
            Assert.Equal(Colors.Red, Stroke(card));
            Assert.Equal(Colors.Red, Stroke(wrong));
            // While the miss is shown, clicks are ignored: the twin stays grey and no sound plays.
            Click(Twin(card));
            Assert.Equal(Colors.Gray, Stroke(Twin(card)));
            Assert.DoesNotContain("Media/" + Name(card), m_Output.ToString());

            m_Host.Execute("");
            Assert.Equal(Colors.Gray, Stroke(card));
            Assert.Equal(Colors.Gray, Stroke(wrong));
            Click(card);
            Click(Twin(card));
            // After one miss the next match is worth 15, so the score goes from 20 to 35.
            Assert.Equal("35", m_Page.Score.Text);
        }

        [Fact]
        public void EachMissLowersTheMovesValueToZeroAndNoFurther()
        {
            var values = new List<int>();
            for (int i = 0; i < 14; i++)
            {
                Click(Written[0]);
                // Written[0] and the twin of Written[1] never match, so each round is a miss.
                Click(Twin(Written[1]));
                m_Host.Execute("");
                values.Add(ScoreForMove());
            }
            // From 20, the first miss takes 5, the next three take 2 each, then each takes 1, and
            // the value stops at 0.
            Assert.Equal(new[] { 15, 13, 11, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0, 0 }, values);
        }

        [Fact]
        public void FifteenMatchesShowTheScoreAndSaveItInTheStatistics()
        {
            GameTests.StartBlank();
            DateTime start = DateTime.Now;
            foreach (Card card in Written)
            {
                Click(card);
                Click(Twin(card));
            }

            Assert.Equal(Visibility.Visible, m_Page.YourScoreIs.Visibility);
            // 15 matches of 20 give 300; the text ends with a space.
            Assert.Equal("Your Score is 300 ", m_Page.YourScoreIs.Text);
            dynamic saved = GameTests.Restart();
            Assert.Equal(1, saved.GamesPlayed);
            // Scores are ascending, so the best, 300, is at index 4.
            Assert.Equal(300, saved.Scores[4]);
            // The saved date must fall between one second before play began and now.
            Assert.InRange((DateTime)saved.Dates[4], start.AddSeconds(-1), DateTime.Now);
        }

        [Fact]
        public void ScoresShowGamesPlayedAndTheBestFirstAndTheNextStartReadsThemBack()
        {
            GameTests.StartBlank();
            var date = new DateTime(2026, 3, 1, 9, 15, 0);
            Game.Instance.AddResult(40, date);
            Game.Instance.AddResult(60, date.AddDays(1));
            Game.Save();

            m_Host.Execute("click Scores");
            var panel = (StackPanel)((Border)m_Host.Popups.Single().Child).Child;
            string[] lines = ((TextBlock)panel.Children[1]).Text.Split('\n');
            // The date part comes from the second day, and its time of day equals the first day's,
            // since AddDays keeps the time.
            string best = " 1. 60 points " + date.AddDays(1).ToString("d") + " " + date.ToString("t");
            // The list holds games played, then the best score first, and an empty line for place
            // 3.
            Assert.Equal(new[] { "  Games played: 2", best, " 2. 40 points " + date.ToString("d") + " " + date.ToString("t"), " 3. " }, lines.Take(4));
            // Game.Save wrote the file, so a fresh start reads the same best result, without the
            // rank prefix.
            Assert.Equal(best, " 1. " + GameTests.Restart()[4]);

            m_Host.Execute("click Close");
            Assert.Empty(m_Host.Popups);
        }

        [Fact]
        public void HowToPlayOpensTheRulesAndCloseHidesThem()
        {
            m_Host.Execute("click How to play");
            Assert.Contains("Pick a card", ((TextBlock)((StackPanel)((Border)m_Host.Popups.Single().Child).Child).Children[1]).Text);

            m_Host.Execute("click Close");
            Assert.Empty(m_Host.Popups);
        }

        [Fact]
        public void NewGameDealsAgainZeroesTheScoreAndShowsAllCards()
        {
            Click(Written[0]);
            Click(Twin(Written[0]));
            // The names and visibility of all cards in order, to tell this deal from the next.
            string deal = string.Join(" ", Cards.Select(c => Name(c) + c.IsNoteVisible));

            m_Host.Execute("click New Game");
            Assert.Equal("0", m_Page.Score.Text);
            Assert.All(Cards, c => Assert.Equal(Visibility.Visible, c.Visibility));
            Assert.NotEqual(deal, string.Join(" ", Cards.Select(c => Name(c) + c.IsNoteVisible)));

            // Neither a pair being judged, nor a pick, nor a lowered move's value goes on into the next deal.
            Click(Written[1]);
            // Leaves a miss being judged when the new deal starts.
            Click(Twin(Written[2]));
            m_Host.Execute("click New Game");
            // A miss blocks hover, so all cards must be hoverable again after the new deal.
            Assert.All(Cards, c => Assert.True(c.Hoverable));
            Click(Written[0]);
            // A changed choice left over, which must neither carry its pick nor cost a point in
            // the next deal.
            Click(Written[1]);
            m_Host.Execute("click New Game");
            Card hidden = Twin(Written[0]);
            Click(hidden);
            Assert.Equal(Colors.Yellow, Stroke(hidden));
            Click(Twin(hidden));
            // A full 20 shows the move's value was not lowered by the earlier deal.
            Assert.Equal("20", m_Page.Score.Text);
        }

        [Fact]
        public void FullScreenTakesTheScreensSizeAndLeavingItGivesBack800By600()
        {
            m_Host.Execute("click Full screen");
            // Full screen takes the host's screen size.
            Assert.Equal(Host.ScreenSize, new Size(m_Page.ActualWidth, m_Page.ActualHeight));

            m_Host.Execute("click Full screen");
            Assert.Equal(new Size(800, 600), new Size(m_Page.ActualWidth, m_Page.ActualHeight));
            Assert.Contains("full screen on", m_Output.ToString());
            // Leaving full screen must be the last thing written.
            Assert.EndsWith("full screen off" + Environment.NewLine, m_Output.ToString());
        }

        [Fact]
        public void HomeSendsTheBrowserToTheGamesSite()
        {
            m_Host.Execute("click Home");
            // The output must be exactly this one line.
            Assert.Equal("Browser: goes to http://www.notesgame.example/" + Environment.NewLine, m_Output.ToString());
        }

        [Fact]
        public void HoverLiftsACardUnlessAPairIsJudged()
        {
            Card card = Cards[0];
            var panel = (TranslateTransform)card.Panel.RenderTransform;
            var staff = (TranslateTransform)card.Staff.RenderTransform;
            m_Host.Execute("enter PanelCards 0");
            // Hover moves both the panel and the staff by -3 on each axis, and leaving puts them
            // back at 0.
            Assert.Equal(new[] { -3.0, -3, -3, -3 }, new[] { panel.X, panel.Y, staff.X, staff.Y });
            m_Host.Execute("leave PanelCards 0");
            Assert.Equal(new[] { 0.0, 0, 0, 0 }, new[] { panel.X, panel.Y, staff.X, staff.Y });

            Click(Written[1]);
            Click(Twin(Written[2]));
            m_Host.Execute("enter PanelCards 0");
            // While a miss is being judged, hovering does not move the card.
            Assert.Equal(0, panel.X);
        }

        [Fact]
        public void AnUnhandledErrorIsReportedToThePageAsAScriptError()
        {
            Cards[0].MouseEnter += delegate { throw new InvalidOperationException("no \"note\""); };
            m_Host.Execute("enter PanelCards 0");
            // The double quotes in the exception message are reported as single quotes.
            Assert.StartsWith("Browser: runs throw new Error(\"Unhandled Error in Silverlight 2 Application no 'note'", m_Output.ToString());
        }

        [Fact]
        public void ShadowTextShowsItsTextTwiceAndTheButtonHighlightsOnEnter()
        {
            // The shadow run shows the same text as the score.
            Assert.Equal("0", m_Page.Score.ShadowRun.Text);
            m_Page.Score.Text = "35";
            Assert.Equal("35", m_Page.Score.Text);

            var button = new ShadowButton { Text = "Play" };
            Assert.Equal("Play", button.Text);
            Assert.Equal("Play", button.ShadowRun.Text);
            m_Host.Enter(button);
            // Entering the button moves its shadow 2 to the right.
            Assert.Equal(2, button.ShadowTransform.X);
        }
    }
}
