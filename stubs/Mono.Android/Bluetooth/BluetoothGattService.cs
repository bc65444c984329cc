// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothGattService: a service of a remote
// device's GATT table, with its characteristics.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
	public class BluetoothGattService
	{
		readonly List<BluetoothGattCharacteristic> m_characteristics = new List<BluetoothGattCharacteristic>();

		public BluetoothGattService(UUID uuid, GattServiceType serviceType)
		{
			Uuid = uuid;
			Type = serviceType;
		}

		public UUID Uuid { get; }

		public GattServiceType Type { get; }

		public IList<BluetoothGattCharacteristic> Characteristics => m_characteristics;

		public bool AddCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			characteristic.Service = this;
			m_characteristics.Add(characteristic);
			return true;
		}
	}
}
