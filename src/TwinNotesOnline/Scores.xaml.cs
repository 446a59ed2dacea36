/*
 * Hosts the high-score popup that Page fills, opens and centers; its button closes it.
 */
using System.Windows;
using System.Windows.Controls;

namespace TwinNotesOnline
{
    public partial class Scores : UserControl
    {
        public Scores()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            ScoresPopup.IsOpen = false;
        }
    }
}
