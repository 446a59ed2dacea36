/*
 * Hosts the how-to-play popup, which Page opens and centers; its button closes the popup again.
 */
using System.Windows;
using System.Windows.Controls;

namespace TwinNotesOnline
{
    public partial class HowToPlay : UserControl
    {
        public HowToPlay()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            HowtoPlayPopup.IsOpen = false;
        }
    }
}
