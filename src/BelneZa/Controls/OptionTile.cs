/*
 * Builds a tile from an image at the top left, a bold centered label, a footer at the bottom and
 * an alert badge at the top right, each placed by AbsoluteLayout bounds. Text, colors and image
 * size pass straight through to these child views. The background is not set from outside:
 * UpdateBackgroundColor picks one of four color properties from Enabled and AlertLevel, and runs
 * when either changes and on every size allocation.
 */
using BelneZa.UI;
using Xamarin.Forms;

namespace BelneZa.Controls
{
	public class OptionTile : AbsoluteLayout
	{
		public enum EAlertLevel
		{
			NoAlert,
			Warning,
			Danger,
		}

		#region Properties

		public ImageSource ImageSource
		{
			get { return m_image.Source; }
			set { m_image.Source = value; }
		}

		public string LabelText
		{
			get { return m_label.Text; }
			set { m_label.Text = value; }
		}

		public Color LabelColor
		{
			get { return m_label.TextColor; }
			set { m_label.TextColor = value; }
		}

		public string FooterText
		{
			get { return m_footer.Text; }
			set { m_footer.Text = value; }
		}

		public Color FooterColor
		{
			get { return m_footer.TextColor; }
			set { m_footer.TextColor = value; }
		}

		public string AlertText
		{
			// The getter trims the padding the setter adds, so setting "3" stores "  3  " and
			// reads back "3"; null is stored as four spaces and reads back as an empty string.
			get { return m_alert.Text.Trim(); }
			set
			{
				// Two spaces on each side widen the label so AlertBackgroundColor shows around the
				// text; a null or whitespace value hides the badge.
				m_alert.Text = "  " + value + "  ";
				m_alert.IsVisible = !string.IsNullOrWhiteSpace(value);
			}
		}

		public Color AlertColor
		{
			get { return m_alert.TextColor; }
			set { m_alert.TextColor = value; }
		}

		public Color AlertBackgroundColor
		{
			get { return m_alert.BackgroundColor; }
			set { m_alert.BackgroundColor = value; }
		}

		public double ImageSize
		{
			get { return m_image.HeightRequest; }
			set
			{
				m_image.HeightRequest = value;
				m_image.WidthRequest = value;
			}
		}

		/// <summary>
		/// The private setter means the color can only be assigned through this type by
		/// UpdateBackgroundColor.
		/// </summary>
		public new Color BackgroundColor
		{
			get { return base.BackgroundColor; }
			private set { base.BackgroundColor = value; }
		}

		public Color BackgroundColorNormal { get; set; }

		public Color BackgroundColorDisabled { get; set; }

		public Color BackgroundColorWarning { get; set; }

		public Color BackgroundColorDanger { get; set; }

		bool m_enabled = true;
		public bool Enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				UpdateBackgroundColor();
			}
		}

		EAlertLevel m_alertLevel;
		public EAlertLevel AlertLevel
		{
			get { return m_alertLevel; }
			set
			{
				m_alertLevel = value;
				UpdateBackgroundColor();
			}
		}

		#endregion

		Image m_image;
		Label m_label;
		Label m_footer;
		Label m_alert;


		public OptionTile()
		{
			// BuildUI must run first, because the property setters below write into the child
			// views it creates.
			BuildUI();

			BackgroundColorNormal = Color.FromHex("#90C8E7");
			BackgroundColorDisabled = Color.FromHex("999999");
			BackgroundColorWarning = Color.Orange;
			BackgroundColorDanger = Color.Red;

			ImageSource = null;
			ImageSize = 25 * Uis.Scale;
			LabelText = "--";
			LabelColor = Color.White;
			FooterText = string.Empty;
			FooterColor = Color.White;
			AlertText = string.Empty;
			AlertColor = Color.White;
			AlertBackgroundColor = Color.Red;
			// Setting Enabled calls UpdateBackgroundColor, so the four background colors above
			// must already be assigned.
			Enabled = true;
		}

		void UpdateBackgroundColor()
		{
			var bg = BackgroundColorNormal;
			// Disabled wins over any alert level: Enabled false with AlertLevel Danger still gives
			// BackgroundColorDisabled.
			if (!m_enabled)
				bg = BackgroundColorDisabled;
			else
			{
				switch (m_alertLevel)
				{
					case EAlertLevel.Warning:
						bg = BackgroundColorWarning;
						break;
					case EAlertLevel.Danger:
						bg = BackgroundColorDanger;
						break;
					default:
						bg = BackgroundColorNormal;
						break;
				}
			}
			BackgroundColor = bg;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			// Changing the four color properties does not recolor the tile by itself; this
			// reapplies them whenever the tile is laid out.
			UpdateBackgroundColor();
		}

		void BuildUI()
		{
			HorizontalOptions = LayoutOptions.CenterAndExpand;

			// Image
			m_image = new Image
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.Start,
			};
			SetLayoutBounds(m_image, new Rectangle(2, 2, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			// Center label
			m_label = new Label
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				FontSize = Uis.BiggerFontSize,
				FontAttributes = FontAttributes.Bold,
				HorizontalTextAlignment = TextAlignment.Center,
				Margin = new Thickness(4, 1),
			};
			SetLayoutFlags(m_label, AbsoluteLayoutFlags.PositionProportional);
			SetLayoutBounds(m_label, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			// Bottom label
			m_footer = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				VerticalOptions = LayoutOptions.End,
				FontSize = Uis.MicroFontSize,
			};
			SetLayoutFlags(m_footer, AbsoluteLayoutFlags.YProportional);
			// Only Y is proportional, so x stays 2 units from the left while a y of 1 puts the
			// footer against the bottom edge.
			SetLayoutBounds(m_footer, new Rectangle(2, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

			// Alert field
			m_alert = new Label
			{
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
			};
			SetLayoutFlags(m_alert, AbsoluteLayoutFlags.PositionProportional);
			// Proportional position (1, 0) puts the badge flush with the right and top edges.
			SetLayoutBounds(m_alert, new Rectangle(1, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
			m_alert.IsVisible = false;


			// Build final element
			Children.Add(m_image);
			Children.Add(m_label);
			Children.Add(m_footer);
			// Added last, so the alert badge draws over the other children where they overlap.
			Children.Add(m_alert);
		}
	}
}
