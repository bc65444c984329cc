/*
 * Wraps one GATT connection. BleDevBase holds the BluetoothGatt and defines do-nothing hooks, and
 * BleDevBnSensor overrides them for a sensor exposing simple-command, complex-command and response
 * characteristics. CharacteristicFound records those three as characteristics are reported to it.
 * IsInitialized then tells whether they and Gatt are all present, and the send and read methods
 * silently do nothing until each one they use is. Commands go out as characteristic writes, and a
 * response is requested by a read whose value arrives through the platform's GATT callback.
 */
using System;
using Android.Bluetooth;

namespace BelneZa
{
	public class BleDevBase
	{
		/// <summary>
		/// Clear only nulls this reference; it does not disconnect or close the connection.
		/// </summary>
		public BluetoothGatt Gatt;
		public TimeSpan KeepAliveInterval { get; set; } = TimeSpan.Zero;

		public BleDevBase()
		{
			Clear();
		}

		public void Clear()
		{
			Gatt = null;
		}

		/// <summary>
		/// Base defaults report not initialized and accept no characteristics.
		/// </summary>
		public virtual bool IsInitialized()
		{
			return false;
		}

		public virtual bool CharacteristicFound(BluetoothGattService srv, BluetoothGattCharacteristic chr)
		{
			return false;
		}

		public virtual void KeepAlive()
		{
		}

		public virtual void SignalState( bool active, EldeLio.Utils.TemperatureUtils.EThermalState state )
		{
		}

		public virtual void PowerDownOnDisconnect()
		{
		}
	}

	public class BleDevBnSensor : BleDevBase
	{
		#region Properties

		private BluetoothGattCharacteristic ChrSimpleCmd { get; set; }
		private BluetoothGattCharacteristic ChrComplexCmd { get; set; }
		private BluetoothGattCharacteristic ChrResponse { get; set; }

		#endregion // Properties

		public BleDevBnSensor()
		{
			Clear();
		}

		/// <summary>
		/// Declared with new, not override, so a call through a BleDevBase reference runs only the
		/// base Clear and keeps these three characteristics.
		/// </summary>
		public new void Clear()
		{
			ChrSimpleCmd = null;
			ChrComplexCmd = null;
			ChrResponse = null;
			base.Clear();
		}

		public override bool IsInitialized()
		{
			if ( Gatt != null && ChrSimpleCmd != null && ChrComplexCmd != null && ChrResponse != null )
			{
				return true;
			}
			return false;
		}

		public override bool CharacteristicFound( BluetoothGattService srv, BluetoothGattCharacteristic chr )
		{
			// Reads the first eight hex digits of the service UUID as a number and compares it to
			// 65520, then matches the characteristic the same way. Characteristics of other
			// services are ignored, and false is returned in every case.
			if ( EldeLio.Utils.StrUtils.CvtHex2Int( EldeLio.Utils.StrUtils.Left(srv.Uuid.ToString(), 8) ) == 65520 )
			{
				switch ( EldeLio.Utils.StrUtils.CvtHex2Int( EldeLio.Utils.StrUtils.Left(chr.Uuid.ToString(), 8) ) )
				{
				case 65521 :
					System.Console.WriteLine( "found simple cmd char" );
					ChrSimpleCmd = chr;
					break;
				case 65522 :
					System.Console.WriteLine( "found complex cmd char" );
					ChrComplexCmd = chr;
					break;
				case 65525 :
					System.Console.WriteLine( "found response char" );
					ChrResponse = chr;
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// Only sends simple command 2; Gatt itself is left open.
		/// </summary>
		public void Disconnect()
		{
			SendSimpleCommand( 2 );
		}

		/// <summary>
		/// Two bytes, low byte first, so command 0x0102 is written as 02 01.
		/// </summary>
		public void SendSimpleCommand( UInt16 command )
		{
			if ( Gatt != null && ChrSimpleCmd != null )
			{
				byte[] cmdArr = new byte[2];
				cmdArr[0] = (byte)(command & 0xFF);
				cmdArr[1] = (byte)((command >> 8) & 0xFF);
				ChrSimpleCmd.SetValue(cmdArr);
				Gatt.WriteCharacteristic( ChrSimpleCmd );
			}
		}

		/// <summary>
		/// Fixed 20-byte frame: class, code, then 18 zero bytes.
		/// </summary>
		public void SendComplexCommand( byte cmdClass, byte cmdCode )
		{
			if ( Gatt != null && ChrComplexCmd != null )
			{
				byte[] cmdArr = new byte[20];
				cmdArr[0] = cmdClass;
				cmdArr[1] = cmdCode;
				for ( int ix = 2; ix < 20; ++ix )
				{
					cmdArr[ix] = 0;
				}
				ChrComplexCmd.SetValue(cmdArr);
				Gatt.WriteCharacteristic(ChrComplexCmd);
			}
		}

		/// <summary>
		/// Bytes go most significant first, so 0x01020304 fills frame bytes 2..5 with 01 02 03 04.
		/// </summary>
		public void SendComplexCommandInt32( byte cmdClass, byte cmdCode, UInt32 value )
		{
			byte[] cmdData = BitConverter.GetBytes(value);
			if ( BitConverter.IsLittleEndian )
			{
				Array.Reverse( cmdData );
			}
			SendComplexCommandByteBuffer( cmdClass, cmdCode, cmdData );
		}

		public void SendComplexCommandByteBuffer( byte cmdClass, byte cmdCode, byte[] bytes )
		{
			if ( bytes != null )
			{
				if ( Gatt != null && ChrComplexCmd != null )
				{
					byte[] cmdArr = new byte[20];
					cmdArr[0] = cmdClass;
					cmdArr[1] = cmdCode;
					for ( int ix = 2; ix < 20; ++ix )
					{
						// Bytes past the eighteenth are dropped, and a shorter buffer is zero
						// padded.
						cmdArr[ix] = (byte)( ( (ix - 2) >= bytes.Length ) ? 0 : bytes[ix - 2] );
					}
					ChrComplexCmd.SetValue(cmdArr);
					Gatt.WriteCharacteristic(ChrComplexCmd);
				}
			}
		}

		/// <summary>
		/// Only starts the read; the value arrives later through the platform's GATT callback.
		/// </summary>
		public void ReadResponse()
		{
			if ( Gatt != null  &&  ChrResponse != null )
			{
				Gatt.ReadCharacteristic( ChrResponse );
			}
		}

		/// <summary>
		/// Defaults describe an empty result: Success is false and Temperature is -999.
		/// </summary>
		public class TempDataResponse
		{
			public bool Success { get; set; } = false;
			public float Temperature { get; set; } = -999f;
			public byte VersionMajor { get; set; } = 0;
			public byte VersionMinor { get; set; } = 0;
			public byte Battery { get; set; } = 0;
			public byte ButtonState { get; set; } = 0;
		}
	}
}
