// Stand-in for Xamarin.Android's Android.Bluetooth.LE advertising (BluetoothLeAdvertiser,
// AdvertiseSettings, AdvertiseData, AdvertiseCallback). Nothing listens to the phone here: each
// advertisement started is checked against the 31 bytes of a legacy advertising packet and printed
// to the console ("[BLE advertiser] ..."), which is its record.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Bluetooth.Sim;

namespace Android.Bluetooth.LE
{
	public enum AdvertiseMode
	{
		LowPower = 0,
		Balanced = 1,
		LowLatency = 2,
	}

	public enum AdvertiseFailure
	{
		DataTooLarge = 1,
		TooManyAdvertisers = 2,
		AlreadyStarted = 3,
		InternalError = 4,
		FeatureUnsupported = 5,
	}

	public sealed class BluetoothLeAdvertiser
	{
		const int MaxAdvertisingBytes = 31;

		readonly BluetoothAdapter m_adapter;
		readonly HashSet<AdvertiseCallback> m_active = new HashSet<AdvertiseCallback>();

		internal BluetoothLeAdvertiser(BluetoothAdapter adapter)
		{
			m_adapter = adapter;
		}

		/// <summary>
		/// Android throws IllegalArgumentException for a null callback and IllegalStateException
		/// while the adapter is off, but this stub makes neither check.
		/// </summary>
		public void StartAdvertising(AdvertiseSettings settings, AdvertiseData advertiseData, AdvertiseCallback callback)
		{
			string name = advertiseData.IncludeDeviceName ? m_adapter.Name : null;
			// Flags field (3 bytes) when connectable, then the name field: length, type, name.
			int size = (settings.IsConnectable ? 3 : 0) + ((name != null) ? 2 + Encoding.UTF8.GetByteCount(name) : 0);
			lock (m_active)
			{
				if (m_active.Contains(callback))
				{
					SimRadio.Post(() => callback.OnStartFailure(AdvertiseFailure.AlreadyStarted));
					return;
				}
				if (size > MaxAdvertisingBytes)
				{
					Console.WriteLine("[BLE advertiser] too large ({0} bytes): \"{1}\"", size, name);
					SimRadio.Post(() => callback.OnStartFailure(AdvertiseFailure.DataTooLarge));
					return;
				}
				m_active.Add(callback);
			}
			Console.WriteLine("[BLE advertiser] advertising name \"{0}\" ({1} mode)", name, settings.Mode);
			SimRadio.Post(() => callback.OnStartSuccess(settings));
		}

		/// <summary>
		/// Android throws for a null callback; this stub just removes nothing.
		/// </summary>
		public void StopAdvertising(AdvertiseCallback callback)
		{
			bool removed;
			lock (m_active)
			{
				removed = m_active.Remove(callback);
			}
			if (removed)
			{
				Console.WriteLine("[BLE advertiser] stopped");
			}
		}
	}

	public abstract class AdvertiseCallback
	{
		public virtual void OnStartSuccess(AdvertiseSettings settingsInEffect)
		{
		}

		public virtual void OnStartFailure(AdvertiseFailure errorCode)
		{
		}
	}

	public sealed class AdvertiseSettings
	{
		AdvertiseSettings(AdvertiseMode mode, bool connectable)
		{
			Mode = mode;
			IsConnectable = connectable;
		}

		public AdvertiseMode Mode { get; }

		public bool IsConnectable { get; }

		public sealed class Builder
		{
			AdvertiseMode m_mode = AdvertiseMode.LowPower;
			bool m_connectable = true;

			public Builder SetAdvertiseMode(AdvertiseMode advertiseMode)
			{
				m_mode = advertiseMode;
				return this;
			}

			public Builder SetConnectable(bool connectable)
			{
				m_connectable = connectable;
				return this;
			}

			public AdvertiseSettings Build()
			{
				return new AdvertiseSettings(m_mode, m_connectable);
			}
		}
	}

	public sealed class AdvertiseData
	{
		AdvertiseData(bool includeDeviceName)
		{
			IncludeDeviceName = includeDeviceName;
		}

		public bool IncludeDeviceName { get; }

		/// <summary>
		/// Android's builder also takes service UUIDs, service data, manufacturer data and the tx
		/// power level, which all count toward the 31 bytes; this one takes only the name.
		/// </summary>
		public sealed class Builder
		{
			bool m_includeDeviceName;

			public Builder SetIncludeDeviceName(bool includeDeviceName)
			{
				m_includeDeviceName = includeDeviceName;
				return this;
			}

			public AdvertiseData Build()
			{
				return new AdvertiseData(m_includeDeviceName);
			}
		}
	}
}
