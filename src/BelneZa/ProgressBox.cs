/*
 * Draws a horizontal progress bar: a label with the accent background colour whose width is the
 * box's width times Progress, clamped to 0..1. The Progress and BarHeight setters update the bar
 * and force a layout. OnSizeAllocated recomputes the width whenever the box is resized.
 */
using System;
using EldeLio.Utils;
using Xamarin.Forms;


namespace BelneZa
{
    /// <summary>
    /// Progress box
    /// </summary>
    public class ProgressBox : StackLayout
    {
        private Label m_box;
        private double m_progress;
        private double m_barHeight;

        /// <summary>
        /// getter/setter
        /// </summary>
        public double Progress
        {
            get => m_progress;
            set
            {
                m_progress = value;

                // Out-of-range values are clamped: -0.2 becomes 0 and 1.4 becomes 1, so the bar
                // never exceeds the box.
                if (m_progress < 0)
                {
                    m_progress = 0;
                }
                else if (m_progress > 1)
                {
                    m_progress = 1;
                }

                // Example: a box 300 wide at Progress 0.25 gives a bar 75 wide.
                m_box.WidthRequest = Width * m_progress;
                ForceLayout();
            }
        }

        /// <summary>
        /// Getter/Setter
        /// </summary>
        public double BarHeight
        {
            get => m_barHeight;
            set
            {
                m_barHeight = value;
                m_box.HeightRequest = m_barHeight;
                ForceLayout();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ProgressBox() : base()
        {
            m_progress = 0;
            // Set before BuildUI so the bar starts 6 units high. BuildUI must run before either
            // setter is used, because both write to m_box.
            m_barHeight = 6;

            BuildUI();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Width is only known after layout, so the bar width is recomputed here to follow size
            // changes.
            m_box.WidthRequest = Width * m_progress;
        }

        private void BuildUI()
        {
            m_box = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = m_barHeight,
                BackgroundColor = Color.Accent
            };

            Children.Add(m_box);
        }
    }
}
