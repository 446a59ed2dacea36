/*
 * Draws one game card: a treble staff with a single whole note and up to three short ledger lines,
 * all built from shared vector geometry and scaled to the card's width. Note, Octave and
 * IsNoteVisible only store values, so Update must run afterwards to move the note and decide which
 * ledger lines and whether the staff are shown. A size change recomputes the scale and repeats the
 * same placement. Hovering starts a storyboard only while Hoverable is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;
using PathGeneration;

namespace TwinNotesOnline
{
    public partial class Card : UserControl
    {
        /// <summary>
        /// Ledger line below the staff, drawn at y = -0.5 in staff units. Octave 0 with note index
        /// 0 lands there.
        /// </summary>
        private Path lowShortLine = new Path();
        /// <summary>
        /// First ledger line above the staff, at y = 1.
        /// </summary>
        private Path highShortLine = new Path();
        /// <summary>
        /// Second ledger line above the staff, at y = 1.25. It is shown only in octave 2.
        /// </summary>
        private Path highShortLine2 = new Path();
        /// <summary>
        /// Shared by the staff geometry and all three ledger lines, so they scale together. ScaleY
        /// is negative to flip the y axis, so larger staff values are drawn higher.
        /// </summary>
        private ScaleTransform scaleTransform = new ScaleTransform();
        /// <summary>
        /// Moves only the whole note: X = 1 shifts it one staff unit right, and Y is set from note
        /// and octave.
        /// </summary>
        private TranslateTransform noteTransform = new TranslateTransform() {X = 1};
        private Notes m_Note;
        private int m_Octave;
        private bool m_IsNoteVisible = true;

        public Card()
        {
            InitializeComponent();
            UseLayoutRounding = true;

            Hoverable = true;

            this.MouseEnter += delegate(object sender, MouseEventArgs ea)
            {
                // The animation plays only while Hoverable is set; Page clears it while a chosen
                // pair is being judged.
                if (Hoverable) { myStoryboard.Begin(); }
            };
            this.MouseLeave += delegate(object sender, MouseEventArgs ea)
            {
                // Stopped on every leave, whether or not it was started.
                myStoryboard.Stop();
            };

            // Staff, clef and note are grouped so one transform positions them all.
            var gg = new GeometryGroup();
            gg.Children.Add(PathGenerator.GetStaff());
            gg.Children.Add(PathGenerator.GetTrebleCleff());


            var wholeNote = PathGenerator.GetWholeNote();
            wholeNote.Transform = noteTransform;
            gg.Children.Add(wholeNote);


            // TransformGroup applies its children in order: a point is first shifted by (0.4,
            // -1.8) and then scaled, so the offsets are in staff units, not pixels.
            var group = new TransformGroup();
            group.Children.Add(new TranslateTransform() { X = 0.4, Y = -1.8 });
            group.Children.Add(scaleTransform);
            gg.Transform = group;


            lowShortLine.Stroke = new SolidColorBrush(Colors.Black);
            lowShortLine.RenderTransform = myTransform3;
            lowShortLine.StrokeThickness = 2;
            LineGeometry myLineGeometry = new LineGeometry()
            {
                StartPoint = new Point(0.9, -0.5),
                EndPoint = new Point(1.5, -0.5)
            };
            // Uses the same group as the staff, so the ledger line stays aligned with the note at
            // any size.
            myLineGeometry.Transform = group;
            lowShortLine.Data = myLineGeometry;
            LayoutRoot.Children.Add(lowShortLine);

            highShortLine.Stroke = new SolidColorBrush(Colors.Black);
            highShortLine.RenderTransform = myTransform3;
            highShortLine.StrokeThickness = 2;
            myLineGeometry = new LineGeometry()
            {
                StartPoint = new Point(0.9, 1),
                EndPoint = new Point(1.5, 1)
            };
            myLineGeometry.Transform = group;
            highShortLine.Data = myLineGeometry;
            LayoutRoot.Children.Add(highShortLine);

            highShortLine2.Stroke = new SolidColorBrush(Colors.Black);
            highShortLine2.RenderTransform = myTransform3;
            highShortLine2.StrokeThickness = 2;
            myLineGeometry = new LineGeometry()
            {
                StartPoint = new Point(0.9, 1.25),
                EndPoint = new Point(1.5, 1.25)
            };
            myLineGeometry.Transform = group;
            highShortLine2.Data = myLineGeometry;
            LayoutRoot.Children.Add(highShortLine2);
            
            Staff.UseLayoutRounding = true;
            Staff.Stroke = new SolidColorBrush(Colors.Black);
            Staff.Fill = new SolidColorBrush(Colors.Black);
            Staff.StrokeThickness = 0.02;
            Staff.Data = gg;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The scale comes from width alone: width divided by 2.6, truncated down to a multiple
            // of 4. For example, width 270 gives 103.8; 103.8 / 4 truncates to 25, so the scale is
            // 100.
            double dim = availableSize.Width / 2.6;

            scaleTransform.ScaleX = (Int32)(dim / 4) * 4;
            scaleTransform.ScaleY = -(Int32)(dim / 4) * 4;

            return base.MeasureOverride(availableSize);
        }

        internal Notes Note
        {
            get { return m_Note; }
            set { m_Note = value; }
        }
        private void UpdateNote() {            
            // Each note step is 0.125 units and an octave is 7 steps, so index 4 in octave 0 sits
            // at 0. Index 0, octave 0 gives -0.5, the low ledger line. Index 5, octave 1 gives
            // 0.125 + 0.875 = 1, the first upper line. Index 0, octave 2 gives -0.5 + 1.75 = 1.25.
            noteTransform.Y = 0.125f * ((int)m_Note - 4) + (0.125f * m_Octave * 7);
            // Only index 0 of octave 0 falls below the staff far enough to need the lower line.
            if (m_Octave == 0 && (int)m_Note < 1)
            {
                lowShortLine.Visibility = Visibility.Visible;
            }
            else
            {
                lowShortLine.Visibility = Visibility.Collapsed;
            }

            // && binds tighter than ||, so the line shows for indices above 4 in octave 1, or for
            // any note in octave 2.
            if (1 == m_Octave && (int)m_Note > 4 || 2 == m_Octave)
            {
                highShortLine.Visibility = Visibility.Visible;
            }
            else
            {
                highShortLine.Visibility = Visibility.Collapsed;
            }
            // Octave 2 notes sit at 1.25 or higher, so they need both upper lines.
            if (2 == m_Octave)
            {
                highShortLine2.Visibility = Visibility.Visible;
            }
            else
            {
                highShortLine2.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Like Note, setting this does not redraw; Update has to be called.
        /// </summary>
        internal Int32 Octave { get { return m_Octave; } set { m_Octave = value; } }

        /// <summary>
        /// Read by the MouseEnter handler to decide whether the storyboard starts.
        /// </summary>
        internal Boolean Hoverable { get; set; }

        internal Boolean IsNoteVisible { 
            get { return m_IsNoteVisible; } 
            set { m_IsNoteVisible = value; } 
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// The order matters: UpdateNoteVisibility runs last, so hiding the note overrides any
        /// ledger lines UpdateNote just showed.
        /// </summary>
        internal void Update()
        {
            UpdateNote();
            UpdateNoteVisibility();
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs ee)
        {
            // Uses the laid-out width of LayoutRoot with the same 2.6 divisor and multiple-of-4
            // rule as MeasureOverride.
            var dim = LayoutRoot.ActualWidth / 2.6;

            scaleTransform.ScaleX = (Int32)(dim / 4) * 4;
            scaleTransform.ScaleY = -(Int32)(dim / 4) * 4;

            // Staff and the two lower-placed ledger paths get thickness 2 on every resize.
            var strokeThickness = Staff.StrokeThickness = 2;

            // Repeats UpdateNote's placement and ledger-line rules using the current property
            // values.
            noteTransform.Y = 0.125f * ((int)Note - 4) + (0.125f * Octave * 7);
            lowShortLine.StrokeThickness = strokeThickness;
            highShortLine.StrokeThickness = strokeThickness;

            if (Octave == 0 && (int)Note < 1)
            {
                lowShortLine.Visibility = Visibility.Visible;
            }
            else
            {
                lowShortLine.Visibility = Visibility.Collapsed;
            }

            if (1 == Octave && (int)Note > 4 || 2 == Octave)
            {
                highShortLine.Visibility = Visibility.Visible;
            }
            else
            {
                highShortLine.Visibility = Visibility.Collapsed;
            }

            if (2 == Octave)
            {
                highShortLine2.Visibility = Visibility.Visible;
            }
            else
            {
                highShortLine2.Visibility = Visibility.Collapsed;
            }

            // Reapplied last, so a hidden note stays hidden after resizing.
            UpdateNoteVisibility();
        }

        private void UpdateNoteVisibility()
        {
            // The staff is reset to visible first, so a card reused by a new deal shows it again
            // unless IsNoteVisible is false.
            Staff.Visibility = Visibility.Visible;

            if (!this.m_IsNoteVisible)
            {
                Staff.Visibility = Visibility.Collapsed;
                lowShortLine.Visibility = Visibility.Collapsed;
                highShortLine.Visibility = Visibility.Collapsed;
                highShortLine2.Visibility = Visibility.Collapsed;
            }
        }

        private void LayoutRoot_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
