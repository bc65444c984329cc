/*
 * A Xamarin.Forms page that edits a SensorFilterSettings object through a four-row list: sensor
 * class, lower and upper serial number, and a required text. Tapping a row opens either a
 * selection page or a text input dialog. Accepted input is written into the settings, Validate is
 * run, and the row's displayed value is re-read from the settings. Defaults resets the settings
 * and rebuilds the rows. Accept closes the page and raises Completed with the same settings
 * instance. Rows are identified by the Item* constants, which BuildListItem, GetItemValue and
 * ItemSelected all switch on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EldeLio;
using EldeLio.AppUtils;
using EldeLio.GarveTo;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa
{
    public class SensorFilterPage : ContentPage
    {
        /// <summary>
        /// Rows shown in the list; each row's Key is one of the Item* constants.
        /// </summary>
        private ObservableCollection<ObservableSelListItem> m_items;
        private ListView m_listView;
        private Button m_defaultsButton;
        private Button m_acceptButton;

        /// <summary>
        /// Edited in place: a caller-supplied instance is changed directly and is the object
        /// returned through Completed.
        /// </summary>
        private readonly SensorFilterSettings m_settings;

        #region events

        /// <summary>
        /// Raised only by the Accept button, and always with Success true.
        /// </summary>
        public event EventHandler<ConfigReadEventArgs> Completed = (a, b) => { };

        #endregion

        #region constants

        /// <summary>
        /// Row keys; BuildSettingsItems also adds the rows in this order.
        /// </summary>
        private const int ItemSensorClass = 0;
        private const int ItemSerialNumberFrom = 1;
        private const int ItemSerialNumberTo = 2;
        private const int ItemRequiredText = 3;

        #endregion

        #region UI constructor

        /// <summary>
        /// A null argument is replaced by new settings, and Validate runs before any value is
        /// displayed. BuildUi must run first because it creates the list view and buttons used
        /// below. The rows themselves are built on the first OnAppearing, not here.
        /// </summary>
        public SensorFilterPage(SensorFilterSettings settings)
        {
            m_settings = settings ?? new SensorFilterSettings();
            m_settings.Validate();

            BuildUi();
            Title = "Sensor Filter";
            m_items = new ObservableCollection<ObservableSelListItem>();

            m_listView.ItemsSource = m_items;
            m_listView.ItemTapped += ItemSelected;
            UIUtils.Buttonize(m_defaultsButton);
            UIUtils.Buttonize(m_acceptButton);
            m_defaultsButton.Clicked += DefaultsButtonOnClicked;
            m_acceptButton.Clicked += AcceptButtonOnClicked;
        }

        /// <summary>
        /// Ensures the rows are built only on the first appearance; later appearances, such as
        /// returning from the selection page, keep the existing rows, which are updated one by one.
        /// </summary>
        private bool m_firstTime = true;

        /// <summary>
        /// ResizeUi runs on every appearance and replaces the row height set in BuildUi.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            ResizeUi();
            if (m_firstTime)
            {
                BuildSettingsItems();
                m_firstTime = false;
            }
        }

        /// <summary>
        /// Closing the page and raising Completed are both queued on the main thread.
        /// </summary>
        private void AcceptButtonOnClicked(object sender, EventArgs eventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync();
                Completed(this, new ConfigReadEventArgs(true, m_settings));
            });
        }

        /// <summary>
        /// Overwrites all settings values, then rebuilds every row so the list shows them.
        /// </summary>
        private void DefaultsButtonOnClicked(object sender, EventArgs eventArgs)
        {
            m_settings.SetDefaults();
            BuildSettingsItems();
        }

        public void BuildUi()
        {
            NavigationPage.SetHasNavigationBar(this, true);
            StackLayout layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
            };

            // The initial height of 72 times scale is replaced by 64 times scale in ResizeUi.
            m_listView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)(72 * Uis.Scale),
            };
            m_listView.ItemTemplate = new DataTemplate(typeof(CustomSettingsCell));

            m_defaultsButton = new Button
            {
                Text = Xlt.M("WORD_DEFAULTS", "Defaults"),
                FontSize = Uis.BigFontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };

            m_acceptButton = new Button
            {
                Text = Xlt.M("WORD_ACCEPT", "Accept"),
                FontSize = Uis.BigFontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            // Two equal star-sized columns place the Defaults and Accept buttons side by side
            // within a 600-wide request.
            Grid grid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Margin = new Thickness(0, 6),
                ColumnSpacing = 24,
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star), },
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star), },
                },
            };

            grid.Children.Add(m_defaultsButton, 0, 0);
            grid.Children.Add(m_acceptButton, 1, 0);

            layout.Children.Add(m_listView);
            layout.Children.Add(grid);

            Content = layout;
        }

        #endregion

        private void ResizeUi()
        {
            m_listView.RowHeight = (int) (64 * Uis.Scale);
        }

        #region list of items

        /// <summary>
        /// Returns null when no row has the key, for example before the rows are first built.
        /// </summary>
        private ObservableSelListItem FindListItem(int key)
        {
            return m_items.FirstOrDefault(a => a.Key == key);
        }

        /// <summary>
        /// The collection is cleared and refilled in place instead of being replaced, so the list's
        /// existing reference stays valid.
        /// </summary>
        private void BuildSettingsItems()
        {
            if (m_items == null)
            {
                m_items = new ObservableCollection<ObservableSelListItem>();
            }

            m_items.Clear();

            m_items.Add(BuildListItem(ItemSensorClass));
            m_items.Add(BuildListItem(ItemSerialNumberFrom));
            m_items.Add(BuildListItem(ItemSerialNumberTo));
            m_items.Add(BuildListItem(ItemRequiredText));
            // Setting ItemsSource to null and back on the main thread makes the ListView recreate
            // all cells from the refilled collection.
            Device.BeginInvokeOnMainThread(() =>
            {
                // force rebuild of item list
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_items;
            });
        }

        /// <summary>
        /// Caption and help text are chosen by key; an unknown index gets empty caption and help,
        /// while its value comes from GetItemValue.
        /// </summary>
        public ObservableSelListItem BuildListItem(int index)
        {
            string caption = string.Empty;
            string helpText = string.Empty;
            string value = GetItemValue(index);
            switch (index)
            {
                case ItemSensorClass:
                    caption = "Sensor class";
                    helpText = "Any, Classic (HCtemp) or Data logger (HCship)";
                    break;

                case ItemSerialNumberFrom:
                    caption = "From serial number";
                    helpText = "E.g., D008000.  Use * or empty for no minimum";
                    break;

                case ItemSerialNumberTo:
                    caption = "To serial number";
                    helpText = "E.g., D008999.  Use * or empty for no maximum";
                    break;

                case ItemRequiredText:
                    caption = "Text filter";
                    helpText = "Any text that must appear in advertised data";
                    break;
            }

            return new ObservableSelListItem(index, caption, helpText){Value = value};
        }

        #endregion

        /// <summary>
        /// Reads the current display text from m_settings. HCship and HCTemp get their names; any
        /// other sensor class value is shown as "Any". An unknown index returns an empty string.
        /// </summary>
        private string GetItemValue(long index)
        {
            string value = string.Empty;
            switch ((int) index)
            {
                case ItemSensorClass:
                    if (m_settings.SensorClass == SensorFilterSettings.ESensorClass.HCship)
                    {
                        value = "HCship";
                    }
                    else if (m_settings.SensorClass == SensorFilterSettings.ESensorClass.HCTemp)
                    {
                        value = "HCtemp";
                    }
                    else
                    {
                        value = "Any";
                    }
                    break;

                case ItemSerialNumberFrom:
                    value = m_settings.SerialNumberFrom;
                    break;

                case ItemSerialNumberTo:
                    value = m_settings.SerialNumberTo;
                    break;

                case ItemRequiredText:
                    value = m_settings.RequiredText;
                    break;
            }

            return value;
        }

        /// <summary>
        /// If the row is missing, all rows are rebuilt instead.
        /// </summary>
        private void UpdateItemDisplay(int key)
        {
            var item = FindListItem(key);
            if (item != null)
            {
                UpdateItemDisplay(item);
            }
            else
            {
                BuildSettingsItems();
            }
        }

        private void UpdateItemDisplay(ObservableSelListItem item)
        {
            if (item != null)
            {
                item.Value = GetItemValue(item.Key);
                item.ValueChanged();
            }
        }

        /// <summary>
        /// Clearing the selection removes the highlight, so the row looks unselected after the tap.
        /// </summary>
        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            m_listView.SelectedItem = null;
            var item = e.Item as ObservableSelListItem;
            if (item != null)
            {
                switch ((int)item.Key)
                {
                    case ItemSensorClass:
                        GetSensorClass();
                        break;

                    case ItemSerialNumberFrom:
                        GetSerialNumberFrom();
                        break;

                    case ItemSerialNumberTo:
                        GetSerialNumberTo();
                        break;

                    case ItemRequiredText:
                        GetRequiredText();
                        break;
                }

                // Runs right after the dialog is started, before the user has answered, so it
                // shows the current value; the dialog callbacks refresh the row again once input
                // is accepted.
                UpdateItemDisplay(item);
            }
        }

        #region dialogs

        private void GetSensorClass()
        {
            // Keys are cast directly to ESensorClass when a choice is made, so they must match the
            // enum's numeric values; for example, choosing "HCtemp (temperature sensor)" sets
            // SensorClass to (ESensorClass)2.
            var items = new List<SelListItem>
            {
                new SelListItem(1, "Any"),
                new SelListItem(2, "HCtemp (temperature sensor)"),
                new SelListItem(3, "HCship (Data Logger)"),
            };

            SelListPage page = new SelListPage(items);
            page.ItemSelected += (sender, e) =>
            {
                // A null selection leaves the sensor class unchanged.
                if (e.SelectedItem != null)
                {
                    m_settings.SensorClass = (SensorFilterSettings.ESensorClass)e.SelectedItem.Key;
                    UpdateItemDisplay(ItemSensorClass);
                }
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// A null result leaves the lower serial number unchanged; otherwise the value is stored,
        /// Validate runs, and the row is refreshed.
        /// </summary>
        private async void GetSerialNumberFrom()
        {
            string result = await UIUtils.InputText("Enter minimal serial number, e.g., D009000 or * for no minimum", "",
                m_settings.SerialNumberFrom);
            if (result != null)
            {
                m_settings.SerialNumberFrom = result;
                m_settings.Validate();
                UpdateItemDisplay(ItemSerialNumberFrom);
            }
        }

        /// <summary>
        /// Same flow as GetSerialNumberFrom, for the upper serial number.
        /// </summary>
        private async void GetSerialNumberTo()
        {
            string result = await UIUtils.InputText("Enter maximal serial number, e.g., D009999 or * for no maximum", "",
                m_settings.SerialNumberTo);
            if (result != null)
            {
                m_settings.SerialNumberTo = result;
                m_settings.Validate();
                UpdateItemDisplay(ItemSerialNumberTo);
            }
        }

        /// <summary>
        /// Same flow, for the text that advertised data must contain.
        /// </summary>
        private async void GetRequiredText()
        {
            string result = await UIUtils.InputText("Enter a general text filter, e.g., 555 or * for no text filter", "",
                m_settings.RequiredText);
            if (result != null)
            {
                m_settings.RequiredText = result;
                m_settings.Validate();
                UpdateItemDisplay(ItemRequiredText);
            }
        }

        #endregion

        #region event args

        /// <summary>
        /// Nested in this page and carrying SensorFilterSettings; it is a different type from
        /// HbConfigAgent's class of the same name.
        /// </summary>
        public class ConfigReadEventArgs: EventArgs
        {
            public SensorFilterSettings Config;
            public bool Success;

            public ConfigReadEventArgs(bool success, SensorFilterSettings cfg)
            {
                Success = success;
                Config = cfg;
            }
        }

        #endregion
    }
}
