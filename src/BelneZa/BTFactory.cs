using System;
using Android.Bluetooth;

namespace BelneZa
{
	/// <summary>
	/// Gives the platform's Bluetooth layer: one shared central and one shared peripheral, so a
	/// connection outlives the page that made it. Null where the phone has no Bluetooth.
	/// </summary>
	public static class BTFactory
	{
		static readonly Lazy<IBTCentralInterface> s_central = new Lazy<IBTCentralInterface>(
			() => (BluetoothAdapter.DefaultAdapter != null) ? new BLE.Xamarin.BTCentralInterface() : null);

		static readonly Lazy<IBTPeripheralInterface> s_peripheral = new Lazy<IBTPeripheralInterface>(
			() => (BluetoothAdapter.DefaultAdapter != null) ? new BLE.Xamarin.BTPeripheralInterface() : null);

		public static IBTCentralInterface GetBtCentralInterface()
		{
			return s_central.Value;
		}

		public static IBTPeripheralInterface GetBtPeripheralInterface()
		{
			return s_peripheral.Value;
		}
	}
}
