/*
 * Code-behind for the About dialog: it loads its markup and closes itself when its button is
 * clicked.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

       
    }
}
