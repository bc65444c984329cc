// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothAdapter: the phone's Bluetooth radio,
// simulated. Whether it is on, and its name, come from the device data file (see Sim/SimRadio.cs).
using Android.Bluetooth.LE;
using Android.Bluetooth.Sim;

namespace Android.Bluetooth
{
	public sealed class BluetoothAdapter
	{
		static readonly BluetoothAdapter s_default = new BluetoothAdapter();

		readonly BluetoothLeScanner m_scanner = new BluetoothLeScanner();
		readonly BluetoothLeAdvertiser m_advertiser;
		string m_name;

		BluetoothAdapter()
		{
			m_advertiser = new BluetoothLeAdvertiser(this);
		}

		public static BluetoothAdapter DefaultAdapter => s_default;

		public bool IsEnabled => SimRadio.AdapterEnabled;

		public string Name => m_name ?? SimRadio.AdapterName;

		/// <summary>
		/// Null while the adapter is off, as on Android.
		/// </summary>
		public BluetoothLeScanner BluetoothLeScanner => IsEnabled ? m_scanner : null;

		public BluetoothLeAdvertiser BluetoothLeAdvertiser => IsEnabled ? m_advertiser : null;

		public bool SetName(string name)
		{
			if (!IsEnabled)
			{
				return false;
			}
			m_name = name;
			return true;
		}
	}
}
