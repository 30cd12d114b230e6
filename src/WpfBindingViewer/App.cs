using System.Windows;

namespace WpfBindingViewer
{
    public partial class App : Application
    {
    }
}
