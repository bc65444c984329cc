/*
 * Turns a BLE scan result into a device record. The first constructor takes the peripheral, name,
 * address and raw advertising record. It fills in a missing name from the record's name fields,
 * guesses a device class from the name, then walks the record to its manufacturer-specific fields.
 * Each such field is decrypted in place and decoded by data type into temperature, battery, record
 * id, clock, version and sensor values held in the properties. The second constructor skips the
 * record walk and handles a bare manufacturer-specific payload the same way, and the GetSelList
 * methods later format those properties by device class and data type.
 */
using EldeLio.Utils;
using EldeLio.GarveTo;
using System;

namespace BelneZa
{
	/// <summary>
	/// Carries the result of a characteristic exchange: the raw bytes, the characteristic
	/// identifier as a plain object, and an integer status.
	/// </summary>
	public class BTResponseEventArgs : EventArgs
	{
		#region Properties

		public byte[] Bytes { get; private set; }
		public object ChrUuid { get; private set; }
		public int Status { get; private set; }

		#endregion Properties
		#region Constructor

		public BTResponseEventArgs( byte[] bytes, object uuid, int status )
		{
			Bytes = bytes;
			ChrUuid = uuid;
			Status = status;
		}

		/// <summary>
		/// For results with no payload; Bytes stays null, so handlers must check it before reading.
		/// </summary>
		public BTResponseEventArgs( object uuid, int status )
		{
			Bytes = null;
			ChrUuid = uuid;
			Status = status;
		}

		#endregion // Constructor
	}

	public class BNDevice
	{
		#region Constants

		/// <summary>
		/// Bluetooth GAP advertising data type codes. Each AD structure in a scan record is a
		/// length byte, which counts the type byte plus the data, followed by this type byte and
		/// then the data.
		/// </summary>
		public const byte GapAdTypeShortenedName = 0x08;
		public const byte GapAdTypeCompleteName = 0x09;
		public const byte GapAdTypeManufacturerSpecific = 0xFF;

		#endregion // Constants
		#region Properties

		/// <summary>
		/// Platform peripheral handle, held as object; this class only stores it.
		/// </summary>
		public object Peripheral { get; private set; }

		public object Gatt { get; set; }

		public string Name { get; set; }

		public int Rssi { get; set; }

		/// <summary>
		/// Guessed once from Name in the constructor by DetectDeviceClass and not updated if Name
		/// is changed later.
		/// </summary>
		public EBleDevClass ProbableDeviceClass { get; private set; }

		/// <summary>
		/// Starts equal to PhysicalAddress. It is then replaced by the tag id decoded from the
		/// advertised payload or, when the scan record is too short, by hex digits taken from the
		/// name.
		/// </summary>
		public long Address {
			get;
			set;
		}

		public Int64 PhysicalAddress { get; set; }

		/// <summary>
		/// Low seven bits of payload byte 9; the top bit goes to PartnerEncryption instead. This
		/// value selects the decoding branch and every display format below.
		/// </summary>
		public int DataType { get; set; }

		public uint RecId { get; set; }

		public float Temperature { get; private set; }

		public int Battery { get; private set; }

		public uint Clock { get; set; }

		public int DownloadAge { get; set; }

		/// <summary>
		/// In the general decoding branch this is payload byte 19 times ten; the other branches set
		/// it to zero.
		/// </summary>
		public int DataAge { get; set; }

		public bool PartnerEncryption { get; set; }

		public int VersionMajor { get; set; }

		public int VersionMinor { get; set; }

		public int VersionBuild { get; set; }

		public HBTempSettings HBTempSettings { get; set; }

		// DataType 5: probe value
		public float ProbeVoltage { get; private set; }

		// DataType 6: extended T/H tag
		public byte Humidity { get; private set; }

		/// <summary>
		/// Three signed axis values, filled only by the demo and temperature/humidity/accelerometer
		/// data types; stays null otherwise.
		/// </summary>
		public sbyte[] Accelerometer { get; private set; }
		// DataType 9: MAG T/H
		public Int16[] Magnetometer { get; private set; }

		// DataType 11: dish
		public byte[] MsdPayload { get; private set; }

		// DataType 10: RDT
		public byte[] Data1 { get; private set; }
		/// <summary>
		/// Data1 is payload bytes 10..12 and Data2 is bytes 16..23, both zero padded where the
		/// payload is shorter. Both overlap MsdPayload, which holds bytes 10..23.
		/// </summary>
		public byte[] Data2 { get; private set; }

		#endregion // Properties
		#region Constructors

		/// <summary>
		/// The caller's name wins; only when it is null or empty is the scan record searched, and a
		/// blank result becomes "???" so later string checks get a non-null name. Address is set
		/// from the physical address before the record is parsed, so the parse can replace it with
		/// the advertised tag id.
		/// </summary>
		public BNDevice( object peripheral, string name, Int64 address, byte[] scanRecord, int rssi )
		{
			Console.WriteLine(String.Format("BNDevice() for {0}, addr: {1}", name, address));

			try
			{
				Peripheral = peripheral;
				Name = name;
				if ( string.IsNullOrEmpty( Name ) )
				{
					Name = ExtractDeviceName( scanRecord );
				}
				if ( string.IsNullOrWhiteSpace( Name ) )
				{
					Name = "???";
				}
				ProbableDeviceClass = DetectDeviceClass( Name );
				Rssi = rssi;

				ProbeVoltage = 0;
				Humidity = 0;

				PhysicalAddress = address;
				Address = PhysicalAddress;

				// Inner handler: a parse failure still leaves the name, class, RSSI and addresses
				// already set.
				try
				{
					ParseNameAndScanRecord( Name, scanRecord );
				} catch ( Exception e ) { Console.WriteLine(e.Message); }
			}
			catch ( Exception e ) { Console.WriteLine(e.Message); }
		}

		/// <summary>
		/// Used when only the manufacturer-specific payload is at hand. There is no record walk or
		/// name extraction, RSSI and physical address stay zero, and Address comes only from the
		/// payload. DecryptAdvData must run first because it rewrites msdData in place, which also
		/// changes the caller's array.
		/// </summary>
		public BNDevice( object peripheral, string name, byte[] msdData )
		{
			try
			{
				Peripheral = peripheral;
				Name = name;
				if ( string.IsNullOrWhiteSpace( Name ) )
				{
					Name = "???";
				}
				ProbableDeviceClass = DetectDeviceClass( Name );
				Rssi = 0;
				ProbeVoltage = 0;

				PhysicalAddress = 0;
				Address = PhysicalAddress;

				Temperature = 0;
				Battery = 0;

				try
				{
					DecryptAdvData( msdData );
					ParseAdvertisedSensorInformation( msdData );
				} catch ( Exception e ) { Console.WriteLine(e.Message); }
			}
			catch ( Exception e ) { Console.WriteLine(e.Message); }
		}

		/// <summary>
		/// Checks run in order and the first match wins, all ignoring case under the current
		/// culture. The last rule catches names longer than two characters whose second character
		/// is '#', so "A#12" maps to HBSensor while "A#" stays Unknown. Null or empty names return
		/// Unknown.
		/// </summary>
		public static EBleDevClass DetectDeviceClass( string name )
		{
			EBleDevClass devClass = EBleDevClass.Unknown;
			if ( !string.IsNullOrEmpty( name ) )
			{
				if ( name.Equals( "fenvario wi-fi", StringComparison.CurrentCultureIgnoreCase ) ||
					name.Equals( "HCgateway W", StringComparison.CurrentCultureIgnoreCase ) )
				{
					devClass = EBleDevClass.HCgateway;
				}
				else if ( name.StartsWith( "HCIIgw", StringComparison.CurrentCultureIgnoreCase ) )
				{
					devClass = EBleDevClass.HCIIgateway;
				}
				else if ( name.StartsWith( "smart probe le", StringComparison.CurrentCultureIgnoreCase ) )
				{
					devClass = EBleDevClass.FtSmartProbe;
				}
				else if ( name.StartsWith( "ms-serial", StringComparison.CurrentCultureIgnoreCase ) )
				{
					devClass = EBleDevClass.MsIrTempGun;
				}
				else if ( name.StartsWith( "TempAlert", StringComparison.CurrentCultureIgnoreCase ) ||
						name.StartsWith( "TA Food", StringComparison.CurrentCultureIgnoreCase ) )
				{
					devClass = EBleDevClass.TAProbe;
				}
				else if ( name.Equals("dm1", StringComparison.CurrentCultureIgnoreCase ))
				{
					devClass = EBleDevClass.HBSensor;
				}
				else if ( name.Equals("BnP", StringComparison.CurrentCultureIgnoreCase ))
				{
					devClass = EBleDevClass.TempProbe;
				}
				else if( name.Length > 2  &&  name[1] == '#' )
				{
					devClass = EBleDevClass.HBSensor;
				}
			}
			return devClass;
		}

		/// <summary>
		/// For a record 05 09 41 42 43 44, the length 5 covers the type byte 09 and four name
		/// bytes, which are copied from index 2 and turned into "ABCD". If several name fields
		/// appear, the later one wins. Returns empty for a null record, one shorter than two bytes,
		/// or one with no name field.
		/// </summary>
		private string ExtractDeviceName( byte[] scanRecord )
		{
			if ( scanRecord == null  ||  scanRecord.Length < 2 )
			{
				return string.Empty;
			}
			string nameToReturn = string.Empty;
			int index = 0;
			int dataEnd = scanRecord.Length - 1;
			while ( index < dataEnd )
			{
				int fieldBytesCount = scanRecord[index++];
				if ( fieldBytesCount > 0 )
				{
					int fieldType = scanRecord[index];
					if ( fieldType == GapAdTypeShortenedName || fieldType == GapAdTypeCompleteName )
					{
						// Extract name in UTF-8 format from advertising data.
						byte[] bytes = new byte[fieldBytesCount-1];
						Array.Copy( scanRecord, index+1, bytes, 0, fieldBytesCount-1 );
						nameToReturn = StrUtils.Bytes2PrintableString( bytes, 30 );	// Convert bytes to printable string, max 30 chars
					}
					index += fieldBytesCount;	// Skip field data and go to next one
				}
				else
				{
					// The walk ends at the first zero length byte.
					index = dataEnd;
				}
			}
			return nameToReturn;
		}

		private void ParseNameAndScanRecord( string name, byte[] scanRecord )
		{
			// Reset before parsing, so a record without a manufacturer-specific field leaves both
			// at zero.
			Temperature = 0f;
			Battery = 0;
			// When the record is missing or shorter than 17 bytes, a name of at least 15
			// characters supplies the address instead. Characters 3 through 14 are parsed as hex,
			// so "BN-A1B2C3D4E5F6" yields the digits "A1B2C3D4E5F6".
			if ( scanRecord == null  ||  scanRecord.Length < 17 )
			{
				// Invalid/Unexpected adv.data => extract what we can from name
				if ( name.Length >= 15 )
				{
					string addrStr = name.Substring( 3, 12 );
					Address = AddressUtils.HexToLong( addrStr );
				}
				return;
			}
			// Search through advertising data until we find device manufacturer specific field.
			int index = 0;
			int dataEnd = scanRecord.Length - 1;
			while ( index < dataEnd )
			{
				int fieldBytesCount = scanRecord[index++];
				if ( fieldBytesCount > 0 )
				{
					int fieldType = scanRecord[index];
					// Every manufacturer-specific field found is decrypted and parsed in turn, so
					// with several fields the last one decides the properties. The field data,
					// without its type byte, goes to a fresh array because decryption works in
					// place.
					if ( fieldType == GapAdTypeManufacturerSpecific ) {
						// Extract manufacturer specific data
						byte[] bytes = new byte[fieldBytesCount-1];
						Array.Copy( scanRecord, index+1, bytes, 0, fieldBytesCount-1 );
						DecryptAdvData( bytes );
						ParseAdvertisedSensorInformation( bytes );
					}
					index += fieldBytesCount;	// Skip field data and go to next one
				}
				else
				{
					index = dataEnd;
				}
			}
		}

		/// <summary>
		/// Acts only on payloads of at least 17 bytes and only for data types other than RDT. The
		/// top bit of byte 9 selects the scheme, byte 16 is the key, and every byte from index 10
		/// on is rewritten using its offset i from index 10. The partner scheme adds i and
		/// subtracts (i + 7) XOR key; the other XORs with the key and subtracts 5 × (17 + i), so
		/// with key 0x10 a byte 0x50 at i = 0 becomes 64 − 85, wrapping to 235.
		/// </summary>
		private void DecryptAdvData( byte[] bytes )
		{
			if ( bytes == null )
			{
				return;
			}
			try
			{
				if ( bytes.Length >= 17 )
				{
					byte rawDataType = (byte)(bytes[9] & 0x7F);
					PartnerEncryption = (bytes[9] > 127);

					if ( IsPayloadEncrypted(rawDataType) )
					{
						byte key = bytes[16];
						for ( int i = 0; i < bytes.Length-10; i++ )
						{
							byte value = bytes[(10 + i)];
							if ( PartnerEncryption )
							{
								byte term2 = (byte)((i + 7) ^ key);
								value = (byte)((value + i) - term2);
							}
							else
							{
								value = (byte)(value ^ key);
								value = (byte)( value - 5 * (17 + i) );
							}
							bytes[(10 + i)] = value;
						}
						// The loop also rewrote index 16 (i = 6), so the key byte is put back as
						// received.
						bytes[16] = key;
					}
				}
			}
			catch ( Exception e )
			{
				Console.WriteLine("DecryptAdvData: " + e.Message);
			}
		}

		/// <summary>
		/// Takes the type already masked to seven bits by the caller.
		/// </summary>
		private static bool IsPayloadEncrypted( byte dataType )
		{
			// Only RDT data payload is not encrypted.
			return (dataType != BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST);
		}

		/// <summary>
		/// After decryption, bytes 2 onward hold the tag id read by PayloadBytesRevToTagId, byte 8
		/// the download age, byte 9 the data type, and bytes from 10 the type-specific fields.
		/// Payloads under 8 bytes are ignored, and 8 or 9 bytes set only Address. The typed cases
		/// index without length checks, so a short payload throws; the error is logged with its
		/// data type, and earlier assignments stay.
		/// </summary>
		private void ParseAdvertisedSensorInformation( byte[] bytes )
		{
			if ( bytes == null  ||  bytes.Length < 8 )
			{
				return;
			}
			try
			{
				Address = BinUtils.PayloadBytesRevToTagId(bytes, 2);

				if ( bytes.Length >= 10 )
				{
					DownloadAge = bytes[8];
					// Same masking as DecryptAdvData, so the partner-encryption bit never changes
					// the type.
					DataType = (byte)(bytes[9] & 0x7F);

					// Zero padded past the payload end, so a 12-byte payload gives bytes 10 and 11
					// followed by twelve zeros. These copies are taken before the switch, for any
					// data type, and the display methods read them.
					MsdPayload = new byte[14];
					for ( int i = 0; i < MsdPayload.Length; i++ )
					{
						int ofs = 10 + i;
						MsdPayload[i] = (byte)((bytes.Length <= ofs) ? 0 : bytes[ofs] );
					}

					Data1 = new byte[3];
					for ( int i = 0; i < Data1.Length; i++ )
					{
						int ofs = 10 + i;
						Data1[i] = (byte)((bytes.Length <= ofs) ? 0 : bytes[ofs] );
					}

					Data2 = new byte[8];
					for ( int i = 0; i < Data2.Length; i++ )
					{
						int ofs = 16 + i;
						Data2[i] = (byte)((bytes.Length <= ofs) ? 0 : bytes[ofs] );
					}

					switch ( DataType )
					{
					// Covers every type without its own case, including plain temperature and
					// temperature/humidity. It needs 16 bytes for temperature, battery and record
					// id, 20 for clock and data age, and 23 for humidity; for example, byte 19 = 6
					// gives a DataAge of 60.
					default:
						if ( bytes.Length >= 16 )
						{
							Temperature = BinUtils.PayloadBytesTo2ByteTemperature( bytes, 10, Address );
							RecId = BinUtils.PayloadBytesToUInt24( bytes, 13 );
							Battery = bytes[12];
							if ( bytes.Length >= 20 )
							{
								Clock = BinUtils.PayloadBytesToUInt24( bytes, 16 );
								DataAge = bytes[19] * 10;
								if ( DataType == BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUMIDITY  &&  bytes.Length >= 23 )
								{
									Humidity = bytes[22];
								}
							}
						}
						break;
					case BNTagDefines.ADVERT_DATA_TYPE_CONFIG:
					{
						Temperature = BinUtils.PayloadBytesTo2ByteTemperature( bytes, 10, Address );
						RecId = BinUtils.PayloadBytesToUInt24( bytes, 13 );
						DataAge = 0;
						// Settings bytes are scaled on the way in. Byte 16 = 3 gives a 30 s
						// visibility timeout, byte 17 counts tens of seconds, byte 18 = 5 gives
						// 300 s between periodic writes, and byte 19 = 5 gives a 0.5 delta.
						HBTempSettings = new HBTempSettings()
						{
							EnabledFeatures = bytes[12],
							AdvVisibilityTimeoutSecs = (ushort)( bytes[16] * 10 ),
							TempCheckItvSecs = (ushort)( bytes[17] * 10 ),
							TempPeriodicWriteItvSecs = (ushort)( bytes[18] * 60 ),
							TempWriteOnDelta = bytes[19] / 10f,
						};
						// Version bytes are optional: 22 bytes give major and minor, and 24 also
						// give the 16-bit build number.
						if ( bytes.Length >= 22 )
						{
							VersionMajor = bytes[20];
							VersionMinor = bytes[21];
							if ( bytes.Length >= 24 )
							{
								VersionBuild = BinUtils.PayloadBytesToUInt16(bytes, 22);
							}
						}
						break;
					}
					case BNTagDefines.ADVERT_DATA_BRIRINO_DIAG:
					{
						RecId = BinUtils.PayloadBytesToUInt16( bytes, 13 );
						Battery = 0;
						Clock = 0;
						DataAge = 0;
						break;
					}
					// Probe layout: 16-bit record id at 10, float temperature at 12, float probe
					// voltage at 17, battery at 21, and optional major/minor at 22 and 23.
					case BNTagDefines.ADVERT_DATA_TYPE_BNPROBE:
					{
						RecId = BinUtils.PayloadBytesToUInt16( bytes, 10 );
						Temperature = BinUtils.PayloadBytesToFloat( bytes, 12 );
						ProbeVoltage = BinUtils.PayloadBytesToFloat( bytes, 17 );
						Battery = bytes[21];
						if( bytes.Length >= 24 )
						{
							VersionMajor = bytes[22];
							VersionMinor = bytes[23];
						}
						Clock = 0;
						DataAge = 0;
						break;
					}
					case BNTagDefines.ADVERT_DATA_TYPE_SENSOR_DEMO:
					{
						Temperature = BinUtils.PayloadBytesTo2ByteTemperature( bytes, 10, Address );
						Battery = bytes[12];
						Humidity = bytes[13];
						DataAge = 0;
						Accelerometer = new sbyte[]{ (sbyte)bytes[14], (sbyte)bytes[15], (sbyte)bytes[16] };
						// Each magnetometer axis here is one signed byte widened to Int16. The
						// magnet demo below instead reads 16-bit values at 17, 19 and 21.
						Magnetometer = new Int16[]{ (sbyte)bytes[17], (sbyte)bytes[18], (sbyte)bytes[19] };
						break;
					}
					case BNTagDefines.ADVERT_DATA_TYPE_MAGNET_DEMO:
					{
						Temperature = BinUtils.PayloadBytesTo2ByteTemperature( bytes, 10, Address );
						Battery = bytes[12];
						Humidity = bytes[13];
						DataAge = 0;
						Accelerometer = new sbyte[]{ (sbyte)bytes[14], (sbyte)bytes[15], (sbyte)bytes[16] };
						Magnetometer = new Int16[]{ (Int16)BinUtils.PayloadBytesToUInt16(bytes, 17), (Int16)BinUtils.PayloadBytesToUInt16(bytes, 19), (Int16)BinUtils.PayloadBytesToUInt16(bytes, 21) };
						break;
					}
					case BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUM_ACCEL :
					{
						Temperature = BinUtils.PayloadBytesTo2ByteTemperature( bytes, 10, Address );
						RecId = BinUtils.PayloadBytesToUInt24( bytes, 13 );
						Battery = bytes[12];
						DataAge = bytes[19] * 10;
						Humidity = bytes[22];
						Accelerometer = new sbyte[]{ (sbyte)bytes[16], (sbyte)bytes[17], (sbyte)bytes[18] };
						// Axes come from bytes 20, 21 and 23 as signed bytes, around the humidity
						// byte at 22.
						Magnetometer = new Int16[]{ (sbyte)bytes[20], (sbyte)bytes[21], (sbyte)bytes[23] };
						break;
					}
					case BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST :
					{
						// RDT values are not decoded here; the display methods read Data1 and
						// Data2 instead.
						Temperature = 0;
						RecId = BinUtils.PayloadBytesToUInt16( bytes, 13 );
						Clock = 0;
						DataAge = 0;
						Battery = 0;
						break;
					}
					}
				}
			}
			catch ( Exception e )
			{
				Console.WriteLine( string.Format("ParseAdvertisedSensorInformation for dt {0}: {1}", DataType, e.Message) );
			}
		}

		/// <summary>
		/// Expects four bytes at ofs: major, minor, then a 16-bit build. A zero major leaves all
		/// three version fields unchanged, and a buffer that is too short does nothing. bytes must
		/// not be null.
		/// </summary>
		public void ParseDeviceVersion( byte[] bytes, int ofs )
		{
			if ( bytes.Length >= ofs + 4 )
			{
				int id = bytes[ofs];
				if ( id > 0 )
				{
					VersionMajor = id;
					VersionMinor = bytes[ofs+1];
					VersionBuild = BinUtils.PayloadBytesToUInt16(bytes, ofs+2);
				}
			}
		}

		#endregion // Constructors

		#region Public Methods

		public string GetVersionString( bool withDevType )
		{
			return BNTagDefines.GetSensorVersionString( VersionMajor, VersionMinor, VersionBuild, withDevType );
		}

		// "Pre-condition(s)"    : None
		// "Post-condition(s)"   : The text contains the address and other relevant data, if any.
		public string GetSelListLabel()
		{
			// Sensor-class devices with a general data type show address, temperature to one
			// decimal and battery, as in "… (21.5°C, 87%)". Diagnostic and RDT types, and every
			// other class, show the address alone, RDT with a fixed suffix.
			string text;
			if ( ProbableDeviceClass == EBleDevClass.HBSensor ||
				ProbableDeviceClass == EBleDevClass.TempProbe )
			{
				switch ( DataType )
				{
				default:
					text = string.Format("{0} ({1:0.0}°C, {2}%)", AddressUtils.LongToHex(Address, AddressUtils.HexAddressSyntax.Smart), Temperature, Battery);
					break;
				case BNTagDefines.ADVERT_DATA_BRIRINO_DIAG :
					text = "" + AddressUtils.LongToHex(Address, AddressUtils.HexAddressSyntax.Smart);
					break;
				case BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST :
					text = "" + AddressUtils.LongToHex(Address, AddressUtils.HexAddressSyntax.Smart);
					{
						text += " (Quinn's test)";
					}
					break;
				}
			}
			else
			{
				text = "" + AddressUtils.LongToHex(Address, AddressUtils.HexAddressSyntax.Smart);
			}
			return text;
		}

		/// <summary>
		/// Sensor classes get a data-type summary; every other class gets a class label plus the
		/// quoted name, as in "IR Gun, name:'ms-serial 7'".
		/// </summary>
		public string GetSelListInfo()
		{
			string info;
			if ( ProbableDeviceClass == EBleDevClass.HBSensor ||
				ProbableDeviceClass == EBleDevClass.TempProbe )
			{
				info = BuildSensorSelListInfo();
			}
			else if( ProbableDeviceClass == EBleDevClass.FtSmartProbe )
			{
				info = "SmartProbe, name:'" + Name + "'";
			}
			else if( ProbableDeviceClass == EBleDevClass.TAProbe )
			{
				info = "TAProbe, name:'" + Name + "'";
			}
			else if( ProbableDeviceClass == EBleDevClass.MsIrTempGun )
			{
				info = "IR Gun, name:'" + Name + "'";
			}
			else if( ProbableDeviceClass == EBleDevClass.HCgateway )
			{
				info = "HC gateway, name:'" + Name + "'";
			}
			else if( ProbableDeviceClass == EBleDevClass.HCIIgateway )
			{
				info = "HCII gateway, name:'" + Name + "'";
			}
			else
			{
				info = "Other, name:'" + Name + "'";
			}
			return info;
		}

		/// <summary>
		/// Reads only the properties filled by the last parsed payload. Unknown types show the
		/// numeric type and the name, and a "P " prefix marks partner-encrypted payloads.
		/// </summary>
		private string BuildSensorSelListInfo()
		{
			string info = string.Empty;

			switch ( DataType )
			{
			case BNTagDefines.ADVERT_DATA_TYPE_TEMP:
			{
				info += "TMP '" + Name + "'";
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_REPEATER :
			{
				// Repeater state?
				string macLabel = "N/A";
				if ( Data2 != null && Data2.Length >= 7 )
				{
					// The paired-to label is Data2 bytes 4..6, which are payload bytes 20..22,
					// printed as hex joined by ".". Pairing itself is judged only by the name
					// starting with "R" or "B".
					macLabel = StrUtils.Bytes2HexString(NumUtils.SubArray<byte>(Data2, 4, 3), ".");
				}
				string nameOrEmpty = Name ?? "";
				bool pairStat = nameOrEmpty.StartsWith("R") || nameOrEmpty.StartsWith("B");
				info += "RPT '" + Name + "' " + (pairStat ? " => " + macLabel : " not paired");
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_CONFIG :
			{
				info += string.Format( "CFG '{0}'  vsn:{1}.{2}{3}",
						Name, VersionMajor, VersionMinor, ((VersionBuild > 0)?("."+VersionBuild.ToString()):"") );
				break;
			}
			case BNTagDefines.ADVERT_DATA_BRIRINO_DIAG :
			{
				info += "HOB DIAG '" + Name + "'";
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_BNPROBE :
			{
				info += string.Format( "PROBE '{0}' uV:{1} vsn:{2}.{3}",
				                       Name, ProbeVoltage, VersionMajor, VersionMinor );
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUMIDITY :
			{
				info += string.Format( "TH '{0}' humid:{1}%", Name, Humidity );
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_SENSOR_DEMO :
			{
				info += string.Format( "SDEMO '{0}' h:{1}%", Name, Humidity );
				if ( Accelerometer != null )
				{
					info += string.Format(" acc:{0},{1},{2}", Accelerometer[0], Accelerometer[1], Accelerometer[2] );
				}
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_MAGNET_DEMO :
			{
				info += string.Format("MAGNET '{0}' humid:{1}%", Name, Humidity );
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUM_ACCEL :
			{
				info += string.Format("THAM '{0}' hum:{1}%", Name, Humidity );
				if ( Accelerometer != null )
				{
					info += string.Format(" acc:{0},{1},{2}", Accelerometer[0], Accelerometer[1], Accelerometer[2] );
				}
				if ( Magnetometer != null )
				{
					info += string.Format(" mag:{0},{1},{2}", Magnetometer[0], Magnetometer[1], Magnetometer[2] );
				}
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST :
			{
				float voltage = 0;
				if (Data1 != null && Data1.Length >= 3)
				{
					// A zero fourth byte widens the three bytes to 32 bits before dividing by 100,
					// so a raw value of 1234 reads as 12.34. The counters below come from Data2
					// bytes 0..3 and 4..7 in the same way.
					voltage = (int)BinUtils.PayloadBytesToUInt32(new byte[] { Data1[0], Data1[1], Data1[2], 0 }, 0) / 100f;
				}
				float prevCounter = 0;
				float currCounter = 0;
				if (Data2 != null && Data2.Length >= 8)
				{
					prevCounter = (int)BinUtils.PayloadBytesToUInt32(Data2, 0) / 100f;
					currCounter = (int)BinUtils.PayloadBytesToUInt32(Data2, 4) / 100f;
				}
				info += string.Format("RDT pr={0} cr={1} v={2}", prevCounter, currCounter, voltage);
				break;
			}
			case BNTagDefines.ADVERT_DATA_TYPE_DISHWASHER:
			{
				if ( MsdPayload != null  &&  MsdPayload.Length >= 14 )
				{
					// MsdPayload index n is payload byte 10 + n. Bit 0 of payload byte 16 gives
					// pass/fail, the maximum temperature starts at byte 17, elapsed minutes at 20
					// and the counter at 22. A value of 90 minutes becomes a TimeSpan of 1.5 hours
					// for the "ago" label.
					string label = ( (MsdPayload[6] & 0x01) > 0 ) ? "PASS" : "FAIL";
					float max = BinUtils.PayloadBytesTo2ByteTemperature( MsdPayload, 7, Address );
					UInt16 dur = BinUtils.PayloadBytesToUInt16( MsdPayload, 10 );
					int counter = BinUtils.PayloadBytesToUInt16( MsdPayload, 12 );
					TimeSpan duration = TimeSpan.FromMinutes(dur);
					info += string.Format("DISH  {0} ago {1} max={2} id={3}", StrUtils.TimeToCompactLabel(duration), label, TemperatureUtils.GetTemperatureLabel(max,true,false,"empty","missed"), counter );
				}
				else
				{
					info += "DISH (incomplete)";
				}
				break;
			}
			default:
			{
				info += string.Format( "UNK(type={0})  name:'{1}'", DataType, Name) ;
				break;
			}}

			if ( PartnerEncryption )
			{
				info = "P "  +  info;
			}
			return info;
		}

		/// <summary>
		/// Sensor classes get record, age and RSSI details by data type; all other classes get only
		/// RSSI.
		/// </summary>
		public string GetSelListExtraInfo()
		{
			string info = string.Empty;

			if ( ProbableDeviceClass == EBleDevClass.HBSensor ||
				ProbableDeviceClass == EBleDevClass.TempProbe )
			{
				switch ( DataType )
				{
				case BNTagDefines.ADVERT_DATA_TYPE_TEMP :
				case BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUMIDITY :
				case BNTagDefines.ADVERT_DATA_TYPE_TEMP_HUM_ACCEL :
					info += string.Format("rec:{0} age:{1} d-l:{2} clk:{3} rssi:{4}", RecId, DataAge, DownloadAge, Clock, Rssi);
					break;
				case BNTagDefines.ADVERT_DATA_TYPE_REPEATER :
				{
					int durationInMins = 0;
					int margin = 0;
					if ( Data2 != null && Data2.Length >= 3 )
					{
						// Data2 bytes 0..1, which are payload bytes 16..17, give the minutes shown
						// as "last", and byte 2 gives the margin. Both stay zero if Data2 is
						// missing or short.
						durationInMins = BinUtils.PayloadBytesToUInt16(Data2, 0);
						margin = (int)Data2[2];
					}
					info += string.Format("rec:{0}  rssi:{1}  last: {2}  mgn:{3}", RecId, Rssi, StrUtils.MinutesToCompactLabel(durationInMins),margin);
					break;
				}
				case BNTagDefines.ADVERT_DATA_TYPE_DISHWASHER:
				{
					info += string.Format("rec:{0} age:{1} d-l:{2} rssi:{3}", RecId, DataAge, DownloadAge, Rssi);
					break;
				}
				case BNTagDefines.ADVERT_DATA_TYPE_CONFIG :
				{
					info += string.Format("rec:{0} rssi:{1}", RecId, Rssi);
					break;
				}
				case BNTagDefines.ADVERT_DATA_TYPE_BNPROBE :
				{
					info += string.Format("rec:{0} rssi:{1}", RecId, Rssi);
					break;
				}
				case BNTagDefines.ADVERT_DATA_TYPE_SENSOR_DEMO :
				case BNTagDefines.ADVERT_DATA_BRIRINO_DIAG :
				case BNTagDefines.ADVERT_DATA_TYPE_MAGNET_DEMO :
				{
					info += string.Format("rssi:{0}", Rssi);
					break;
				}
				case BNTagDefines.ADVERT_DATA_TYPE_RANDY_TEST :
				{
					// Prints Data1 and Data2 as raw hex with no separator.
					info += string.Format("rec:{0} rssi:{1} d1:{2} d2:{3}", RecId, Rssi, StrUtils.Bytes2HexString(Data1,""), StrUtils.Bytes2HexString(Data2,""));
					break;
				}
				default:
					info += string.Format("rssi:{0}", Rssi);
					break;
				}
			}
			else
			{
				info += string.Format("rssi:{0}", Rssi);
			}
			return info;
		}

		#endregion // Public Methods
	}
}
