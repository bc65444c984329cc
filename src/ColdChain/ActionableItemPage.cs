/*
 * Shows one checklist item of a scheduled task as a page, collects the user's answer and returns
 * it through the Complete event. The constructor works out the value limits and units, reuses the
 * previous response or builds a new one, creates controls for the item's action type (text or
 * number entry, Yes/No list, or star rating), then loads any previous answer into them. User
 * actions write into the shared m_response. ValidateAndAcceptItem checks it for each type, and
 * some answers go through a corrective action picker before the page completes. On completion the
 * page pops itself and raises Complete with the response, converting Fahrenheit entries back to
 * Celsius.
 */
using System;
using System.Collections.Generic;
using BelneZa;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using EldeLio.AppUtils;
using EldeLio.Events;
using System.Text;
using EldeLio.Models.AdminObjects;

namespace ColdChain
{
    public class ActionableItemPage : ContentPage
    {
        /// <summary>
        /// Raised once the item is answered or marked N/A. It starts with an empty handler, so
        /// raising it needs no null check.
        /// </summary>
        public event EventHandler<ActionableResultEventArgs> Complete = (a, b) => { };

        private readonly FsmAdminActionable m_actionable;
        private readonly FsmActionableHistory m_response;
        private readonly FsmScheduleTask m_fsmTask;

        /// <summary>
        /// Rows of the Yes/No list. These are filled only for Checkbox and YesNo items and are
        /// shared with the ListView as its ItemsSource.
        /// </summary>
        private readonly List<SelListItem> m_allItems = new List<SelListItem>();

        private Label m_headingLabel;
        private Label m_infoLabel;
        private Button m_naButton;
        private Label m_corrActionLabel;
        private Button m_acceptButton;
        private Button m_corrActionsButton;
        private ListView m_listView;
        private Entry m_textField;
        private Label m_textLabel;

        /// <summary>
        /// Limits and units are set by ParseDataRange before BuildUI runs, because the range label
        /// under a number entry is built from them.
        /// </summary>
        private DataRange m_dataRange;
        private double? m_minValue = null;
        private double? m_maxValue = null;
        private string m_customUnits = null;

        /// <summary>
        /// Decimal places passed to RangeUtils.GetRangeLabel. It becomes 1 for temperature ranges
        /// and stays -1 otherwise.
        /// </summary>
        int m_tempPrecision = -1;
        private readonly bool m_viewCelsius;
        /// <summary>
        /// Set when temperatures are shown in Fahrenheit. Entered values are then converted to
        /// Celsius in BuildResponseEventArgs, and stored values are converted to Fahrenheit in
        /// ApplyPreviousState.
        /// </summary>
        private bool m_celsiusConversionNecessary = false;

        private List<Image> m_ratingImages;


        public ActionableItemPage(string title, FsmAdminActionable actionable, FsmScheduleTask fsmTask,
            string unitDescriptionId, FsmActionableHistory previousState, bool viewCelsius)
        {
            m_actionable = actionable;
            m_fsmTask = fsmTask;
            m_viewCelsius = viewCelsius;


            // The order matters. The range must be parsed before BuildUI labels it, and the
            // controls must exist before ApplyPreviousState writes into them.
            ParseDataRange(m_actionable);
            // A previous response is edited in place. Without one, a fresh response is built for
            // this task and unit.
            m_response = previousState ?? FsmScheduleUtils.BuildActionableResponse(m_actionable,
                             fsmTask, unitDescriptionId);
            BuildUI();

            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            Title = title;
            ApplyPreviousState(m_actionable, m_response);
        }

        private void ParseDataRange(FsmAdminActionable actionable)
        {
            // A data range found in the cache takes priority. If none is found, the actionable's
            // own MinValue and MaxValue are used instead.
            m_dataRange = AppCache.FindDataRange(actionable?.AdminDataRangePKey);
            if (m_dataRange != null)
            {
                m_minValue = (double?)m_dataRange.MinValue;
                m_maxValue = (double?)m_dataRange.MaxValue;
                // Units and temperature handling apply only to Number items. Other types keep the
                // data range limits without units.
                if (actionable?.ActionType == EActionType.Number)
                {
                    m_customUnits = m_dataRange?.CustomUnits;
                    if (m_dataRange?.RangeType == ERangeType.Temperature)
                    {
                        m_customUnits = TemperatureUtils.GetUnitsLabel(m_viewCelsius);
                        m_tempPrecision = 1;
                        // The limits are converted to Fahrenheit here, so the range check in
                        // ValidateAndAcceptItem compares them against the value in the unit the
                        // user typed.
                        if (!m_viewCelsius)
                        {
                            m_celsiusConversionNecessary = true;
                            if (m_minValue.HasValue)
                                m_minValue = TemperatureUtils.ToFahrenheit((float)m_minValue.Value);
                            if (m_maxValue.HasValue)
                                m_maxValue = TemperatureUtils.ToFahrenheit((float)m_maxValue.Value);
                        }
                    }
                    else if (m_dataRange?.RangeType == ERangeType.Humidity)
                    {
                        m_customUnits = "%";
                    }
                }
            }
            else
            {
                m_minValue = actionable?.MinValue;
                m_maxValue = actionable?.MaxValue;
            }
        }

        /// <summary>
        /// Handlers are attached here and removed in OnDisappearing. Returning from the pushed
        /// corrective action page therefore leaves one subscription for each button, not two.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            m_corrActionsButton.Buttonize();
            m_acceptButton?.Buttonize();
            m_naButton.Buttonize();
            // m_acceptButton exists only for FreeText and Number items.
            if (m_acceptButton != null)
            {
                m_acceptButton.Clicked += AcceptClicked;
            }
            if (m_naButton != null)
            {
                m_naButton.Clicked += NaClicked;
            }
            m_corrActionsButton.Clicked += CorrActionsButtonClicked;
        }

        protected override void OnDisappearing()
        {
            if (m_acceptButton != null)
            {
                m_acceptButton.Clicked -= AcceptClicked;
            }
            if (m_naButton != null)
            {
                m_naButton.Clicked -= NaClicked;
            }
            m_corrActionsButton.Clicked -= CorrActionsButtonClicked;
        }

        private void ItemsListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The work runs on the UI thread because it changes list cell images and may navigate.
            Device.BeginInvokeOnMainThread(() =>
            {
                SelListItem selItem = e.SelectedItem as SelListItem;
                if (selItem != null)
                {
                    // Exactly one row gets the check image, namely the one whose Key matches the
                    // selection. Its Value becomes the response; for example, tapping No stores
                    // RespNo.
                    for (int i = 0; i < m_allItems.Count; i++)
                    {
                        m_allItems[i].ImageSource = selItem.Key == m_allItems[i].Key ?
                            "check_yes_32.png" : "empty_32.png";
                        if (selItem.Key == m_allItems[i].Key)
                        {
                            m_response.Response = selItem.Value;
                        }
                    }
                }
                // Setting ItemsSource to null and then back makes the list rebuild its cells from
                // m_allItems, so the changed images appear.
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_allItems;

                // The item is validated right after each selection, so picking an answer completes
                // the page without pressing a button.
                ValidateAndAcceptItem();
            });
        }
        private async void CommentsSelected()
        {
            string comments = await UIUtils.InputText("Comments", Xlt.M("MSG_PLEASE_ENTER", "Please enter"),
                "", UIUtils.EInputKbdType.Default);
            // Any earlier comment is replaced by the returned text, even when that text is empty.
            m_response.Comments = comments;
        }

        private void AcceptClicked(object sender, EventArgs e)
        {
            ValidateAndAcceptItem();
        }

        private void NaClicked(object sender, EventArgs e)
        {
            // N/A completes at once without validation. Because the response type is
            // NotApplicable, BuildResponseEventArgs skips the Celsius conversion.
            m_response.Response = FsmActionableHistory.RespNA;
            Navigation.PopAsync();
            Complete(this, BuildResponseEventArgs(EActionResponseType.NotApplicable));
        }

        private void RatingStarTapped(object sender)
        {
            if ((m_ratingImages != null) && (sender is Image))
            {
                // AutomationId holds the 1-based star index set in AddActionableControls, so
                // tapping the third star gives rating 3.
                int rating = ((Image)sender).AutomationId.CvtStrToInt(1);
                ApplyRating(rating);
                ValidateAndAcceptItem();
            }
        }

        private void CorrActionsButtonClicked(object sender, EventArgs eventArgs)
        {
            // Opened from the button, the picker only records a corrective action. It passes false
            // for completeOnAccept, so the page stays open.
            GetActionableCorrectiveAction(m_actionable, ECorrActionType.Both, false);
        }

        private void ValidateAndAcceptItem()
        {
            bool accept = false;
            switch (m_actionable.ActionType)
            {
                case EActionType.FreeText:
                case EActionType.Number:
                    // A blank or whitespace-only entry is rejected with a two-second error, and
                    // the page stays open.
                    if (!string.IsNullOrWhiteSpace(m_textField?.Text))
                    {
                        string entStr = m_textField.Text.Trim();
                        if (m_actionable.ActionType == EActionType.FreeText)
                        {
                            accept = true;
                            m_response.Response = entStr;
                        }
                        else if (m_actionable.ActionType == EActionType.Number)
                        {
                            // The parsed number is stored before the range check, so an
                            // out-of-range value is still kept as the response once a corrective
                            // action is chosen.
                            double dbl = entStr.CvtStrToDouble(0);
                            m_response.Response = dbl.ToString();
                            var check = RangeUtils.CheckValueInRange(dbl, m_minValue, m_maxValue);
                            if ((check == RangeUtils.ERangeValidation.Pass) ||
                                (check == RangeUtils.ERangeValidation.NA))
                            {
                                accept = true;
                            }
                            else  // out of range
                            {
                                // Only TooLow selects the Below list. Every other failed check
                                // uses the Default list. Passing true makes the picker complete
                                // the page after the choice.
                                ECorrActionType cat = (check == RangeUtils.ERangeValidation.TooLow) ? ECorrActionType.Below : ECorrActionType.Default;
                                GetActionableCorrectiveAction(m_actionable, cat, true);
                            }
                        }
                    }
                    else
                    {
                        UIUtils.ShowError(Xlt.M("TASKS_EMPTY_RESPONSE", "Empty response"), 2000);
                    }
                    break;
                case EActionType.Checkbox:
                case EActionType.YesNo:
                    if (!FsmActionableHistory.RespNA.Equals(m_response.Response))   // not -1 (N/A)
                    {
                        // When the NoTriggersCorrActions setting is on, a No answer does not
                        // complete at once. It goes through the corrective action picker, which
                        // completes the page afterwards.
                        if (AppCache.Settings.NoTriggersCorrActions && FsmActionableHistory.RespNo.Equals(m_response.Response))
                        {
                            GetActionableCorrectiveAction(m_actionable, ECorrActionType.Both, true);
                        }
                        else
                        {
                            accept = true;
                        }
                    }
                    else
                    {
                        UIUtils.ShowError(Xlt.M("MSG_PLS_SEL_ANSWER", "Please select your answer"), 2000);
                    }
                    break;
                // A rating always has a value, because it is set by ApplyRating or starts as the
                // stored response, so survey items are accepted without checks.
                case EActionType.Survey:
                    accept = true;
                    break;
                default:
                    accept = true;
                    break;
            }
            if (accept)
            {
                Navigation.PopAsync();
                Complete(this, BuildResponseEventArgs(EActionResponseType.Responded));
            }
        }

        private void GetActionableCorrectiveAction(FsmAdminActionable actionable, ECorrActionType type,
            bool completeOnAccept)
        {
            // The picker's Key tells the handler what to do: above 0 is a listed action, 0 is free
            // text, and -1 clears the action.
            List<SelListItem> items = FsmScheduleUtils.BuildCorrActionsSelList(actionable, type);
            SelListPage page = new SelListPage(items, Xlt.M("CORRECTIVE_ACTION", "Corrective action"), false);
            page.ItemSelected += async (object sender, SelListResultEventArgs e) =>
            {
                // With no selection, the corrective action is left unchanged, but a pending
                // completion below still happens.
                if (e.SelectedItem != null)
                {
                    if (e.SelectedItem.Key > 0)  // selected one of the actual corrective actions
                    {
                        m_response.CAText = e.SelectedItem.Label;
                        m_response.CAAbbreviation = e.SelectedItem.DetailText;
                    }
                    else if (e.SelectedItem.Key == 0)  // selected 'Other'
                    {
                        string comment = await UIUtils.InputText(Xlt.M("CORRECTIVE_ACTION", "Corrective action"),
                            Xlt.M("MSG_PLEASE_ENTER", "Please enter"),
                            "", UIUtils.EInputKbdType.Default);
                        if (!string.IsNullOrWhiteSpace(comment))
                        {
                            m_response.CAText = comment;
                            m_response.CAAbbreviation = e.SelectedItem.DetailText;
                        }
                    }
                    else if (e.SelectedItem.Key == -1)
                    {
                        m_response.CAText = string.Empty;
                        m_response.CAAbbreviation = string.Empty;
                    }
                    // The label is refreshed after every selection, including an 'Other' entry
                    // left blank, which shows the unchanged values again.
                    ApplyCorrectiveAction(m_response.CAAbbreviation, m_response.CAText);
                }
                // True only when validation sent the user here. The page is then popped and
                // Complete is raised with Responded, exactly as a direct accept would do.
                if (completeOnAccept)
                {
                    await Navigation.PopAsync();
                    Complete(this, BuildResponseEventArgs(EActionResponseType.Responded));
                }
            };
            // The picker is pushed on the UI thread, and the handler above is attached before the
            // push.
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// Stamps the shared response with type, outcome and the current UTC time for both action
        /// and upload, then wraps it. Accepted is always true, and the N/A outcome is carried in
        /// ResponseType.
        /// </summary>
        private ActionableResultEventArgs BuildResponseEventArgs(EActionResponseType respType)
        {
            m_response.ActionType = m_actionable.ActionType;
            m_response.ResponseType = respType;
            m_response.ActionDateTime = DateTime.UtcNow;
            m_response.UploadDateTime = DateTime.UtcNow;
            // Only answered temperatures are converted, because N/A responses hold no entered
            // number. A response that does not parse as a float is read as 0 before conversion.
            if (m_celsiusConversionNecessary && (respType == EActionResponseType.Responded))
            {
                float temp = m_response.Response.CvtStrToFloat(0);
                m_response.Response = TemperatureUtils.ToCelsius(temp).ToString();
            }
            return new ActionableResultEventArgs()
            {
                Accepted = true,
                Result = m_response
            };
        }

        private void ApplyRating(int rating)
        {
            // Sets the stored rating and the star images. For example, rating 3 with five stars
            // turns stars 1 to 3 on and stars 4 and 5 off.
            m_response.Response = rating.ToString();
            Device.BeginInvokeOnMainThread(() =>
            {
                for (int i = 0; i < m_ratingImages.Count; i++)
                {
                    string imageSource = (i < rating) ? "rating_star_on_128.png" : "rating_star_off_128.png";
                    m_ratingImages[i].Source = imageSource;
                }
            });
        }

        /// <summary>
        /// Builds the label text from whichever parts are present. For example, abbreviation "X"
        /// with text "Clean" gives "(X): Clean", and a blank abbreviation gives just "Clean". With
        /// both parts blank, the label is cleared.
        /// </summary>
        private void ApplyCorrectiveAction(string abbrev, string corrAction)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrWhiteSpace(abbrev))
                {
                    sb.Append("(").Append(abbrev).Append("): ");
                }
                if (!string.IsNullOrWhiteSpace(corrAction))
                {
                    sb.Append(corrAction);
                }
                m_corrActionLabel.Text = sb.ToString();
            });
        }

        private void ApplyResultText(string text, EActionResponseType responseType)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // An N/A response shows an empty field rather than the stored N/A marker.
                if (responseType == EActionResponseType.NotApplicable)
                    m_textField.Text = string.Empty;
                else
                    m_textField.Text = text ?? string.Empty;
            });
        }

        private void ApplyCheckbox(string value, EActionResponseType responseType)
        {
            // The list is only populated for Checkbox and YesNo items. ApplyPreviousState calls
            // this method only for those types.
            if (m_allItems == null)
                return;

            Device.BeginInvokeOnMainThread(() =>
            {
                if (responseType == EActionResponseType.NotApplicable)
                    value = FsmActionableHistory.RespNA;
                // The stored response is parsed to a long and matched against the row Keys: 1 for
                // Yes and 0 for No. A value matching neither key leaves every row unchecked.
                long longEquiv = value.CvtStrToLong(-1);
                for (int i = 0; i < m_allItems.Count; i++)
                {
                    m_allItems[i].ImageSource = (longEquiv == m_allItems[i].Key) ?
                        "check_yes_32.png" : "empty_32.png";
                }
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_allItems;
            });
        }

        private void ApplyPreviousState(FsmAdminActionable actionable, FsmActionableHistory response)
        {
            // Nothing is loaded if either object is missing. The controls then keep their built
            // defaults.
            if ((actionable == null) || (response == null))
            {
                return;
            }

            ApplyCorrectiveAction(response.CAAbbreviation, response.CAText);
            switch (actionable.ActionType)
            {
                case EActionType.Survey:
                    // The stored rating is parsed with 1 as the default, so an empty response
                    // shows one lit star.
                    int rating = response.Response.CvtStrToInt(1);
                    ApplyRating(rating);
                    break;
                case EActionType.FreeText:
                    ApplyResultText(response.Response, response.ResponseType);
                    break;
                case EActionType.Number:
                    // Stored temperatures are in Celsius. The value is rounded to 2 places and
                    // then converted to Fahrenheit for display only, matching the unit of the
                    // limits; the stored response keeps its Celsius value.
                    string shownValue = response.Response;
                    if (m_celsiusConversionNecessary)
                    {
                        float val = response.Response.CvtStrToFloat(0);
                        val = val.RoundFloat(2);
                        shownValue = TemperatureUtils.ToFahrenheit(val).ToString();
                    }
                    ApplyResultText(shownValue, response.ResponseType);
                    break;
                case EActionType.Checkbox:
                case EActionType.YesNo:
                    ApplyCheckbox(response.Response, response.ResponseType);
                    break;
            }
        }


        /// <summary>
        /// Lays out the heading and info text in the top part of a grid, the type-specific controls
        /// below them, and under that the corrective action label and a row with the N/A and
        /// Corrective action buttons. The Comments toolbar item is added last.
        /// </summary>
        private void BuildUI()
        {
            StackLayout headingLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Center
            };
            m_headingLabel = new Label()
            {
                Text = m_actionable.DescriptionText.AddNewLines("|"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Uis.BiggerFontSize,
                TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            m_infoLabel = new Label
            {
                Text = m_actionable.DescriptionInfoText.AddNewLines("|"),
                FontSize = Uis.NormalFontSize,
                TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };
            headingLayout.Children.Add(m_headingLabel);
            headingLayout.Children.Add(m_infoLabel);

            StackLayout controlsLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical
            };
            controlsLayout.Padding = new Thickness(0, 10, 0, 0);

            AddActionableControls(controlsLayout, m_actionable);

            int topPad = 4;
            // iOS gets 20 extra points of top padding, giving 24 instead of 4.
            if (Device.RuntimePlatform == Device.iOS)
            {
                topPad += 20;
            }

            Grid parentGrid = new Grid()
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 400,
                Padding = new Thickness(4, topPad, 4, 0)
            };
            // The star heights 2 and 5 give the heading area 2/7 and the controls area 5/7 of the
            // grid's height.
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(5, GridUnitType.Star) });

            parentGrid.Children.Add(headingLayout, 0, 0);
            parentGrid.Children.Add(controlsLayout, 0, 1);

            double gridNaCaFontSize = Uis.BiggerFontSize;
            // The corrective action button height is the measured height of sample text at the
            // bigger font size, scaled by 1.4.
            double buttonH = Uis.GetButtonHeight("Ag", Uis.BiggerFontSize) * 1.4;

            m_corrActionLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                FontSize = Uis.BigFontSize
            };
            m_corrActionsButton = new Button()
            {
                Text = Xlt.M("CORRECTIVE_ACTION", "Corrective action"),
                FontSize = gridNaCaFontSize,
                HeightRequest = buttonH,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            m_naButton = new Button()
            {
                Text = Xlt.M("WORD_NA", "N/A"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid naCorrActionGrid = new Grid()
            {
                Margin = new Thickness(0, 4, 0, 8)
            };
            // Two equal star columns split the row evenly between the N/A button and the
            // Corrective action button.
            naCorrActionGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            naCorrActionGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            naCorrActionGrid.Children.Add(m_naButton, 0, 0);
            naCorrActionGrid.Children.Add(m_corrActionsButton, 1, 0);

            StackLayout stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                WidthRequest = 600
            };
            stackLayout.Children.Add(parentGrid);
            stackLayout.Children.Add(m_corrActionLabel);
            stackLayout.Children.Add(naCorrActionGrid);

            Content = stackLayout;

            ToolbarItem commentsItem = new ToolbarItem(Xlt.M("WORD_COMMENTS", "Comments"), null,
                () => { CommentsSelected(); }, ToolbarItemOrder.Default, 0)
            { Order = ToolbarItemOrder.Primary };
            ToolbarItems.Add(commentsItem);
        }

        /// <summary>
        /// Creates the input controls for the action type and stores them in the fields that the
        /// validation and Apply methods read. Types not handled here get no input, and
        /// ValidateAndAcceptItem accepts them as they are.
        /// </summary>
        private void AddActionableControls(StackLayout controlsLayout, FsmAdminActionable actionable)
        {
            if (actionable == null)
            {
                return;
            }
            switch (actionable.ActionType)
            {
                case EActionType.FreeText:
                case EActionType.Number:
                    bool numberEntry = (actionable.ActionType == EActionType.Number);
                    StackLayout textLayout = new StackLayout()
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        WidthRequest = 400
                    };
                    Xamarin.Forms.Keyboard kbd = numberEntry ? Xamarin.Forms.Keyboard.Numeric
                        : Xamarin.Forms.Keyboard.Text;
                    m_textField = new Entry()
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Keyboard = kbd,
                        Placeholder = Xlt.M("WORD_INPUT", "Input")
                    };
                    // The accept button exists only for text and number items. The other types
                    // complete from their own list selection or star tap.
                    m_acceptButton = new Button()
                    {
                        Text = "Accept",
                        HorizontalOptions = LayoutOptions.End,
                        TextColor = Xamarin.Forms.Color.Green,
                        FontAttributes = FontAttributes.Bold
                    };
                    textLayout.Children.Add(m_textField);
                    textLayout.Children.Add(m_acceptButton);

                    controlsLayout.Children.Add(textLayout);
                    if (numberEntry)
                    {
                        m_textLabel = new Label()
                        {
                            WidthRequest = 400,
                            HorizontalTextAlignment = TextAlignment.Center,
                            TextColor = Xamarin.Forms.Color.Gray
                        };
                        // The range label shows the limits already converted by ParseDataRange,
                        // together with the chosen units and precision.
                        m_textLabel.Text = RangeUtils.GetRangeLabel(m_minValue, m_maxValue, m_customUnits,
                            m_tempPrecision);
                        controlsLayout.Children.Add(m_textLabel);
                    }
                    break;
                case EActionType.Checkbox:
                case EActionType.YesNo:
                    m_listView = new ListView()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        RowHeight = (int)(56 * Uis.Scale)
                    };
                    m_listView.ItemSelected += ItemsListViewItemSelected;
                    m_listView.ItemTemplate = new DataTemplate(typeof(CustomListCell));
                    // Keys 1 and 0 are what ApplyCheckbox matches the parsed stored response
                    // against. Value holds the response string written when a row is selected.
                    m_allItems.Add(new SelListItem(1, Xlt.M("WORD_YES", "Yes"))
                    { Value = FsmActionableHistory.RespYes, ImageSource = "empty_32.png" });
                    m_allItems.Add(new SelListItem(0, Xlt.M("WORD_NO", "No"))
                    { Value = FsmActionableHistory.RespNo, ImageSource = "empty_32.png" });
                    m_listView.ItemsSource = m_allItems;
                    controlsLayout.Children.Add(m_listView);
                    break;
                case EActionType.Survey:
                    // Ratings ladder
                    TapGestureRecognizer ratingTapGesture = new TapGestureRecognizer();
                    ratingTapGesture.NumberOfTapsRequired = 1;
                    ratingTapGesture.Tapped += (s, e) => { RatingStarTapped(s); };
                    Grid ratingGrid = new Grid()
                    {
                        Margin = new Thickness(0, 4, 0, 4)
                    };

                    // The star count comes from the actionable's MaxValue and is passed through
                    // NumUtils.BoundValue with the limits 3 and 20.
                    int maxVal = (int)actionable.MaxValue;
                    maxVal = NumUtils.BoundValue(maxVal, 3, 20);
                    m_ratingImages = new List<Image>(maxVal);
                    for (int i = 0; i < maxVal; i++)
                    {
                        ratingGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                        // Stars start lit. ApplyPreviousState then sets them from the stored
                        // rating.
                        Image img = new Image() { Source = "rating_star_on_128.png", AutomationId = (i + 1).ToString() };
                        img.GestureRecognizers.Add(ratingTapGesture);
                        m_ratingImages.Add(img);
                        ratingGrid.Children.Add(img, i, 0);
                    }

                    controlsLayout.Children.Add(ratingGrid);
                    break;
            }
        }

        /// <summary>
        /// Row layout for the Yes/No list. Its image and label are bound to the ImageSource,
        /// IsImageVisible and Label properties of each SelListItem.
        /// </summary>
        public class CustomListCell : ViewCell
        {
            public CustomListCell()
            {
                StackLayout wrapper = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 2, 0, 2)
                };
                // Icon
                Image img = new Image()
                {
                    WidthRequest = (int)(32 * Uis.Scale),
                    HeightRequest = (int)(32 * Uis.Scale)
                };
                img.SetBinding(Image.SourceProperty, new Binding("ImageSource"));
                img.SetBinding(IsVisibleProperty, new Binding("IsImageVisible"));

                // Label
                StackLayout labelLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                Label label = new Label()
                {
                    FontSize = Uis.BigFontSize,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                label.SetBinding(Label.TextProperty, new Binding("Label"));
                labelLayout.Children.Add(label);

                wrapper.Children.Add(img);
                wrapper.Children.Add(labelLayout);
                View = wrapper;
            }
        }
    }
}
