/*
 * Runs a memory game on a 6-by-5 grid of 30 cards, where each of 15 pitches appears once as a
 * drawn note and once as a sound-only card. The constructor builds the grid and cards once, and
 * NewGame reassigns each card's pitch and face. CardOnClick keeps one selection per face and plays
 * the pitch of a sound-only card. When both selections are set, a 100 ms DispatcherTimer judges
 * the pair after a delay, scores it and clears the selections. Finished games go to Game for
 * saving, and the Scores popup reads its statistics back.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Resources;
using System.Windows.Threading;
using System.Windows.Input;
using Memo;
using System.Windows.Browser;

namespace TwinNotesOnline
{
    public partial class Page : UserControl
    {
        /// <summary>
        /// Indexed by each card's Tag; card j sits at column j / 5, row j % 5.
        /// </summary>
        private Card[] _cards = new Card[30];
        private int _score;
        private DispatcherTimer timer1 = new DispatcherTimer();
        /// <summary>
        /// Pairs removed in this deal; reaching 15 ends the game.
        /// </summary>
        private Int32 _PairMatched;
        /// <summary>
        /// Index of the selected drawn-note card, or -1 when none is chosen.
        /// </summary>
        private Int32 _selected1 = -1;
        /// <summary>
        /// Index of the selected sound-only card, or -1. When both selections are set, a pair is
        /// being judged and clicks are ignored.
        /// </summary>
        private Int32 _selected2 = -1;
        /// <summary>
        /// Points the next matched pair earns; starts at 20, drops on changed choices and misses,
        /// resets after a match and at each new deal.
        /// </summary>
        private Int32 _scoreForMove = 20;
        private int falseMoves;
        private bool _isMatch;
        private MediaElement mediaElement = new MediaElement();
        private StreamResourceInfo Gres;
        /// <summary>
        /// Ticks counted since the pair was completed, each 100 ms apart.
        /// </summary>
        private Int32 TimerTicks;
        private Int32 TicksNotePlayed;
        private Object o;

        public Page()
        {
            InitializeComponent();

            String[] notes = { "c1", "d1", "e1", "f1", "g1", "a1", "b1", "c2", "d2", "e2", "f2",  "g2",  "a2",  "b2", "c3" };

            String fn = string.Format("TwinNotesOnline;Component/Media/{0}.wma", notes[0]);
            Gres = Application.GetResourceStream(new Uri(fn, UriKind.Relative));
            LayoutRoot.Children.Add(mediaElement);

            // timer1_Tick counts these 100 ms ticks to time the match and mismatch displays.
            timer1.Interval = new TimeSpan(0, 0, 0, 0, 100);
            timer1.Tick += new EventHandler(timer1_Tick);

            for (Int32 i = 0; i < 5; i++)
            {
                RowDefinition row = new RowDefinition();
                row.Height = new GridLength(1, GridUnitType.Star);
                PanelCards.RowDefinitions.Add(row);
            }

            for (Int32 i = 0; i < 6; i++)
            {
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(1, GridUnitType.Star);
                PanelCards.ColumnDefinitions.Add(column);
            }

            Int32 j = 0;
            // The outer loop runs over columns and the inner one over rows, so cards are numbered
            // down each column.
            for (Int32 i = 0; i < 6; i++)
            {
                for (Int32 k = 0; k < 5; k++)
                {
                    Card card = new Card();
                    card.Margin = new Thickness(5, 5, 5, 5);
                    card.MouseLeftButtonDown += CardOnClick;
                    // Tag holds the card's array index, which CardOnClick stores as a selection.
                    card.Tag = j;
                    _cards[j] = card;
                    j++;
                    card.SetValue(Grid.ColumnProperty, i);
                    card.SetValue(Grid.RowProperty, k);
                    PanelCards.Children.Add(card);
                }
            }

            NewGame();
        }

        void NewGame()
        {
            YourScoreIs.Visibility = System.Windows.Visibility.Collapsed;
            _PairMatched = 0;
            // A pair still being judged, a pick and a lowered move's value belong to the old deal.
            timer1.Stop();
            _selected1 = -1;
            _selected2 = -1;
            _scoreForMove = 20;
            UnblockCards();
            _score = 0;
            Score.Text = "0";

            List<int> ids = new List<int>();

            for (Int32 i = 0; i < 30; i++)
            {
                ids.Add(i);
            }

            List<int> shuffledIds = new List<int>();
            Random r = new Random();
            // Each pass draws a random remaining id and removes it, so every id from 0 to 29
            // appears once, in random order.
            while (ids.Count > 0)
            {
                int Selector = r.Next(ids.Count);
                shuffledIds.Add(ids[Selector]);
                ids.RemoveAt(Selector);
            }

            Int32 cardId = 0;

            for (Int32 i = 0; i < 6; i++)
            {
                for (Int32 j = 0; j < 5; j++)
                {
                    Card card = _cards[cardId];

                    card.Panel.Stroke = new SolidColorBrush(Colors.Gray);
                    card.Visibility = Visibility.Visible;
                    // Ids 2n and 2n+1 share pair n (0 to 14), so both get note n % 7 and octave n
                    // / 7. For example, id 25 gives pair 12, note 5, octave 1.
                    card.Note = (Notes) ((shuffledIds[cardId] >> 1) % 7);
                    card.Octave = (shuffledIds[cardId] >> 1) / 7;
                    // Even ids show the staff and odd ids are sound-only, so each pair has one
                    // card of each kind.
                    card.IsNoteVisible = (shuffledIds[cardId] & 1) == 0;
                    card.Tag = cardId;
                    cardId++;
                    // The card's setters do not redraw, so Update applies the new values.
                    card.Update();
                }
            }
        }

        private void CardOnClick(object o, MouseEventArgs ea)
        {
            // With two cards chosen the timer is judging them, and clicks wait until it clears the
            // selections.
            if (_selected1 != -1 && _selected2 != -1)
            {
                return;
            }

            Card card = o as Card;

            bool ChangingSelection = false;
            TicksNotePlayed = 0;

            // Drawn cards fill slot 1 and sound-only cards fill slot 2. Choosing another card of
            // the same kind replaces the old one, grays it and counts as a changed choice.
            if (card.IsNoteVisible)
            {
                if (_selected1 != -1)
                {
                    ChangingSelection = true;
                    _cards[_selected1].Panel.Stroke = new SolidColorBrush(Colors.Gray);
                }

                _selected1 = (Int32)card.Tag;
                card.Panel.Stroke = new SolidColorBrush(Colors.Yellow);
            }
            else
            {
                if (_selected2 != -1)
                {
                    ChangingSelection = true;
                    _cards[_selected2].Panel.Stroke = new SolidColorBrush(Colors.Gray);
                }

                _selected2 = (Int32)card.Tag;
                card.Panel.Stroke = new SolidColorBrush(Colors.Yellow);

                String[] notes = { "c1", "d1", "e1", "f1", "g1", "a1", "b1", "c2", "d2", "e2", "f2", "g2", "a2", "b2", "c3" };

                // Note index plus 7 per octave gives 0 to 14, one entry of notes. For example,
                // index 5 in octave 1 picks entry 12.
                Int32 noteIndex = (Int32)card.Note + card.Octave * 7;
                String fn = string.Format("TwinNotesOnline;Component/Media/{0}.wma", notes[noteIndex]);
                StreamResourceInfo sri = Application.GetResourceStream(new Uri(fn, UriKind.Relative));
                card.MediaPlayer.Stop();
                card.MediaPlayer.SetSource(sri.Stream);
                card.MediaPlayer.Play();
          }


            if (_selected1 != -1 && _selected2 != -1)
            {
                // Hover stays off on every card until UnblockCards runs after judging.
                foreach (Card c in _cards)
                {
                    c.Hoverable = false;
                }

                Card card1 = _cards[_selected1];
                Card card2 = _cards[_selected2];


                // Both branches start the same delay; only _isMatch differs, and timer1_Tick reads
                // it later.
                if (card1.Note == card2.Note && card1.Octave == card2.Octave)
                {
                    timer1.Start();
                    TimerTicks = 0;
                    _isMatch = true;
                }
                else
                {
                    timer1.Start();
                    TimerTicks = 0;
                    _isMatch = false;
                }
            }

            // Each changed choice lowers the pair's value by 1, never below 0. This also applies
            // on the click that completes a pair.
            if (ChangingSelection && _scoreForMove > 0)
            {
                _scoreForMove--;
            }
        }

        void timer1_Tick(object sender, EventArgs e)
        {
            TimerTicks++;

            // Nothing changes for the first 5 ticks, so the chosen pair stays shown for about half
            // a second.
            if (TimerTicks > 5)
            {
                Card card1 = _cards[_selected1];
                card1.Panel.Stroke = new SolidColorBrush(Colors.Red);

                Card card2 = _cards[_selected2];

                // A match is removed at tick 6 and earns the current move value.
                if (_isMatch)
                {
                    card1.Visibility = System.Windows.Visibility.Collapsed;
                    card2.Visibility = System.Windows.Visibility.Collapsed;
                    _score += _scoreForMove;
                    _PairMatched++;

                    // At 15 pairs the board is empty; the result is recorded with the current time
                    // and saved.
                    if (_PairMatched >= 15)
                    {
                        Game.Instance.AddResult(_score, DateTime.Now);
                        Game.Save();
                        YourScoreIs.Visibility = System.Windows.Visibility.Visible;
                        YourScoreIs.Text = string.Format("Your Score is {0} ", _score);
                    }

                    Score.Text = _score.ToString();
                    // The move value resets for the next pair, then the selections clear so clicks
                    // work again.
                    _scoreForMove = 20;
                    _selected1 = -1;
                    _selected2 = -1;
                    timer1.Stop();
                    UnblockCards();
                }
                else
                {
                    Color color = Colors.Red;

                    card1.Panel.Stroke = new SolidColorBrush(color);
                    card2.Panel.Stroke = new SolidColorBrush(color);

                    // A miss stays red from tick 6 through 15 and is cleared at tick 16, about 1.6
                    // s after the pair was chosen.
                    if (TimerTicks > 15)
                    {
                        card1.Panel.Stroke = new SolidColorBrush(Colors.Gray);
                        card2.Panel.Stroke = new SolidColorBrush(Colors.Gray);

                        // The penalty shrinks as the value falls: 20 drops to 15, then 13, 11, 9,
                        // 8, and by 1 at a time down to 0.
                        if (_scoreForMove > 15)
                        {
                            _scoreForMove -= 5;
                        }
                        else if (_scoreForMove > 10)
                        {
                            _scoreForMove -= 2;
                        }
                        else if (_scoreForMove > 0)
                        {
                            _scoreForMove--;
                        }
                        _selected1 = -1;
                        _selected2 = -1;
                        timer1.Stop();
                        UnblockCards();
                    }
                }
            }
        }

        /// <summary>
        /// Re-enables hover on all 30 cards.
        /// </summary>
        private void UnblockCards()
        {
            foreach (Card card in _cards)
            {
                card.Hoverable = true;
            }
        }


        private void FullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Application.Current.Host.Content.IsFullScreen = !Application.Current.Host.Content.IsFullScreen;

            // Full screen takes the host's size; otherwise the page returns to 800 by 600.
            if (Application.Current.Host.Content.IsFullScreen)
            {
                this.Width = Application.Current.Host.Content.ActualWidth;
                this.Height = Application.Current.Host.Content.ActualHeight;
            }
            else
            {
                this.Width = 800;
                this.Height = 600;
            }
        }

        private void HowtoPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HowToPlay htp = new HowToPlay();
            htp.HowtoPlayPopup.Opacity = 0;
            htp.HowToPlayBorder.Opacity = 0;
            htp.HowtoPlayPopup.IsOpen = true;

            // Deferred so the popup is laid out and its ActualWidth and ActualHeight are known
            // before centering it on the page. Only then is the border made visible.
            this.Dispatcher.BeginInvoke(delegate()
            {
                htp.HowtoPlayPopup.HorizontalOffset = (Width - htp.HowToPlayBorder.ActualWidth) / 2;
                htp.HowtoPlayPopup.VerticalOffset = (Height - htp.HowToPlayBorder.ActualHeight) / 2;
                htp.HowToPlayBorder.Opacity = 100;
            });
        }

        private void Home_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Leaves the game by sending the browser window to a fixed absolute address.
            HtmlPage.Window.Navigate(new Uri("http://www.notesgame.example", UriKind.Absolute));
        }

        private void NewGame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NewGame();
        }

        private void Scores_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Scores scores = new Scores();
            scores.ScoresPopup.Opacity = 0;
            scores.ScoresBorder.Opacity = 0;
            scores.ScoresPopup.IsOpen = true;

            StatisticsValue stat = Game.Instance.GetStatistics();

            scores.GamesPlayed.Text = string.Format("  Games played: {0}", stat.GamesPlayed);
            // Statistics positions 4 down to 0 are listed as ranks 1 to 5.
            scores.Result1.Text = string.Format(" 1. {0}", stat[4]);
            scores.Result2.Text = string.Format(" 2. {0}", stat[3]);
            scores.Result3.Text = string.Format(" 3. {0}", stat[2]);
            scores.Result4.Text = string.Format(" 4. {0}", stat[1]);
            scores.Result5.Text = string.Format(" 5. {0}", stat[0]);

            // Centering waits for layout, the same way as in the how-to-play popup.
            this.Dispatcher.BeginInvoke(delegate()
            {
                scores.ScoresPopup.HorizontalOffset = (Width - scores.ScoresBorder.ActualWidth) / 2;
                scores.ScoresPopup.VerticalOffset = (Height - scores.ScoresBorder.ActualHeight) / 2;
                scores.ScoresBorder.Opacity = 100;
            });
        }

    }
}
