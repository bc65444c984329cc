/*
 * Edits the IP settings of a DhcpSettings object through a tappable list. Tapping the IP type row
 * flips between DHCP and static and rebuilds the list, which shows the address, mask and gateway
 * rows only for static. Tapping one of those rows asks for text, stores it, calls Validate and
 * rebuilds the list. Each change is written to the settings as soon as it is made, so Accept only
 * closes the page. Rows are drawn by CustomSettingsCell, which is bound to each item's Label and
 * Value.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using EldeLio;
using EldeLio.GarveTo;
using EldeLio.AppUtils;
using Xlt = EldeLio.Utils.Xlt;

namespace BelneZa {
	/// <summary>
	/// A view for editing the DHCP.
	/// </summary>
	public class WiFiDhcpEditorPage : ContentPage {
		/// <summary>
		/// Every edit made on this page is applied to this object.
		/// </summary>
		private DhcpSettings m_settings;

		// Model.
		private ObservableCollection<SelListItem> m_items;

		// View.
		private ListView m_listView;
		private Button m_acceptButton;

		// Items.
		private const int ItemIpType = 0;
		private const int ItemIpAddress = 1;
		private const int ItemMask = 2;
		private const int ItemGateway = 3;

		public WiFiDhcpEditorPage(DhcpSettings settings) {
			m_settings = settings;

			BuildUI();
			// Exercize the ListView
			m_items = new ObservableCollection<SelListItem>();
			// The source is attached before the items are built; BuildSettingsItems reattaches it
			// afterwards.
			m_listView.ItemsSource = m_items;
			m_listView.ItemTapped += ItemSelected;
			BuildSettingsItems();

			UIUtils.Buttonize(m_acceptButton,2,2);

			m_acceptButton.Clicked += AcceptButtonOnClicked;
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			TranslateUi();
			// Row height is reapplied on each appearance using the current Uis.Scale.
			ResizeUi();
		}

		private void TranslateUi() {
			Title = Xlt.M("GW_OPT_IPADDR","IP address");
		}

		private void AcceptButtonOnClicked(object sender, EventArgs eventArgs) {
			Device.BeginInvokeOnMainThread(() => {
				// Nothing is saved here, because each edit was already written to m_settings when
				// it was entered.
				Navigation.PopAsync();
			});
		}

		/// <summary>
		/// Build list of all SelListItems.
		/// </summary>
		private void BuildSettingsItems() {
			// The constructor creates the collection before the first call, so this only matters
			// if it was never created.
			if (m_items == null) {
				m_items = new ObservableCollection<SelListItem>();
			}
			m_items.Clear();

			m_items.Add(BuildListItem(ItemIpType));
			// The static rows appear only when DHCP is off, so the list has either 1 or 4 rows.
			if (!m_settings.IsDhcp) {
				m_items.Add(BuildListItem(ItemIpAddress));
				m_items.Add(BuildListItem(ItemMask));
				m_items.Add(BuildListItem(ItemGateway));
			}

			// Detaching and reattaching the same collection makes the ListView redraw every row.
			Device.BeginInvokeOnMainThread(() => {
				// Clear ListView.
				m_listView.ItemsSource = null;
				// Assign to ListView.
				m_listView.ItemsSource = m_items;
			});
		}

		/// <summary>
		/// Build an item for SelList.
		/// </summary>
		public SelListItem BuildListItem(int index) {
			string label = string.Empty;
			string value = GetItemValue(index);

			switch (index) {
				case ItemIpType:
					label = Xlt.M("GW_OPT_IPTYPE","IP type");
					break;
				case ItemIpAddress:
					label = Xlt.M("GW_OPT_IPADDR", "IP address");
					break;
				case ItemMask:
					label = Xlt.M("GW_OPT_NETMASK", "Subnet mask");
					break;
				case ItemGateway:
					label = Xlt.M("GW_OPT_DFTGATEWAY", "Default gateway");
					break;
				// An unknown index gets an "<error>" label, and GetItemValue gives it an empty
				// value.
				default:
					label = "<" + Xlt.M("WORD_ERROR","error") + ">";
					break;
			}

			return new SelListItem(index,label) {
				Value = value,
			};
		}

		private string GetItemValue(long key) {
			String result = String.Empty;

			switch (key) {
				case ItemIpType:
					// The row shows text only; the flag itself is flipped in ItemSelected.
					result = m_settings.IsDhcp ? Xlt.M("GW_ADDR_DHCP","Dynamic (DHCP)") : Xlt.M("GW_ADDR_STATIC","Static");
					break;
				case ItemIpAddress:
					result = m_settings.StaticIp;
					break;
				case ItemMask:
					result = m_settings.StaticMask;
					break;
				case ItemGateway:
					result = m_settings.StaticGateway;
					break;
			}

			return result;
		}

		private void ItemSelected(object sender,ItemTappedEventArgs e) {
			// Clearing the selection keeps the tapped row from staying highlighted.
			m_listView.SelectedItem = null;
			if (e.Item is SelListItem item) {
				long key = item.Key;
				switch (key) {
					case ItemIpType:
						// Rebuilding right after the toggle shows or hides the static rows at
						// once.
						m_settings.IsDhcp = !m_settings.IsDhcp;
						BuildSettingsItems();
						break;
					case ItemIpAddress:
						GetIPAddress();
						break;
					case ItemMask:
						GetSubnetMask();
						break;
					case ItemGateway:
						GetGateway();
						break;
				}
			}
		}

		private async void GetIPAddress() {
			// The current value is prefilled, and an empty or whitespace-only answer leaves the
			// old value unchanged.
			string result = await UIUtils.InputText(Xlt.M("GW_ENTER_IP","Enter the static IP"),"",m_settings.StaticIp,UIUtils.EInputKbdType.Default);
			if (!string.IsNullOrWhiteSpace(result)) {
				m_settings.StaticIp = result;
				// Validate runs after each stored value and before the list shows it again.
				m_settings.Validate();
				BuildSettingsItems();
			}
		}

		private async void GetSubnetMask() {
			// Same flow as GetIPAddress, applied to the subnet mask.
			string result = await UIUtils.InputText(Xlt.M("GW_ENTER_MASK", "Enter the subnet mask"), "", m_settings.StaticMask, UIUtils.EInputKbdType.Default);
			if (!string.IsNullOrWhiteSpace(result)) {
				m_settings.StaticMask = result;
				m_settings.Validate();
				BuildSettingsItems();
			}
		}

		private async void GetGateway() {
			// Same flow as GetIPAddress, applied to the default gateway.
			string result = await UIUtils.InputText(Xlt.M("GW_ENTER_GATEWAY", "Enter the default gateway"), "", m_settings.StaticGateway, UIUtils.EInputKbdType.Default);
			if (!string.IsNullOrWhiteSpace(result)) {
				m_settings.StaticGateway = result;
				m_settings.Validate();
				BuildSettingsItems();
			}
		}

		private void BuildUI() {
			NavigationPage.SetHasNavigationBar(this,true);

			// Main layout.
			StackLayout layout = new StackLayout() {
				HorizontalOptions = LayoutOptions.Center,
			};

			// List.
			m_listView = new ListView() {
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowHeight = (int)(64*Uis.Scale),
				ItemTemplate = new DataTemplate(typeof(CustomSettingsCell)),
			};

			// Buttons.
			Button dummyButton = new Button() {
				Text = "",
				FontSize = Uis.BigFontSize,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = false,
			};

			m_acceptButton = new Button() {
				Text = Xlt.M("WORD_ACCEPT", "Accept"),
				FontSize = Uis.BigFontSize,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			Grid buttons = new Grid() {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 600,
				Margin = new Thickness(0,6,0,6),
				ColumnSpacing = 24,
			};
			buttons.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Star) });
			buttons.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Star) });
			buttons.Children.Add(dummyButton,0,0);
			buttons.Children.Add(m_acceptButton,1,0);

			// Construction.
			layout.Children.Add((m_listView));
			layout.Children.Add(buttons);
			Content = layout;
		}

		private void ResizeUi() {
			// Resize ListView.
			m_listView.RowHeight = (int)(64 * Uis.Scale);
		}

		/// <summary>
		/// Row template: a bold heading on the left bound to Label, and the value at the right end
		/// of the row bound to Value.
		/// </summary>
		public class CustomSettingsCell : ViewCell {
			public CustomSettingsCell() {
				// Background.
				StackLayout layout = new StackLayout() {
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(8,2,8,2),
				};

				StackLayout labelView = new StackLayout() {
					Orientation = StackOrientation.Vertical,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};

				Label label = new Label() {
					FontSize = Uis.BigFontSize,
					FontAttributes = FontAttributes.Bold,
					TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				// The binding paths "Label" and "Value" must match property names on the bound
				// item, or the row stays empty.
				label.SetBinding(Label.TextProperty,"Label");
				labelView.Children.Add(label);

				Label valueLabel= new Label() {
					FontSize = Uis.NormalFontSize,
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.CenterAndExpand,
				};
				valueLabel.SetBinding(Label.TextProperty,"Value");

				layout.Children.Add(labelView);
				layout.Children.Add(valueLabel);

				// Return the View.
				View = layout;
			}
		}

	}
}
