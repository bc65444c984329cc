// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothGattDescriptor: a descriptor of a
// characteristic, such as the client configuration that turns notifications on and off.
using System.Collections.Generic;
using Java.Util;

namespace Android.Bluetooth
{
	public class BluetoothGattDescriptor
	{
		/// <summary>
		/// The standard Client Characteristic Configuration descriptor.
		/// </summary>
		internal static readonly UUID ClientConfigUuid = UUID.FromString("00002902-0000-1000-8000-00805f9b34fb");

		byte[] m_value;

		public BluetoothGattDescriptor(UUID uuid, GattDescriptorPermission permissions)
		{
			Uuid = uuid;
			Permissions = permissions;
		}

		public static IList<byte> EnableNotificationValue => new byte[] { 0x01, 0x00 };

		public static IList<byte> DisableNotificationValue => new byte[] { 0x00, 0x00 };

		public UUID Uuid { get; }

		public GattDescriptorPermission Permissions { get; }

		public BluetoothGattCharacteristic Characteristic { get; internal set; }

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
