/*
 * Lets the user view and edit an HBTempSettings object as a list of tappable rows, one per
 * setting, each showing a caption, a detail line and the current value as text. Each row's key is
 * one of the Item constants, and the two switches over that key keep the rows in step:
 * GetItemValue formats a value from the settings, and ItemSelected either flips a flag bit in
 * place or pushes a SelListPage picker or the HiRes sub-page. Each picker's callback writes the
 * chosen value into m_settings and then refreshes only its own row through UpdateItemDisplay. The
 * Accept button pops the page and raises Completed with the edited settings, and Defaults resets
 * them and rebuilds every row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EldeLio.AppUtils;
using EldeLio.GarveTo;

using Xamarin.Forms;
using EldeLio.Utils;
using SelListItem = EldeLio.AppUtils.SelListItem;

namespace BelneZa
{
    public class SensorSettingsEditorPage : ContentPage
    {
        /// <summary>
        /// Payload of Completed: Success tells whether the edit was accepted, and Config is the
        /// settings object the page worked on.
        /// </summary>
        public class ConfigReadEventArgs : EventArgs
        {
            public bool Success;
            public HBTempSettings Config;

            public ConfigReadEventArgs(bool success, HBTempSettings cfg)
            {
                Success = success;
                Config = cfg;
            }
        }

        /// <summary>
        /// Read only by GetPeriodicWriteInterval, and set only by EditHiResSettings. Once set, it
        /// stays set for the life of this page instance.
        /// </summary>
        bool m_allowShortWriteTimes = false;       // temp-only: Special access to internal low intervals
        /// <summary>
        /// Backing collection for m_listView. Its order is the Add order in BuildSettingsItems, and
        /// each element's Key is one of the Item constants below.
        /// </summary>
        ObservableCollection<ObservableSelListItem> m_items;
        ListView m_listView;
        Button m_defaultsButton;
        Button m_acceptButton;

        /// <summary>
        /// Every edit made on this page, including Defaults, is applied to this object as the user
        /// goes.
        /// </summary>
        readonly HBTempSettings m_settings;
        /// <summary>
        /// If the HiRes interval equals this value when the HiRes sub-page completes,
        /// EditHiResSettings unlocks the short write intervals and restores the previous interval.
        /// </summary>
        const int InternalWriteTimesTrigger = 109;
        /// <summary>
        /// Row keys shared by BuildListItem, GetItemValue, ItemSelected and UpdateItemDisplay. A
        /// new setting needs a case in each of these, plus an Add call in BuildSettingsItems.
        /// </summary>
        const int ItemSensorClass = 0;
        const int ItemDevVisibility = 1;
        const int ItemPeriodicWriteItv = 2;
        const int ItemTempDelta = 3;
        const int ItemIsPriority = 4;
        const int ItemFuncMagnetometer = 5;
        const int ItemFuncRollDoor = 6;
        const int ItemFuncSwingDoor = 7;
        const int ItemFuncHiResMode = 8;
        const int ItemFuncDistressEnabled = 9;
        const int ItemFuncDistressMakesDownloadable = 10;
        const int ItemFuncDoorLEDsEnabled = 11;
        const int ItemTxPower = 12;
        const int ItemWatchdogEnabled = 13;

        /// <summary>
        /// Starts with an empty handler, so Completed can be invoked without a null check even if
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler<ConfigReadEventArgs> Completed =
            new EventHandler<ConfigReadEventArgs>((a, b) => { });

        public SensorSettingsEditorPage(HBTempSettings settings)
        {
            m_settings = settings;

            // BuildUi must run first, because it creates m_listView and the buttons that the
            // following lines use.
            BuildUi();

            m_items = new ObservableCollection<ObservableSelListItem>();

            m_listView.ItemsSource = m_items;
            m_listView.ItemTapped += ItemSelected;

            UIUtils.Buttonize(m_defaultsButton, UIUtils.EButtonColor.Grey, UIUtils.EButtonTextColor.White);
            UIUtils.Buttonize(m_acceptButton, UIUtils.EButtonColor.Grey, UIUtils.EButtonTextColor.White);

            m_defaultsButton.Clicked += DefaultsButtonOnClicked;
            m_acceptButton.Clicked += AcceptButtonOnClicked;
        }

        /// <summary>
        /// Makes the rows get built only on the first appearance. Returning from a picker or
        /// sub-page must not rebuild them, because the callbacks have already refreshed the
        /// affected row.
        /// </summary>
        bool m_firstTime = true;
        protected override void OnAppearing()
        {
            base.OnAppearing();
            TranslateUi();
            // Runs on every appearance and replaces the 72-scaled row height set in BuildUi with a
            // 64-scaled one.
            ResizeUi();
            if ( m_firstTime )
            {
                BuildSettingsItems();
                m_firstTime = false;
            }
        }

        void TranslateUi()
        {
            Title = Xlt.M("WORD_SETTINGS", "Settings");
        }

        /// <summary>
        /// Completed is raised only from this handler, and always with Success true. Leaving the
        /// page another way raises no event, but any changes already made to m_settings stay made.
        /// </summary>
        void AcceptButtonOnClicked( object sender, EventArgs eventArgs )
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
                Completed(this, new ConfigReadEventArgs(true, m_settings));
            });
        }

        void DefaultsButtonOnClicked( object sender, EventArgs eventArgs )
        {
            // Resets the shared settings object and then rebuilds all rows from it, so every
            // displayed value matches the defaults.
            m_settings.SetDefaults();
            BuildSettingsItems();
        }

        /// <summary>
        /// Builds the user interface.
        /// </summary>
        public void BuildUi()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            StackLayout pgLayout = new StackLayout() { HorizontalOptions = LayoutOptions.Center };

            m_listView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)(72 * Uis.Scale)
            };
            // Each row is rendered by CustomSettingsCell, bound to an ObservableSelListItem.
            m_listView.ItemTemplate = new DataTemplate(typeof(CustomSettingsCell));

            m_defaultsButton = new Button
            {
                Text = Xlt.M("WORD_DEFAULTS", "Defaults"),
                FontSize = Uis.BigFontSize, HorizontalOptions = LayoutOptions.FillAndExpand
            };
            m_acceptButton = new Button
            {
                Text = Xlt.M("WORD_ACCEPT", "Accept"),
                FontSize = Uis.BigFontSize, HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Two equal star columns hold the buttons side by side, Defaults on the left and
            // Accept on the right.
            Grid buttonGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Margin = new Thickness( 0, 6, 0, 6 ),
                ColumnSpacing = 24
            };
            buttonGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            buttonGrid.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) } );
            buttonGrid.Children.Add( m_defaultsButton, 0, 0 );
            buttonGrid.Children.Add( m_acceptButton, 1, 0 );

            pgLayout.Children.Add( m_listView );
            pgLayout.Children.Add( buttonGrid );

            Content = pgLayout;
        }

        void ResizeUi()
        {
            m_listView.RowHeight = (int)(64 * Uis.Scale);
        }

        ObservableSelListItem FindListItem( int key )
        {
            // Returns null when no row has this key, which UpdateItemDisplay(int) treats as a
            // signal to rebuild the whole list.
            return m_items.FirstOrDefault(a => a.Key == key);
        }

        /// <summary>
        /// Builds the setting items.
        /// </summary>
        void BuildSettingsItems()
        {
            // m_items is already created in the constructor, so this branch only matters if the
            // field has been cleared to null.
            if (m_items == null)
            {
                m_items = new ObservableCollection<ObservableSelListItem>();
            }
            m_items.Clear();
            m_items.Add(BuildListItem(ItemSensorClass));
            m_items.Add(BuildListItem(ItemDevVisibility));
            m_items.Add(BuildListItem(ItemPeriodicWriteItv));
            m_items.Add(BuildListItem(ItemTempDelta));
            m_items.Add(BuildListItem(ItemIsPriority));
            m_items.Add(BuildListItem(ItemFuncMagnetometer));
            m_items.Add(BuildListItem(ItemFuncRollDoor));
            m_items.Add(BuildListItem(ItemFuncSwingDoor));
            m_items.Add(BuildListItem(ItemFuncHiResMode));
            m_items.Add(BuildListItem(ItemFuncDistressEnabled));
            m_items.Add(BuildListItem(ItemFuncDistressMakesDownloadable));
            m_items.Add(BuildListItem(ItemFuncDoorLEDsEnabled));
            m_items.Add(BuildListItem(ItemTxPower));
            m_items.Add(BuildListItem(ItemWatchdogEnabled));

            // hack - refresh list view
            Device.BeginInvokeOnMainThread(() =>
            {
                // Setting ItemsSource to null and then back forces the ListView to re-read every
                // row. This is queued to the main thread because the method can also run from a
                // picker callback.
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_items;
            });
        }

        /// <summary>
        /// Captions and details are fixed English text rather than Xlt lookups. A key with no case
        /// gets an empty caption, an empty detail and the empty value from GetItemValue.
        /// </summary>
        public ObservableSelListItem BuildListItem(int index)
        {
            var mcaption = string.Empty;
            var mdetail = string.Empty;
            var mvalue = GetItemValue(index);

            switch (index)
            {
                case ItemSensorClass:
                    mcaption = "Sensor class";
                    mdetail = "Broadcaster (HCtemp) or Data logger (HCship)";
                    break;

                case ItemDevVisibility:
                    mcaption = "Device visibility";
                    mdetail = "Data broadcating duration";
                    break;

                case ItemPeriodicWriteItv:
                    mcaption = "Record write interval";
                    mdetail = "Data recording frequency";
                    break;

                case ItemTempDelta:
                    mcaption = "Temperature delta";
                    mdetail = "Rapid temperature change detection";
                    break;

                case ItemIsPriority:
                    mcaption = "Priority device?";
                    mdetail = "Repeaters favor priority devices";
                    break;

                case ItemFuncMagnetometer:
                    mcaption = "Report magnetometer?";
                    mdetail = "Set to 'No' to save battery power";
                    break;

                case ItemFuncRollDoor:
                    mcaption = "Roll door detection?";
                    mdetail = "Detect closing and opening of roll doors";
                    break;

                case ItemFuncSwingDoor:
                    mcaption = "Swing door detection?";
                    mdetail = "Detect closing and opening of swing doors";
                    break;

                case ItemFuncHiResMode:
                    mcaption = "High Resolution recorder";
                    mdetail = "Configure parameters of HiRes recording";
                    break;

                case ItemFuncDistressEnabled:
                    mcaption = "Upside-down position detection?";
                    mdetail = "Sensor visible, distress alert, LEDs flashing";
                    break;

                case ItemFuncDistressMakesDownloadable:
                    mcaption = "Upside-down downloadabilty?";
                    mdetail = "Upside-down position makes sensor downloadable";
                    break;

                case ItemFuncDoorLEDsEnabled:
                    mcaption = "LEDs flash on door activity?";
                    mdetail = "LEDs flash with every detected door position change";
                    break;

                case ItemTxPower:
                    mcaption = "Transmit power";
                    mdetail = "Default: 0 dBm, highest: 4 dBm";
                    break;

                case ItemWatchdogEnabled:
                    mcaption = "Watchdog enabled?";
                    mdetail = "(Not recommended) Extra protection against malfunction";
                    break;
            }

            return new ObservableSelListItem(index, mcaption, mdetail) { Value = mvalue };
        }

        /// <summary>
        /// Every value is built freshly from m_settings, so calling this after any change yields
        /// the current text. A key with no case returns an empty string.
        /// </summary>
        string GetItemValue(long index)
        {
            var mvalue = string.Empty;
            switch (index)
            {
                case ItemSensorClass:
                    mvalue = m_settings.GetSensorClassLabel();
                    break;

                case ItemDevVisibility:
                    // Zero means no timeout. For example, 30 shows as "30s", while 0 shows as
                    // "Always visible".
                    if (m_settings.AdvVisibilityTimeoutSecs > 0)
                        mvalue = string.Format("{0}s", m_settings.AdvVisibilityTimeoutSecs);
                    else
                        mvalue = "Always visible";
                    break;

                case ItemPeriodicWriteItv:
                    // periodic temperature recording interval (to save sensor RAM)
                    if (m_settings.TempPeriodicWriteItvSecs % 60 == 0)
                        mvalue = string.Format("{0}min", (m_settings.TempPeriodicWriteItvSecs / 60));
                    else
                        mvalue = string.Format("{0}s", m_settings.TempPeriodicWriteItvSecs);
                    break;

                case ItemTempDelta:
                    // record only on temperature difference beyond delta
                    var f = m_settings.TempWriteOnDelta;
                    // Values up to and including 0.1 display as "none". For 1.5, the Fahrenheit
                    // part is 1.5 * 9 / 5 + 0.049 = 2.749, formatted as "2.7", giving "1.5°C
                    // (2.7°F)". For 1.6, it is 2.88 + 0.049 = 2.929, shown as "2.9".
                    if (f > 0.1f)
                        mvalue = string.Format("{0:0.0}°C ({1:0.0}°F)", f, f * 9 / 5 + 0.049f);
                    else
                        mvalue = "none";
                    break;

                case ItemIsPriority:
                    mvalue = m_settings.HasFeature((byte)HBTempSettings.ETempFlags.IsPriorityDevice) ? "YES" : "No";
                    break;

                case ItemFuncMagnetometer:
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.UseMagnetics) ? "YES" : "No";
                    break;

                case ItemFuncRollDoor:
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.RollDoorCloDet) ? "YES" : "No";
                    break;

                case ItemFuncSwingDoor:
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.SwingDoorCloDet) ? "YES" : "No";
                    break;

                case ItemFuncHiResMode:
                    // HiRes temperature recording
                    mvalue = m_settings.HiResTempEnabled
                        ? "ON"
                        : "Off";
                    break;

                case ItemFuncDistressMakesDownloadable:
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.DistressMakesDownloadable) ? "YES" : "No";
                    break;

                case ItemFuncDistressEnabled:
                    // The flag is a disable bit, so the displayed answer is inverted: a set bit
                    // shows "No".
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.DisableDistressAlert) ? "No" : "YES";
                    break;

                case ItemFuncDoorLEDsEnabled:
                    // Also inverted: a set DisableLedActivity bit means the LEDs do not flash, so
                    // the row shows "No".
                    mvalue = NumUtils.IsBitValueSet(m_settings.AccelUseFlags,
                        (byte)HBTempSettings.EAccelUseFlags.DisableLedActivity) ? "No" : "YES";
                    break;

                case ItemTxPower:
                    // tx power (-23/-6/0/+4) default: 0
                    mvalue = ((sbyte)m_settings.TxPower).ToString() + " dBm";
                    break;

                case ItemWatchdogEnabled:
                    // use hw watchdog
                    mvalue = m_settings.HasFeature(
                        (byte)HBTempSettings.ETempFlags.IsWatchdogDisabled) ? "No" : "YES";
                    break;
            }

            return mvalue;
        }

        /// <summary>
        /// Refreshes one row by key. If the row is missing from m_items, it falls back to
        /// rebuilding every row.
        /// </summary>
        void UpdateItemDisplay( int key )
        {
            var item = FindListItem(key);
            if (item != null)
                UpdateItemDisplay(item);
            else
                BuildSettingsItems();
        }

        /// <summary>
        ///     Updates the item display.
        /// </summary>
        /// <param name="item">Item.</param>
        void UpdateItemDisplay( ObservableSelListItem item )
        {
            // ValueChanged is called after Value is assigned so that the bound cell redraws with
            // the new text.
            if ( item != null )
            {
                item.Value = GetItemValue(item.Key);
                item.ValueChanged();
            }
        }

        void ItemSelected( object sender, ItemTappedEventArgs e )
        {
            // Clearing the selection keeps the tapped row from staying selected, so the same row
            // can be tapped again.
            m_listView.SelectedItem = null;
            var item = e.Item as ObservableSelListItem;
            if (item != null)
            {
                // The first four keys open a picker page. The value changes later, in that
                // picker's callback, and the callback refreshes the row itself.
                switch (item.Key)
                {
                    case ItemSensorClass:
                        GetSensorClass();
                        break;

                    case ItemDevVisibility:
                        GetVisibilityTimeout();
                        break;

                    case ItemPeriodicWriteItv:
                        GetPeriodicWriteInterval();
                        break;

                    case ItemTempDelta:
                        GetTemperatureDelta();
                        break;

                    // The remaining keys either flip a bit at once or open their own editor page
                    // (HiRes and transmit power).
                    default:
                        switch (item.Key)
                        {
                            case ItemIsPriority:
                                m_settings.ToggleFeature((byte)HBTempSettings.ETempFlags.IsPriorityDevice);
                                break;

                            case ItemFuncMagnetometer:
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.UseMagnetics);
                                break;

                            case ItemFuncRollDoor:
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.RollDoorCloDet);
                                break;

                            case ItemFuncSwingDoor:
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.SwingDoorCloDet);
                                break;

                            case ItemFuncHiResMode:
                                // HiRes temperature recording
                                EditHiResSettings();
                                break;

                            case ItemFuncDistressEnabled:
                                // Toggling the disable bit flips the displayed YES/No. A row
                                // showing "YES" becomes "No" after one tap.
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.DisableDistressAlert);
                                break;

                            case ItemFuncDistressMakesDownloadable:
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.DistressMakesDownloadable);
                                break;

                            case ItemFuncDoorLEDsEnabled:
                                m_settings.AccelUseFlags = NumUtils.ToggleBitValue(m_settings.AccelUseFlags,
                                    (byte)HBTempSettings.EAccelUseFlags.DisableLedActivity);
                                break;

                            case ItemTxPower:
                                GetTxPower();
                                break;

                            case ItemWatchdogEnabled:
                                // use hw watchdog
                                m_settings.ToggleFeature((byte)HBTempSettings.ETempFlags.IsWatchdogDisabled);
                                break;
                        }
                        break;
                }

                // Runs right after the switch for every key. For the toggles this shows the
                // flipped value at once; for the picker keys it only re-shows the unchanged value
                // until the picker callback updates the row again.
                UpdateItemDisplay(item);
            }
        }

        void GetSensorClass()
        {
            // Picker keys are ESensorClass values cast to int, and the callback casts the chosen
            // key back to byte for SensorClass.
            var items = new List<SelListItem>();
            items.Add( new SelListItem((int)HBTempSettings.ESensorClass.HCtempTempSensor, "HCtemp (Temperature Sensor)") );
            items.Add( new SelListItem((int)HBTempSettings.ESensorClass.HCshipDataLogger, "HCship (Data Logger)") );

            var page = new SelListPage( items );

            page.ItemSelected += ( sender, e ) =>
            {
                if ( e.SelectedItem != null )
                {
                    m_settings.SensorClass = (byte)e.SelectedItem.Key;
                    UpdateItemDisplay( ItemSensorClass );
                }
            };

            // Each picker page is pushed through BeginInvokeOnMainThread, so the push is queued to
            // the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync( page );
            });
        }

        void GetVisibilityTimeout()
        {
            // Time Until sensor stops advertising (0= Forever)
            var items = new List<SelListItem>();
            items.Add( new SelListItem(0, "Always visible") );
            items.Add( new SelListItem(30, "30 seconds") );
            items.Add( new SelListItem(60, "60 seconds") );
            items.Add( new SelListItem(90, "90 seconds") );

            var page = new SelListPage( items );

            page.ItemSelected += ( sender, e ) =>
            {
                if ( e.SelectedItem != null )
                {
                    // The seconds value and the VisibleNoTimeout flag are set together, so the
                    // flag is on exactly when the timeout is 0.
                    m_settings.AdvVisibilityTimeoutSecs = (ushort)e.SelectedItem.Key;
                    m_settings.SetFeature( (byte)HBTempSettings.ETempFlags.VisibleNoTimeout,
                        m_settings.AdvVisibilityTimeoutSecs == 0 );
                    UpdateItemDisplay( ItemDevVisibility );
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync( page );
            });
        }

        void GetPeriodicWriteInterval()
        {
            // temp sensor periodic write interval
            var items = new List<SelListItem>();
            // Key 0 and the 1–4 minute choices are offered only after EditHiResSettings has
            // unlocked them. The other keys are always listed.
            if (m_allowShortWriteTimes)
            {
                items.Add( new SelListItem( 0, "Free input" ) );
                items.Add( new SelListItem( 1, "Every minute" ) );
                items.Add( new SelListItem( 2, "Every 2 minutes" ) );
                items.Add( new SelListItem( 3, "Every 3 minutes" ) );
                items.Add( new SelListItem( 4, "Every 4 minutes" ) );
            }
            items.Add( new SelListItem( 5, "Every 5 minutes" ) );
            items.Add( new SelListItem( 10, "Every 10 minutes" ) );
            items.Add( new SelListItem( 15, "Every 15 minutes" ) );
            items.Add( new SelListItem( 20, "Every 20 minutes" ) );
            items.Add( new SelListItem( 30, "Every 30 minutes" ) );
            items.Add( new SelListItem( 60, "Every 60 minutes" ) );

            var page = new SelListPage( items );

            // The handler is async so it can await the text input for key 0. The row is refreshed
            // after that await even if the input was cancelled and nothing changed.
            page.ItemSelected += async ( sender, e ) =>
            {
                if ( e.SelectedItem != null )
                {
                    if (e.SelectedItem.Key == 0)
                    {
                        var result = await UIUtils.InputText("Enter temperature records write interval in seconds",
                            "Write Interval", "600", UIUtils.EInputKbdType.Default);
                        if (result != null)
                        {
                            // Free input is taken in seconds, with 600 passed to CvtStrToInt as
                            // its default. A result of zero or less leaves the interval unchanged.
                            int val = StrUtils.CvtStrToInt(result, 600);
                            if (val > 0)
                                m_settings.TempPeriodicWriteItvSecs = (ushort)val;
                        }
                    }
                    else
                    {
                        // Every other key is a number of minutes. For example, key 15 stores 900
                        // seconds, which GetItemValue then shows as "15min".
                        m_settings.TempPeriodicWriteItvSecs = (ushort)(e.SelectedItem.Key * 60);
                    }
                    UpdateItemDisplay( ItemPeriodicWriteItv );
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync( page );
            });
        }

        void GetTemperatureDelta()
        {
            // record a temperature point if measurement has changed by at least x.x deg
            var items = new List<SelListItem>();
            items.Add( new SelListItem( 0, "No delta records" ) );
            items.Add( new SelListItem( 15, "1.5°C (2.7°F)" ) );
            items.Add( new SelListItem( 16,"1.6°C (2.9°F)" ) );
            items.Add( new SelListItem( 20, "2.0°C (3.6°F)" ) );
            items.Add( new SelListItem( 25, "2.5°C (4.5°F)" ) );
            items.Add( new SelListItem( 50, "5.0°C (9.0°F)" ) );

            var page = new SelListPage( items );

            page.ItemSelected += ( sender, e ) =>
            {
                if ( e.SelectedItem != null )
                {
                    // Keys are tenths of a degree: key 15 stores 1.5, and key 0 stores 0, which
                    // GetItemValue shows as "none".
                    m_settings.TempWriteOnDelta = (float)e.SelectedItem.Key/10;
                    UpdateItemDisplay( ItemTempDelta );
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync( page );
            });
        }

        void EditHiResSettings()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The interval is captured before the sub-page can change it, so it can be put
                // back if the unlock value is entered.
                ushort oldInterval = m_settings.HiResTempItvSecs;

                var page = new SensorSettingsHiResPage(m_settings);
                // This runs on every completion of the sub-page, whether or not it reports
                // success, so the unlock check and the row refresh always happen.
                page.Completed += ( sender, args ) =>
                {
                    if (args.Success)
                    {
                        UIUtils.ShowSuccess("ready", 1000);
                    }

                    // special setting - unlocks short write intervals
                    if (m_settings.HiResTempItvSecs == InternalWriteTimesTrigger)
                    {
                        m_allowShortWriteTimes = true;
                        // Restoring the previous interval keeps the unlock value from staying in
                        // the settings as a real HiRes interval.
                        m_settings.HiResTempItvSecs = oldInterval;
                    }

                    UpdateItemDisplay(ItemFuncHiResMode);
                };
                Navigation.PushAsync(page);
            });
        }


        void GetTxPower()
        {
            // Sensor transmit rate -23/-6/0/+4 (dBm) def:0
            var items = new List<SelListItem>();
            items.Add( new SelListItem( -23, "-23 dBm (lowest)" ) );
            items.Add( new SelListItem( -6, "-6 dBm" ) );
            items.Add( new SelListItem( 0, "0 dBm (default)" ) );
            items.Add( new SelListItem( 4, "4 dBm (highest)" ) );

            var page = new SelListPage( items );

            page.ItemSelected += ( sender, e ) =>
            {
                if ( e.SelectedItem != null )
                {
                    // The key goes through sbyte before ETxPower, matching the sbyte cast in
                    // GetItemValue. For example, key -6 is stored as -6 and displayed as "-6 dBm".
                    m_settings.TxPower = (HBTempSettings.ETxPower)(sbyte)e.SelectedItem.Key;
                    UpdateItemDisplay( ItemTxPower );
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync( page );
            });
        }
    }
}
