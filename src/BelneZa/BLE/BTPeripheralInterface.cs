using System;
using Android.Bluetooth;
using Android.Bluetooth.LE;

namespace BelneZa.BLE.Xamarin
{
	/// <summary>
	/// The peripheral role on Android's Bluetooth LE API: the text is advertised as the phone's
	/// Bluetooth name, in a non-connectable advertisement.
	/// </summary>
	public class BTPeripheralInterface : IBTPeripheralInterface
	{
		readonly BluetoothAdapter m_adapter = BluetoothAdapter.DefaultAdapter;
		readonly AdvertiseHandler m_callback = new AdvertiseHandler();
		bool m_advertising;

		/// <summary>
		/// A legacy advertisement holds 31 bytes; the name field's length and type bytes leave 29.
		/// </summary>
		public int MaxBroadcastLength => 29;

		public bool IsBluetoothPoweredOn()
		{
			return m_adapter != null && m_adapter.IsEnabled;
		}

		public bool StartAdvertising(string text, out string error)
		{
			error = null;
			var advertiser = IsBluetoothPoweredOn() ? m_adapter.BluetoothLeAdvertiser : null;
			if (advertiser == null)
			{
				error = "Bluetooth LE advertising is not available";
				return false;
			}
			if (string.IsNullOrEmpty(text) || text.Length > MaxBroadcastLength)
			{
				error = string.Format("Cannot advertise {0} characters (1 to {1})", text?.Length ?? 0, MaxBroadcastLength);
				return false;
			}
			StopAdvertising();
			if (!m_adapter.SetName(text))
			{
				error = "Cannot set the Bluetooth name";
				return false;
			}
			var settings = new AdvertiseSettings.Builder().SetAdvertiseMode(AdvertiseMode.LowLatency).SetConnectable(false).Build();
			var data = new AdvertiseData.Builder().SetIncludeDeviceName(true).Build();
			advertiser.StartAdvertising(settings, data, m_callback);
			m_advertising = true;
			return true;
		}

		public void StopAdvertising()
		{
			if (m_advertising)
			{
				m_adapter.BluetoothLeAdvertiser?.StopAdvertising(m_callback);
				m_advertising = false;
			}
		}

		class AdvertiseHandler : AdvertiseCallback
		{
			public override void OnStartFailure(AdvertiseFailure errorCode)
			{
				Console.WriteLine("BLE advertising failed: " + errorCode);
			}
		}
	}
}
