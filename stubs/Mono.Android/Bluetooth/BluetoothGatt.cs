// Stand-in for Xamarin.Android's Android.Bluetooth.BluetoothGatt: a GATT client connection to one of
// the simulated devices. As on Android, one operation (read, write, descriptor write) runs at a time:
// a call while one is pending returns false; results come later through the callback, on the radio
// thread; notifications reach the callback only for characteristics enabled both on the device (its
// client configuration descriptor) and locally (SetCharacteristicNotification).
using System.Collections.Generic;
using Android.Bluetooth.Sim;
using Java.Util;

namespace Android.Bluetooth
{
	public sealed class BluetoothGatt
	{
		const int ConnectDelayMs = 20;

		readonly object m_lock = new object();
		readonly BluetoothGattCallback m_callback;
		readonly SimDevice m_remote;
		readonly HashSet<BluetoothGattCharacteristic> m_localNotify = new HashSet<BluetoothGattCharacteristic>();
		readonly HashSet<UUID> m_remoteNotify = new HashSet<UUID>();
		List<BluetoothGattService> m_services = new List<BluetoothGattService>();
		bool m_connected;
		bool m_closed;
		bool m_busy;

		internal BluetoothGatt(BluetoothDevice device, SimDevice remote, BluetoothGattCallback callback)
		{
			Device = device;
			m_remote = remote;
			m_callback = callback;
		}

		public BluetoothDevice Device { get; }

		public IList<BluetoothGattService> Services
		{
			get
			{
				lock (m_lock)
				{
					return new List<BluetoothGattService>(m_services);
				}
			}
		}

		internal bool IsConnected
		{
			get
			{
				lock (m_lock)
				{
					return m_connected;
				}
			}
		}

		/// <summary>
		/// Starts the connection (BluetoothDevice.ConnectGatt): a device that takes no connections, or
		/// one out of range, fails.
		/// </summary>
		internal void Open()
		{
			SimRadio.Post(() =>
			{
				bool ok = m_remote.Connectable && m_remote.InRange;
				lock (m_lock)
				{
					if (m_closed)
					{
						return;
					}
					m_connected = ok;
				}
				if (ok)
				{
					m_remote.OnConnected(this);
				}
				Callback(cb => cb.OnConnectionStateChange(this, ok ? GattStatus.Success : GattStatus.Failure,
					ok ? ProfileState.Connected : ProfileState.Disconnected));
			}, ConnectDelayMs);
		}

		public bool DiscoverServices()
		{
			if (!IsConnected)
			{
				return false;
			}
			SimRadio.Post(() =>
			{
				if (!IsConnected)
				{
					return;
				}
				var services = m_remote.BuildServices();
				lock (m_lock)
				{
					m_services = services;
				}
				Callback(cb => cb.OnServicesDiscovered(this, GattStatus.Success));
			});
			return true;
		}

		public bool WriteCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			byte[] value = characteristic?.GetValue();
			if (value == null || !BeginOperation())
			{
				return false;
			}
			value = (byte[])value.Clone();
			SimRadio.Post(() =>
			{
				if (!IsConnected)
				{
					return;
				}
				GattStatus status = m_remote.OnWrite(this, characteristic, value);
				EndOperation();
				Callback(cb => cb.OnCharacteristicWrite(this, characteristic, status));
			});
			return true;
		}

		public bool ReadCharacteristic(BluetoothGattCharacteristic characteristic)
		{
			if (characteristic == null || !BeginOperation())
			{
				return false;
			}
			SimRadio.Post(() =>
			{
				if (!IsConnected)
				{
					return;
				}
				byte[] value = m_remote.OnRead(this, characteristic);
				if (value != null)
				{
					characteristic.SetValue(value);
				}
				EndOperation();
				Callback(cb => cb.OnCharacteristicRead(this, characteristic, (value != null) ? GattStatus.Success : GattStatus.ReadNotPermitted));
			});
			return true;
		}

		public bool WriteDescriptor(BluetoothGattDescriptor descriptor)
		{
			byte[] value = descriptor?.GetValue();
			if (value == null || !BeginOperation())
			{
				return false;
			}
			value = (byte[])value.Clone();
			SimRadio.Post(() =>
			{
				if (!IsConnected)
				{
					return;
				}
				var characteristic = descriptor.Characteristic;
				if (descriptor.Uuid.Equals(BluetoothGattDescriptor.ClientConfigUuid) && characteristic != null)
				{
					bool enable = value.Length > 0 && (value[0] & 0x03) != 0;
					lock (m_lock)
					{
						if (enable)
						{
							m_remoteNotify.Add(characteristic.Uuid);
						}
						else
						{
							m_remoteNotify.Remove(characteristic.Uuid);
						}
					}
					m_remote.OnNotificationsChanged(this, characteristic.Uuid, enable);
				}
				EndOperation();
				Callback(cb => cb.OnDescriptorWrite(this, descriptor, GattStatus.Success));
			});
			return true;
		}

		public bool SetCharacteristicNotification(BluetoothGattCharacteristic characteristic, bool enable)
		{
			lock (m_lock)
			{
				if (m_closed || characteristic == null)
				{
					return false;
				}
				if (enable)
				{
					m_localNotify.Add(characteristic);
				}
				else
				{
					m_localNotify.Remove(characteristic);
				}
			}
			return true;
		}

		public void Disconnect()
		{
			SimRadio.Post(EndLink);
		}

		/// <summary>
		/// Ends the connection, if any, and the callbacks: nothing more is reported after it.
		/// </summary>
		public void Close()
		{
			lock (m_lock)
			{
				m_closed = true;
			}
			SimRadio.Post(EndLink);
		}

		/// <summary>
		/// Called by the simulated device: whether the client has turned its notifications on.
		/// </summary>
		internal bool IsNotifying(UUID characteristicUuid)
		{
			lock (m_lock)
			{
				return m_connected && m_remoteNotify.Contains(characteristicUuid);
			}
		}

		/// <summary>
		/// Called by the simulated device to send a notification of a new value.
		/// </summary>
		internal void Notify(UUID characteristicUuid, byte[] value)
		{
			SimRadio.Post(() =>
			{
				BluetoothGattCharacteristic target = null;
				lock (m_lock)
				{
					if (!m_connected || !m_remoteNotify.Contains(characteristicUuid))
					{
						return;
					}
					foreach (var service in m_services)
					{
						foreach (var characteristic in service.Characteristics)
						{
							if (target == null && characteristic.Uuid.Equals(characteristicUuid) && m_localNotify.Contains(characteristic))
							{
								target = characteristic;
							}
						}
					}
				}
				if (target != null)
				{
					target.SetValue(value);
					Callback(cb => cb.OnCharacteristicChanged(this, target));
				}
			});
		}

		/// <summary>
		/// Called by the simulated device when it ends the connection itself.
		/// </summary>
		internal void DropLink()
		{
			SimRadio.Post(EndLink);
		}

		void EndLink()
		{
			lock (m_lock)
			{
				if (!m_connected)
				{
					return;
				}
				m_connected = false;
				m_busy = false;
				m_remoteNotify.Clear();
			}
			m_remote.OnDisconnected(this);
			Callback(cb => cb.OnConnectionStateChange(this, GattStatus.Success, ProfileState.Disconnected));
		}

		bool BeginOperation()
		{
			lock (m_lock)
			{
				if (!m_connected || m_busy)
				{
					return false;
				}
				m_busy = true;
				return true;
			}
		}

		void EndOperation()
		{
			lock (m_lock)
			{
				m_busy = false;
			}
		}

		void Callback(System.Action<BluetoothGattCallback> call)
		{
			bool closed;
			lock (m_lock)
			{
				closed = m_closed;
			}
			if (!closed && m_callback != null)
			{
				call(m_callback);
			}
		}
	}
}
