/*
 * Loads the District government operating status and shows it on a page, with links for opening a
 * details document and starting an email. The constructor creates the status service and starts
 * GetStatus without waiting, so the page appears while the spinner runs. GetStatus is also rerun
 * by the refresh handler. Each run resets the visible panels, fetches the status, and styles the
 * page by the returned Status text. The result's URL then replaces DetailsURL, which the
 * disclaimer handler opens later.
 */
using MelsaLor;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MelsaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DCStatus : ContentPage
    {
        /// <summary>
        /// Static, so every DCStatus instance shares it; each construction replaces it.
        /// </summary>
        public static StatusHistoryManager HistoryManager { get; private set; }
        /// <summary>
        /// Default link for the disclaimer. It is replaced by the server URL after any fetch that
        /// returns a non-empty Status.
        /// </summary>
        public string DetailsURL = "http://hr.example/attachments/emergency-dismissal-procedures.pdf";

        public DCStatus()
        {
            InitializeComponent();
            // The manager must exist before GetStatus runs, because GetStatus reads it at once.
            HistoryManager = new StatusHistoryManager(new RestService());
            // Not awaited, since a constructor cannot await. The page is built and shown while the
            // fetch is still running.
            GetStatus();
        }

        public async void GetStatus()
        {
            activity.IsEnabled = true;
            activity.IsRunning = true;
            activity.IsVisible = true;
            LayoutActivity.IsVisible = true;

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                // Status panels are hidden during the fetch so that the previous run's result is
                // not shown while the new one loads.
                this.LayoutOnline.IsVisible = true;
                this.LayoutOffline.IsVisible = false;
                this.SplashImg.IsVisible = false;
                this.StatusLayout.IsVisible = false;
                StatusBorder.IsVisible = false;
                DisclaimerLayout.IsVisible = false;
                this.DetailsLayout.IsVisible = false;

                OPStatus result = await HistoryManager.GetCurrentStatusAsync();

                // A missing result or an empty Status is drawn as Open, with DCLabel and
                // DCStatusText back at their XAML text, so nothing the last refresh left shows
                // beside it. DetailsLayout stays hidden and DetailsURL is unchanged.
                if (result == null || (result != null && string.IsNullOrEmpty(result.Status)))
                {
                    // These writes change only the returned object. Nothing later in this method
                    // reads Status or Details from it.
                    if (result != null)
                        result.Status = "Open";
                    this.StatusLayout.BackgroundColor = Color.FromHex("#00a651");
                    this.StatusLabel.Text = "check-circle";
                    this.StatusLabel.TextColor = Color.White;
                    this.LabelArrow.TextColor = Color.FromHex("#00a651");

                    this.DCStatusText.TextColor = Color.FromHex("#6d6f71");
                    this.DCLabel.TextColor = Color.FromHex("#6d6f71");
                    this.DCLabel.Text = "WASHINGTON D.C GOVERNMENT AGENCIES";
                    this.DCStatusText.Text = "Status: OPEN";
                    this.DetailsHeaderLayout.BackgroundColor = Color.FromHex("#00a651");

                    // On this path the disclaimer is shown even though DetailsURL was not
                    // refreshed. It then opens the default link or the last server URL.
                    this.DisclaimerLayout.IsVisible = true;

                    this.DateLabel.TextColor = Color.White;
                    this.DetailsHeaderLabel.TextColor = Color.White;
                    if (result != null)
                        result.Details = "";
                }
                else
                {
                    // The first branch took every null or empty case, so this test holds whenever
                    // control reaches here.
                    if(result != null && !string.IsNullOrEmpty(result.Status))
                    {
                        // ToLower makes the match case-insensitive. For example, "CLOSED" and
                        // "Closed" both become "closed", while "Closed today" matches no branch
                        // and is drawn as open.
                        if (result.Status.ToLower() == "closed")
                        {
                            // Unlike the other three branches, this one leaves the start and end
                            // time labels and their borders as the XAML or an earlier run left
                            // them.
                            this.StatusLayout.BackgroundColor = Color.FromHex("#be2025");
                            this.LabelArrow.TextColor = Color.FromHex("#be2025");
                            this.StatusLabel.Text = "times-circle";
                            this.StatusLabel.TextColor = Color.White;
                            this.DCStatusText.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.Text = "All District agencies under the Mayor’s authority are CLOSED.";
                            this.DCStatusText.Text = "Status: CLOSED";
                            this.DetailsHeaderLayout.BackgroundColor = Color.FromHex("#be2025");
                            this.DateLabel.TextColor = Color.White;
                            this.DetailsHeaderLabel.TextColor = Color.White;
                        }
                        else if(result.Status.ToLower() == "delay")
                        {
                            // The yellow background takes grey icon, date and header text, unlike
                            // the white text on the red, orange and green backgrounds.
                            this.StatusLayout.BackgroundColor = Color.FromHex("#ffe164");
                            this.StatusLabel.TextColor = Color.FromHex("#6d6f71");
                            this.LabelArrow.TextColor = Color.FromHex("#ffe164");
                            this.StatusLabel.Text = "check-circle";
                            this.DCStatusText.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.TextColor = Color.FromHex("#6d6f71");
                            this.DateLabel.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.Text = "All District agencies under the Mayor’s authority are DELAYED.";
                            this.DCStatusText.Text = "Status: DELAYED";
                            this.DetailsHeaderLayout.BackgroundColor = Color.FromHex("#ffe164");
                            this.DetailsHeaderLabel.TextColor = Color.FromHex("#6d6f71");
                            // The delay, modified-operations and open branches hide the start and
                            // end times and their borders.
                            this.StartTimeLabel.IsVisible = false;
                            this.DetailsLayoutStartBorder.IsVisible = false;
                            this.EndTimeLabel.IsVisible = false;
                            this.DetailsLayoutEndBorder.IsVisible = false;
                        }
                        else if(result.Status.ToLower() == "modified operations")
                        {
                            this.StatusLayout.BackgroundColor = Color.FromHex("#EA974E");
                            this.StatusLabel.TextColor = Color.White;
                            this.LabelArrow.TextColor = Color.FromHex("#EA974E");
                            this.StatusLabel.Text = "exclamation-circle";
                            this.DCStatusText.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.TextColor = Color.FromHex("#6d6f71");
                            this.DateLabel.TextColor = Color.White;
                            this.DCLabel.Text = "All District agencies under the Mayor’s authority are under Modified Operations.";
                            this.DCStatusText.Text = "Status: Modified Operations";
                            this.DetailsHeaderLayout.BackgroundColor = Color.FromHex("#EA974E");
                            this.DetailsHeaderLabel.TextColor = Color.White;
                            this.StartTimeLabel.IsVisible = false;
                            this.DetailsLayoutStartBorder.IsVisible = false;
                            this.EndTimeLabel.IsVisible = false;
                            this.DetailsLayoutEndBorder.IsVisible = false;
                        }
                        else
                        {
                            // Every non-empty Status that matches none of the three words ends
                            // here and is drawn as OPEN, such as "open" or "delayed".
                            this.StatusLayout.BackgroundColor = Color.FromHex("#00a651");
                            this.StatusLabel.TextColor = Color.White;
                            this.LabelArrow.TextColor = Color.FromHex("#00a651");
                            this.StatusLabel.Text = "check-circle";
                            this.DCStatusText.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.TextColor = Color.FromHex("#6d6f71");
                            this.DCLabel.Text = "All District agencies under the Mayor’s authority are OPEN.";
                            this.DCStatusText.Text = "Status: OPEN";
                            this.DetailsHeaderLayout.BackgroundColor = Color.FromHex("#00a651");
                            this.DateLabel.TextColor = Color.White;
                            this.DetailsHeaderLabel.TextColor = Color.White;
                            this.StartTimeLabel.IsVisible = false;
                            this.DetailsLayoutStartBorder.IsVisible = false;
                            this.EndTimeLabel.IsVisible = false;
                            this.DetailsLayoutEndBorder.IsVisible = false;
                        }

                    }

                    // The server URL replaces the built-in procedures link even when it is empty.
                    // An empty URL leaves the disclaimer hidden, as set before the fetch.
                    DetailsURL = result.URL;

                    if (!string.IsNullOrEmpty(DetailsURL))
                    {
                        DisclaimerLayout.IsVisible = true;
                    }
                    // Empty or null Details hides the details panel. Otherwise the text comes
                    // straight from the server.
                    if (string.IsNullOrEmpty(result.Details))
                    {
                        DetailsLayout.IsVisible = false;

                    }
                    else
                    {
                        DetailsLayout.IsVisible = true;
                        this.DetailsLabel.Text = result.Details;
                    }
                    this.DetailsLabel.TextColor = Color.FromHex("#6d6f71");
                }

                // These reveal the status block after any online outcome, whether the status was
                // missing or matched a branch.
                this.SplashImg.IsVisible = false;
                this.StatusLayout.IsVisible = true;
                StatusBorder.IsVisible = true;
                this.LabelArrow.IsVisible = true;
            }
            else
            {
                // Offline, no fetch is made. The status styling, DetailsURL and DetailsLabel keep
                // their values from the last online run.
                LayoutOnline.IsVisible = false;
                LayoutOffline.IsVisible = true;

            }

            // Runs online or offline. The text is built from the device clock in the current
            // culture: weekday name, month name, two-digit day and four-digit year.
            DateLabel.Text = DateTime.Now.ToString("dddd, MMMM dd, yyyy");
            // Spinner state is undone last, after the page has been styled.
            activity.IsEnabled = false;
            activity.IsRunning = false;
            activity.IsVisible = false;
            LayoutActivity.IsVisible = false;
        }
        private async void Refresh_Clicked(object sender, EventArgs e)
        {
            // The arrow is hidden for the reload. GetStatus shows it again only if the device is
            // online.
            this.LabelArrow.IsVisible = false;
            GetStatus();
        }
        /// <summary>
        /// Opens whatever DetailsURL holds when tapped: the default link, or the URL from the last
        /// run that replaced it.
        /// </summary>
        private async void Disclaimer_Clicked(object sender, EventArgs e)
        {
            await Launcher.OpenAsync(DetailsURL);
        }
        private void OnEmailClicked(object sender, EventArgs args)
        {
            // The handler assumes the sender is a Span. Any other sender throws
            // InvalidCastException at this cast.
            var span = (Span)sender;
            // The Span's text is used as the address. The launch is started but not awaited.
            Launcher.OpenAsync(new Uri("mailto:" + span.Text));
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The sender must be a Label. Its text becomes the only recipient of a new message.
            var emailto = (Label)sender;
            List<string> emailsTo = new List<string>();
            emailsTo.Add(emailto.Text);
            EmailMessage message = new EmailMessage
            {
                To = emailsTo
            };
            // Opens the platform's mail composer. The task is not awaited, so the handler returns
            // before the composer completes.
            Email.ComposeAsync(message);

        }
        /// <summary>
        /// Each read of the property builds a new Command. The command's string parameter is
        /// prefixed with "mailto:" to form the launched URI.
        /// </summary>
        public ICommand ClickCommand =>
         new Command<string>((url) => Launcher.OpenAsync(new Uri("mailto:" + url)));
    }
}
