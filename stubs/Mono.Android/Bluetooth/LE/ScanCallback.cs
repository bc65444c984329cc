// Stand-in for Xamarin.Android's Android.Bluetooth.LE scan results: ScanCallback, ScanResult (device,
// signal strength, advertisement) and ScanRecord (the raw advertisement bytes).
namespace Android.Bluetooth.LE
{
	public enum ScanCallbackType
	{
		AllMatches = 1,
		FirstMatch = 2,
		MatchLost = 4,
	}

	public enum ScanFailure
	{
		AlreadyStarted = 1,
		ApplicationRegistrationFailed = 2,
		InternalError = 3,
		FeatureUnsupported = 4,
	}

	public abstract class ScanCallback
	{
		public virtual void OnScanResult(ScanCallbackType callbackType, ScanResult result)
		{
		}

		public virtual void OnScanFailed(ScanFailure errorCode)
		{
		}
	}

	public sealed class ScanResult
	{
		internal ScanResult(BluetoothDevice device, int rssi, ScanRecord scanRecord)
		{
			Device = device;
			Rssi = rssi;
			ScanRecord = scanRecord;
		}

		public BluetoothDevice Device { get; }

		public int Rssi { get; }

		public ScanRecord ScanRecord { get; }
	}

	public sealed class ScanRecord
	{
		readonly byte[] m_bytes;

		internal ScanRecord(byte[] bytes, string deviceName)
		{
			m_bytes = bytes;
			DeviceName = deviceName;
		}

		public string DeviceName { get; }

		/// <summary>
		/// Android returns its stored array itself, but this stub returns a copy; DeviceName comes
		/// from the constructor here, not parsed from the bytes.
		/// </summary>
		public byte[] GetBytes()
		{
			return (byte[])m_bytes.Clone();
		}
	}
}
