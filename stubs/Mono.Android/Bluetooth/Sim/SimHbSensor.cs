// Part of the Android Bluetooth stand-in: the simulated HB sensor. It advertises its temperature
// (manufacturer data, data type 1, encoded), and over GATT (service fff0) answers the 20-byte command
// frames written to fff2 with a reply notified on (and readable from) fff5: [class, code, status,
// payload from byte 3], little-endian, from its settings and its stored temperature log; a simple
// command 2 written to fff1 ends the connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Bluetooth.Sim
{
	internal sealed class SimHbSensor : SimDevice
	{
		const string CmdService = "0000fff0-0000-1000-8000-00805f9b34fb";
		const string SimpleCmd = "0000fff1-0000-1000-8000-00805f9b34fb";
		const string ComplexCmd = "0000fff2-0000-1000-8000-00805f9b34fb";
		const string Response = "0000fff5-0000-1000-8000-00805f9b34fb";
		const byte DataTypeTemperature = 1;
		const byte StatusOk = 0;
		const byte StatusError = 1;
		const byte StatusNoData = 5;
		const int FrameSize = 20;

		readonly object m_lock = new object();
		readonly int m_companyId;
		readonly long m_tagId;
		readonly float m_temperature;
		readonly byte m_battery;
		readonly int m_recId;
		readonly int m_clock;
		readonly byte m_downloadAge;
		readonly int m_dataAgeSecs;
		readonly byte m_versionMajor;
		readonly byte m_versionMinor;
		readonly int m_versionBuild;

		// Settings (read and written over GATT).
		uint m_applications;
		uint m_features;
		ushort m_visibilitySecs;
		byte m_txPower;
		byte m_sensorClass;
		byte m_accelFlags;
		bool m_hiResEnabled;
		ushort m_hiResIntervalSecs;
		float m_hiResMinC;
		float m_hiResMaxC;
		ushort m_checkIntervalSecs;
		ushort m_writeIntervalSecs;
		float m_writeDelta;

		// Stored temperature log, and the download in progress.
		readonly List<float> m_samples = new List<float>();
		readonly ushort m_logIntervalSecs;
		readonly int m_secondsSinceLast;
		byte[] m_download;
		int m_downloadPos;
		byte[] m_lastReply = new byte[FrameSize];

		public SimHbSensor(JsonElement json) : base(json)
		{
			m_companyId = json.Int("companyId", 0xFFFF);
			m_tagId = json.Hex("tagId");
			m_temperature = json.Float("temperature");
			m_battery = (byte)json.Int("battery");
			m_recId = json.Int("recId");
			m_clock = json.Int("clock");
			m_downloadAge = (byte)json.Int("downloadAge");
			m_dataAgeSecs = json.Int("dataAgeSecs");
			m_versionMajor = (byte)json.Int("versionMajor");
			m_versionMinor = (byte)json.Int("versionMinor");
			m_versionBuild = json.Int("versionBuild");

			var s = json.GetProperty("settings");
			m_applications = (uint)s.Int("applications");
			m_features = (uint)s.Int("features");
			m_visibilitySecs = (ushort)s.Int("visibilitySecs");
			m_txPower = (byte)s.Int("txPower");
			m_sensorClass = (byte)s.Int("sensorClass");
			m_accelFlags = (byte)s.Int("accelFlags");
			m_hiResEnabled = s.Bool("hiResEnabled");
			m_hiResIntervalSecs = (ushort)s.Int("hiResIntervalSecs");
			m_hiResMinC = s.Float("hiResMinC");
			m_hiResMaxC = s.Float("hiResMaxC");
			m_checkIntervalSecs = (ushort)s.Int("checkIntervalSecs");
			m_writeIntervalSecs = (ushort)s.Int("writeIntervalSecs");
			m_writeDelta = s.Float("writeDelta");

			var log = json.GetProperty("log");
			m_logIntervalSecs = (ushort)log.Int("intervalSecs");
			m_secondsSinceLast = log.Int("secondsSinceLast");
			foreach (var sample in log.GetProperty("samples").EnumerateArray())
			{
				m_samples.Add(sample.GetSingle());
			}
			// The log's payload length is one byte: 3 header bytes and 2 bytes a sample.
			if (3 + 2 * m_samples.Count > 255)
			{
				throw new InvalidDataException(Name + ": at most 126 log samples");
			}
		}

		/// <summary>
		/// [company, tag id reversed @2, download age @8, data type @9, temperature (2 bytes) @10,
		/// battery @12, record id UInt24 @13, clock UInt24 @16 (its low byte is the key), data age / 10 @19].
		/// </summary>
		protected override byte[] BuildManufacturerData()
		{
			byte[] msd = new byte[20];
			PutUInt(m_companyId, msd, 0, 2);
			PutTagId(m_tagId, msd, 2);
			msd[8] = m_downloadAge;
			msd[9] = DataTypeTemperature;
			PutTemperature(m_temperature, msd, 10);
			msd[12] = m_battery;
			PutUInt(m_recId, msd, 13, 3);
			PutUInt(m_clock, msd, 16, 3);
			msd[19] = (byte)(m_dataAgeSecs / 10);
			EncodeAdvData(msd);
			return msd;
		}

		public override List<BluetoothGattService> BuildServices()
		{
			return new List<BluetoothGattService>
			{
				Service(CmdService,
					Characteristic(SimpleCmd, GattProperty.Write),
					Characteristic(ComplexCmd, GattProperty.Write),
					Characteristic(Response, GattProperty.Read | GattProperty.Notify)),
			};
		}

		public override GattStatus OnWrite(BluetoothGatt link, BluetoothGattCharacteristic characteristic, byte[] value)
		{
			if (Is(characteristic.Uuid, SimpleCmd) && value.Length == 2)
			{
				// Simple command 2: disconnect.
				if (GetUInt(value, 0, 2) == 2)
				{
					link.DropLink();
				}
				return GattStatus.Success;
			}
			if (Is(characteristic.Uuid, ComplexCmd) && value.Length == FrameSize)
			{
				byte[] reply;
				lock (m_lock)
				{
					reply = Answer(value);
					m_lastReply = reply;
				}
				link.Notify(Java.Util.UUID.FromString(Response), reply);
				return GattStatus.Success;
			}
			return GattStatus.WriteNotPermitted;
		}

		public override byte[] OnRead(BluetoothGatt link, BluetoothGattCharacteristic characteristic)
		{
			lock (m_lock)
			{
				return Is(characteristic.Uuid, Response) ? (byte[])m_lastReply.Clone() : null;
			}
		}

		/// <summary>
		/// The reply to one command frame [class, code, 18 data bytes].
		/// </summary>
		byte[] Answer(byte[] frame)
		{
			byte[] r = new byte[FrameSize];
			r[0] = frame[0];
			r[1] = frame[1];
			r[2] = StatusOk;
			switch ((frame[0] << 8) | frame[1])
			{
			case 3:		// tag id
				PutTagId(m_tagId, r, 3);
				break;
			case 9:		// code version
				r[3] = m_versionMajor;
				r[4] = m_versionMinor;
				PutUInt(m_versionBuild, r, 5, 2);
				break;
			case 30:	// download init (HBShip: mode, hours), or
			case 31:	// download init
				m_download = BuildLog();
				m_downloadPos = 0;
				if (m_download.Length == 0)
				{
					r[2] = StatusNoData;
				}
				PutUInt(m_download.Length, r, 3, 4);
				break;
			case 34:	// next 20 bytes of the log, raw
				if (m_download != null)
				{
					int count = Math.Max(0, Math.Min(FrameSize, m_download.Length - m_downloadPos));
					r = new byte[FrameSize];
					Array.Copy(m_download, m_downloadPos, r, 0, count);
					m_downloadPos += count;
				}
				else
				{
					r[2] = StatusError;
				}
				break;
			case 35:	// downloaded records acknowledged
			case 36:	// records erased
				if (m_download != null)
				{
					m_samples.Clear();
					m_download = null;
				}
				break;
			case 13:	// applications
				PutUInt(m_applications, r, 3, 4);
				break;
			case 14:
				m_applications = GetUInt(frame, 2, 4);
				break;
			case 10:	// features, visibility timeout, tx power
				PutUInt(m_features, r, 3, 4);
				PutUInt(m_visibilitySecs, r, 7, 2);
				r[9] = m_txPower;
				break;
			case 11:
				m_features = GetUInt(frame, 2, 4);
				m_visibilitySecs = (ushort)GetUInt(frame, 6, 2);
				m_txPower = frame[8];
				break;
			case 38:	// functionality: sensor class, accelerometer use
				r[4] = m_sensorClass;
				r[5] = m_accelFlags;
				break;
			case 39:
				m_sensorClass = frame[2];
				m_accelFlags = frame[3];
				break;
			case 40:	// hi-res temperature settings
				r[3] = (byte)(m_hiResEnabled ? 1 : 0);
				PutUInt(m_hiResIntervalSecs, r, 4, 2);
				PutFloat(m_hiResMinC, r, 6);
				PutFloat(m_hiResMaxC, r, 10);
				break;
			case 41:
				m_hiResEnabled = frame[2] != 0;
				m_hiResIntervalSecs = (ushort)GetUInt(frame, 3, 2);
				m_hiResMinC = GetFloat(frame, 5);
				m_hiResMaxC = GetFloat(frame, 9);
				break;
			case 0x100:	// temperature: check interval, periodic write interval, write-on delta
				PutUInt(m_checkIntervalSecs, r, 3, 2);
				PutUInt(m_writeIntervalSecs, r, 5, 2);
				PutFloat(m_writeDelta, r, 7);
				break;
			case 0x101:
				m_checkIntervalSecs = (ushort)GetUInt(frame, 2, 2);
				m_writeIntervalSecs = (ushort)GetUInt(frame, 4, 2);
				m_writeDelta = GetFloat(frame, 6);
				break;
			default:
				r[2] = StatusError;
				break;
			}
			return r;
		}

		/// <summary>
		/// The stored log as the sensor sends it: a 10-byte header [syntax 1, last record id UInt24,
		/// file 4, message 1, seconds since the last sample UInt24, payload length], then the payload
		/// [offset of the samples (3), interval UInt16, 2 bytes a sample]. Empty when nothing is stored.
		/// </summary>
		byte[] BuildLog()
		{
			if (m_samples.Count == 0)
			{
				return new byte[0];
			}
			int payloadLength = 3 + 2 * m_samples.Count;
			byte[] log = new byte[10 + payloadLength];
			log[0] = 1;
			PutUInt(m_recId, log, 1, 3);
			log[4] = 4;
			log[5] = 1;
			PutUInt(m_secondsSinceLast, log, 6, 3);
			log[9] = (byte)payloadLength;
			log[10] = 3;
			PutUInt(m_logIntervalSecs, log, 11, 2);
			for (int i = 0; i < m_samples.Count; i++)
			{
				PutTemperature(m_samples[i], log, 13 + 2 * i);
			}
			return log;
		}

		/// <summary>
		/// A temperature in 2 bytes: [bits 7-5 sample type (0), bit 4 sign, bits 3-0 tenths], [whole
		/// degrees, signed]. Example: -2.3 °C is 0x13, 0xFE.
		/// </summary>
		static void PutTemperature(float celsius, byte[] buf, int ofs)
		{
			int tenths = (int)Math.Round(celsius * 10);
			int abs = Math.Abs(tenths);
			buf[ofs] = (byte)(((tenths < 0) ? 0x10 : 0) | (abs % 10));
			buf[ofs + 1] = (byte)(sbyte)((tenths < 0) ? -(abs / 10) : abs / 10);
		}
	}
}
