// Stand-in for Xamarin.Android's Android.Bluetooth enums used with GATT: status codes, connection
// states, write types, characteristic properties and permissions, bond states.
using System;

namespace Android.Bluetooth
{
	public enum GattStatus
	{
		Success = 0,
		ReadNotPermitted = 2,
		WriteNotPermitted = 3,
		RequestNotSupported = 6,
		Failure = 257,
	}

	public enum ProfileState
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
		Disconnecting = 3,
	}

	public enum GattWriteType
	{
		NoResponse = 1,
		Default = 2,
		Signed = 4,
	}

	[Flags]
	public enum GattProperty
	{
		Read = 2,
		WriteNoResponse = 4,
		Write = 8,
		Notify = 16,
	}

	[Flags]
	public enum GattPermission
	{
		Read = 1,
		Write = 16,
	}

	[Flags]
	public enum GattDescriptorPermission
	{
		Read = 1,
		Write = 16,
	}

	public enum GattServiceType
	{
		Primary = 0,
		Secondary = 1,
	}

	public enum Bond
	{
		None = 10,
		Bonding = 11,
		Bonded = 12,
	}
}
