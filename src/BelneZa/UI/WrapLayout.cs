using System;
using System.Linq;
using Xamarin.Forms;

namespace BelneZa.UI
{
	/// <summary>
	/// Lays children out in rows that wrap at the width, or in columns that wrap at the height when
	/// Orientation is Vertical.
	/// </summary>
	public class WrapLayout : Layout<View>
	{
		StackOrientation _orientation = StackOrientation.Horizontal;
		double _spacingX = 4;
		double _spacingY = 4;

		public StackOrientation Orientation
		{
			get {return _orientation;}
			set
			{
				_orientation = value;
				OnSizeChanged();
			}
		}

		public double SpacingX
		{
			get {return _spacingX;}
			set
			{
				_spacingX = value;
				OnSizeChanged();
			}
		}

		public double SpacingY
		{
			get {return _spacingY;}
			set
			{
				_spacingY = value;
				OnSizeChanged();
			}
		}




		/// <summary>
		/// Every spacing or orientation change forces a new layout pass.
		/// </summary>
		void OnSizeChanged()
		{
			// tell the layout system that the layout needs to be recalculated
			ForceLayout();
		}

		[Obsolete]
		protected override SizeRequest OnSizeRequest(double widthConstraint, double heightConstraint)
		{
			// apply any specific size limits that have been set
			// though this doesn't happen unless you wrap the control in a container
			if (WidthRequest > 0)
				widthConstraint = Math.Min(widthConstraint, WidthRequest);
			if (HeightRequest > 0)
				heightConstraint = Math.Min(heightConstraint, HeightRequest);

			// Dimensions
			double dMaxW = double.IsPositiveInfinity(widthConstraint) ? double.PositiveInfinity : Math.Max(0, widthConstraint);
			double dMaxH = double.IsPositiveInfinity(heightConstraint) ? double.PositiveInfinity : Math.Max(0, heightConstraint);

			// Horizontal
			if (Orientation != StackOrientation.Vertical)
				return DoHorizontalMeasure(dMaxW, dMaxH);
			// Vertical
			return DoVerticalMeasure(dMaxW, dMaxH);
		}

		SizeRequest DoVerticalMeasure(double widthConstraint, double heightConstraint)
		{
			int columns = 1;

			//Resulting dimensions
			double fullWidth = 0;
			double fullHeight = 0;

			double tallestColumnHeight = 0;
			double columnHeight = 0;

			double dMinWidth = 0;
			double dMinHeight = 0;

			foreach (var child in Children)
			{
				//Measure child
				SizeRequest request = child.Measure(widthConstraint, heightConstraint);

				//Check max width of all children	
				fullWidth = Math.Max(fullWidth, request.Request.Width);

				//Check height after measurement
				double dNewHeight = columnHeight + request.Request.Height + SpacingY;

				//Too tall
				if (dNewHeight > heightConstraint)
				{
					columns++;
					// The tallest column so far gives the final height.
					tallestColumnHeight = Math.Max(columnHeight, tallestColumnHeight);
					columnHeight = request.Request.Height;
				}
				//Ok 
				else
				{
					columnHeight = dNewHeight;
				}

				//Record highest value
				dMinHeight = Math.Max(dMinHeight, request.Minimum.Height);
				dMinWidth = Math.Max(dMinWidth, request.Minimum.Width);
			}

			//Check final dimensions
			if (columns > 1)
			{
				fullHeight = Math.Max(columnHeight, tallestColumnHeight);
				// Assumes every column is as wide as the widest child, e.g. 3 columns of 80-wide
				// children give 240.
				fullWidth = fullWidth * columns;
			}
			else
			{
				fullHeight = columnHeight;
			}

			// return the total amount of space that the control would like to have
			var result = new SizeRequest(new Size(fullWidth, fullHeight), new Size(dMinWidth, dMinHeight));

			return result;
		}

		SizeRequest DoHorizontalMeasure(double widthConstraint, double heightConstraint)
		{
			//Resulting dimensions
			double dMinWidth = 0;
			double dMinHeight = 0;
			double maxChildHeight = 0;
			bool bNewRow = true;
			double rowWidth = 0;
			double maxRowWidth = 0;
			int rows = 1;

			foreach (var child in Children)
			{
				//Measure child
				SizeRequest request = child.Measure(widthConstraint, heightConstraint);

				//Check highest child on this row
				dMinHeight = Math.Max(dMinHeight, request.Minimum.Height);
				dMinWidth = Math.Max(dMinWidth, request.Minimum.Width);
				maxChildHeight = Math.Max(maxChildHeight, request.Request.Height);

				//Check if on same line
				double newWidth = rowWidth + request.Request.Width;
				// Spacing is added only between children on the same row, never before the first
				// one.
				if (!bNewRow)
					newWidth += SpacingX;

				// A single child wider than the constraint still starts its own row and is not
				// clipped, so maxRowWidth can exceed the constraint.
				if (newWidth > widthConstraint)
				{
					//Next row
					bNewRow = true;
					rowWidth = 0;
					rows++;
				}

				rowWidth += request.Request.Width;
				if (!bNewRow)
					rowWidth += SpacingX;

				//Record max row width
				maxRowWidth = Math.Max(maxRowWidth, rowWidth);
				bNewRow = false;
			}

			// Every row is sized as tall as the tallest child overall, e.g. 3 rows of 40 with
			// spacing 4 give 128.
			double fullHeight = maxChildHeight * rows + (rows - 1) * SpacingY;

			return new SizeRequest(new Size(maxRowWidth, fullHeight), new Size( dMinWidth, dMinHeight));
		}





		protected override void LayoutChildren(double x, double y, double width, double height)
		{
			//Vertical
			if (Orientation == StackOrientation.Vertical)
			{
				double groupWidth = 0;
				double currentY = y;
				double currentX = x;

				// Hidden children are skipped when laid out but still counted during measuring, so
				// the measured size can exceed the space used.
				foreach (var child in Children.Where(c => c.IsVisible))
				{
					VisualElement view = child;
					SizeRequest request = view.Measure(width, height);

					double childWidth = request.Request.Width;
					double childheight = request.Request.Height;

					// Compares against height + y, like the horizontal
					// branch, which compares against width + x.
					if (currentY + childheight > height + y)
					{
						//New column
						currentY = y;
						// The new column is offset by the widest child of the previous column.
						currentX += groupWidth + SpacingX;
						groupWidth = 0;
					}

					groupWidth = Math.Max(groupWidth, childWidth);

					Rectangle r = new Rectangle(currentX, currentY, childWidth, childheight);
					LayoutChildIntoBoundingRegion(view, r);
					currentY += r.Height + SpacingY;
				}
				return;
			}

			//Horizontal
			double fRowHeight = 0;
			double currentYY = y;
			double currentXX = x;

			foreach (var child in Children.Where(c => c.IsVisible))
			{
				VisualElement view = child;
				SizeRequest request = view.Measure(width, height);

				double dChildW = request.Request.Width;
				double dChildH = request.Request.Height;

				// The row wraps once the child would pass the right edge of the layout area,
				// offset by x.
				if (currentXX + dChildW > width + x)
				{
					//New row
					currentXX = x;
					// The row height used here covers only the children of the previous row.
					currentYY += fRowHeight + SpacingY;
					fRowHeight = 0;
				}

				fRowHeight = Math.Max(fRowHeight, dChildH);

				Rectangle r = new Rectangle(currentXX, currentYY, dChildW, dChildH);
				LayoutChildIntoBoundingRegion(view, r);
				currentXX += r.Width + SpacingX;
			}
		}
	}
}
