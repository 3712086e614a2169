/*
 * Settings window code-behind that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace UserInterface
{
    /// <summary>
    /// Interaction logic for ProgramSettingsWindow.xaml
    /// </summary>
    public partial class ProgramSettingsWindow : Window
    {
        public ProgramSettingsWindow()
        {
            InitializeComponent();
        }

    }
}
