using System.Windows;

namespace GreatPlayer
{
    public partial class App : Application
    {
    }
}
