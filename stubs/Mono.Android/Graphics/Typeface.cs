// Stand-in for Xamarin.Android's Android.Graphics.Typeface: a font family and style. The stand-in
// has no font files; it keeps the average glyph width of the family, which TextView measures with.
using System;

namespace Android.Graphics
{
	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldItalic = 3,
	}

	public class Typeface
	{
		public static readonly Typeface Default = new Typeface("sans-serif", TypefaceStyle.Normal);

		public string FamilyName { get; }
		public TypefaceStyle Style { get; }

		Typeface(string familyName, TypefaceStyle style)
		{
			FamilyName = familyName;
			Style = style;
		}

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			return new Typeface(string.IsNullOrEmpty(familyName) ? Default.FamilyName : familyName, style);
		}

		/// <summary>
		/// Average advance of one glyph as a fraction of the text size: monospaced and bold faces
		/// are wider.
		/// </summary>
		internal float AverageCharWidth
		{
			get
			{
				float width = FamilyName.IndexOf("mono", StringComparison.OrdinalIgnoreCase) >= 0 ? 0.6f : 0.55f;
				return ((Style & TypefaceStyle.Bold) != 0) ? width * 1.1f : width;
			}
		}
	}
}
