// Stand-in for Xam.Plugin.DeviceInfo: describes the device, which here is the stand-in host
// playing an Android phone on this machine.
using System;

namespace Plugin.DeviceInfo.Abstractions
{
	public enum Platform
	{
		Unknown,
		Android
	}

	public enum Idiom
	{
		Unknown,
		Phone,
		Tablet
	}

	public interface IDeviceInfo
	{
		Platform Platform { get; }
		string Version { get; }
		string Model { get; }
		string Manufacturer { get; }
		string DeviceName { get; }
		Idiom Idiom { get; }
	}
}

namespace Plugin.DeviceInfo
{
	using Plugin.DeviceInfo.Abstractions;

	public static class CrossDeviceInfo
	{
		public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();

		/// <summary>
		/// Values are fixed or read from the host machine (Idiom is always Phone), where the plugin
		/// reads the Android device's own.
		/// </summary>
		class DeviceInfoImplementation : IDeviceInfo
		{
			public Platform Platform { get { return Platform.Android; } }
			public string Version { get { return Environment.OSVersion.Version.ToString(); } }
			public string Model { get { return "Android stand-in host"; } }
			public string Manufacturer { get { return "stand-in (" + Environment.OSVersion.Platform + ")"; } }
			public string DeviceName { get { return Environment.MachineName; } }
			public Idiom Idiom { get { return Idiom.Phone; } }
		}
	}
}
