/*
 * Runs the control's animation: when the control loads, it looks up the storyboard resource named
 * myStoryboard and starts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for LoadingDots.xaml
    /// </summary>
    public partial class LoadingDots : UserControl
    {
        public LoadingDots()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws if the key is not found.
            Storyboard storyBoard = (Storyboard)this.FindResource("myStoryboard");
            storyBoard.Begin();
        }
    }
}
