/*
 * A user control that shows its text in a main run and a shadow run and plays a storyboard on
 * mouse entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TwinNotesOnline
{
    public partial class ShadowButton : UserControl
    {        
        public ShadowButton()
        {
            InitializeComponent();

            // Begin is called on every mouse entry and restarts the storyboard from its start.
            this.MouseEnter += (o, ea) =>
                {
                    myStoryboard.Begin();
                };
        }
        public string Text
        {
            get { return TextBlock.Text; }
            set
            {
                // Both runs get the same string so the text and its shadow always match.
                TextRun.Text = value;
                ShadowRun.Text = value;
            }
        }
    }
}
