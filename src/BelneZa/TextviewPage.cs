/*
 * Shows a title and a read-only list of text lines, with an OK button that pops the page and an
 * optional extra button that runs a caller-supplied action. The constructor stores the extra
 * button's text before calling BuildUI, because BuildUI reads it to decide whether that button is
 * added. The lines are handed to the list view as they are, and each one is drawn by a text cell
 * bound to the item itself.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BelneZa
{
	/// <summary>
	/// A simple text viewer page
	/// </summary>
	public class TextviewPage : ContentPage
	{
		Button m_closeButton;
		Button m_extraButton;
		Label m_headerLabel;
		ListView m_listView;
		readonly string m_extraButtonText;

		/// <summary>
		/// Construct a text view page
		/// </summary>
		/// <param name="title">Screen title</param>
		/// <param name="lines">Sequence of lines to show</param>
		/// <param name="extraButtonText">If non-null then this button added and its click calls the action</param>
		/// <param name="extraAction">Action to invoke if extra button clicked</param>
		public TextviewPage(string title, IEnumerable<string> lines, string extraButtonText = null, Action extraAction = null)
		{
			// This must be set before BuildUI runs, because BuildUI checks it when building the
			// button bar; set afterwards, the extra button would never be added.
			m_extraButtonText = extraButtonText;

			BuildUI();
			NavigationPage.SetHasBackButton(this, true);
			Title = title;
			m_headerLabel.Text = title;
			m_listView.ItemsSource = lines;

			m_closeButton.Clicked += async (sender, args) => { await GoBack(); };
			// The handler is attached even when the button is not shown, and a null action makes a
			// click do nothing.
			m_extraButton.Clicked += (sender, args) =>
			{
				if (extraAction != null)
				{
					extraAction();
				}
			};
		}

		async Task GoBack()
		{
			await Navigation.PopAsync();
		}

		/// <summary>
		/// Set up the UI
		/// </summary>
		void BuildUI()
		{
			var scaleRatio = Uis.Scale;

			m_headerLabel = new Label
			{
				Text = "header",
				FontSize = Uis.BigFontSize,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				TextColor = Color.SteelBlue,
				Margin = new Thickness(0, 8, 0, 8)
			};

			m_listView = new ListView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(12, 0)
			};
			// Row height follows the scaled font size, for example a 14 font gives 29.4, truncated
			// to 29.
			m_listView.RowHeight = (int)(Uis.NormalFontSize * 2.1);
			m_listView.SeparatorVisibility = SeparatorVisibility.None;

			var template = new DataTemplate(typeof(TextCell));
			template.SetValue(TextCell.TextColorProperty, Color.FromRgb(64, 64, 64));
			// The "." path binds each cell's text to the string item itself.
			template.SetBinding(TextCell.TextProperty, ".");

			m_listView.ItemTemplate = template;
			// Selection is cleared straight away, so a tapped line is never left highlighted.
			m_listView.ItemSelected += (sender, args) => { m_listView.SelectedItem = null; };

			var filler = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.LightBlue
			};


			var buttonBar = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Margin = new Thickness(0, 8, 0, 12),
			};

			m_closeButton = new Button
			{
				Text = "OK",
				FontSize = Uis.BiggerFontSize,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 150 * scaleRatio
			};
			m_closeButton.BackgroundColor = Color.SteelBlue;
			m_closeButton.TextColor = Color.White;

			m_extraButton = new Button
			{
				Text = "Extra",
				FontSize = Uis.BiggerFontSize,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 150 * scaleRatio
			};
			m_extraButton.BackgroundColor = Color.SteelBlue;
			m_extraButton.TextColor = Color.White;

			// Null, empty or whitespace-only text leaves the extra button out of the bar, so only
			// OK is shown.
			if (!string.IsNullOrWhiteSpace(m_extraButtonText))
			{
				m_extraButton.Text = m_extraButtonText;
				buttonBar.Children.Add(m_extraButton);
            }
			buttonBar.Children.Add(m_closeButton);

			filler.Children.Add(buttonBar);

			var topSpace = 4;
			// iOS gets 20 more points of top padding, making 24 in all.
			if (Device.RuntimePlatform == Device.iOS)
			{
				topSpace += 20;
			}

			var sl = new StackLayout {Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(0, topSpace, 0, 0)};
			
			sl.Children.Add(m_headerLabel);
			sl.Children.Add(m_listView);
			sl.Children.Add(filler);
			Content = sl;
		}
	}
}
