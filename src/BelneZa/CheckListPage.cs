/*
 * Shows a list of check items that the user toggles by tapping, sets all at once with the plus and
 * minus buttons, can narrow with a toolbar filter, and confirms with Accept. The constructor
 * builds the controls first, then binds m_visibleItems to the list view and hooks up the handlers.
 * m_allItems is the fixed source, while GetFilteredList rebuilds m_visibleItems each time the
 * filter text changes. The all-on and all-off buttons change only the visible items. Accept pops
 * the page and raises Accepted with every item, including those hidden by the filter.
 */
using System;
using System.Collections.Generic;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa
{
    /// <summary>
    /// Check list page
    /// </summary>
    public class CheckListPage : ContentPage
    {
        /// <summary>
        /// Starts with an empty delegate, so raising it needs no subscriber.
        /// </summary>
        public event EventHandler<CheckListResultEventArgs> Accepted = delegate { };

        private ListView m_listView;
        private Button m_allOnButton;
        private Button m_allOffButton;
        private Button m_acceptButton;
        private Label m_statusLabel;

        /// <summary>
        /// Full item list as passed to the constructor; filtering never changes it, and it is the
        /// list that Accepted reports.
        /// </summary>
        private readonly List<CheckListItem> m_allItems;
        /// <summary>
        /// Subset currently bound to the list view; it is replaced, not edited, whenever the filter
        /// text changes.
        /// </summary>
        private List<CheckListItem> m_visibleItems;
        /// <summary>
        /// Current filter text, also offered as the starting value in the filter prompt.
        /// </summary>
        private string m_filterText = string.Empty;

        /// <summary>
        /// Custom list cell
        /// </summary>
        public class CustomListCell : ViewCell
        {
            /// <summary>
            /// Ctor
            /// </summary>
            public CustomListCell()
            {
                // row1 - image | labels
                var row1 = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 2, 0, 2)
                };

                //image
                var image = new Image()
                {
                    WidthRequest = (int)(48 * Uis.Scale),
                    HeightRequest = (int)(48 * Uis.Scale)
                };

                // Each row binds to the item's ImageSource, Label, DetailText and HasDetailText
                // properties. The image is 48 units times Uis.Scale, e.g. 72 at a scale of 1.5.
                image.SetBinding(Image.SourceProperty, "ImageSource");

                //label
                var labelPanel =
                    new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                var label = new Label
                {
                    FontSize = Uis.BigFontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading)
                };
                label.SetBinding(Label.TextProperty, "Label");

                var detailLabel = new Label
                {
                    FontSize = Uis.NormalFontSize,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text)
                };
                detailLabel.SetBinding(Label.TextProperty, "DetailText");
                // The detail line is hidden when HasDetailText is false, so rows without detail
                // show only the bold heading.
                detailLabel.SetBinding(IsVisibleProperty, "HasDetailText");

                labelPanel.Children.Add(label);
                labelPanel.Children.Add(detailLabel);

                row1.Children.Add(image);
                row1.Children.Add(labelPanel);
                View = row1;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="items"></param>
        public CheckListPage(List<CheckListItem> items, string title = null, bool allowFilter = false)
        {
            // BuildUI must run first, because it creates the list view, buttons and filter toolbar
            // item that the rest of the constructor uses.
            BuildUI();

            // Falls back to the localized "Please select" text when the title is null, empty or
            // only whitespace.
            string ttl = Xlt.M("MSG_PLEASE_SELECT", "Please select");
            if (!string.IsNullOrWhiteSpace(title))
            {
                ttl = title;
            }

            Title = ttl;

            m_allItems = items;
            // The filter text starts empty, so this yields every item in its original order.
            m_visibleItems = GetFilteredList(m_allItems, m_filterText); // show all for start

            if (!allowFilter)
            {
                // BuildUI always adds the filter toolbar item, so removing it here is how
                // filtering is switched off.
                ToolbarItems.Clear();
            }

            m_listView.ItemsSource = m_visibleItems;

            m_listView.ItemSelected += ItemsListViewItemSelected;
            m_acceptButton.Clicked += (sender, args) => SelectionAccepted();
            m_allOnButton.Clicked += (sender, args) => SetAllStates(true);
            m_allOffButton.Clicked += (sender, args) => SetAllStates(false);

            TranslateUi();
            ResizeUi();
        }

        /// <summary>
        /// Accept
        /// </summary>
        private void SelectionAccepted()
        {
            // PopAsync is started without being awaited, so Accepted is raised as soon as the pop
            // begins. Any exception from either call is swallowed.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    Navigation.PopAsync();
                    // Hands over m_allItems rather than the visible subset, so the states of items
                    // hidden by the filter are kept in the result.
                    Accepted?.Invoke(this, new CheckListResultEventArgs(m_allItems));
                }
                catch (Exception)
                {
                }
            });
        }
        /// <summary>
        /// On appearing
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Re-applies the row height and status font each time the page is shown.
            ResizeUi();
        }

        /// <summary>
        /// Styles the buttons
        /// </summary>
        private void TranslateUi()
        {
            // Only styles the three buttons through UIUtils.Buttonize; no text is translated here.
            UIUtils.Buttonize(m_allOnButton, 2, 2);
            UIUtils.Buttonize(m_allOffButton, 2, 2);
            UIUtils.Buttonize(m_acceptButton, 2, 2);
        }

        /// <summary>
        /// Find all matching items
        /// </summary>
        /// <param name="allItems"></param>
        /// <param name="filterText"></param>
        /// <returns></returns>
        private static List<CheckListItem> GetFilteredList(List<CheckListItem> allItems, string filterText)
        {
            var retlist = new List<CheckListItem>();

            // A null or whitespace-only filter becomes empty, which matches every item.
            if (string.IsNullOrWhiteSpace(filterText))
            {
                filterText = string.Empty;
            }

            // Both sides are upper-cased, so matching ignores case: the filter "ab" becomes "AB"
            // and keeps a label "Cabin" through "CABIN".
            filterText = filterText.ToUpper();

            foreach (var item in allItems)
            {
                if (string.IsNullOrEmpty(filterText) ||
                    item.Label.ToUpper().Contains(filterText))
                {
                    retlist.Add(item);
                }
                else if (!string.IsNullOrEmpty(item.DetailText) &&
                          item.DetailText.ToUpper().Contains(filterText))
                {
                    // An item whose label does not match is still kept when its non-empty detail
                    // text contains the filter. Each item is added at most once.
                    retlist.Add(item);
                }
            }

            return retlist;
        }

        /// <summary>
        /// Item selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Tapping a row flips the check state of its item.
                    if (e.SelectedItem is CheckListItem item)
                    {
                        item.IsChecked = !item.IsChecked;
                    }

                    // Clearing the selection lets the same row be tapped again, since ItemSelected
                    // fires only on a change. The event this raises carries a null item, which the
                    // type test above skips.
                    m_listView.SelectedItem = null; //no selection after listview item is tapped

                }
                catch (Exception)
                {
                    // ignored
                }
            });
        }

        /// <summary>
        /// Set all items
        /// </summary>
        /// <param name="state"></param>
        private void SetAllStates(bool state)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // Detaching and then reattaching ItemsSource makes the list view rebuild its
                    // rows from the changed items.
                    m_listView.ItemsSource = null;

                    // Only visible items change, so while a filter is active the hidden items keep
                    // their states.
                    foreach (var item in m_visibleItems)
                    {
                        item.IsChecked = state;
                    }

                    m_listView.ItemsSource = m_visibleItems;
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Filter option clicked
        /// </summary>
        private async void OnFilterOptionClicked()
        {
            // A null result leaves the filter and the list as they were. Any other text, even
            // empty, replaces the filter.
            var str = await UIUtils.InputText(Xlt.M("MSG_ENTER_SEARCH_TEXT", "Enter a search phrase"), Xlt.M("WORD_FILTER", "Filter"), m_filterText, UIUtils.EInputKbdType.Default);
            if (str != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    m_filterText = str;
                    // The filter always runs over m_allItems, so widening the text brings back
                    // items that were hidden earlier.
                    m_visibleItems = GetFilteredList(m_allItems, m_filterText);
                    m_listView.ItemsSource = m_visibleItems;
                });
            }
        }

        /// <summary>
        /// Build UI
        /// </summary>
        private void BuildUI()
        {
            // always show nav bar
            NavigationPage.SetHasNavigationBar(this, true);

            // Top padding is 4, or 24 on iOS.
            var tblr = 4;
            if (Device.RuntimePlatform == Device.iOS)
            {
                tblr += 20; // on iOS - this will show top text in display...
            }

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4, tblr, 4, 0)  //TLRB
            };

            // This row height of 56 units times the scale is replaced by 64 units times the scale
            // in ResizeUi, which posts its change to the main thread after construction.
            m_listView = new ListView
            {
                ItemTemplate = new DataTemplate(typeof(CustomListCell)),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                RowHeight = (int)(56 * Uis.Scale),
                WidthRequest = 600
            };

            var subLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(12, 4, 12, 4)     //TLRB
            };

            m_allOnButton = new Button
            {
                ImageSource = "sign_plus_32.png",
                HorizontalOptions = LayoutOptions.Start
            };

            m_allOffButton = new Button
            {
                ImageSource = "sign_minus_32.png",
                HorizontalOptions = LayoutOptions.Start
            };

            m_acceptButton = new Button
            {
                Text = Xlt.M("WORD_ACCEPT", "Accept"),
                WidthRequest = 200,
                HorizontalOptions = LayoutOptions.End
            };

            // An empty label that expands to take the spare width, pushing the Accept button to
            // the right end of the button row.
            var labl = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            subLayout.Children.Add(m_allOnButton);
            subLayout.Children.Add(m_allOffButton);
            subLayout.Children.Add(labl);
            subLayout.Children.Add(m_acceptButton);

            var status = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            m_statusLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.Gray,
                FontSize = Uis.NormalFontSize,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            status.Children.Add(m_statusLabel);

            // Stacks the list, then the button row, then the status line.
            layout.Children.Add(m_listView);
            layout.Children.Add(subLayout);
            layout.Children.Add(status);

            Content = layout;

            // Added in every case; the constructor removes it when filtering is not allowed.
            var filterOption = new ToolbarItem(Xlt.M("WORD_FILTER", "Filter"), null, OnFilterOptionClicked, ToolbarItemOrder.Default)
            {
                Order = ToolbarItemOrder.Primary
            };

            ToolbarItems.Add(filterOption);
        }

        private void ResizeUi()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Example: with Uis.Scale at 1.5, the row height becomes 96.
                m_listView.RowHeight = (int)(64 * Uis.Scale);
                m_statusLabel.FontSize = Uis.NormalFontSize;
            });
        }
    }
}
