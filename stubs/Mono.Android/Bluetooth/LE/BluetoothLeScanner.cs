// Stand-in for Xamarin.Android's Android.Bluetooth.LE.BluetoothLeScanner: while a scan runs, each
// simulated device in range that advertises is reported to the scan callback once per its
// advertising interval, on the radio thread.
using System.Collections.Generic;
using System.Threading;
using Android.Bluetooth.Sim;

namespace Android.Bluetooth.LE
{
	public sealed class BluetoothLeScanner
	{
		readonly Dictionary<ScanCallback, List<Timer>> m_scans = new Dictionary<ScanCallback, List<Timer>>();

		internal BluetoothLeScanner()
		{
		}

		/// <summary>
		/// Android also has overloads that take scan filters and settings; this stub has only this
		/// one, so it reports every advertising device.
		/// </summary>
		public void StartScan(ScanCallback callback)
		{
			lock (m_scans)
			{
				if (m_scans.ContainsKey(callback))
				{
					SimRadio.Post(() => callback.OnScanFailed(ScanFailure.AlreadyStarted));
					return;
				}
				var timers = new List<Timer>();
				var devices = SimRadio.Devices;
				for (int i = 0; i < devices.Count; i++)
				{
					var device = devices[i];
					int interval = device.AdvertisingIntervalMs;
					timers.Add(new Timer(_ => ReportAdvertisement(callback, device), null, (i * 37) % interval, interval));
				}
				m_scans[callback] = timers;
			}
		}

		public void StopScan(ScanCallback callback)
		{
			lock (m_scans)
			{
				List<Timer> timers;
				if (m_scans.TryGetValue(callback, out timers))
				{
					m_scans.Remove(callback);
					timers.ForEach(t => t.Dispose());
				}
			}
		}

		void ReportAdvertisement(ScanCallback callback, SimDevice device)
		{
			if (!device.IsAdvertising)
			{
				return;
			}
			byte[] record = device.BuildScanRecord();
			SimRadio.Post(() =>
			{
				lock (m_scans)
				{
					if (!m_scans.ContainsKey(callback))
					{
						return;
					}
				}
				callback.OnScanResult(ScanCallbackType.AllMatches,
					new ScanResult(new BluetoothDevice(device), device.Rssi, new ScanRecord(record, device.Name)));
			});
		}
	}
}
