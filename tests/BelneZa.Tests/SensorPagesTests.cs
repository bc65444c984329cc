/*
 * Drives BelneZa pages over the same Bluetooth layer and simulated devices, using the fields and
 * helpers of the other half of this partial class. Each page is pushed on a navigation page and
 * read through a text renderer. A test finds a control by its visible text, taps it by the number
 * the renderer shows beside it, and waits with screen.WaitFor until the page, a dialog or the
 * page's Completed event reaches the expected state; a failed wait puts the rendered screen into
 * the message. The upload test also runs a local portal host, points the portal and proxy settings
 * at it, and stops it in finally.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.GarveTo;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using PortalServer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace BelneZa.Tests
{
    // The BelneZa pages that no app page calls, shown on a navigation page through
    // the stand-in platform's text renderer and driven with its commands (tap N, type N text, an
    // answer to a prompt), over the same Bluetooth layer and simulated devices.
    public partial class BluetoothLayerTests
    {
        /// <summary>
        /// The tag id of the B#a sensor in the default devices, as the scan test reads it.
        /// </summary>
        const long SensorAddress = 0x00A0B5000230;

        [Fact]
        public void SensorConnectorPageConnectsToTheSensorByAddress()
        {
            var page = new SensorConnectorPage(m_ble);
            var screen = Show(page);
            var done = new TaskCompletionSource<SensorConnectorPage.HbConnectorEventArgs>();
            page.Completed += (s, e) => done.TrySetResult(e);
            m_ble.DiscoveryTimeoutMSecs = 700;

            // Run is given only the address, so the page itself has to find and connect to the
            // sensor; the discovery timeout was set just before to keep any scan short.
            page.Run(SensorAddress);

            var result = Wait(screen, done.Task, Timeout);
            Assert.True(result.Success);
            Assert.Equal(SensorAddress, result.Sensor.Address);
            Assert.Same(result.Sensor, m_ble.ConnectedDevice);
            Assert.Equal(EBleDevClass.HBSensor, m_ble.GetConnectedDeviceClass());
            // When done, the page pops itself and leaves the caller page on top.
            Assert.True(screen.WaitFor(() => screen.CurrentPage != page, Timeout), screen.Render());
        }

        [Fact]
        public void SensorDataUploadPageUploadsTheLogAndEndsTheTrip()
        {
            UseDefaultDevices();    // the download empties the sensor's log
            Connect("B#a");
            var downloader = new HbDownloadAgent(m_ble);
            var downloaded = new TaskCompletionSource<HbDownloadAgent.DownloadFinishedEventArgs>();
            downloader.DownloadFinished += (s, e) => downloaded.TrySetResult(e);
            // The log comes from a real download first; the page under test only uploads the bytes
            // it is given.
            downloader.DownloadDevice(14, false);
            var log = Wait(downloaded.Task);
            Assert.True(log.Success);

            var portal = WithoutLooper(() => PortalHost.Start(0));
            try
            {
                // The gateway upload goes to fixed host names: through the proxy setting, as
                // http_proxy sets it for the app.
                PortalUrlBuilder.SetHost(portal.Url);
                HttpClient.DefaultProxy = new WebProxy(portal.Url);
                var signIn = new LoginUserProvider();
                // Call fails the test on any status other than 200. Signing in comes first, then a
                // trip is created and started, and the started record is what the page receives.
                Call(signIn, () => signIn.RunAsync("cook", "cook123"));
                var create = new SmiCreateProvider();
                var trip = Call(create, () => create.RunAsync(new SmiCreateRequestData
                    { AccountContainerPkey = 1001, DeviceID = 0xC0FFEE000103, SmiProfilePkey = 61 })).CSmi;
                var start = new TripStartProvider();
                trip = Call(start, () => start.RunAsync(new SmiStartRequestData { SmiPkey = trip.Pkey, StartDate = DateTime.UtcNow.AddHours(-6) })).SSmi;

                var page = new SensorDataUploadPage();
                var screen = Show(page);
                var done = new TaskCompletionSource<SensorDataUploadPage.DataUploadEventArgs>();
                page.Completed += (s, e) => done.TrySetResult(e);

                // The page gets the downloaded bytes and tag id unchanged, and the stored upload
                // below must match them byte for byte.
                page.UploadData(log.Bytes, AppCache.Settings.LocalAddress, (long)log.TagId, "1.0", true, trip, true);

                // The page waits 5 s, then polls the record's processing every 3 s.
                var result = Wait(screen, done.Task, TimeSpan.FromSeconds(30));
                // The page's error message becomes the failure text, so a failed upload shows why.
                Assert.True(result.Success, result.ErrorMessage);
                Assert.Equal(trip.Pkey, result.RecalculatedSmi.Pkey);
                Assert.NotNull(result.RecalculatedSmi.EndDate);
                // Exactly one upload reached the portal, processed and carrying the sensor's
                // address as its id, and the recalculated trip now has an end date.
                var upload = Assert.Single(portal.Portal.Store.Uploads);
                Assert.Equal(log.Bytes, upload.Bytes);
                Assert.Equal(ESourceDataProcStatus.Processed, upload.Details.ProcStatus);
                Assert.Equal(SensorAddress, upload.Details.SensorId);
                Assert.True(screen.WaitFor(() => screen.CurrentPage != page, Timeout), screen.Render());
            }
            finally
            {
                // Stopping the portal also blocks on its tasks, so it too runs without the looper,
                // and it sits in finally so a failed assertion does not leave the portal running.
                WithoutLooper(() => { portal.Dispose(); return true; });
            }
        }

        [Fact]
        public void SensorSettingsEditorPagesEditTheSettingsWrittenBack()
        {
            UseDefaultDevices();    // the sensor keeps what is written
            Connect("B#a");
            var cfg = ReadConfig();
            var page = new SensorSettingsEditorPage(cfg);
            var screen = Show(page);
            var done = new TaskCompletionSource<SensorSettingsEditorPage.ConfigReadEventArgs>();
            page.Completed += (s, e) => done.TrySetResult(e);

            // First a write interval is picked from the list page, which the editor then shows as
            // "5min", and the device is marked as priority. Then the high-resolution page is
            // opened, its box ticked, and 30 typed into the field showing [10]. Accept is tapped
            // there and then on the editor.
            Tap(screen, "Record write interval");
            Assert.True(screen.WaitFor(() => screen.CurrentPage is SelListPage, Timeout), screen.Render());
            Tap(screen, "Every 5 minutes");
            Assert.True(screen.WaitFor(() => screen.CurrentPage == page && screen.Render().Contains("5min"), Timeout), screen.Render());
            Tap(screen, "Priority device?");
            Tap(screen, "High Resolution recorder");
            Assert.True(screen.WaitFor(() => screen.CurrentPage is SensorSettingsHiResPage, Timeout), screen.Render());
            Tap(screen, "[ ]");
            Do(screen, "type " + screen.FindNumber(": [10]") + " 30");
            Tap(screen, "<Accept>");
            Assert.True(screen.WaitFor(() => screen.CurrentPage == page, Timeout), screen.Render());
            Tap(screen, "<Accept>");

            var edited = Wait(screen, done.Task, Timeout);
            Assert.True(edited.Success);
            // The editor changes the settings object it was given in place, so writing
            // edited.Config writes cfg.
            Assert.Same(cfg, edited.Config);
            var writer = new HbConfigAgent(m_ble);
            var written = new TaskCompletionSource<HbConfigAgent.ConfigReadEventArgs>();
            writer.Completed += (s, e) => written.TrySetResult(e);
            writer.Write(edited.Config, false);
            Assert.True(Wait(written.Task).Success);

            // Read back from the sensor: 300 s is the five-minute interval picked from the list.
            var held = ReadConfig();
            Assert.Equal(300, held.TempPeriodicWriteItvSecs);
            Assert.True(held.HasFeature(BNTagDefines.FEATURE_PRIORITY_DEVICE));
            Assert.True(held.HiResTempEnabled);
            Assert.Equal(30, held.HiResTempItvSecs);
        }

        [Fact]
        public void SensorFilterPageEditsTheFilter()
        {
            var settings = new SensorFilterSettings();
            var page = new SensorFilterPage(settings);
            var screen = Show(page);
            var done = new TaskCompletionSource<SensorFilterPage.ConfigReadEventArgs>();
            page.Completed += (s, e) => done.TrySetResult(e);

            // A class is picked from a list page; the serial-number prompt is then answered with
            // text, while the text-filter prompt is left with back.
            Tap(screen, "Sensor class");
            Assert.True(screen.WaitFor(() => screen.CurrentPage is SelListPage, Timeout), screen.Render());
            Tap(screen, "HCship (Data Logger)");
            Assert.True(screen.WaitFor(() => screen.CurrentPage == page, Timeout), screen.Render());
            Tap(screen, "From serial number");
            Assert.True(screen.WaitFor(() => screen.HasDialog, Timeout), screen.Render());
            Do(screen, "D008000");
            Tap(screen, "Text filter");
            Assert.True(screen.WaitFor(() => screen.HasDialog, Timeout), screen.Render());
            Do(screen, "back");
            Tap(screen, "<Accept>");

            var result = Wait(screen, done.Task, Timeout);
            Assert.True(result.Success);
            Assert.Same(settings, result.Config);
            Assert.Equal(SensorFilterSettings.ESensorClass.HCship, settings.SensorClass);
            Assert.Equal("D008000", settings.SerialNumberFrom);
            // Leaving the text-filter prompt with back keeps RequiredText at "*".
            Assert.Equal("*", settings.RequiredText);
        }

        // ---- helpers of the page tests

        /// <summary>
        /// Shows the page pushed on a navigation page (so it can pop itself), through a text
        /// renderer as the stand-in platform shows the app.
        /// </summary>
        static TextRenderer Show(Page page)
        {
            // The Caller page sits under the page under test, so that page has something to pop
            // back to; TextWriter.Null discards the renderer's own output.
            var app = new Application { MainPage = new NavigationPage(new ContentPage { Title = "Caller" }) };
            var screen = new TextRenderer(app, Forms.Looper, TextWriter.Null);
            app.MainPage.Navigation.PushAsync(page);
            Assert.True(screen.WaitFor(() => screen.CurrentPage == page, Timeout), screen.Render());
            return screen;
        }

        static void Do(TextRenderer screen, string command)
        {
            // The command must return null; any other answer fails the test.
            Assert.Null(screen.Execute(command));
        }

        static void Tap(TextRenderer screen, string text)
        {
            // The number the renderer shows beside the control with this text; a number below 1
            // means the text is not on screen.
            int number = screen.FindNumber(text);
            Assert.True(number > 0, "no \"" + text + "\" on\n" + screen.Render());
            Do(screen, "tap " + number);
        }

        /// <summary>A fresh copy of the default device file, for a test that changes a device.</summary>
        void UseDefaultDevices()
        {
            // devices.json is read from the build output and written to a new file through
            // UseDevices, so a test's changes to the sensor stay in that copy.
            UseDevices(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "devices.json")));
        }

        static T Call<T>(ProviderBase<T> provider, Action start)
        {
            // The listener is attached before start runs, so a request that completes at once is
            // still caught.
            var done = new TaskCompletionSource<ResponseDataEventArgs<T>>();
            provider.RequestComplete += (s, e) => done.TrySetResult(e);
            start();
            var result = Wait(done.Task);
            Assert.Equal(200, result.StatusCode);
            return result.Response;
        }

        /// <summary>
        /// Runs a call that blocks on its own tasks (the portal's start and stop) without the main
        /// looper as the synchronization context: their continuations would wait for the blocked
        /// main thread.
        /// </summary>
        static T WithoutLooper<T>(Func<T> call)
        {
            // The old context is saved and put back in finally, so the main looper is the context
            // again even when the call throws.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                return call();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(context);
            }
        }

        /// <summary>Runs the main queue through the renderer until the task completes.</summary>
        static T Wait<T>(TextRenderer screen, Task<T> task, TimeSpan timeout)
        {
            // screen.WaitFor runs the main queue while waiting; on time-out the rendered screen
            // becomes the failure message.
            Assert.True(screen.WaitFor(() => task.IsCompleted, timeout), screen.Render());
            return task.Result;
        }
    }
}
