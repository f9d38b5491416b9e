/*
 * Splash window whose constructor only loads its XAML-defined content, with no other behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace GreatPlayer.Views
{
    /// <summary>
    /// splashWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class splashWindow : Window
    {
        public splashWindow()
        {
            InitializeComponent();
        }
    }
}
