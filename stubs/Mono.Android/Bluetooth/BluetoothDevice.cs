// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothDevice: a remote device (one of the
// simulated devices of the stand-in radio), which can be bonded and connected to.
using Android.Bluetooth.Sim;
using Android.Content;

namespace Android.Bluetooth
{
	public sealed class BluetoothDevice
	{
		readonly SimDevice m_sim;

		internal BluetoothDevice(SimDevice sim)
		{
			m_sim = sim;
		}

		public string Name => m_sim.Name;

		public string Address => m_sim.Address;

		public Bond BondState => m_sim.Bonded ? Bond.Bonded : Bond.None;

		public bool CreateBond()
		{
			if (m_sim.Bonded)
			{
				return false;
			}
			SimRadio.Post(() => m_sim.Bonded = true);
			return true;
		}

		public BluetoothGatt ConnectGatt(Context context, bool autoConnect, BluetoothGattCallback callback)
		{
			var gatt = new BluetoothGatt(this, m_sim, callback);
			gatt.Open();
			return gatt;
		}

		public override bool Equals(object obj)
		{
			var other = obj as BluetoothDevice;
			return other != null && other.Address == Address;
		}

		public override int GetHashCode()
		{
			return Address.GetHashCode();
		}

		public override string ToString()
		{
			return Address;
		}
	}
}
