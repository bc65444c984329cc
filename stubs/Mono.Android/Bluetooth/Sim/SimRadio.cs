// Part of the Android Bluetooth stand-in: the simulated radio. It loads the simulated devices from a
// data file (devices.json beside the program, or the file named by the environment variable
// COLDCHAIN_BLE_DEVICES; read again when that variable changes) and runs every Bluetooth callback in
// order on one background thread, as Android delivers them off the caller's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Bluetooth.Sim
{
	internal static class SimRadio
	{
		public const string DevicesFileVariable = "COLDCHAIN_BLE_DEVICES";

		static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
		static readonly object s_lock = new object();
		static string s_loadedPath;
		static List<SimDevice> s_devices = new List<SimDevice>();
		static bool s_adapterEnabled = true;
		static string s_adapterName = "Android";

		static SimRadio()
		{
			new Thread(Run) { IsBackground = true, Name = "Bluetooth radio" }.Start();
		}

		public static IList<SimDevice> Devices
		{
			get
			{
				Load();
				return s_devices;
			}
		}

		public static bool AdapterEnabled
		{
			get
			{
				Load();
				return s_adapterEnabled;
			}
		}

		public static string AdapterName
		{
			get
			{
				Load();
				return s_adapterName;
			}
		}

		public static void Post(Action action)
		{
			s_queue.Add(action);
		}

		public static void Post(Action action, int delayMs)
		{
			Task.Delay(delayMs).ContinueWith(t => Post(action));
		}

		static void Run()
		{
			foreach (var action in s_queue.GetConsumingEnumerable())
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Bluetooth callback failed: " + e);
				}
			}
		}

		static void Load()
		{
			string path = Environment.GetEnvironmentVariable(DevicesFileVariable);
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(AppContext.BaseDirectory, "devices.json");
			}
			lock (s_lock)
			{
				if (path == s_loadedPath)
				{
					return;
				}
				s_loadedPath = path;
				var devices = new List<SimDevice>();
				try
				{
					var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
					using (var doc = JsonDocument.Parse(File.ReadAllText(path), options))
					{
						var root = doc.RootElement;
						s_adapterEnabled = root.Bool("adapterEnabled", true);
						s_adapterName = root.Str("adapterName", "Android");
						foreach (var item in root.GetProperty("devices").EnumerateArray())
						{
							devices.Add(SimDevice.FromJson(item));
						}
					}
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("Simulated Bluetooth devices not loaded from {0}: {1}", path, e.Message);
				}
				s_devices = devices;
			}
		}
	}

	/// <summary>
	/// Reading the values of the device data file.
	/// </summary>
	internal static class SimJson
	{
		public static string Str(this JsonElement e, string name, string dflt = null)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) ? v.GetString() : dflt;
		}

		public static int Int(this JsonElement e, string name, int dflt = 0)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) ? v.GetInt32() : dflt;
		}

		public static float Float(this JsonElement e, string name, float dflt = 0f)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) ? v.GetSingle() : dflt;
		}

		public static bool Bool(this JsonElement e, string name, bool dflt = false)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) ? v.GetBoolean() : dflt;
		}

		/// <summary>
		/// A tag id, written as 12 hex digits.
		/// </summary>
		public static long Hex(this JsonElement e, string name)
		{
			return Convert.ToInt64(e.Str(name, "0"), 16);
		}
	}
}
