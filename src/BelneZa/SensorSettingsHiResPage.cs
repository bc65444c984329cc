/*
 * Edits the high-resolution temperature recorder settings of an HBTempSettings object on a
 * two-column form. The constructor builds the controls, wires the buttons and copies the settings
 * into them. Defaults overwrites the settings object directly and refreshes the form. Accept
 * validates the entries and, only if they pass, writes them into the same object, closes the page
 * and raises Completed with it. The caller therefore sees changes through the object it passed in
 * as well as through the event.
 */
using System;
using EldeLio.GarveTo;
using EldeLio.Utils;
using Xamarin.Forms;

namespace BelneZa
{
    public class SensorSettingsHiResPage : ContentPage
    {
        /// <summary>
        /// Shared with the caller and changed in place, with no copy taken, so pressing Defaults
        /// alters it even if Accept is never pressed.
        /// </summary>
        private readonly HBTempSettings m_settings;
        private Button m_defaultsButton;
        private Button m_acceptButton;
        private Switch m_hiResEnabledSwitch;
        private Entry m_hiResTempItvSecs;
        private Entry m_hiResTempMinCels;
        private Entry m_hiResTempMaxCels;

        /// <summary>
        /// Raised only by a successful Accept, carrying true and the edited settings object.
        /// </summary>
        public event EventHandler<SensorSettingsEditorPage.ConfigReadEventArgs> Completed = delegate { };
     
        /// <summary>
        /// BuildUi has to run first, because it creates the buttons that are styled and wired next
        /// and the controls that SettingsToUi fills.
        /// </summary>
        public SensorSettingsHiResPage(HBTempSettings settings)
        {
            m_settings = settings;
   
            BuildUi();
            
            UIUtils.Buttonize(m_defaultsButton);
            UIUtils.Buttonize(m_acceptButton);

            m_defaultsButton.Clicked += DefaultsButtonOnClicked;
            m_acceptButton.Clicked += AcceptButtonOnClicked;

            SettingsToUi();
        }

        /// <summary>
        /// Runs on the main thread. A failed check leaves the page open with an error shown. On
        /// success the page is popped before Completed is raised, and PopAsync is not awaited.
        /// </summary>
        private void AcceptButtonOnClicked(object sender, EventArgs eventArgs)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (UiToSettings())
                {
                    Navigation.PopAsync();
                    Completed(this, new SensorSettingsEditorPage.ConfigReadEventArgs(true, m_settings));
                }
            });
        }

        /// <summary>
        /// Writes the defaults straight into the settings object, not only into the form: disabled,
        /// a 10 s interval and a 50 to 100 range in the Cels fields.
        /// </summary>
        private void DefaultsButtonOnClicked(object sender, EventArgs eventArgs)
        {
            m_settings.HiResTempEnabled = false;
            m_settings.HiResTempItvSecs = 10;
            m_settings.HiResTempMinCels = 50f;
            m_settings.HiResTempMaxCels = 100f;
            SettingsToUi();
        }

        /// <summary>
        /// Reads all four controls, passing 10, 50 and 100 (the values Defaults applies) as the
        /// second argument of each parse call. It checks the interval before the temperature range.
        /// Settings change only when both checks pass, so a rejected form leaves m_settings as it
        /// was. For example, an interval of 10 passes and 9 fails; a min of 60 with a max of 60
        /// fails because min must be strictly lower.
        /// </summary>
        private bool UiToSettings()
        {
            bool result;
            var hiResTempEnabled = m_hiResEnabledSwitch.IsToggled;
            var hiResTempItvSecs = (ushort)StrUtils.CvtStrToInt(m_hiResTempItvSecs.Text, 10);
            var hiResTempMinCels = StrUtils.CvtStrToFloat(m_hiResTempMinCels.Text, 50);
            var hiResTempMaxCels = StrUtils.CvtStrToFloat(m_hiResTempMaxCels.Text, 100);

            if (hiResTempItvSecs < 10)
            {
                UIUtils.ShowError("Interval must be greater than 10", 2000);
                result = false;
            }      
            else if (hiResTempMinCels >= hiResTempMaxCels)
            {
                UIUtils.ShowError("Max temperature must be greater than min", 2000);
                result = false;
            }
            else
            {
                m_settings.HiResTempEnabled = hiResTempEnabled;
                m_settings.HiResTempItvSecs = hiResTempItvSecs;
                m_settings.HiResTempMinCels = hiResTempMinCels;
                m_settings.HiResTempMaxCels = hiResTempMaxCels;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Posts the copy through Device.BeginInvokeOnMainThread, so the controls are touched on
        /// the UI thread whichever thread calls it. Numbers are shown with default ToString
        /// formatting.
        /// </summary>
        private void SettingsToUi()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_hiResEnabledSwitch.IsToggled = m_settings.HiResTempEnabled;
                m_hiResTempItvSecs.Text = m_settings.HiResTempItvSecs.ToString();
                m_hiResTempMinCels.Text = m_settings.HiResTempMinCels.ToString();
                m_hiResTempMaxCels.Text = m_settings.HiResTempMaxCels.ToString();
            });
        }

        /// <summary>
        /// Builds a grid with two equal star-width columns: labels on the left and controls on the
        /// right in rows 0 to 3. Below it, a second grid holds Defaults on the left and Accept on
        /// the right. Both grids request a width of 600 and are stacked in a centered vertical
        /// layout.
        /// </summary>
        public void BuildUi()
        {
            Title = "HiRes recorder";
            NavigationPage.SetHasNavigationBar(this, true);

            var layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Vertical
            };


            var hiResEnabledLabel = new Label { Text = "HiRes recorder enabled", FontSize = Uis.SmallFontSize };
            m_hiResEnabledSwitch = new Switch { HorizontalOptions = LayoutOptions.Start };
            // The label states the 10-second minimum that UiToSettings enforces.
            var hiResTempItvSecsLabel = new Label { Text = "Interval, min. 10s", FontSize = Uis.SmallFontSize };
            m_hiResTempItvSecs = new Entry { FontSize = Uis.NormalFontSize };
            // The labels ask TemperatureUtils for the Celsius label, the unit in which the *Cels
            // fields store the entered value.
            var hiResTempMinCelsLabel = new Label
                { Text = $"Min. temperature, in {TemperatureUtils.GetUnitsLabel(true)}", FontSize = Uis.SmallFontSize };
            m_hiResTempMinCels = new Entry { FontSize = Uis.NormalFontSize };
            var hiResTempMaxCelsLabel = new Label
                { Text = $"Max. temperature, in {TemperatureUtils.GetUnitsLabel(true)}", FontSize = Uis.SmallFontSize };
            m_hiResTempMaxCels = new Entry { FontSize = Uis.NormalFontSize };

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Margin = new Thickness(8, 12, 8, 0),
                ColumnSpacing = 12
            }; 

            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.Children.Add(hiResEnabledLabel, 0, 0);
            mainGrid.Children.Add(m_hiResEnabledSwitch, 1, 0);
            mainGrid.Children.Add(hiResTempItvSecsLabel, 0, 1);
            mainGrid.Children.Add(m_hiResTempItvSecs, 1, 1);
            mainGrid.Children.Add(hiResTempMinCelsLabel, 0, 2);
            mainGrid.Children.Add(m_hiResTempMinCels, 1, 2);
            mainGrid.Children.Add(hiResTempMaxCelsLabel, 0, 3);
            mainGrid.Children.Add(m_hiResTempMaxCels, 1, 3);

            
            // Button text comes from Xlt.M, which is given a key and English text.
            m_defaultsButton =
                new Button { Text = Xlt.M("WORD_DEFAULTS", "Defaults"), FontSize = Uis.BigFontSize, HorizontalOptions = LayoutOptions.FillAndExpand};      
            m_acceptButton =
                new Button{Text = Xlt.M("WORD_ACCEPT", "Accept"), FontSize = Uis.BigFontSize,HorizontalOptions = LayoutOptions.FillAndExpand};


            var actionGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 600,
                Margin = new Thickness(0, 6,0,6),
                ColumnSpacing = 24,
            };

            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            actionGrid.Children.Add(m_defaultsButton, 0, 0);
            actionGrid.Children.Add(m_acceptButton, 1, 0);

            layout.Children.Add(mainGrid);
            layout.Children.Add(actionGrid);

            Content = layout;
        }
    }
}
