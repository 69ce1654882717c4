/*
 * Shared application: loads its XAML resources, then makes an AppShell the main page.
 */
using Xamarin.Forms;

namespace MelsaLor
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();
            MainPage = new AppShell();
        }
    }
}
