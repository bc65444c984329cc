using Xamarin.Forms;
using EldeLio.AppUtils;

namespace BelneZa
{
    public static class Uis
    {
		/// <summary>
		/// Current UI scale factor
		/// </summary>
		public static double Scale
		{
			// Every size below multiplies by this setting; 1.0 gives the platform's own sizes.
			get { return AppCache.Settings.UiScale;  }
		}


		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double MicroFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
				return namedSize * AppCache.Settings.UiScale;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double SmallFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
				return namedSize * AppCache.Settings.UiScale;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double SmallerFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
				// Smaller is 80% of normal; a 14 unit default font at scale 1 gives 11.2.
				return namedSize * AppCache.Settings.UiScale * 0.8;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double NormalFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
				return namedSize * AppCache.Settings.UiScale;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double BiggerFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Default, typeof(Label));
				// Bigger is 120% of normal; a 14 unit default font at scale 1 gives 16.8.
				return namedSize * AppCache.Settings.UiScale * 1.2;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double BigFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
				return namedSize * AppCache.Settings.UiScale;
			}
		}

		/// <summary>
		/// Base font size * scale factor
		/// </summary>
		public static double LargeFontSize
		{
			get
			{
				var namedSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
				// Large is 150% of the big size, built on the platform's Large named size.
				return namedSize * AppCache.Settings.UiScale * 1.5;
			}
		}

		/// <summary>
		/// Return a width based on text and scale
		/// </summary>
		/// <param name="label">The text</param>
		/// <param name="fontSize">The font</param>
		/// <returns>The width</returns>
		public static double GetButtonWidth(string label, double fontSize)
		{
			// A 2000 wide limit keeps a button label on one line; 40 is added for horizontal
			// padding.
			return UiFontUtils.MeasureTextSize(label, 2000, fontSize).Width + 40;
		}

		/// <summary>
		/// Return a height based on text and scale
		/// </summary>
		/// <param name="label">The text</param>
		/// <param name="fontSize">Font size</param>
		/// <returns>The height</returns>
		public static double GetButtonHeight(string label, double fontSize)
		{
			// 24 is added to the one-line text height for vertical padding.
			return UiFontUtils.MeasureTextSize(label, 2000, fontSize).Height + 24;
		}
    }
}
