// Part of the Android Bluetooth stand-in: the simulated HCII gateway. A 20-byte request written to
// 6f79ffe2 [command, parameter, 4 data bytes, the same 4 bytes scrambled (reversed, XOR 0x89), ...]
// is answered in 6f79ffe3, read next: the same frame with bit 4 of the first data byte set when the
// request was a valid greeting (its scrambled copy matches), left clear otherwise.
using System.Collections.Generic;
using System.Text.Json;

namespace Android.Bluetooth.Sim
{
	internal sealed class SimHcIIGateway : SimDevice
	{
		const string ReadWriteService = "6f790001-dd90-11e6-bf26-cec0c932ce01";
		const string Request = "6f79ffe2-dd90-11e6-bf26-cec0c932ce01";
		const string ResponseChr = "6f79ffe3-dd90-11e6-bf26-cec0c932ce01";
		const byte GreetingCmd = 0x01;
		const byte ScrambleXor = 0x89;
		const byte Accepted = 0x10;
		const int FrameSize = 20;

		readonly object m_lock = new object();
		byte[] m_response = new byte[FrameSize];

		public SimHcIIGateway(JsonElement json) : base(json)
		{
		}

		public override List<BluetoothGattService> BuildServices()
		{
			return new List<BluetoothGattService>
			{
				Service(ReadWriteService,
					Characteristic(Request, GattProperty.Write),
					Characteristic(ResponseChr, GattProperty.Read)),
			};
		}

		public override GattStatus OnWrite(BluetoothGatt link, BluetoothGattCharacteristic characteristic, byte[] value)
		{
			if (!Is(characteristic.Uuid, Request) || value.Length != FrameSize)
			{
				return GattStatus.WriteNotPermitted;
			}
			byte[] data = { value[2], value[3], value[4], value[5] };
			byte[] check = { value[6], value[7], value[8], value[9] };
			Scramble(check);
			bool valid = value[0] == GreetingCmd;
			for (int i = 0; i < 4; i++)
			{
				valid &= check[i] == data[i];
			}
			byte[] response = new byte[FrameSize];
			response[0] = value[0];
			response[1] = value[1];
			if (valid)
			{
				data[0] |= Accepted;
			}
			data.CopyTo(response, 2);
			Scramble(data);
			data.CopyTo(response, 6);
			lock (m_lock)
			{
				m_response = response;
			}
			return GattStatus.Success;
		}

		public override byte[] OnRead(BluetoothGatt link, BluetoothGattCharacteristic characteristic)
		{
			lock (m_lock)
			{
				return Is(characteristic.Uuid, ResponseChr) ? (byte[])m_response.Clone() : null;
			}
		}

		/// <summary>
		/// Reverses the bytes and XORs each with 0x89 (its own inverse), as the app's driver does.
		/// </summary>
		static void Scramble(byte[] bytes)
		{
			System.Array.Reverse(bytes);
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= ScrambleXor;
			}
		}
	}
}
