// Stand-in for the Forms Android platform services (Device.PlatformServices, Device.Info, the
// animation ticker and the system resources): headless, on the stand-in main looper.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	class HeadlessPlatformServices : IPlatformServices
	{
		readonly MainLooper m_looper;
		static readonly HttpClient s_http = new HttpClient();

		public HeadlessPlatformServices(MainLooper looper)
		{
			m_looper = looper;
		}

		public bool IsInvokeRequired
		{
			get { return !m_looper.IsMainThread; }
		}

		public string RuntimePlatform
		{
			get { return Device.Android; }
		}

		public OSAppTheme RequestedTheme
		{
			// Always Light in this stub, unlike Android, where the theme follows the device's
			// night mode setting.
			get { return OSAppTheme.Light; }
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			m_looper.Post(action);
		}

		public Ticker CreateTicker()
		{
			return new HeadlessTicker(m_looper);
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			return GetMD5Hash(input);
		}

		public string GetMD5Hash(string input)
		{
			var bytes = MD5.HashData(Encoding.UTF8.GetBytes(input));
			var sb = new StringBuilder();
			foreach (var b in bytes)
			{
				sb.Append(b.ToString("x2"));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Font sizes in device-independent units, as a phone shows them.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				case NamedSize.Body: return 16;
				case NamedSize.Caption: return 12;
				case NamedSize.Header: return 14;
				case NamedSize.Subtitle: return 16;
				case NamedSize.Title: return 24;
				default: return 14;
			}
		}

		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			var response = await s_http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			// Throws in this stub, unlike Android, which returns the application's isolated
			// storage.
			throw new NotSupportedException("No isolated storage on the stand-in platform.");
		}

		/// <summary>
		/// Only prints the address in this stub, unlike Android, which starts an activity to view
		/// it.
		/// </summary>
		public void OpenUriAction(Uri uri)
		{
			Console.WriteLine("[open] " + uri);
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Timer timer = null;
			timer = new Timer(_ => m_looper.Post(() =>
			{
				if (callback())
				{
					timer.Change(interval, Timeout.InfiniteTimeSpan);
				}
				else
				{
					timer.Dispose();
				}
			}), null, Timeout.Infinite, Timeout.Infinite);
			timer.Change(interval, Timeout.InfiniteTimeSpan);
		}

		public void QuitApplication()
		{
		}

		/// <summary>
		/// A size from the text a view holds: 8 units a character, 20 a line.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			// Estimates the size from text length in this stub, unlike Android, which measures the
			// view's native control.
			string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? string.Empty;
			var size = new Size(Math.Max(8 * text.Length, 20), 20);
			return new SizeRequest(size, size);
		}
	}

	class HeadlessTicker : Ticker
	{
		readonly MainLooper m_looper;
		Timer m_timer;

		public HeadlessTicker(MainLooper looper)
		{
			m_looper = looper;
		}

		protected override void EnableTimer()
		{
			m_timer?.Dispose();
			m_timer = new Timer(_ => m_looper.Post(() => SendSignals()), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			m_timer?.Dispose();
			m_timer = null;
		}
	}

	class HeadlessDeviceInfo : DeviceInfo
	{
		public override Size PixelScreenSize
		{
			get { return new Size(1080, 1920); }
		}

		public override Size ScaledScreenSize
		{
			get { return new Size(360, 640); }
		}

		public override double ScalingFactor
		{
			get { return 3; }
		}
	}

	class HeadlessSystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary();
		}
	}
}
