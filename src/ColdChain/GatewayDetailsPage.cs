using System;
using System.Collections.Generic;
using Xamarin.Forms;
using EldeLio.Models.RptObjects;
using BelneZa;
using EldeLio.Utils;

namespace ColdChain
{
    /// <summary>
    /// This page shows details about a gateway.
    /// </summary>
    public class GatewayDetailsPage : ContentPage
    {
        /// <summary>
        /// The gateway point that we're showing details about.
        /// </summary>
        private readonly GatewayViewModel m_gPoint;

        /// <summary>
        /// Constructor. A gateway list item and a time offset must be passed in order
        /// to ensure that the displayed sample times are accurate.
        /// </summary>
        /// <param name="gPoint">The list item for the gateway that we're showing details about.</param>
        /// <param name="utcOffset">The device's current offset from UTC.</param>
        public GatewayDetailsPage(GatewaysListItem gPoint, TimeSpan utcOffset)
        {
            m_gPoint = new GatewayViewModel(gPoint);
            if (m_gPoint != null)
            {
                // Display values are computed with the offset before the UI is built, so the bound
                // labels have text as soon as their context is set.
                m_gPoint.CalcDisplayValues(utcOffset);

                // Build the UI now that we have the data it needs to fetch.
                BuildUI();

                // Enable back navigation.
                NavigationPage.SetHasBackButton(this, true);

                // Set the page title.
                Title = Xlt.M("WORD_GATEWAY", "Gateway");
            }
            else
            {
                Title = Xlt.M("WORD_ERROR", "Error");
            }
        }

        /// <summary>
        /// This method is called when the user tries to show the page-specific menu.
        /// </summary>
        async void ShowMenu()
        {
            // DisplayActionSheet returns the text of the chosen button, so the option text is kept
            // to compare against the result.
            string optConfigureWiFi= Xlt.M("GW_CONFIG_WIFI", "Configure Wi-Fi");

            string sAction = await DisplayActionSheet(Xlt.M("WORD_MENU", "Menu"),
                Xlt.M("WORD_CANCEL", "Cancel"), null, optConfigureWiFi);

            // Guards against a null result before comparing.
            if (sAction != null)
            {
                // Both sides come from the same translated text, so the match holds in every
                // language; Cancel falls through and does nothing.
                if (sAction.Equals(optConfigureWiFi, StringComparison.InvariantCultureIgnoreCase))
                {
                    ConfigureWiFi();
                }
            }
        }

        /// <summary>
        /// This method is called from the OS when the screen size is established.
        /// </summary>
        /// <param name="width">Available screen width.</param>
        /// <param name="height">Available screen height.</param>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Show UI that allows the user to configure the gateway's wi-fi connection.
        /// </summary>
        private void ConfigureWiFi()
        {
            // Navigation is marshalled onto the main thread before the configuration page is
            // pushed.
            Device.BeginInvokeOnMainThread(() =>
            {
                // A null DeviceID becomes 0 here, and 0 is the ID the configuration page receives.
                var page = new WiFiConfigurationPage(m_gPoint.GPDetails.GP.DeviceID.GetValueOrDefault() );
                Navigation.PushAsync(page);
            });
        }


        /// <summary>
        /// Build the UI.
        /// </summary>
        private void BuildUI()
        {
            // Scale factor for the icon size; the product is truncated to int, so a scale of 1.5
            // gives 72.
            var xs = Uis.Scale;

            // This is the top bar where we show the device reporting state icon.
            StackLayout imageStack = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
            };

            Image stateImage = new Image()
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = (int)(48 * xs),
                HeightRequest = (int)(48 * xs)
            };
            // The binding paths are resolved against the view model set by Bind below.
            stateImage.SetBinding(Image.SourceProperty, new Binding(nameof(GatewayViewModel.AlertStateImageStream)));

            Label alertLabel = new Label()
            {
                HorizontalOptions = LayoutOptions.Center,
            };
            // The same state label also appears in the grid's reporting-state row.
            alertLabel.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayStateLabel)));

            // Bind is applied to each bound child, not to the containing stack.
            imageStack.Children.Add(Bind(stateImage));
            imageStack.Children.Add(Bind(alertLabel));

            StackLayout imageView = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Horizontal
            };
            imageView.Children.Add(imageStack);
            // Bottom padding of 12 separates the state icon from the detail grid.
            imageView.Padding = new Thickness(0, 4, 0, 12);

            // Create the grid that will contain all the device parameter labels and values.
            var grid = new Grid()
            {
                ColumnSpacing = 12,
            };
            // The caption column is sized to its widest caption, and the second column, with
            // default sizing, takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1.0, GridUnitType.Auto) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            // Gateway ID.
            grid.Children.Add(SkinLabel(new Label() { Text = Xlt.M("WORD_GATEWAY", "Gateway") + ":" }), 0, 0);
            Label titleValue = new Label();
            titleValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DispTitle)));
            // Captions hold fixed text and skip Bind; only value labels need the view model.
            grid.Children.Add(Bind(SkinValue(titleValue)), 1, 0);

            // Gateway label.
            Label subtitleValue = new Label();
            subtitleValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DispSubtitle)));
            // Rows 1, 4 and 6 have no caption; each shows a smaller second line under the value
            // above it.
            grid.Children.Add(Bind(SkinValue(subtitleValue, true)), 1, 1);

            // Reporting state.
            grid.Children.Add(SkinLabel(new Label() { Text = Xlt.M("GW_RPT_STATE", "Reporting state") + ":"}), 0, 2);
            Label stateValue = new Label();
            // This row repeats the top-bar state label as text.
            stateValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayStateLabel)));
            grid.Children.Add(Bind(SkinValue(stateValue)), 1, 2);

            // Last data date.
            grid.Children.Add(SkinLabel(new Label() { Text = Xlt.M("GW_LAST_DATA", "Last data") + ":"}), 0, 3);
            Label dataAgeValue = new Label();
            dataAgeValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayDataAge)));
            // The age goes on the captioned row and the date goes on the smaller line below it.
            grid.Children.Add(Bind(SkinValue(dataAgeValue)), 1, 3);
            Label dataDateValue = new Label();
            dataDateValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayDataDate)));
            grid.Children.Add(Bind(SkinValue(dataDateValue, true)), 1, 4);

            // Last heartbeat date.
            grid.Children.Add(SkinLabel(new Label() { Text = Xlt.M("GW_LAST_HBEAT", "Last heartbeat") + ":" }), 0, 5);
            Label heartbeatAgeValue = new Label();
            heartbeatAgeValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayHeartbeatAge)));
            grid.Children.Add(Bind(SkinValue(heartbeatAgeValue)), 1, 5);
            Label heartbeatDateValue = new Label();
            heartbeatDateValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayHeartbeatDate)));
            grid.Children.Add(Bind(SkinValue(heartbeatDateValue, true)), 1, 6);

            // Code version.
            grid.Children.Add(SkinLabel(new Label() { Text = Xlt.M("GW_CODE_VSN", "Code version") + ":" }), 0, 7);
            Label codeVersionValue = new Label();
            codeVersionValue.SetBinding(Label.TextProperty, new Binding(nameof(GatewayViewModel.DisplayCodeVersion)));
            grid.Children.Add(Bind(SkinValue(codeVersionValue)), 1, 7);

            // The labels and values we created above need to be scrollable.
            ScrollView scrollView = new ScrollView()
            {
                Content = grid
            };

            // Container for all the controls on this screen.
            StackLayout contents = new StackLayout()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical
            };

            // Add extra top padding on iOS.
            int paddingTop = 8 + (Device.RuntimePlatform == Device.iOS ? 20 : 0);
            // Top padding is 28 on iOS (8 + 20) and 8 elsewhere.
            contents.Padding = new Thickness(8, paddingTop, 8, 4);
            contents.Children.Add(imageView);
            contents.Children.Add(scrollView);

            Content = contents;

            // Add menu bar items.
            var menuItem = new ToolbarItem(Xlt.M("WORD_MENU", "Menu"),
                "ic_action_menu.png", ShowMenu)
            {
                Order = ToolbarItemOrder.Primary
            };
            // The toolbar item opens the action sheet built in ShowMenu.
            ToolbarItems.Add(menuItem);
        }

        /// <summary>
        /// Skin a label that will appear on the left side of a value field.
        /// </summary>
        /// <param name="label">The label object to skin.</param>
        /// <returns>The skinned label.</returns>
        private View SkinLabel(Label label)
        {
            label.FontSize = Uis.BiggerFontSize;
            // Captions use the text colour, while values use the heading colour, to tell them
            // apart.
            label.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text);

            return label;
        }

        /// <summary>
        /// Skin a label that will appear on the right side as a value field.
        /// </summary>
        /// <param name="label">The label object to skin.</param>
        /// <param name="small">If the skinned field should be smaller than the others in this row.</param>
        /// <returns>The skinned label.</returns>
        private View SkinValue(Label label, bool small = false)
        {
            if (small)
            {
                label.FontSize = Uis.NormalFontSize;
            }
            else
            {
                label.FontSize = Uis.BiggerFontSize;
                label.FontAttributes = FontAttributes.Bold;
            }
            // Both sizes use the heading colour; only font size and weight differ.
            label.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);

            return label;
        }


        /// <summary>
        /// Bind a given UI view to the details view model of this page.
        /// </summary>
        /// <param name="view">The given view object.</param>
        /// <returns>The given view object.</returns>
        private View Bind(View view)
        {
            // Only views passed through here get the view model as their binding context; the
            // page's own context is never set, so a binding on any other view would not resolve.
            view.BindingContext = m_gPoint;
            return view;
        }

    }
}
