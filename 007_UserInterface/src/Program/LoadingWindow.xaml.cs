/*
 * The loading splash window, which fades out and then stops its own dispatcher. FadeOutAndClose
 * animates Opacity from 1 to 0 over 500 ms after a one-second delay. When the storyboard
 * completes, the window's dispatcher shuts down, which ends the message loop of the thread that
 * owns it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Program
{
    /// <summary>
    /// Interaction logic for LoadingWindow.xaml
    /// </summary>
    public partial class LoadingWindow : Window
    {
        public LoadingWindow()
        {
            InitializeComponent();
        }

        public void FadeOutAndClose()
        {
            var animation1 = new System.Windows.Media.Animation.DoubleAnimation(1, 0, new Duration(TimeSpan.FromMilliseconds(500)));
            // The target is found by the window's Name within its own scope when Begin(this) runs,
            // so the window needs a Name.
            System.Windows.Media.Animation.Storyboard.SetTargetName(animation1, this.Name);
            System.Windows.Media.Animation.Storyboard.SetTargetProperty(animation1, new PropertyPath(Window.OpacityProperty));

            // Create a storyboard to contain the animations.
            var fadeOutStoryBoard = new System.Windows.Media.Animation.Storyboard { BeginTime = TimeSpan.FromSeconds(1), Children = { animation1 } };
            fadeOutStoryBoard.Completed += new EventHandler(fadeOutStoryBoard_Completed);
            // Begin the animation.
            fadeOutStoryBoard.Begin(this);
            
        }

        void fadeOutStoryBoard_Completed(object sender, EventArgs e)
        {
            // This ends the Dispatcher.Run loop started for the loading thread, so that thread can
            // finish.
            this.Dispatcher.InvokeShutdown();
        }
        
        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            
        }
    }
}
