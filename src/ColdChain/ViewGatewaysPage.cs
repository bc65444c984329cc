/*
 * Shows a scrollable list of gateways built from the items passed to the constructor, each wrapped
 * in a GatewayViewModel, with a status line under the list giving the count. The constructor calls
 * BuildUI first to create the controls, then fills m_allItems and binds it as the list's source.
 * Each row is a CustomCell whose image and labels bind by property name to its item. Tapping a row
 * opens a GatewayDetailsPage when the current user has the equipment configuration permission, and
 * shows an error message otherwise.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using EldeLio.AppUtils;
using EldeLio.Fsm;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using BelneZa;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace ColdChain
{
    public class ViewGatewaysPage : ContentPage
	{
		private ListView m_listView;
		private Label m_statusLabel;
		/// <summary>
		/// Holds one view model per constructor item, in input order; it is set once in the
		/// constructor and serves as the list's items source.
		/// </summary>
		private readonly List<GatewayViewModel> m_allItems;

        /// <summary>
        /// Row layout: alert image at the left, title over subtitle in the middle, location over
        /// last-updated age at the right. The bindings name properties as strings, so renaming
        /// DispTitle, DispSubtitle, DispLocation, DispLastUpdatedAge or AlertStateImageStream on
        /// the bound type leaves that field blank without any build error.
        /// </summary>
        public class CustomCell : ViewCell
        {
            public CustomCell()
            {
                double scale = Uis.Scale;
                StackLayout cellStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(left: 8, top: 0, right: 8, bottom: 0)
                };

                // Size is scaled and then truncated to an int, e.g. scale 1.5 gives 48 * 1.5 = 72.
                Image alertLevelImage = new Image
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = (int)(48 * scale),
                    HeightRequest = (int)(48 * scale)
                };
                alertLevelImage.SetBinding(Image.SourceProperty, new Binding("AlertStateImageStream"));

                var gatewayInfoStackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(left: 4, top: 0, right: 0, bottom: 0)
                };

                // Tail truncation keeps long titles to one line, so rows fit the fixed row height
                // set in BuildUI.
                var firstLabel = new Label
                {
                    FontSize = Uis.BigFontSize,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                firstLabel.SetBinding(Label.TextProperty, new Binding("DispTitle"));

                var secondLabel = new Label
                {
                    FontSize = Uis.NormalFontSize,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                secondLabel.SetBinding(Label.TextProperty, new Binding("DispSubtitle"));
                gatewayInfoStackLayout.Children.Add(firstLabel);
                gatewayInfoStackLayout.Children.Add(secondLabel);

                var stackLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                var toplabel = new Label
                {
                    FontSize = Uis.BigFontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(left: 0, top: 0, right: 4, bottom: 0)
                };
                toplabel.SetBinding(Label.TextProperty, new Binding("DispLocation"));

                // last updated age
                var bottomlabel = new Label
                {
                    FontSize = Uis.SmallFontSize,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading)
                };
                bottomlabel.SetBinding(Label.TextProperty, new Binding("DispLastUpdatedAge"));
                stackLayout.Children.Add(toplabel);
                stackLayout.Children.Add(bottomlabel);

                cellStackLayout.Children.Add(alertLevelImage);
                cellStackLayout.Children.Add(gatewayInfoStackLayout);
                cellStackLayout.Children.Add(stackLayout);

                View = cellStackLayout;
            }
        }

		public ViewGatewaysPage(List<GatewaysListItem> items)
		{
			// Must come first, because BuildUI creates m_listView and m_statusLabel, which the
			// lines below use.
			BuildUI();

			NavigationPage.SetHasBackButton(this, true);
			Title = Xlt.M("MENU_GATEWAYS", "Gateways");

			m_allItems = new List<GatewayViewModel>();
			// A null list throws here; an empty list gives an empty view and a count of 0 in the
			// status label.
			foreach (var item in items)
			{
				m_allItems.Add(new GatewayViewModel(item));
			}

			m_listView.ItemsSource = m_allItems;
	        m_listView.ItemTapped += ItemSelected;

	        // The count is written once here and is not updated if m_allItems changes later.
	        m_statusLabel.Text = Title + ": " + m_allItems.Count;
		}

		protected override void OnSizeAllocated(double width, double height)
		{
		    // Only forwards to the base class; no layout is done here.
		    base.OnSizeAllocated(width, height);
        }

		private void BuildUI()
		{
            double scale = Uis.Scale;

            // Row height is 76 * scale, which leaves room around the 48 * scale alert image in
            // each cell.
            m_listView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)(76 * scale)
            };

			m_listView.ItemTemplate = new DataTemplate(typeof(CustomCell));

			StackLayout statusStackLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.End
			};

			m_statusLabel = new Label
			{
			    Text = "",
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};

            statusStackLayout.Children.Add(m_statusLabel);

            // On iOS, need to get list up some to avoid buttons overlapping list contents
            int topPad = 4;

            // On iOS the top padding becomes 4 + 20 = 24, which moves the list down.
            if (Device.RuntimePlatform == Device.iOS)
		        topPad += 20;

		    var outerSl = new StackLayout
		    {
		        Orientation = StackOrientation.Vertical,
		        VerticalOptions = LayoutOptions.FillAndExpand,
		        Padding = new Thickness(left: 4, top: topPad, right: 4, bottom: 0)
            };

            outerSl.Children.Add(m_listView);
			outerSl.Children.Add(statusStackLayout);

            Content = outerSl;
		}

        // Re-paint the list view. Thread-safe.
        private void RepaintList()
        {
            // Work is queued on the main thread, so callers on any thread can use this. Setting
            // ItemsSource to null before assigning m_allItems again makes the second assignment a
            // real change, so the list rebinds and shows the current contents.
            Device.BeginInvokeOnMainThread(() =>
            {
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_allItems;
            });
        }

        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing the selection keeps the tapped row from staying highlighted.
                m_listView.SelectedItem = null;

                // Permission is checked on every tap, so a change to the user's groups applies to
                // the next tap.
                if (AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobileConfigureEquipment))
                {
                    // The tapped item and the cached entity's UTC offset go to the details page,
                    // which is pushed onto this page's navigation stack.
                    var page = new GatewayDetailsPage(e.Item as GatewaysListItem, AppCache.EntityDetails.TzOffset.UTCOffset);
                    Navigation.PushAsync(page);
                } else
                {
                    var msg = MiscUtils.GetPermissionErrorMessage(EPermissionEntity.MobileConfigureEquipment, Xlt.M("GW_CONFIG_CC_EQUIP", "Configure ColdChain equipment"));
                    UIUtils.ShowError(msg, 3000);
                }
            });
        }
    }
}
