using System.Windows;
using System.Windows.Controls;

namespace Program
{
    /// <summary>
    /// Interaction logic for TestUserControlWindow.xaml
    /// </summary>
    public partial class TestUserControlWindow : Window
    {
        /// <summary>
        /// Window holding an empty tab control; the constructor only loads its markup.
        /// </summary>
        public TestUserControlWindow()
        {
            InitializeComponent();
        }
    }
}
