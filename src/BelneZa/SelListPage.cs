using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using EldeLio.AppUtils;
using EldeLio.Utils;

namespace BelneZa
{
	/// <summary>
	/// A page to select from a list of items
	/// </summary>
	public class SelListPage : ContentPage
	{
		ListView m_listView;
		Label m_statusLabel;
		List<SelListItem> m_allItems;
		List<SelListItem> m_visibleItems;
	    public event EventHandler<SelListResultEventArgs> ItemSelected = (a, b) => { };
		string m_filterText = string.Empty;

		/// <summary>
		/// Construct the items page
		/// </summary>
		/// <param name="items">The items from which to select</param>
		/// <param name="title">The page title</param>
		public SelListPage(List<SelListItem> items, string title = null, bool allowFilter = false)
		{
			// BuildUI runs first so the list view, status label and filter toolbar item exist
			// before the title, items and toolbar are set below.
			BuildUI();
		    var pageTitle = Xlt.M("MSG_PLEASE_SELECT", "Please select");
		    if (!string.IsNullOrWhiteSpace(title)) {pageTitle = title;}
		    Title = pageTitle;
			m_allItems = items;
			// The filter text is empty here, so every item is visible at first; the visible list
			// is still a separate list from the caller's.
			m_visibleItems = FilterList(m_allItems, m_filterText);

            // Remove the filter option if caller thinks the list is too short really
		    if (!allowFilter)
		    {
                // BuildUI always adds the filter button, so it is removed again here when
                // filtering is not allowed.
                ToolbarItems.Clear();
		    }
            m_listView.ItemsSource = m_visibleItems;
			m_listView.ItemSelected += ItemsListViewItemSelected;
		}

		/// <summary>
		/// Handler for page appearing
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Sizes are read again on each appearance so a change to the scale setting made while
			// this page was hidden takes effect.
			ResizeUi();
		}

		/// <summary>
		/// Filter the items
		/// </summary>
		/// <param name="allItems"></param>
		/// <param name="filterText"></param>
		/// <returns></returns>
		static List<SelListItem> FilterList(List<SelListItem> allItems, string filterText)
		{
			var filteredItems = new List<SelListItem>();

			// Null or whitespace-only text counts as no filter, which keeps every item.
			if (string.IsNullOrWhiteSpace(filterText))
			{
				filterText = string.Empty;
			}

			// Make matching upper case for case insensitivity
			filterText = filterText.ToUpper();

			foreach (var item in allItems)
			{
				// Matching is on the label or the detail text, case-insensitive; an item with null
				// detail text matches only on its label.
				if (string.IsNullOrEmpty(filterText) || item.Label.ToUpper().Contains(filterText)
					|| (!string.IsNullOrEmpty(item.DetailText) && item.DetailText.ToUpper().Contains(filterText)))
				{
					filteredItems.Add(item);
				}
			}

			return filteredItems;
		}

		/// <summary>
		/// Handle a selection on the main thread.
		/// </summary>
		void ItemsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as SelListItem;
			// have to match against original items as the streamlined version is clone
			if (item != null)
			{
				// The reported index is the position in the full caller list, not in the filtered
				// list; it stays -1 if no original item is equal.
				var index = -1;
				for (var i = 0; i < m_allItems.Count; i++)
				{
					if (item.Equals(m_allItems[i]))
					{
						index = i;
						break;
					}
				}

				// The page is popped before ItemSelected is raised, so handlers run after this
				// page has left the navigation stack.
				Device.BeginInvokeOnMainThread(() =>
				{
					Navigation.PopAsync();
					ItemSelected(this, new SelListResultEventArgs(index, item));
				});
			}
		}

		/// <summary>
		/// Handle filter option click
		/// </summary>
		async void OnFilterOptionClicked()
		{
			var ft = await UIUtils.InputText(Xlt.M("MSG_ENTER_SEARCH_TEXT", "Enter a search phrase"),
				Xlt.M("WORD_FILTER", "Filter"), m_filterText);

			// A cancelled prompt returns null and leaves the current filter and list unchanged; an
			// empty entry clears the filter.
			if (ft != null)
			{
				m_filterText = ft;
				m_visibleItems = FilterList(m_allItems, m_filterText);
				m_listView.ItemsSource = m_visibleItems;
			}
		}

		/// <summary>
		/// Build the UI
		/// </summary>
		void BuildUI()
		{
			NavigationPage.SetHasNavigationBar(this, true);

			var scaleRatio = Uis.Scale;

			m_listView = new ListView()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowHeight = (int)(64 * scaleRatio)
			};
			m_listView.ItemTemplate = new DataTemplate(typeof(CustomListCell));
			
			m_statusLabel = new Label()
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				TextColor = Color.Gray,
				FontSize = Uis.NormalFontSize,
				LineBreakMode = LineBreakMode.TailTruncation
			};

			var topSpace = 4;
			// On iOS an extra 20 units keep the content below the status bar.
			if (Device.RuntimePlatform == Device.iOS)
			{
				topSpace += 20;
			}

			var sl = new StackLayout {HorizontalOptions = LayoutOptions.Center, Padding = new Thickness(4, topSpace, 4, 0)};
			
			sl.Children.Add(m_listView);
			sl.Children.Add(m_statusLabel);
			Content = sl;

			var filterButton = new ToolbarItem(Xlt.M("WORD_FILTER", "Filter"), null, OnFilterOptionClicked);
		    filterButton.Order = ToolbarItemOrder.Primary;
		    ToolbarItems.Add(filterButton);
		}

		/// <summary>
		/// Set sizes for UI controls
		/// </summary>
		void ResizeUi()
		{
			var scaleRatio = Uis.Scale;
			m_listView.RowHeight = (int)(64 * scaleRatio);
			m_statusLabel.FontSize = Uis.NormalFontSize;
		}

		/// <summary>
		/// Custom view of the cell
		/// </summary>
		public class CustomListCell : ViewCell
		{
			public CustomListCell()
			{
				// Each row shows the image, then the label and detail stack, then the value on the
				// right.
				var horizontalLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0, 2, 0, 2),
				};

				// NB we have to set the height request here because the Android platform does not appear to handle
				// image aspect when not specified in pixels
				var imageView = new Image {WidthRequest = (int)(48 * Uis.Scale), HeightRequest = (int)(48 * Uis.Scale) };
				imageView.SetBinding(Image.SourceProperty, new Binding("ImageSource"));
				// Binding visibility lets items without an image give the width to the text.
				imageView.SetBinding(IsVisibleProperty, new Binding("IsImageVisible"));

				var labelStack = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};

				var label1 = new Label
				{
					FontSize = Uis.BigFontSize,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				label1.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);
				label1.SetBinding(Label.TextProperty, new Binding("Label"));

				var label2 = new Label
				{
					FontSize = Uis.NormalFontSize,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				label2.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text);
				label2.SetBinding(Label.TextProperty, new Binding("DetailText"));

				labelStack.Children.Add(label1);
				labelStack.Children.Add(label2);

				var valueLabel = new Label()
				{
					FontSize = Uis.NormalFontSize,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				valueLabel.SetBinding(Label.TextProperty, new Binding("Value"));

				horizontalLayout.Children.Add(imageView);
				horizontalLayout.Children.Add(labelStack);
				horizontalLayout.Children.Add(valueLabel);

				View = horizontalLayout;
			}
		}
	}
}
