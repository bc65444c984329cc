/*
 * Measures how much space a string needs by filling an Android TextView with the text, typeface
 * and pixel font size, then measuring it against a width limit with no height limit. GetTypeface
 * supplies the font and keeps one created typeface in a static field.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Font = Xamarin.Forms.Font;
using Size = Xamarin.Forms.Size;

namespace BelneZa
{
	/// <summary>
	/// Utilities to manipulate fonts
	/// </summary>
	public static class UiFontUtils
	{
		/// <summary>
		/// Measures the display size for the given text
		/// </summary>
		public static Size MeasureTextSize(string text, double width, double fontSize, string fontName = null)
		{
			var textView = new TextView(Android.App.Application.Context);
			textView.Typeface = GetTypeface(fontName);
			textView.SetText(text, TextView.BufferType.Normal);
			// Px units mean fontSize is taken as raw pixels, not scaled points.
			textView.SetTextSize(Android.Util.ComplexUnitType.Px, (float)fontSize);

			// AtMost lets short text measure narrower than width, while longer text wraps and
			// grows in height.
			var measureSpecW = Android.Views.View.MeasureSpec.MakeMeasureSpec((int)width, MeasureSpecMode.AtMost);
			var measureSpecH = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
			textView.Measure(measureSpecW, measureSpecH);

			var size = new Size(textView.MeasuredWidth, textView.MeasuredHeight);

			return size;
		}


		/// <summary>
		/// Cached display font
		/// </summary>
		private static Typeface m_textTypeface;

		private static Typeface GetTypeface(string fontName)
		{
			if (fontName == null)
			{
				return Typeface.Default;
			}
			// The typeface is created once, from the first non-null name, and is then reused for
			// every later non-null name.
			if (m_textTypeface == null)
			{
				m_textTypeface = Typeface.Create(fontName, TypefaceStyle.Normal);
			}
			return m_textTypeface;
		}
	}
}
