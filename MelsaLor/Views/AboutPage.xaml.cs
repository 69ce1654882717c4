/*
 * Code-behind for the About page whose two tap handlers use the platform launcher to open a web
 * page in the browser and start a mail message to a help desk.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace MelsaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AboutPage : ContentPage
	{
		public AboutPage()
		{
			InitializeComponent();
		}

		private void TapGestureRecognizer_Tapped(System.Object sender, System.EventArgs e)
		{
			// The launch task is not awaited, so the handler returns before the browser opens.
			Xamarin.Essentials.Launcher.OpenAsync(new System.Uri("https://staffing.example/page/human-resource-officer-advisor-directory"));
		}

		private void OCTOHelps_Tapped(System.Object sender, System.EventArgs e)
		{
            string OCTOHL = "helpdesk.example";
            // The mailto scheme makes the launcher pass the address to the device's mail app
            // instead of a browser.
            Launcher.OpenAsync(new System.Uri("mailto:" + OCTOHL));
        }


	}
}
