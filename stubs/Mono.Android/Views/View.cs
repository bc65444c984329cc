// Stand-in for Xamarin.Android's Android.Views.View: the measure pass (measure specs packing a mode
// and a size into one int, Measure, the measured size).
using Android.Content;

namespace Android.Views
{
	public enum MeasureSpecMode
	{
		Unspecified = 0,
		Exactly = 1 << 30,
		AtMost = unchecked((int)0x80000000),
	}

	public class View
	{
		const int ModeMask = unchecked((int)0xC0000000);

		public View(Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public int MeasuredWidth { get; private set; }

		public int MeasuredHeight { get; private set; }

		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		/// <summary>
		/// Resolves a wanted size against a measure spec: AtMost caps it, Exactly replaces it.
		/// </summary>
		protected static int ResolveSize(int size, int measureSpec)
		{
			int specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
			case MeasureSpecMode.AtMost:
				return (size < specSize) ? size : specSize;
			case MeasureSpecMode.Exactly:
				return specSize;
			default:
				return size;
			}
		}

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & ~ModeMask) | ((int)mode & ModeMask);
			}

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & ModeMask);
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & ~ModeMask;
			}
		}
	}
}
