/*
 * Edits a gateway's Wi-Fi settings, taken from AppCache.Settings.BtWaspFullSettings, through a
 * seven-row list. Each row key drives three switches: BuildListItem for the heading and help text,
 * GetItemValue for the shown value, and ItemSelected for the editor opened on tap. The text and
 * picker editors change m_settings and rebuild the list. OnAppearing also rebuilds the list, so
 * values changed on pushed subpages show when the user returns. Accept calls AppCache.SaveSettings
 * and pops the page, while Defaults resets everything except the gateway filter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using EldeLio.AppUtils;
using EldeLio.GarveTo;
using EldeLio.Utils;

namespace BelneZa
{
    public class WiFiSettingsEditorPage : ContentPage
    {
        /// <summary>
        /// Backing collection for m_listView. BuildSettingsItems replaces its contents in full
        /// rather than updating rows one by one.
        /// </summary>
        ObservableCollection<SelListItem> m_items;
        ListView m_listView;
        Button m_defaultsButton;
        Button m_acceptButton;
        /// <summary>
        /// Fetched once in the constructor. Every editor below reads and writes through this field,
        /// and Accept saves via AppCache.SaveSettings.
        /// </summary>
        readonly WaspFullSettings m_settings;
        /// <summary>
        /// Row keys. They set the row order in BuildSettingsItems and are the SelListItem keys
        /// matched in BuildListItem, GetItemValue and ItemSelected. A new row therefore needs a
        /// constant, a case in each of those three methods and an Add call.
        /// </summary>
        const int ItemWaspAddr = 0;
        const int ItemSsid = 1;
        const int ItemPass = 2;
        const int ItemSendItv = 3;
        const int ItemSecurity = 4;
        const int ItemIp = 5;
        const int ItemIsDisassociating = 6;

        /// <summary>
        /// BuildUI must run first because it creates m_listView and both buttons that the following
        /// lines wire up. The list itself is filled later, in OnAppearing.
        /// </summary>
        public WiFiSettingsEditorPage()
        {
            m_settings = AppCache.Settings.BtWaspFullSettings;       // C'tor is called after settings fully loaded
            BuildUI();

            m_items = new ObservableCollection<SelListItem>();
            m_listView.ItemsSource = m_items;
            m_listView.ItemTapped += ItemSelected;
            UIUtils.Buttonize(m_defaultsButton, 2, 2);
            UIUtils.Buttonize(m_acceptButton, 2, 2);
            m_defaultsButton.Clicked += DefaultsButtonOnClicked;
            m_acceptButton.Clicked += AcceptButtonOnClicked;
        }


        #region Events

        /// <summary>
        /// Runs on first show and again when a pushed subpage is popped, so row height and values
        /// are refreshed each time. BuildSettingsItems comes last so the rows reflect the current
        /// settings.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            TranslateUi();
            ResizeUi();
            BuildSettingsItems();
        }

        void TranslateUi()
        {
            this.Title = Xlt.M("WORD_SETTINGS", "Settings");
        }

        /// <summary>
        /// Saving and popping are posted together in that order, so the save always happens before
        /// the page leaves the stack.
        /// </summary>
        void AcceptButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // On Android, after PopAsync, the AppUtils is sometimes not translated to the parent page -> need to force it
            Device.BeginInvokeOnMainThread(() =>
            {
                AppCache.SaveSettings();
                Navigation.PopAsync();
            });
        }

        /// <summary>
        /// The filter is read before SetDefaults and written back after it, so only the other
        /// fields reset. The list is then rebuilt to show the new values.
        /// </summary>
        void DefaultsButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // Waspmote receiver filter doesn't change
            string waspAddr = m_settings.WaspAddrFilter;
            m_settings.SetDefaults();
            m_settings.WaspAddrFilter = waspAddr;
            BuildSettingsItems();
        }

        /// <summary>
        /// Clears all seven rows and refills them in key order from the current m_settings.
        /// </summary>
        void BuildSettingsItems()
        {
            if (m_items == null)
                m_items = new ObservableCollection<SelListItem>();

            m_items.Clear();
            m_items.Add(BuildListItem(ItemWaspAddr));
            m_items.Add(BuildListItem(ItemSsid));
            m_items.Add(BuildListItem(ItemPass));
            m_items.Add(BuildListItem(ItemSendItv));
            m_items.Add(BuildListItem(ItemSecurity));
            m_items.Add(BuildListItem(ItemIp));
            m_items.Add(BuildListItem(ItemIsDisassociating));

            // On iOS with iPhone9 touch keyboard Autocorrect blocks the listview so that the top item is never accessible
            Device.BeginInvokeOnMainThread(() =>
            {
                // Detaching and reattaching the same collection makes the list rebind its rows.
                // This is posted to the main thread, so it runs after the current UI work.
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_items;
            });
        }

        /// <summary>
        /// Pairs the heading and help text with the value from GetItemValue. An unknown index gets
        /// an error heading, empty help and the empty string GetItemValue returns for it.
        /// </summary>
        public SelListItem BuildListItem(int index)
        {
            string txt = string.Empty;
            string help = string.Empty;
            string value = GetItemValue(index);
            switch (index)
            {
                case ItemWaspAddr:
                    txt = Xlt.M("GW_CFGITEM_GATEWAY", "Gateway to configure");
                    help = Xlt.M("GW_CFGINFO_GATEWAY", "Last 6 digits of a Gateway ID");
                    break;
                case ItemSsid:
                    txt = Xlt.M("GW_CFGITEM_SSID", "SSID");
                    help = Xlt.M("GW_CFGINFO_SSID", "Wi-Fi name");
                    break;
                case ItemPass:
                    txt = Xlt.M("GW_CFGITEM_PASS", "Password");
                    help = Xlt.M("GW_CFGINFO_PASS", "Wi-Fi password");
                    break;
                case ItemSendItv:
                    txt = Xlt.M("GW_CFGITEM_SENDITV", "Sending interval");
                    help = Xlt.M("GW_CFGINFO_SENDITV", "Collected data upload frequency");
                    break;
                case ItemSecurity:
                    txt = Xlt.M("GW_CFGITEM_SECUR", "Security type");
                    help = Xlt.M("GW_CFGINFO_SECUR", "Optional Wi-Fi security type");
                    break;
                case ItemIp:
                    txt = Xlt.M("GW_CFGITEM_IP", "IP address");
                    help = Xlt.M("GW_CFGINFO_IP", "Dynamic (DHCP) or static");
                    break;
                case ItemIsDisassociating:
                    txt = Xlt.M("GW_CFGITEM_DISCONN", "Disconnect from Wi-Fi?");
                    help = Xlt.M("GW_CFGINFO_DISCONN", "Should Gateway disconnect after sending data");
                    break;
                default:
                    txt = "<" + Xlt.M("WORD_ERROR", "error") + ">";
                    break;
            }

            return new SelListItem(index, txt, help) { Value = value };
        }

        /// <summary>
        /// Formats the current setting for the right-hand column. Keys outside the seven give an
        /// empty string.
        /// </summary>
        String GetItemValue(long key)
        {
            string value = string.Empty;
            switch (key)
            {
                case ItemWaspAddr:
                    value = m_settings.WaspAddrFilter;
                    break;
                case ItemSsid:
                    value = m_settings.Ssid;
                    break;
                case ItemPass:
                    // Shows one asterisk per character, so an 8-character password appears as
                    // ********. The length stays visible but the text does not.
                    value = new string('*', m_settings.Pass.Length);
                    break;
                case ItemSendItv:
                    // A SendInterval of 15 is shown as "15 min".
                    value = $"{m_settings.SendInterval} min";
                    break;
                case ItemSecurity:
                    value = m_settings.SecurityTypeLabel();
                    break;
                case ItemIp:
                    value = m_settings.GetIpAddressLabel();
                    break;
                case ItemIsDisassociating:
                    // Feature flag 1u is the same bit that ItemSelected toggles for this row.
                    value = m_settings.HasFeature(1u) ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
                    break;
            }
            return value;
        }

        /// <summary>
        /// Clearing SelectedItem first stops the tapped row from staying highlighted. Taps whose
        /// item is not a SelListItem are ignored.
        /// </summary>
        void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            m_listView.SelectedItem = null;
            SelListItem sel = e.Item as SelListItem;
            if (sel == null)
                return;

            switch (sel.Key)
            {
                case ItemWaspAddr:
                    GetWaspAddress();
                    break;
                case ItemSsid:
                    GetSsid();
                    break;
                case ItemPass:
                    GetPass();
                    break;
                case ItemSendItv:
                    GetSendInterval();
                    break;
                case ItemSecurity:
                    GetSecurityType();
                    break;
                case ItemIp:
                    GetIP();
                    break;
                case ItemIsDisassociating:
                    // This row needs no dialog: each tap flips the flag and rebuilds, so Yes
                    // becomes No and back again.
                    m_settings.ToggleFeature(1u);
                    BuildSettingsItems();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Being async void, this returns to ItemSelected before the dialog closes, so the list is
        /// rebuilt here once a value arrives. A null result leaves the filter unchanged. Any
        /// non-null text, including an empty one, is stored and then passed through Validate.
        /// </summary>
        async void GetWaspAddress()
        {
            string value = await UIUtils.InputText(Xlt.M("GW_ENTER_GWID", "Enter the last 6 digits of Gateway ID"),
                                                    Xlt.M("GW_ENTER_GWID_HELP", "Empty or '000000' - any Gateway"),
                                                    m_settings.WaspAddrFilter, UIUtils.EInputKbdType.Default);
            if (value != null)
            {
                m_settings.WaspAddrFilter = value;
                m_settings.Validate();
                BuildSettingsItems();
            }
        }

        /// <summary>
        /// Same pattern as GetWaspAddress. The 32 in the help text is only displayed; no length
        /// check is made here before Validate runs.
        /// </summary>
        async void GetSsid()
        {
            string value = await UIUtils.InputText(Xlt.M("GW_ENTER_SSID", "Enter SSID (Wi-Fi name)"),
                                                    string.Format(Xlt.M("GW_ENTER_SSID_HELP","Max. {0} characters"), 32),
                                                    m_settings.Ssid, UIUtils.EInputKbdType.Default);
            if (value != null)
            {
                m_settings.Ssid = value;
                m_settings.Validate();
                BuildSettingsItems();
            }
        }

        /// <summary>
        /// The current password is offered as the dialog's initial text. On a non-null result it is
        /// stored and validated, and the masked row is rebuilt. As with the SSID, the 63 appears
        /// only in the help text.
        /// </summary>
        async void GetPass()
        {
            string value = await UIUtils.InputText(Xlt.M("GW_ENTER_PASS", "Enter Wi-Fi password"),
                                                    string.Format(Xlt.M("GW_ENTER_PASS_HELP","Max. {0} characters"), 63),
                                                    m_settings.Pass, UIUtils.EInputKbdType.Default);
            if (value != null)
            {
                m_settings.Pass = value;
                m_settings.Validate();
                BuildSettingsItems();
            }
        }

        /// <summary>
        /// Offers fixed intervals of 3, 5, 10, 15, 30 and 60 minutes. The chosen row key is cast to
        /// ushort, so picking "30 minutes" stores 30 and the list then shows "30 min". A null
        /// selection changes nothing.
        /// </summary>
        void GetSendInterval()
        {
            List<SelListItem> items = new List<SelListItem>();
            string word = Xlt.M("WORD_MINUTES", "minutes");
            items.Add(new SelListItem(3, "3 " + word));
            items.Add(new SelListItem(5, "5 " + word));
            items.Add(new SelListItem(10, "10 " + word));
            items.Add(new SelListItem(15, "15 " + word));
            items.Add(new SelListItem(30, "30 " + word));
            items.Add(new SelListItem(60, "60 " + word));
            SelListPage itemPage = new SelListPage(items, null, false);
            itemPage.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem != null)
                {
                    m_settings.SendInterval = (ushort)e.SelectedItem.Key;
                    BuildSettingsItems();
                }
            };
            
            // The picker is pushed on the main thread. When it is popped, OnAppearing rebuilds
            // this list again.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(itemPage);
            });
        }

        /// <summary>
        /// Lists security codes 0 to 7 with code 7 placed second, using labels from
        /// WaspFullSettings.SecurityTypeLabel. The chosen key is stored as a byte, so picking the
        /// second row stores 7.
        /// </summary>
        void GetSecurityType()
        {
            List<SelListItem> items = new List<SelListItem>();
            items.Add(new SelListItem(0, WaspFullSettings.SecurityTypeLabel(0)));
            items.Add(new SelListItem(7, WaspFullSettings.SecurityTypeLabel(7)));
            items.Add(new SelListItem(1, WaspFullSettings.SecurityTypeLabel(1)));
            items.Add(new SelListItem(2, WaspFullSettings.SecurityTypeLabel(2)));
            items.Add(new SelListItem(3, WaspFullSettings.SecurityTypeLabel(3)));
            items.Add(new SelListItem(4, WaspFullSettings.SecurityTypeLabel(4)));
            items.Add(new SelListItem(5, WaspFullSettings.SecurityTypeLabel(5)));
            items.Add(new SelListItem(6, WaspFullSettings.SecurityTypeLabel(6)));
            SelListPage itemPage = new SelListPage(items, null, false);
            itemPage.ItemSelected += (sender, e) =>
            {
                if (e.SelectedItem != null)
                {
                    m_settings.SecurityType = (byte)e.SelectedItem.Key;
                    BuildSettingsItems();
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(itemPage);
            });
        }

        /// <summary>
        /// Hands IP settings to WiFiDhcpEditorPage along with m_settings.Dhcp. No change handler is
        /// attached; the IP row picks up any change when OnAppearing rebuilds the list after that
        /// page is popped.
        /// </summary>
        void GetIP()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                WiFiDhcpEditorPage page = new WiFiDhcpEditorPage(m_settings.Dhcp);
                Navigation.PushAsync(page);
            });
        }

        #endregion Events


        #region UI

        /// <summary>
        /// The list fills the space above a two-column button bar. Rows are 64 times Uis.Scale
        /// high, for example 96 at a scale of 1.5. The grid splits its 600-wide request into two
        /// equal star columns, with Defaults in column 0 and Accept in column 1.
        /// </summary>
        void BuildUI()
        {
            // Page properties
            NavigationPage.SetHasNavigationBar(this, true);     // show toolbar with default title (for each subpage)

            // Build UI
            StackLayout content = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center,

                Children =
                    {
                        (m_listView = new ListView()
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            RowHeight = (int)(64*Uis.Scale),
                            ItemTemplate = new DataTemplate(typeof(CustomSettingsCell))
                        }),

                        new Grid()
                        {
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            WidthRequest = 600,
                            Margin = new Thickness(0, 6, 0, 6),
                            ColumnSpacing = 24,
                            ColumnDefinitions =
                            {
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }
                            },
                            Children =
                            {
                                {(m_defaultsButton = new Button() { Text = Xlt.M("WORD_DEFAULTS", "Defaults"), HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Uis.BigFontSize}), 0, 0},
                                {(m_acceptButton = new Button() { Text = Xlt.M("WORD_ACCEPT", "Accept"), HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Uis.BigFontSize}), 1, 0},
                            }
                         }
                    }
            };

            Content = content;
        }

        /// <summary>
        /// Recomputes the row height from BuildUI on every appearance so a changed Uis.Scale takes
        /// effect. The cast truncates, so a scale of 1.33 gives 85.
        /// </summary>
        void ResizeUi()
        {
            m_listView.RowHeight = (int)(64 * Uis.Scale);
        }

        /// <summary>
        /// Template cell for the settings list. The binding paths Label, DetailText and Value are
        /// looked up on each row's SelListItem, and a path that matches no property leaves that
        /// label empty.
        /// </summary>
        public class CustomSettingsCell : ViewCell
        {
            public CustomSettingsCell()
            {
                Label labelText = new Label() { TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading), FontSize = Uis.BigFontSize, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.StartAndExpand,
                                                LineBreakMode = LineBreakMode.TailTruncation };
                labelText.SetBinding(Label.TextProperty, new Binding("Label"));

                Label detailText = new Label() { FontSize = Uis.NormalFontSize, HorizontalOptions = LayoutOptions.StartAndExpand, 
                                                 LineBreakMode = LineBreakMode.TailTruncation };
                detailText.SetBinding(Label.TextProperty, new Binding("DetailText"));

                Label valueText = new Label() { FontSize = Uis.NormalFontSize, HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.CenterAndExpand };
                valueText.SetBinding(Label.TextProperty, new Binding("Value"));

                // Heading and help are stacked in a left column that takes the spare width and
                // cuts long text at the tail. The value sits at the right end, centred vertically.
                StackLayout outerStack = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(8, 2, 8, 2),

                    Children =
                    {
                        new StackLayout()
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            
                            Children =
                            {
                                labelText,
                                detailText
                            }
                        },

                        valueText
                    }
                };
                View = outerStack;
            }
        }

        #endregion UI
    }
}
