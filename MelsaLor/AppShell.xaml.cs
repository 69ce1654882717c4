/*
 * Defines the app's Shell, whose constructor builds the layout declared in its XAML.
 */
using MelsaLor.Views;
using Xamarin.Forms;

namespace MelsaLor
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();
        }
    }
}
