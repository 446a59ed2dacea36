/*
 * A user control that shows its text in a main run and a shadow run, with no animation; setting
 * Text writes both runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TwinNotesOnline
{
    public partial class ShadowLabel : UserControl
    {        

        public ShadowLabel()
        {
            InitializeComponent();
        }
        public string Text
        {
            get { return TextBlock.Text; }
            set
            {
                TextRun.Text = value;
                ShadowRun.Text = value;
            }
        }
    }
}
