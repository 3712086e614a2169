/*
 * Defines an overlay control that exposes one bindable boolean, isShowing, as a dependency
 * property; the code attaches no behavior to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserControls
{
    /// <summary>
    /// Interaction logic for NotificationOverlay.xaml
    /// </summary>
    public partial class NotificationOverlay : UserControl
    {
        public NotificationOverlay()
        {
            InitializeComponent();

           
        }

        #region isShowing
        /// <summary>
        /// Registered with empty metadata, so the default is false and no change callback runs.
        /// </summary>
        public static readonly DependencyProperty isShowingProperty =
    DependencyProperty.Register("isShowing", typeof(bool), typeof(NotificationOverlay), new PropertyMetadata());

        public bool isShowing
        {
            get { return (bool)GetValue(isShowingProperty); }

            set { SetValue(isShowingProperty, value); }
        }
        #endregion
    }
}
