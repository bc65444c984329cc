// Part of the Android Bluetooth stand-in: a simulated remote device, as listed in the device data
// file. It advertises (name and, for the sensors, manufacturer data), takes one connection at a time,
// builds its GATT table and answers what the client writes and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using Java.Util;

namespace Android.Bluetooth.Sim
{
	internal abstract class SimDevice
	{
		readonly object m_lock = new object();
		BluetoothGatt m_link;
		Timer m_measureTimer;

		protected SimDevice(JsonElement json)
		{
			Name = json.Str("name");
			Address = json.Str("address");
			Rssi = json.Int("rssi", -60);
			AdvertisingIntervalMs = json.Int("advertisingIntervalMs", 250);
			InRange = json.Bool("inRange", true);
		}

		public static SimDevice FromJson(JsonElement json)
		{
			string type = json.Str("type");
			switch (type)
			{
			case "FtSmartProbe":
				return new SimFtSmartProbe(json);
			case "TAProbe":
				return new SimTAProbe(json);
			case "BnProbe":
				return new SimBnProbe(json);
			case "HBSensor":
				return new SimHbSensor(json);
			case "HCIIGateway":
				return new SimHcIIGateway(json);
			default:
				throw new InvalidDataException("Unknown simulated device type: " + type);
			}
		}

		public string Name { get; }

		public string Address { get; }

		public int Rssi { get; }

		public int AdvertisingIntervalMs { get; }

		public bool InRange { get; }

		public bool Bonded { get; set; }

		public virtual bool Connectable => true;

		/// <summary>
		/// The connected client, if any.
		/// </summary>
		protected BluetoothGatt Link
		{
			get
			{
				lock (m_lock)
				{
					return m_link;
				}
			}
		}

		/// <summary>
		/// A device stops advertising while it is connected.
		/// </summary>
		public bool IsAdvertising => InRange && Link == null;

		/// <summary>
		/// The advertisement and scan response as Android's ScanRecord gives them: flags, complete
		/// local name, then the manufacturer specific data, if any.
		/// </summary>
		public byte[] BuildScanRecord()
		{
			var record = new List<byte>();
			AddField(record, 0x01, new byte[] { 0x06 });
			AddField(record, 0x09, Encoding.UTF8.GetBytes(Name));
			byte[] msd = BuildManufacturerData();
			if (msd != null)
			{
				AddField(record, 0xFF, msd);
			}
			return record.ToArray();
		}

		protected virtual byte[] BuildManufacturerData()
		{
			return null;
		}

		public abstract List<BluetoothGattService> BuildServices();

		public virtual GattStatus OnWrite(BluetoothGatt link, BluetoothGattCharacteristic characteristic, byte[] value)
		{
			return GattStatus.WriteNotPermitted;
		}

		public virtual byte[] OnRead(BluetoothGatt link, BluetoothGattCharacteristic characteristic)
		{
			return null;
		}

		public virtual void OnNotificationsChanged(BluetoothGatt link, UUID characteristicUuid, bool enabled)
		{
		}

		public void OnConnected(BluetoothGatt link)
		{
			lock (m_lock)
			{
				m_link = link;
			}
			Console.WriteLine("[BLE device {0}] connected", Name);
		}

		public void OnDisconnected(BluetoothGatt link)
		{
			lock (m_lock)
			{
				if (m_link != link)
				{
					return;
				}
				m_link = null;
			}
			StopMeasurements();
			Console.WriteLine("[BLE device {0}] disconnected", Name);
		}

		/// <summary>
		/// Sends a measurement notification now and then every intervalMs, while connected.
		/// </summary>
		protected void StartMeasurements(BluetoothGatt link, UUID characteristicUuid, Func<byte[]> measure, int intervalMs)
		{
			StopMeasurements();
			var timer = new Timer(_ => link.Notify(characteristicUuid, measure()), null, 0, intervalMs);
			lock (m_lock)
			{
				m_measureTimer = timer;
			}
		}

		protected void StopMeasurements()
		{
			lock (m_lock)
			{
				m_measureTimer?.Dispose();
				m_measureTimer = null;
			}
		}

		protected static BluetoothGattService Service(string uuid, params BluetoothGattCharacteristic[] characteristics)
		{
			var service = new BluetoothGattService(UUID.FromString(uuid), GattServiceType.Primary);
			foreach (var characteristic in characteristics)
			{
				service.AddCharacteristic(characteristic);
			}
			return service;
		}

		/// <summary>
		/// A characteristic; one that notifies gets its client configuration descriptor.
		/// </summary>
		protected static BluetoothGattCharacteristic Characteristic(string uuid, GattProperty properties)
		{
			var characteristic = new BluetoothGattCharacteristic(UUID.FromString(uuid), properties, GattPermission.Read | GattPermission.Write);
			if ((properties & GattProperty.Notify) != 0)
			{
				characteristic.AddDescriptor(new BluetoothGattDescriptor(BluetoothGattDescriptor.ClientConfigUuid,
					GattDescriptorPermission.Read | GattDescriptorPermission.Write));
			}
			return characteristic;
		}

		protected static bool Is(UUID uuid, string expected)
		{
			return uuid.Equals(UUID.FromString(expected));
		}

		/// <summary>
		/// The 6 bytes of a tag id, most significant first (reversed from the little-endian payload
		/// order), as the sensors advertise it and answer the tag id command.
		/// </summary>
		protected static void PutTagId(long tagId, byte[] buf, int ofs)
		{
			for (int i = 0; i < 6; i++)
			{
				buf[ofs + i] = (byte)(tagId >> (8 * (5 - i)));
			}
		}

		/// <summary>
		/// Little-endian unsigned value of size bytes.
		/// </summary>
		protected static void PutUInt(long value, byte[] buf, int ofs, int size)
		{
			for (int i = 0; i < size; i++)
			{
				buf[ofs + i] = (byte)(value >> (8 * i));
			}
		}

		protected static void PutFloat(float value, byte[] buf, int ofs)
		{
			PutUInt(BitConverter.SingleToInt32Bits(value), buf, ofs, 4);
		}

		protected static uint GetUInt(byte[] buf, int ofs, int size)
		{
			uint value = 0;
			for (int i = size - 1; i >= 0; i--)
			{
				value = (value << 8) | buf[ofs + i];
			}
			return value;
		}

		protected static float GetFloat(byte[] buf, int ofs)
		{
			return BitConverter.Int32BitsToSingle((int)GetUInt(buf, ofs, 4));
		}

		/// <summary>
		/// Encodes manufacturer data bytes 10 and up in place, the inverse of the app's
		/// BNDevice.DecryptAdvData: byte 16 is the key and stays clear; the top bit of byte 9 selects
		/// the partner scheme.
		/// </summary>
		protected static void EncodeAdvData(byte[] msd)
		{
			byte key = msd[16];
			bool partner = msd[9] > 127;
			for (int i = 0; i < msd.Length - 10; i++)
			{
				if (10 + i == 16)
				{
					continue;
				}
				byte value = msd[10 + i];
				msd[10 + i] = partner ? (byte)(value + ((i + 7) ^ key) - i) : (byte)((value + 5 * (17 + i)) ^ key);
			}
		}

		static void AddField(List<byte> record, byte type, byte[] data)
		{
			record.Add((byte)(data.Length + 1));
			record.Add(type);
			record.AddRange(data);
		}
	}
}
