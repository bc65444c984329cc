/*
 * Exercises the Bluetooth layer against simulated devices: a test scans, connects to a device
 * found by name prefix, and checks what the device classes, agents and parsers report. Results
 * arrive as events, so the helpers wrap each one in a TaskCompletionSource, and Wait completes it
 * by pumping the Forms looper on the test thread, failing after 30 seconds. The static constructor
 * points HOME at a temporary folder and loads the settings once. The instance constructor runs
 * Forms.Init for each test, and Dispose disconnects, runs what the disconnect queued, and clears
 * any device file a test chose. The class is partial, and the page tests share these fields and
 * helpers.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BelneZa;
using EldeLio.AppUtils;
using EldeLio.GarveTo;
using EldeLio.SafeTempsSensors;
using EldeLio.SafeTempsSensors.Models;
using Xamarin.Forms;
using Xunit;

// The Bluetooth layer is one shared instance over one simulated radio: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BelneZa.Tests
{
    // The jobs of the Bluetooth layer, through BTFactory and the simulated devices of
    // stubs/Mono.Android/devices.json. The test thread is the UI thread (Forms.Init), pumped while
    // waiting.
    public partial class BluetoothLayerTests : IDisposable
    {
        /// <summary>
        /// Names the device file UseDevices writes; Dispose clears it again so one test's devices
        /// do not reach the next.
        /// </summary>
        const string DevicesVariable = "COLDCHAIN_BLE_DEVICES";
        /// <summary>
        /// Limit for every wait on the looper or the renderer, both here and in the page tests.
        /// </summary>
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Static, so one folder holds the settings and every device file written during the run.
        /// </summary>
        static readonly string s_home = Path.Combine(Path.GetTempPath(), "belneza-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Per the note at the top this is the layer's shared instance, which is why Dispose must
        /// disconnect it before the next test connects.
        /// </summary>
        readonly IBTCentralInterface m_ble = BTFactory.GetBtCentralInterface();

        static BluetoothLayerTests()
        {
            // The download agent stamps the upload header with the settings' local address.
            Environment.SetEnvironmentVariable("HOME", s_home);
            // DoNotVerify returns the path even when it does not exist yet, so the folder can be
            // created before LoadSettings needs it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            AppCache.LoadSettings();
        }

        public BluetoothLayerTests()
        {
            Forms.Init(null, null);
        }

        public void Dispose()
        {
            m_ble.Disconnect();
            // Runs what Disconnect queued on the looper now, so none of it fires during the next
            // test.
            Forms.Looper.RunPending();
            Environment.SetEnvironmentVariable(DevicesVariable, null);
        }

        [Fact]
        public void FtSmartProbeReadsTemperature()
        {
            Connect("Smart Probe LE");
            Assert.Equal(EBleDevClass.FtSmartProbe, m_ble.GetConnectedDeviceClass());

            // The listener is attached before Subscribe, so the first notification cannot be
            // missed; packets the parser rejects are ignored and the listener stays attached.
            var reading = NextResponse(b =>
            {
                var r = BleDevFtSmartProbe.ParseTempDataResponse(b);
                return r.Success ? r : null;
            });
            Assert.True(m_ble.FtSmartProbe.Subscribe());

            var resp = Wait(reading);
            // The third argument is xUnit's decimal precision: both values are compared rounded to
            // three places.
            Assert.Equal(3.85f, resp.Temperature, 3);
            Assert.Equal(88, resp.Battery);
            Assert.Equal(0, resp.ButtonState);
        }

        [Fact]
        public void TaProbeReadsTemperatureAndBattery()
        {
            Connect("TempAlert");
            Assert.Equal(EBleDevClass.TAProbe, m_ble.GetConnectedDeviceClass());

            var reading = NextResponse(b =>
            {
                var r = BleDevTAProbe.ParseTempDataResponse(b);
                return r.Success ? r : null;
            });
            Assert.True(m_ble.TAProbe.Subscribe());
            // Asked while the subscription's descriptor write is still pending: the read waits its turn.
            var battery = m_ble.ReadCharacteristic(m_ble.TAProbe.ChrBattery);

            // Each task is waited for on its own, so the order in which the layer completes the
            // read and the notification does not matter.
            Assert.Equal(new byte[] { 72 }, Wait(battery));
            Assert.Equal(1.38f, Wait(reading).Temperature, 3);
            // flag 0x02 alone marks Celsius (0x04 is the record type); without it the value is Fahrenheit
            Assert.Equal(1.38f, BleDevTAProbe.ParseTempDataResponse(new byte[] { 0x02, 0x8a, 0, 0, 0xfe }).Temperature, 3);
            Assert.Equal(0f, BleDevTAProbe.ParseTempDataResponse(new byte[] { 0x04, 0x80, 0x0c, 0, 0xfe }).Temperature, 3);
        }

        [Fact]
        public void ScanBuildsDevicesFromTheAdvertisements()
        {
            // A full scan with the 700 ms discovery window; the devices below are read from their
            // advertisements without connecting.
            Scan();

            var probe = Find("BnP");
            Assert.Equal(EBleDevClass.TempProbe, probe.ProbableDeviceClass);
            Assert.Equal(0x00A0B5000107, probe.Address);
            Assert.Equal(74.2f, probe.Temperature, 3);
            Assert.Equal(1.734f, probe.ProbeVoltage, 3);
            Assert.Equal(93, probe.Battery);
            Assert.Equal(311u, probe.RecId);
            Assert.Equal(5, probe.VersionMinor);

            // The sensor's Address is its tag id, while PhysicalAddress is its radio address, as
            // the tagId and address fields of the device file in the next test show.
            var sensor = Find("B#a");
            Assert.Equal(EBleDevClass.HBSensor, sensor.ProbableDeviceClass);
            Assert.Equal(0x00A0B5000230, sensor.Address);
            Assert.Equal(0xE81F00000230, sensor.PhysicalAddress);
            Assert.Equal(4.5f, sensor.Temperature, 3);
            Assert.Equal(97, sensor.Battery);
            Assert.Equal(1207u, sensor.RecId);
            Assert.Equal(86413u, sensor.Clock);
            Assert.Equal(40, sensor.DataAge);
        }

        [Fact]
        public void PartnerSchemeAdvertisementIsDecoded()
        {
            // Replaces the default devices with one probe advertising in the partner scheme; its
            // tagId, temperature and battery fields are the values checked below.
            UseDevices(@"{ ""devices"": [ { ""type"": ""BnProbe"", ""name"": ""BnP"", ""address"": ""E8:1F:00:00:51:08"",
                ""tagId"": ""00A0B5000108"", ""recId"": 5, ""temperature"": -18.5, ""voltage"": 0.5, ""battery"": 40, ""key"": 200,
                ""partnerScheme"": true } ] }");
            Scan();

            var probe = Find("BnP");
            Assert.True(probe.PartnerEncryption);
            Assert.Equal(0x00A0B5000108, probe.Address);
            Assert.Equal(-18.5f, probe.Temperature, 3);
            Assert.Equal(40, probe.Battery);
        }

        [Fact]
        public void ScanAndAdvertisingFailWhileBluetoothIsOff()
        {
            // With the adapter off, ScanFailed must be raised before BeginScanningForDevices
            // returns, because the task is checked straight after the call without pumping the
            // looper.
            UseDevices(@"{ ""adapterEnabled"": false, ""devices"": [] }");
            var failed = new TaskCompletionSource<string>();
            EventHandler<EldeLio.Events.GenericEventArgs<string>> handler = (s, e) => failed.TrySetResult(e.EventData);
            m_ble.ScanFailed += handler;
            m_ble.BeginScanningForDevices();
            m_ble.ScanFailed -= handler;
            Assert.True(failed.Task.IsCompleted);

            // The peripheral side reads the same device file, so it too reports Bluetooth off and
            // refuses to advertise, giving an error.
            var peripheral = BTFactory.GetBtPeripheralInterface();
            string error;
            Assert.False(peripheral.IsBluetoothPoweredOn());
            Assert.False(peripheral.StartAdvertising("A#3G", out error));
            Assert.NotNull(error);
        }

        [Fact]
        public void PeripheralAdvertisesTheTextAsItsName()
        {
            var peripheral = BTFactory.GetBtPeripheralInterface();
            // The simulated peripheral reports the advertised name on the console, so output is
            // captured here and restored in finally even when an assertion fails.
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                string error;
                Assert.True(peripheral.StartAdvertising("A#3G00A0B5000230-0102030405", out error));
                // One character over MaxBroadcastLength is refused with an error.
                Assert.False(peripheral.StartAdvertising(new string('4', peripheral.MaxBroadcastLength + 1), out error));
                Assert.NotNull(error);
                peripheral.StopAdvertising();
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("advertising name \"A#3G00A0B5000230-0102030405\"", output.ToString());
        }

        [Fact]
        public void ConnectingToAnAdvertisingOnlyProbeFails()
        {
            // The probe found by the scan only advertises, so the connection fails and leaves no
            // device class and no sensor object.
            var result = ConnectResult(Scan("BnP"));

            Assert.False(result.Success);
            Assert.Equal(EBleDevClass.None, m_ble.GetConnectedDeviceClass());
            Assert.Null(m_ble.BnSensor);
        }

        [Fact]
        public void HbConnectAgentConnects()
        {
            var sensor = Scan("B#a");
            var agent = new HbConnectAgent(m_ble);
            var done = new TaskCompletionSource<HbConnectAgent.ConnectEventArgs>();
            agent.Completed += (s, e) => done.TrySetResult(e);

            agent.Connect(sensor);

            // The result hands back the same device instance the scan found, and that instance is
            // now also the layer's ConnectedDevice.
            var result = Wait(done.Task);
            Assert.True(result.Success);
            Assert.Same(sensor, result.Device);
            Assert.Same(sensor, m_ble.ConnectedDevice);
            Assert.NotNull(m_ble.BnSensor);
        }

        [Fact]
        public void AgentsWithoutBluetoothFinishFailed()
        {
            // With a null layer both agents complete at once: their results are read right after
            // the calls, without Wait.
            var connect = new HbConnectAgent(null);
            HbConnectAgent.ConnectEventArgs connected = null;
            connect.Completed += (s, e) => connected = e;
            connect.Connect(new BNDevice(null, "B#a00A0B5000230", 0, null, 0));
            Assert.False(connected.Success);

            var config = new HbConfigAgent(null);
            HbConfigAgent.ConfigReadEventArgs read = null;
            config.Completed += (s, e) => read = e;
            config.Read();
            Assert.False(read.Success);
        }

        [Fact]
        public void HbDownloadAgentDownloadsTheLog()
        {
            Connect("B#a");
            var agent = new HbDownloadAgent(m_ble);
            var done = new TaskCompletionSource<HbDownloadAgent.DownloadFinishedEventArgs>();
            agent.DownloadFinished += (s, e) => done.TrySetResult(e);

            // The agent reports through DownloadFinished and, per the check below, leaves the
            // sensor disconnected when done.
            agent.DownloadDevice(14, false);

            var result = Wait(done.Task);
            Assert.True(result.Success);
            Assert.Equal(0x00A0B5000230UL, result.TagId);
            Assert.Equal(EBleDevClass.None, m_ble.GetConnectedDeviceClass());

            // The downloaded bytes form a gateway upload that the parser reads back into seven
            // records, oldest first, from RecID 1201 to 1207.
            var upload = StsParser.ParseGatewayUpload(result.Bytes, 1, DateTime.UtcNow);
            Assert.Equal(StsUpload.EParsingStatus.Success, upload.ParsingStatus);
            Assert.Equal(0x00A0B5000230, upload.GatewayData.SensorID);
            var records = upload.TemperatureRecords;
            Assert.Equal(new[] { 4.1f, 4.3f, 4.6f, 5.0f, 4.8f, -2.3f, 3.9f }, records.Select(r => (float)Math.Round(r.Temperature, 1)));
            Assert.Equal(1207u, records.Last().RecID);
            Assert.Equal(1201u, records.First().RecID);
            // Record times follow from the gateway time: the last record sits 120 s before it and
            // 900 s after the one before.
            Assert.Equal(TimeSpan.FromSeconds(900), records[6].Timestamp - records[5].Timestamp);
            Assert.Equal(upload.GatewayData.GwTime.AddSeconds(-120), records.Last().Timestamp);
        }

        [Fact]
        public void HbConfigAgentReadsThenWritesTheSettings()
        {
            Connect("B#a");

            // The values the simulated sensor starts with.
            var cfg = ReadConfig();
            Assert.Equal(1u, cfg.ApplicationsState);
            Assert.Equal(18u, cfg.EnabledFeatures);
            Assert.Equal(600, cfg.AdvVisibilityTimeoutSecs);
            Assert.Equal(1, cfg.SensorClass);
            Assert.False(cfg.HiResTempEnabled);
            Assert.Equal(100f, cfg.HiResTempMaxCels);
            Assert.Equal(60, cfg.TempCheckItvSecs);
            Assert.Equal(900, cfg.TempPeriodicWriteItvSecs);
            Assert.Equal(0.5f, cfg.TempWriteOnDelta);

            cfg.TempCheckItvSecs = 120;
            cfg.TempWriteOnDelta = 1.5f;
            cfg.HiResTempEnabled = true;
            cfg.HiResTempMinCels = 60f;
            cfg.SensorClass = 2;
            cfg.AdvVisibilityTimeoutSecs = 300;
            // The write goes through its own agent, and the settings are then read back through
            // another to show that the sensor kept them.
            var writer = new HbConfigAgent(m_ble);
            var written = new TaskCompletionSource<HbConfigAgent.ConfigReadEventArgs>();
            writer.Completed += (s, e) => written.TrySetResult(e);
            writer.Write(cfg, false);
            Assert.True(Wait(written.Task).Success);

            var again = ReadConfig();
            Assert.Equal(120, again.TempCheckItvSecs);
            Assert.Equal(1.5f, again.TempWriteOnDelta);
            Assert.True(again.HiResTempEnabled);
            Assert.Equal(60f, again.HiResTempMinCels);
            Assert.Equal(2, again.SensorClass);
            Assert.Equal(300, again.AdvVisibilityTimeoutSecs);
        }

        [Fact]
        public void HcIIGatewayAnswersTheGreeting()
        {
            Connect("HCIIgw");

            // An identity parser takes the first response of any kind, and the listener is
            // attached before the greeting goes out.
            var reply = NextResponse(b => b);
            m_ble.HcIIGateway.SendGreeting();

            // The greeting's data 00 00 FF 00 comes back accepted (bit 4 of its first byte), with its
            // scrambled copy.
            Assert.Equal(new byte[] { 1, 1, 0x10, 0, 0xFF, 0, 0x89, 0x76, 0x89, 0x99 }, Wait(reply).Take(10));
        }

        // ---- helpers

        HBTempSettings ReadConfig()
        {
            // A fresh agent for each read; the test fails here unless the read succeeds.
            var agent = new HbConfigAgent(m_ble);
            var done = new TaskCompletionSource<HbConfigAgent.ConfigReadEventArgs>();
            agent.Completed += (s, e) => done.TrySetResult(e);
            agent.Read();
            var result = Wait(done.Task);
            Assert.True(result.Success);
            return result.Config;
        }

        void UseDevices(string json)
        {
            Directory.CreateDirectory(s_home);
            // A new file name on every call, so each test's devices start from exactly what it
            // wrote.
            string path = Path.Combine(s_home, Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(path, json);
            Environment.SetEnvironmentVariable(DevicesVariable, path);
        }

        void Scan()
        {
            var done = new TaskCompletionSource<bool>();
            EventHandler handler = (s, e) => done.TrySetResult(true);
            m_ble.ScanComplete += handler;
            // A short discovery window keeps each scan well inside Timeout.
            m_ble.DiscoveryTimeoutMSecs = 700;
            m_ble.BeginScanningForDevices();
            Wait(done.Task);
            // Detached after the wait so later scans do not touch this task; TrySetResult ignores
            // any repeat event in the meantime.
            m_ble.ScanComplete -= handler;
        }

        BNDevice Find(string name)
        {
            // Takes the first device whose name starts with the prefix, using ordinal comparison;
            // First throws when no such device was discovered.
            return m_ble.DiscoveredDevices.First(d => d.Name.StartsWith(name, StringComparison.Ordinal));
        }

        BNDevice Scan(string name)
        {
            Scan();
            return Find(name);
        }

        /// <summary>
        /// Listens for DeviceConnected before connecting and detaches afterwards; the event's args
        /// carry the outcome, whether it failed or not.
        /// </summary>
        DeviceConnectedEventArgs ConnectResult(BNDevice device)
        {
            var done = new TaskCompletionSource<DeviceConnectedEventArgs>();
            EventHandler<DeviceConnectedEventArgs> handler = (s, e) => done.TrySetResult(e);
            m_ble.DeviceConnected += handler;
            m_ble.ConnectToDevice(device, false);
            var result = Wait(done.Task);
            m_ble.DeviceConnected -= handler;
            return result;
        }

        void Connect(string name)
        {
            Assert.True(ConnectResult(Scan(name)).Success);
        }

        /// <summary>
        /// The first BTResponse that parse accepts (gives non-null).
        /// </summary>
        Task<T> NextResponse<T>(Func<byte[], T> parse) where T : class
        {
            // The handler is declared null first so the lambda can remove itself once parse
            // accepts a packet; rejected packets leave it attached.
            var done = new TaskCompletionSource<T>();
            EventHandler<BTResponseEventArgs> handler = null;
            handler = (s, e) =>
            {
                T value = parse(e.Bytes);
                if (value != null)
                {
                    m_ble.BTResponse -= handler;
                    done.TrySetResult(value);
                }
            };
            m_ble.BTResponse += handler;
            return done.Task;
        }

        static T Wait<T>(Task<T> task)
        {
            // RunUntil pumps the looper until the task completes or Timeout passes; once the task
            // is complete, Result returns without blocking.
            Assert.True(Forms.Looper.RunUntil(() => task.IsCompleted, Timeout), "timed out");
            return task.Result;
        }
    }
}
