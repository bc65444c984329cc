// Part of the Android Bluetooth stand-in: the simulated temperature probes. The FT smart probe and the
// TA probe notify their temperature while the client has notifications on; the "bnp" probe only
// advertises its reading in its manufacturer data.
using System;
using System.Collections.Generic;
using System.Text.Json;
using Java.Util;

namespace Android.Bluetooth.Sim
{
	/// <summary>
	/// FT smart probe: service a000, characteristic a003 notifies [temperature in 0.01 °C as int16
	/// big-endian, version major, minor, battery %, button].
	/// </summary>
	internal sealed class SimFtSmartProbe : SimDevice
	{
		const string TempService = "0000a000-0000-1000-8000-00805f9b34fb";
		const string TempData = "0000a003-0000-1000-8000-00805f9b34fb";

		readonly float m_temperature;
		readonly byte m_battery;
		readonly byte m_versionMajor;
		readonly byte m_versionMinor;
		readonly byte m_button;
		readonly int m_intervalMs;

		public SimFtSmartProbe(JsonElement json) : base(json)
		{
			m_temperature = json.Float("temperature");
			m_battery = (byte)json.Int("battery");
			m_versionMajor = (byte)json.Int("versionMajor");
			m_versionMinor = (byte)json.Int("versionMinor");
			m_button = (byte)json.Int("button");
			m_intervalMs = json.Int("notifyIntervalMs", 1000);
		}

		public override List<BluetoothGattService> BuildServices()
		{
			return new List<BluetoothGattService> { Service(TempService, Characteristic(TempData, GattProperty.Notify)) };
		}

		public override void OnNotificationsChanged(BluetoothGatt link, UUID characteristicUuid, bool enabled)
		{
			if (!enabled)
			{
				StopMeasurements();
			}
			else if (Is(characteristicUuid, TempData))
			{
				StartMeasurements(link, characteristicUuid, Measure, m_intervalMs);
			}
		}

		byte[] Measure()
		{
			short value = (short)Math.Round(m_temperature * 100);
			return new byte[] { (byte)(value >> 8), (byte)value, m_versionMajor, m_versionMinor, m_battery, m_button };
		}
	}

	/// <summary>
	/// TA probe: temperature 9d55a000/9d55c000 notifies [flags, value 24-bit signed little-endian,
	/// exponent -2] in °C; LEDs 9d55a001/9d55c100 and power-off 9d55a002/9d55c100 are written; battery
	/// 180f/2a19 reads [battery %].
	/// </summary>
	internal sealed class SimTAProbe : SimDevice
	{
		const string TempService = "9d55a000-bc06-40ec-94cb-266609000419";
		const string TempData = "9d55c000-bc06-40ec-94cb-266609000419";
		const string LedService = "9d55a001-bc06-40ec-94cb-266609000419";
		const string PowerOffService = "9d55a002-bc06-40ec-94cb-266609000419";
		const string ControlChr = "9d55c100-bc06-40ec-94cb-266609000419";
		const string BatteryService = "0000180f-0000-1000-8000-00805f9b34fb";
		const string BatteryLevel = "00002a19-0000-1000-8000-00805f9b34fb";
		// Stored record: no; units: °C; the other fields as the probe sends them.
		const byte MeasurementFlags = 0x36;

		readonly float m_temperature;
		readonly byte m_battery;
		readonly int m_intervalMs;

		public SimTAProbe(JsonElement json) : base(json)
		{
			m_temperature = json.Float("temperature");
			m_battery = (byte)json.Int("battery");
			m_intervalMs = json.Int("notifyIntervalMs", 1000);
		}

		public override List<BluetoothGattService> BuildServices()
		{
			return new List<BluetoothGattService>
			{
				Service(TempService, Characteristic(TempData, GattProperty.Notify)),
				Service(LedService, Characteristic(ControlChr, GattProperty.Write | GattProperty.WriteNoResponse)),
				Service(BatteryService, Characteristic(BatteryLevel, GattProperty.Read)),
				Service(PowerOffService, Characteristic(ControlChr, GattProperty.Write)),
			};
		}

		public override GattStatus OnWrite(BluetoothGatt link, BluetoothGattCharacteristic characteristic, byte[] value)
		{
			if (Is(characteristic.Uuid, ControlChr) && value.Length == 1)
			{
				if (Is(characteristic.Service.Uuid, PowerOffService) && value[0] == 1)
				{
					Console.WriteLine("[BLE device {0}] powering off", Name);
					link.DropLink();
				}
				return GattStatus.Success;
			}
			return GattStatus.WriteNotPermitted;
		}

		public override byte[] OnRead(BluetoothGatt link, BluetoothGattCharacteristic characteristic)
		{
			return Is(characteristic.Uuid, BatteryLevel) ? new byte[] { m_battery } : null;
		}

		public override void OnNotificationsChanged(BluetoothGatt link, UUID characteristicUuid, bool enabled)
		{
			if (!enabled)
			{
				StopMeasurements();
			}
			else if (Is(characteristicUuid, TempData))
			{
				StartMeasurements(link, characteristicUuid, Measure, m_intervalMs);
			}
		}

		byte[] Measure()
		{
			int value = (int)Math.Round(m_temperature * 100);
			return new byte[] { MeasurementFlags, (byte)value, (byte)(value >> 8), (byte)(value >> 16), unchecked((byte)-2) };
		}
	}

	/// <summary>
	/// The "bnp" advertising probe: takes no connection; its manufacturer data (data type 5) carries
	/// record id UInt16 @10, temperature float °C @12, key @16, voltage float @17, battery @21 and
	/// version @22-23, encoded.
	/// </summary>
	internal sealed class SimBnProbe : SimDevice
	{
		const byte DataTypeProbe = 5;

		readonly int m_companyId;
		readonly long m_tagId;
		readonly int m_recId;
		readonly float m_temperature;
		readonly float m_voltage;
		readonly byte m_battery;
		readonly byte m_versionMajor;
		readonly byte m_versionMinor;
		readonly byte m_key;
		readonly bool m_partnerScheme;

		public SimBnProbe(JsonElement json) : base(json)
		{
			m_companyId = json.Int("companyId", 0xFFFF);
			m_tagId = json.Hex("tagId");
			m_recId = json.Int("recId");
			m_temperature = json.Float("temperature");
			m_voltage = json.Float("voltage");
			m_battery = (byte)json.Int("battery");
			m_versionMajor = (byte)json.Int("versionMajor");
			m_versionMinor = (byte)json.Int("versionMinor");
			m_key = (byte)json.Int("key");
			m_partnerScheme = json.Bool("partnerScheme");
		}

		public override bool Connectable => false;

		public override List<BluetoothGattService> BuildServices()
		{
			return new List<BluetoothGattService>();
		}

		protected override byte[] BuildManufacturerData()
		{
			byte[] msd = new byte[24];
			PutUInt(m_companyId, msd, 0, 2);
			PutTagId(m_tagId, msd, 2);
			msd[9] = (byte)(DataTypeProbe | (m_partnerScheme ? 0x80 : 0));
			PutUInt(m_recId, msd, 10, 2);
			PutFloat(m_temperature, msd, 12);
			msd[16] = m_key;
			PutFloat(m_voltage, msd, 17);
			msd[21] = m_battery;
			msd[22] = m_versionMajor;
			msd[23] = m_versionMinor;
			EncodeAdvData(msd);
			return msd;
		}
	}
}
