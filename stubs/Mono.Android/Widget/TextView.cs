// Stand-in for Xamarin.Android's Android.Widget.TextView, for measuring text: the text is wrapped at
// word boundaries to the width allowed and measured with the typeface's average glyph width and a
// line height of 1.17 times the text size (as Android's default font).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		string m_text = string.Empty;
		float m_textSizePx = 14f;

		public TextView(Context context) : base(context)
		{
			Typeface = Typeface.Default;
		}

		public Typeface Typeface { get; set; }

		public void SetText(string text, BufferType type)
		{
			m_text = text ?? string.Empty;
		}

		public void SetTextSize(ComplexUnitType unit, float size)
		{
			// The stand-in screen has a density of 1: dip and sp equal pixels.
			switch (unit)
			{
			case ComplexUnitType.Pt:
				m_textSizePx = size * 160f / 72f;
				break;
			case ComplexUnitType.In:
				m_textSizePx = size * 160f;
				break;
			case ComplexUnitType.Mm:
				m_textSizePx = size * 160f / 25.4f;
				break;
			default:
				m_textSizePx = size;
				break;
			}
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			float charWidth = m_textSizePx * (Typeface ?? Typeface.Default).AverageCharWidth;
			int maxChars = int.MaxValue;
			if (MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Unspecified)
			{
				maxChars = Math.Max(1, (int)(MeasureSpec.GetSize(widthMeasureSpec) / charWidth));
			}
			List<int> lines = WrapLines(m_text, maxChars);
			int longest = 0;
			foreach (int len in lines)
			{
				longest = Math.Max(longest, len);
			}
			int width = (int)Math.Ceiling(longest * charWidth);
			int height = (int)Math.Ceiling(lines.Count * m_textSizePx * 1.17f);
			SetMeasuredDimension(ResolveSize(width, widthMeasureSpec), ResolveSize(height, heightMeasureSpec));
		}

		/// <summary>
		/// Lengths of the lines the text takes: one per paragraph, more where a paragraph is wider
		/// than maxChars (broken after a space, or inside a word longer than a line).
		/// </summary>
		static List<int> WrapLines(string text, int maxChars)
		{
			var lines = new List<int>();
			foreach (string paragraph in text.Split('\n'))
			{
				string rest = paragraph;
				while (rest.Length > maxChars)
				{
					int cut = rest.LastIndexOf(' ', maxChars);
					if (cut <= 0)
					{
						cut = maxChars;
					}
					lines.Add(rest.Substring(0, cut).TrimEnd().Length);
					rest = rest.Substring(cut).TrimStart();
				}
				lines.Add(rest.Length);
			}
			return lines;
		}

		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
			Editable = 2,
		}
	}
}
