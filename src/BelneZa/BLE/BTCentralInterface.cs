/*
 * Bridges Android's callback-driven BLE stack to the IBTCentralInterface events. Two nested
 * callback classes forward each scan and GATT callback to a handler method, and each GATT handler
 * compares the callback's BluetoothGatt with m_gatt so callbacks from a closed connection are
 * dropped. A connection runs ConnectToDevice, then HandleConnectionStateChange starts service
 * discovery, HandleServicesDiscovered picks and fills the driver, and CompleteConnection publishes
 * ConnectedDevice, either at once or after the descriptor write is reported. Shared state is read
 * and written under m_lock, while events are raised outside it. ReleaseConnection resets that
 * state whenever a disconnect, a failed attempt or a failed discovery ends the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using Android.Bluetooth.LE;
using EldeLio.Events;
using Java.Util;
using Xamarin.Forms;

namespace BelneZa.BLE.Xamarin
{
	/// <summary>
	/// The central role on Android's Bluetooth LE API. Scans (a BNDevice from each advertisement),
	/// connects one device at a time and hands its characteristics to the driver of its class, raises
	/// BTResponse on notifications and reads, keeps the link alive, and runs its own GATT operations
	/// one at a time, as Android allows.
	/// </summary>
	public class BTCentralInterface : IBTCentralInterface
	{
		/// <summary>
		/// The standard Client Characteristic Configuration descriptor (0x2902), written to switch
		/// notifications on.
		/// </summary>
		static readonly UUID ClientConfigUuid = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");
		/// <summary>
		/// The HB sensor's response characteristic; HandleServicesDiscovered enables notifications
		/// on it.
		/// </summary>
		static readonly UUID HbResponseUuid = UUID.FromString("0000fff5-0000-1000-8000-00805f9b34fb");

		/// <summary>
		/// Guards the connection, queue, read and scan fields, since scan and GATT callbacks can
		/// run on other threads than the public methods.
		/// </summary>
		readonly object m_lock = new object();
		readonly BluetoothAdapter m_adapter = BluetoothAdapter.DefaultAdapter;
		readonly ScanHandler m_scanCallback;
		readonly GattHandler m_gattCallback;
		/// <summary>
		/// Pending GATT operations; each returns false when Android will not start it, and then it
		/// stays at the head.
		/// </summary>
		readonly Queue<Func<bool>> m_gattOps = new Queue<Func<bool>>();
		/// <summary>
		/// Reads awaiting their callback, matched by characteristic instance. A list lets two reads
		/// of one characteristic wait together; the first entry is matched first.
		/// </summary>
		readonly List<KeyValuePair<BluetoothGattCharacteristic, TaskCompletionSource<byte[]>>> m_pendingReads =
			new List<KeyValuePair<BluetoothGattCharacteristic, TaskCompletionSource<byte[]>>>();

		/// <summary>
		/// One driver instance per device class, reused by every connection;
		/// HandleServicesDiscovered clears it before binding it to a new gatt.
		/// </summary>
		readonly BleDevBnSensor m_bnSensor = new BleDevBnSensor();
		readonly BleDevFtSmartProbe m_ftSmartProbe = new BleDevFtSmartProbe();
		readonly BleDevMsIrTempGun m_msIrTempGun = new BleDevMsIrTempGun();
		readonly BleDevTAProbe m_taProbe = new BleDevTAProbe();
		readonly BleDevHcIIGateway m_hcIIGateway = new BleDevHcIIGateway();

		/// <summary>
		/// The open connection, or null; the handlers compare their gatt with it to drop stale
		/// callbacks.
		/// </summary>
		BluetoothGatt m_gatt;
		BleDevBase m_driver;
		/// <summary>
		/// Set from ConnectGatt until CompleteConnection. Non-null means an attempt is under way,
		/// which lets the handlers tell a failed connect from a lost link.
		/// </summary>
		BNDevice m_connectingDevice;
		bool m_opInProgress;
		/// <summary>
		/// Bumped by every start, stop and scan failure, so a BeginScanningForDevices still in its
		/// delay can tell that its scan was replaced.
		/// </summary>
		int m_scanId;
		Timer m_keepAliveTimer;

		public BTCentralInterface()
		{
			// Created once, so StopScan receives the same callback object that StartScan
			// registered; Android matches scans by that object.
			m_scanCallback = new ScanHandler(this);
			m_gattCallback = new GattHandler(this);
		}

		#region IBTCentralInterface

		public bool IsScanning { get; private set; }

		public int DiscoveryTimeoutMSecs { get; set; } = 2000;

		public List<BNDevice> DiscoveredDevices { get; } = new List<BNDevice>();

		public BNDevice ConnectedDevice { get; private set; }

		public event EventHandler<FeedbackEventArgs> Feedback;
		public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscovered;
		public event EventHandler ScanComplete;
		public event EventHandler<GenericEventArgs<double>> ScanProgress;
		public event EventHandler<GenericEventArgs<string>> ScanFailed;
		public event EventHandler<DeviceConnectedEventArgs> DeviceConnected;
		public event EventHandler<DeviceConnectedEventArgs> DeviceDisconnected;
		public event EventHandler<BTResponseEventArgs> BTResponse;

		/// <summary>
		/// Each driver property is null unless that driver belongs to the connected device.
		/// </summary>
		public BleDevBnSensor BnSensor => IfConnected(m_bnSensor);
		public BleDevFtSmartProbe FtSmartProbe => IfConnected(m_ftSmartProbe);
		public BleDevMsIrTempGun MsIrTempGun => IfConnected(m_msIrTempGun);
		public BleDevTAProbe TAProbe => IfConnected(m_taProbe);
		public BleDevHcIIGateway HcIIGateway => IfConnected(m_hcIIGateway);

		/// <summary>
		/// Scans for DiscoveryTimeoutMSecs, then raises ScanComplete on the UI thread, unless the scan
		/// was stopped or started again meanwhile.
		/// </summary>
		public async Task BeginScanningForDevices()
		{
			// A disabled or missing adapter gives no scanner, and the scan fails at once through
			// ScanFailed.
			var scanner = (m_adapter != null && m_adapter.IsEnabled) ? m_adapter.BluetoothLeScanner : null;
			if (scanner == null)
			{
				ScanFailed?.Invoke(this, new GenericEventArgs<string>("Bluetooth is off"));
				return;
			}
			int scanId;
			lock (m_lock)
			{
				if (IsScanning)
				{
					// Starting again with the same callback while it still scans would fail, so
					// the running scan is stopped first.
					scanner.StopScan(m_scanCallback);
				}
				DiscoveredDevices.Clear();
				// Example: scan A takes id 1 and a restart during its delay takes id 2; after its
				// delay A sees 1 != 2 and returns without stopping scan B or raising ScanComplete.
				scanId = ++m_scanId;
				IsScanning = true;
			}
			scanner.StartScan(m_scanCallback);
			// ConfigureAwait(false) resumes on a pool thread, which is why ScanComplete is posted
			// to the main thread below.
			await Task.Delay(DiscoveryTimeoutMSecs).ConfigureAwait(false);
			lock (m_lock)
			{
				if (scanId != m_scanId)
				{
					return;
				}
			}
			StopScanningForDevices();
			Device.BeginInvokeOnMainThread(() => ScanComplete?.Invoke(this, EventArgs.Empty));
		}

		public void StopScanningForDevices()
		{
			lock (m_lock)
			{
				if (!IsScanning)
				{
					return;
				}
				IsScanning = false;
				// Retires a pending BeginScanningForDevices, so it raises no ScanComplete.
				m_scanId++;
			}
			m_adapter.BluetoothLeScanner?.StopScan(m_scanCallback);
		}

		/// <summary>
		/// The result comes with DeviceConnected: success once the driver of the device's class has
		/// found its characteristics.
		/// </summary>
		public void ConnectToDevice(BNDevice device, bool pairNeeded)
		{
			// Peripheral must be the Android BluetoothDevice stored by the scan, and the device's
			// class must have a driver; otherwise DeviceConnected reports false at once.
			var btDevice = device?.Peripheral as BluetoothDevice;
			if (btDevice == null || DriverFor(device.ProbableDeviceClass) == null)
			{
				ShowFeedback(FeedbackEventType.Err, "Cannot connect to " + device?.Name);
				DeviceConnected?.Invoke(this, new DeviceConnectedEventArgs(device, false));
				return;
			}
			// Only one connection at a time: the earlier one is closed and its queued operations
			// and reads are dropped before the new attempt.
			Disconnect();
			StopScanningForDevices();
			if (pairNeeded && btDevice.BondState != Bond.Bonded)
			{
				// CreateBond returns without waiting for bonding; the connect below goes ahead at
				// once.
				btDevice.CreateBond();
			}
			ShowFeedback(FeedbackEventType.Dbg, "Connecting to " + device.Name);
			lock (m_lock)
			{
				m_connectingDevice = device;
				// autoConnect is false, so Android makes a direct attempt. It is called under the
				// lock, so a callback arriving at once waits until m_gatt holds this gatt and
				// counts as current.
				m_gatt = btDevice.ConnectGatt(Android.App.Application.Context, false, m_gattCallback);
			}
		}

		/// <summary>
		/// Lets the device know first (the TA probe powers down, the HB sensor is told to disconnect),
		/// then closes the connection and clears the driver.
		/// </summary>
		public void Disconnect()
		{
			BluetoothGatt gatt;
			BleDevBase driver;
			bool connected;
			lock (m_lock)
			{
				// Snapshot, because ReleaseConnection below clears these fields.
				gatt = m_gatt;
				driver = m_driver;
				connected = ConnectedDevice != null;
			}
			if (gatt == null)
			{
				return;
			}
			// Released first, so callbacks from this gatt count as stale and no DeviceDisconnected
			// is raised for a disconnect asked for here.
			ReleaseConnection();
			if (connected && driver == m_taProbe)
			{
				// The power-down is written from the UI thread: close after it.
				m_taProbe.PowerDownOnDisconnect();
				// The captured gatt and driver keep the close tied to this connection even if a
				// new one has started by the time it runs.
				Device.BeginInvokeOnMainThread(() => CloseGatt(gatt, driver));
				return;
			}
			if (connected && driver == m_bnSensor)
			{
				// Runs before CloseGatt, while the driver's Gatt still points at this connection.
				m_bnSensor.Disconnect();
			}
			CloseGatt(gatt, driver);
		}

		public EBleDevClass GetConnectedDeviceClass()
		{
			// None when nothing is connected.
			return ConnectedDevice?.ProbableDeviceClass ?? EBleDevClass.None;
		}

		/// <summary>
		/// Queued behind the other GATT operations. Gives null when nothing is connected or the read
		/// fails; the value also comes with BTResponse.
		/// </summary>
		public Task<byte[]> ReadCharacteristic(object ch)
		{
			var chr = ch as BluetoothGattCharacteristic;
			BluetoothGatt gatt;
			lock (m_lock)
			{
				gatt = m_gatt;
			}
			if (chr == null || gatt == null)
			{
				// Anything but a platform characteristic, or no connection, gives null at once.
				return Task.FromResult<byte[]>(null);
			}
			// Continuations run asynchronously, so awaiting code does not run inside the GATT
			// callback before OperationCompleted frees the queue.
			var tcs = new TaskCompletionSource<byte[]>(TaskCreationOptions.RunContinuationsAsynchronously);
			lock (m_lock)
			{
				// Registered before queueing, so a read that completes at once still finds its
				// entry.
				m_pendingReads.Add(new KeyValuePair<BluetoothGattCharacteristic, TaskCompletionSource<byte[]>>(chr, tcs));
			}
			Enqueue(() => gatt.ReadCharacteristic(chr));
			return tcs.Task;
		}

		#endregion

		#region connection

		T IfConnected<T>(T driver) where T : BleDevBase
		{
			return (ConnectedDevice != null && m_driver == driver) ? driver : null;
		}

		/// <summary>
		/// By the class the name gives, not by service: the HB sensor and the IR gun share fff0/fff1.
		/// </summary>
		BleDevBase DriverFor(EBleDevClass devClass)
		{
			switch (devClass)
			{
			// Example: an HBSensor and a TempProbe both get the same m_bnSensor.
			case EBleDevClass.HBSensor:
			case EBleDevClass.TempProbe:
				return m_bnSensor;
			case EBleDevClass.FtSmartProbe:
				return m_ftSmartProbe;
			case EBleDevClass.MsIrTempGun:
				return m_msIrTempGun;
			case EBleDevClass.TAProbe:
				return m_taProbe;
			case EBleDevClass.HCIIgateway:
				return m_hcIIGateway;
			default:
				return null;
			}
		}

		/// <summary>
		/// Each driver hides Clear with its own (not virtual): call the driver's own.
		/// </summary>
		static void ClearDriver(BleDevBase driver)
		{
			// A null driver matches no case and is left alone.
			switch (driver)
			{
			case BleDevBnSensor d:
				d.Clear();
				break;
			case BleDevFtSmartProbe d:
				d.Clear();
				break;
			case BleDevMsIrTempGun d:
				d.Clear();
				break;
			case BleDevTAProbe d:
				d.Clear();
				break;
			case BleDevHcIIGateway d:
				d.Clear();
				break;
			}
		}

		bool IsCurrent(BluetoothGatt gatt)
		{
			lock (m_lock)
			{
				return gatt == m_gatt;
			}
		}

		void HandleConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
		{
			if (!IsCurrent(gatt))
			{
				return;
			}
			if (newState == ProfileState.Connected && status == GattStatus.Success)
			{
				// On success it waits for HandleServicesDiscovered. If discovery cannot start, it
				// falls through to the teardown below as if disconnected.
				if (gatt.DiscoverServices())
				{
					return;
				}
			}
			else if (newState != ProfileState.Disconnected)
			{
				// Other states are ignored; only Disconnected, or discovery that cannot start,
				// reaches the teardown.
				return;
			}
			BNDevice lost;
			BNDevice failed;
			BleDevBase driver;
			lock (m_lock)
			{
				lost = ConnectedDevice;
				failed = m_connectingDevice;
				driver = m_driver;
			}
			ReleaseConnection();
			CloseGatt(gatt, driver);
			// A set ConnectedDevice means an established link was lost; otherwise the attempt
			// failed and DeviceConnected reports false.
			if (lost != null)
			{
				ShowFeedback(FeedbackEventType.Inf, "Disconnected from " + lost.Name);
				DeviceDisconnected?.Invoke(this, new DeviceConnectedEventArgs(lost, false));
			}
			else
			{
				ShowFeedback(FeedbackEventType.Err, "Failed to connect to " + failed?.Name);
				DeviceConnected?.Invoke(this, new DeviceConnectedEventArgs(failed, false));
			}
		}

		void HandleServicesDiscovered(BluetoothGatt gatt, GattStatus status)
		{
			BNDevice device;
			lock (m_lock)
			{
				if (gatt != m_gatt)
				{
					return;
				}
				device = m_connectingDevice;
			}
			var driver = DriverFor(device.ProbableDeviceClass);
			// The shared driver is cleared before it takes the new gatt, so no characteristic from
			// an earlier connection carries over.
			ClearDriver(driver);
			driver.Gatt = gatt;
			device.Gatt = gatt;
			BluetoothGattCharacteristic hbResponse = null;
			foreach (var service in gatt.Services)
			{
				foreach (var chr in service.Characteristics)
				{
					// Every characteristic of every service goes to the driver; IsInitialized
					// below judges whether it got what it needs.
					driver.CharacteristicFound(service, chr);
					if (driver == m_bnSensor && chr.Uuid.Equals(HbResponseUuid))
					{
						hbResponse = chr;
					}
				}
			}
			lock (m_lock)
			{
				m_driver = driver;
			}
			// Failed discovery and a driver that is not initialized both end the attempt.
			if (status != GattStatus.Success || !driver.IsInitialized())
			{
				ReleaseConnection();
				CloseGatt(gatt, driver);
				ShowFeedback(FeedbackEventType.Err, "Not the expected services on " + device.Name);
				DeviceConnected?.Invoke(this, new DeviceConnectedEventArgs(device, false));
				return;
			}
			if (hbResponse != null)
			{
				// The HB sensor answers its commands by notifications of its response
				// characteristic: connected once they are on.
				gatt.SetCharacteristicNotification(hbResponse, true);
				var cccd = hbResponse.GetDescriptor(ClientConfigUuid);
				// The standard value that switches notifications on in the client configuration
				// descriptor.
				cccd.SetValue(BluetoothGattDescriptor.EnableNotificationValue.ToArray());
				// The write goes through the queue, and HandleDescriptorWrite completes the
				// connection when it is reported.
				Enqueue(() => gatt.WriteDescriptor(cccd));
				return;
			}
			CompleteConnection();
		}

		void CompleteConnection()
		{
			BNDevice device;
			BleDevBase driver;
			lock (m_lock)
			{
				device = m_connectingDevice;
				driver = m_driver;
				m_connectingDevice = null;
				ConnectedDevice = device;
				// Only drivers with a positive interval get a keep-alive, e.g. an interval of 10 s
				// calls KeepAlive at 10 s, 20 s and so on, on a pool thread, until
				// ReleaseConnection disposes the timer.
				if (driver.KeepAliveInterval > TimeSpan.Zero)
				{
					m_keepAliveTimer = new Timer(_ => KeepAlive(driver), null, driver.KeepAliveInterval, driver.KeepAliveInterval);
				}
			}
			ShowFeedback(FeedbackEventType.Inf, "Connected to " + device.Name);
			DeviceConnected?.Invoke(this, new DeviceConnectedEventArgs(device, true));
		}

		void KeepAlive(BleDevBase driver)
		{
			// The timer can fire after a disconnect or after another driver takes over;
			// IfConnected skips the call then.
			if (IfConnected(driver) != null)
			{
				driver.KeepAlive();
			}
		}

		/// <summary>
		/// Forgets the connection: queued operations are dropped and pending reads give null.
		/// </summary>
		void ReleaseConnection()
		{
			List<KeyValuePair<BluetoothGattCharacteristic, TaskCompletionSource<byte[]>>> reads;
			lock (m_lock)
			{
				m_gatt = null;
				m_driver = null;
				m_connectingDevice = null;
				ConnectedDevice = null;
				m_gattOps.Clear();
				// Cleared together with the queue, so the next connection can start its first
				// operation at once.
				m_opInProgress = false;
				m_keepAliveTimer?.Dispose();
				m_keepAliveTimer = null;
				reads = new List<KeyValuePair<BluetoothGattCharacteristic, TaskCompletionSource<byte[]>>>(m_pendingReads);
				m_pendingReads.Clear();
			}
			// Each read still pending completes with null, outside the lock.
			reads.ForEach(r => r.Value.TrySetResult(null));
		}

		static void CloseGatt(BluetoothGatt gatt, BleDevBase driver)
		{
			// Disconnect ends the link and Close releases the client handle.
			gatt.Disconnect();
			gatt.Close();
			// Only a driver still bound to this gatt is cleared; if a newer connection has taken
			// the shared driver, its state is kept.
			if (driver != null && driver.Gatt == gatt)
			{
				ClearDriver(driver);
			}
		}

		#endregion

		#region GATT operations and responses

		void Enqueue(Func<bool> operation)
		{
			lock (m_lock)
			{
				m_gattOps.Enqueue(operation);
			}
			RunNextOperation();
		}

		/// <summary>
		/// Starts the next queued operation when none of ours is running. One the connection refuses
		/// (another operation, such as a driver's write, still pending) stays first and is tried again
		/// when that one completes.
		/// </summary>
		void RunNextOperation()
		{
			lock (m_lock)
			{
				// The operation is started under m_lock, so a completion on another thread cannot
				// start a second one in between.
				if (!m_opInProgress && m_gattOps.Count > 0 && m_gattOps.Peek()())
				{
					m_gattOps.Dequeue();
					m_opInProgress = true;
				}
			}
		}

		/// <summary>
		/// Any completion leaves the connection free, whoever started the operation.
		/// </summary>
		void OperationCompleted()
		{
			lock (m_lock)
			{
				m_opInProgress = false;
			}
			RunNextOperation();
		}

		void HandleCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic chr, GattStatus status)
		{
			if (!IsCurrent(gatt))
			{
				return;
			}
			// A failed read gives null to the waiting task and raises no BTResponse.
			byte[] value = (status == GattStatus.Success) ? chr.GetValue()?.ToArray() : null;
			TaskCompletionSource<byte[]> tcs = null;
			lock (m_lock)
			{
				// A read started outside ReadCharacteristic, such as a driver's, has no entry;
				// only BTResponse sees its value.
				int index = m_pendingReads.FindIndex(r => r.Key == chr);
				if (index >= 0)
				{
					tcs = m_pendingReads[index].Value;
					m_pendingReads.RemoveAt(index);
				}
			}
			tcs?.TrySetResult(value);
			if (value != null)
			{
				BTResponse?.Invoke(this, new BTResponseEventArgs(value, chr.Uuid, (int)status));
			}
			// After the handlers, so that a command they write goes before the queue's next.
			OperationCompleted();
		}

		void HandleCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic chr)
		{
			// Notifications are not queued operations, so they free nothing; they are reported
			// with Success.
			byte[] value = chr.GetValue()?.ToArray();
			if (IsCurrent(gatt) && value != null)
			{
				BTResponse?.Invoke(this, new BTResponseEventArgs(value, chr.Uuid, (int)GattStatus.Success));
			}
		}

		void HandleDescriptorWrite(BluetoothGatt gatt)
		{
			if (!IsCurrent(gatt))
			{
				return;
			}
			bool connecting;
			lock (m_lock)
			{
				connecting = m_connectingDevice != null;
			}
			if (connecting)
			{
				// With an attempt under way, this is the write HandleServicesDiscovered queued, so
				// the connection completes here before the queue moves on.
				CompleteConnection();
			}
			OperationCompleted();
		}

		void HandleCharacteristicWrite(BluetoothGatt gatt)
		{
			if (IsCurrent(gatt))
			{
				// Writes started by drivers are reported here too and free the queue for ours.
				OperationCompleted();
			}
		}

		#endregion

		#region scanning

		void HandleScanResult(ScanResult result)
		{
			byte[] record = result.ScanRecord?.GetBytes();
			// Example: AA:BB:CC:DD:EE:FF becomes the number 0xAABBCCDDEEFF, the key for spotting
			// repeats.
			long mac = Convert.ToInt64(result.Device.Address.Replace(":", ""), 16);
			var device = new BNDevice(result.Device, result.Device.Name, mac, record, result.Rssi);
			lock (m_lock)
			{
				if (!IsScanning)
				{
					// Results that arrive after a stop are dropped.
					return;
				}
				int index = DiscoveredDevices.FindIndex(d => d.PhysicalAddress == mac);
				if (index >= 0)
				{
					// A device seen again replaces its entry, so name, record and Rssi stay
					// current; DeviceDiscovered still fires for every result.
					DiscoveredDevices[index] = device;
				}
				else
				{
					DiscoveredDevices.Add(device);
				}
			}
			DeviceDiscovered?.Invoke(this, new DeviceDiscoveredEventArgs { Device = device, Rssi = result.Rssi, ScanRecord = record });
		}

		void HandleScanFailed(ScanFailure errorCode)
		{
			lock (m_lock)
			{
				IsScanning = false;
				// Retires the pending BeginScanningForDevices, so no ScanComplete follows the
				// failure.
				m_scanId++;
			}
			ScanFailed?.Invoke(this, new GenericEventArgs<string>("Scan failed: " + errorCode));
		}

		#endregion

		void ShowFeedback(FeedbackEventType type, string text)
		{
			Feedback?.Invoke(this, new FeedbackEventArgs(type, text));
		}

		class ScanHandler : ScanCallback
		{
			readonly BTCentralInterface m_owner;

			public ScanHandler(BTCentralInterface owner)
			{
				m_owner = owner;
			}

			public override void OnScanResult(ScanCallbackType callbackType, ScanResult result)
			{
				m_owner.HandleScanResult(result);
			}

			public override void OnScanFailed(ScanFailure errorCode)
			{
				m_owner.HandleScanFailed(errorCode);
			}
		}

		/// <summary>
		/// The write callbacks pass on only the gatt, dropping the characteristic and status.
		/// </summary>
		class GattHandler : BluetoothGattCallback
		{
			readonly BTCentralInterface m_owner;

			public GattHandler(BTCentralInterface owner)
			{
				m_owner = owner;
			}

			public override void OnConnectionStateChange(BluetoothGatt gatt, GattStatus status, ProfileState newState)
			{
				m_owner.HandleConnectionStateChange(gatt, status, newState);
			}

			public override void OnServicesDiscovered(BluetoothGatt gatt, GattStatus status)
			{
				m_owner.HandleServicesDiscovered(gatt, status);
			}

			public override void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
			{
				m_owner.HandleCharacteristicRead(gatt, characteristic, status);
			}

			public override void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, GattStatus status)
			{
				m_owner.HandleCharacteristicWrite(gatt);
			}

			public override void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
			{
				m_owner.HandleCharacteristicChanged(gatt, characteristic);
			}

			public override void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, GattStatus status)
			{
				m_owner.HandleDescriptorWrite(gatt);
			}
		}
	}
}
