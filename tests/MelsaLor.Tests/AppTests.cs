using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using MelsaLor.Droid;
using MelsaLor.Views;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms keeps the running app in statics.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelsaLor.Tests
{
    /// <summary>
    /// Each test starts MainActivity on the phone stand-in, with the status served by the
    /// status server stand-in from a file the test writes.
    /// </summary>
    public class AppTests : IDisposable
    {
        /// <summary>
        /// Other statuses are made with Replace("closed", status), which changes only the Status
        /// value, because "closed" appears nowhere else in this JSON.
        /// </summary>
        const string ClosedWithDetails = "{\"Status\": \"closed\", \"Details\": \"Snow\", \"URL\": \"https://hr.example/snow.pdf\"}";

        /// <summary>
        /// GetTempFileName creates the file empty; a test that passes null to Start never fills it
        /// and stops the server instead.
        /// </summary>
        readonly string file = Path.GetTempFileName();
        readonly HttpListener server;
        readonly StringWriter printed = new StringWriter();
        readonly TextWriter console = Console.Out;

        public AppTests()
        {
            // Binding port 0 lets the OS choose a free port; the listener is stopped so that the
            // status server can bind that port itself.
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            server = StatusServer.Start(file, port);
            // RestService reads this variable on every request, so setting it before the app
            // starts is enough.
            Environment.SetEnvironmentVariable("MELSALOR_STATUS_URL", $"http://127.0.0.1:{port}/");
            Environment.SetEnvironmentVariable("NETWORK_ACCESS", null);
            Console.SetOut(printed);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            server.Close();
            File.Delete(file);
        }

        /// <summary>Serves the JSON, or stops the server when it is null, and starts the app.</summary>
        Phone Start(string json)
        {
            // With the listener stopped, the request to the port fails, and RestService returns
            // null; this exercises the app's handling of a missing status.
            if (json == null)
                server.Stop();
            else
                File.WriteAllText(file, json);
            // Looper.Run waits until the looper is idle, including awaited continuations posted
            // back to it, so work started in OnCreate has finished before the test reads anything.
            return Phone.Start(typeof(MainActivity));
        }

        /// <summary>
        /// Reading phone.Page builds the page on first use; FindByName then looks up the x:Name in
        /// that page.
        /// </summary>
        static T View<T>(Phone phone, string name) where T : Element => phone.Page.FindByName<T>(name);

        [Fact]
        public void StartShowsStatusTabOfTwo()
        {
            var phone = Start(ClosedWithDetails);

            // Screen marks the current tab with brackets, so this checks that Status is selected
            // and that exactly two tabs exist.
            Assert.StartsWith("[Status] | About" + Environment.NewLine, phone.Screen());
            Assert.IsType<DCStatus>(phone.Page);
        }

        [Theory]
        [InlineData("closed", "Status: CLOSED", "are CLOSED.")]
        [InlineData("Delay", "Status: DELAYED", "are DELAYED.")]
        [InlineData("MODIFIED OPERATIONS", "Status: Modified Operations", "are under Modified Operations.")]
        [InlineData("delayed", "Status: OPEN", "are OPEN.")]
        public void StatusIsDrawnWithDetailsAndToday(string status, string text, string agencies)
        {
            // The cases pin the mapping exactly: "Delay" shows DELAYED, but "delayed" shows OPEN.
            var phone = Start(ClosedWithDetails.Replace("closed", status));

            var screen = phone.Screen();
            Assert.Contains(text + Environment.NewLine, screen);
            Assert.Contains(agencies + Environment.NewLine, screen);
            Assert.Contains("Snow" + Environment.NewLine, screen);
            Assert.Contains(DateTime.Now.ToString("dddd, MMMM dd, yyyy"), screen);
        }

        [Theory]
        [InlineData("{\"Status\": \"\", \"Details\": \"Snow\"}", "check-circle")]
        [InlineData(null, "check-circle")]
        [InlineData("{\"Status\": \"closed\", \"Details\": \"\"}", "times-circle")]
        public void EmptyOrMissingStatusIsOpenAndEmptyDetailsHidden(string json, string icon)
        {
            // Empty status and no server both give the open icon; "closed" with empty Details
            // gives the closed icon, and in every case the details frame is hidden.
            var phone = Start(json);

            Assert.Equal(icon, View<Label>(phone, "StatusLabel").Text);
            Assert.True(View<StackLayout>(phone, "StatusLayout").IsVisible);
            Assert.False(View<Frame>(phone, "DetailsLayout").IsVisible);
        }

        [Theory]
        [InlineData("delay", "Status: DELAYED", "#ffe164")]
        [InlineData("", "Status: OPEN", "#00a651")]
        public void RefreshShowsNewStatus(string status, string text, string arrow)
        {
            var phone = Start(ClosedWithDetails);
            Assert.Contains("Status: CLOSED", phone.Screen());
            File.WriteAllText(file, ClosedWithDetails.Replace("closed", status));

            // "redo-alt" is matched against the toolbar item's glyph, because Name falls back to
            // the FontImageSource glyph when the item has no Text.
            Assert.True(phone.Input("redo-alt"));

            Assert.Equal(text, View<Label>(phone, "DCStatusText").Text);
            Assert.DoesNotContain("CLOSED", phone.Screen());
            Assert.Equal(Color.FromHex(arrow), View<Label>(phone, "LabelArrow").TextColor);
        }

        [Theory]
        [InlineData(ClosedWithDetails, "open https://hr.example/snow.pdf")]
        [InlineData(null, "open http://hr.example/attachments/emergency-dismissal-procedures.pdf")]
        public void ProceduresOpenServerUrlElseBuiltInPdf(string json, string opened)
        {
            var phone = Start(json);

            Assert.True(phone.Input("Dismissal & Closure Procedures"));

            // Comparing the whole output also proves that exactly one URL was opened.
            Assert.Equal(opened + Environment.NewLine, printed.ToString());
        }

        [Fact]
        public void OfflineShowsHelpDeskWhoseAddressComposesEmail()
        {
            Environment.SetEnvironmentVariable("NETWORK_ACCESS", "None");
            var phone = Start(ClosedWithDetails);

            Assert.True(View<StackLayout>(phone, "LayoutOffline").IsVisible);
            Assert.False(View<StackLayout>(phone, "LayoutOnline").IsVisible);
            // Input taps the label or span whose text equals the address.
            Assert.True(phone.Input("helpdesk@status.example"));
            Assert.Equal("compose email to helpdesk@status.example" + Environment.NewLine, printed.ToString());
        }

        [Fact]
        public void AboutLinksOpenAdvisorsAndHelpDesk()
        {
            var phone = Start(ClosedWithDetails);

            // The tab switch runs first, so the two taps that follow find their labels on the
            // About page.
            Assert.True(phone.Input("About"));
            Assert.True(phone.Input("HR Advisor(s)"));
            Assert.True(phone.Input("helpdesk.example"));

            Assert.IsType<AboutPage>(phone.Page);
            Assert.Equal("open https://staffing.example/page/human-resource-officer-advisor-directory" + Environment.NewLine
                + "open mailto:helpdesk.example" + Environment.NewLine, printed.ToString());
        }

        [Fact]
        public void ClickCommandOpensMailto()
        {
            var page = (DCStatus)Start(ClosedWithDetails).Page;

            page.ClickCommand.Execute("hr@city.example");

            Assert.Equal("open mailto:hr@city.example" + Environment.NewLine, printed.ToString());
        }
    }
}
