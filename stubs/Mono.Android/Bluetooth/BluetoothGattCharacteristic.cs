// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothGattCharacteristic: a characteristic
// with its locally cached value, write type and descriptors.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
	public class BluetoothGattCharacteristic
	{
		readonly List<BluetoothGattDescriptor> m_descriptors = new List<BluetoothGattDescriptor>();
		byte[] m_value;

		/// <summary>
		/// A characteristic with both Write and WriteNoResponse gets GattWriteType.Default here,
		/// whereas Android gives any characteristic with WriteNoResponse the no-response type.
		/// </summary>
		public BluetoothGattCharacteristic(UUID uuid, GattProperty properties, GattPermission permissions)
		{
			Uuid = uuid;
			Properties = properties;
			Permissions = permissions;
			// As Android: a characteristic that can only be written without response defaults to it.
			WriteType = ((properties & GattProperty.WriteNoResponse) != 0 && (properties & GattProperty.Write) == 0) ?
				GattWriteType.NoResponse : GattWriteType.Default;
		}

		public UUID Uuid { get; }

		public GattProperty Properties { get; }

		public GattPermission Permissions { get; }

		public BluetoothGattService Service { get; internal set; }

		public GattWriteType WriteType { get; set; }

		public IList<BluetoothGattDescriptor> Descriptors => m_descriptors;

		public bool AddDescriptor(BluetoothGattDescriptor descriptor)
		{
			descriptor.Characteristic = this;
			m_descriptors.Add(descriptor);
			return true;
		}

		public BluetoothGattDescriptor GetDescriptor(UUID uuid)
		{
			foreach (var descriptor in m_descriptors)
			{
				if (descriptor.Uuid.Equals(uuid))
				{
					return descriptor;
				}
			}
			return null;
		}

		public bool SetValue(byte[] value)
		{
			m_value = value;
			return true;
		}

		public byte[] GetValue()
		{
			return m_value;
		}
	}
}
