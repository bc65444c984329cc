/*
 * Drives sign-in for the app. It builds the screen, restores saved credentials and settings, sends
 * a login request, and then routes the user either into the app or to the website, depending on
 * which button was pressed. In the app route a chain of asynchronous callbacks runs in order: a
 * super user first picks an account, then that account's details are loaded, then either the
 * dashboard opens or, for a container of type 3, a subaccount list is shown. Picking a subaccount
 * sends it through the same details step again. Each request step locks the UI before it starts
 * and its completion handler unlocks it. The steps share state through AppCache: its settings, the
 * signed-in user, the top container and the organization status.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Xamarin.Forms.Xaml;

using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using BelneZa.UI;
using BelneZa;


using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace ColdChain
{
    /// <summary>
    /// The login page.
    /// </summary>
    public class LoginPage : ContentPage
	{

        private Label                   m_headingLabel;                 // Text above user and password entry boxes
        private Entry                   m_userNameField;                // User name entry
        private Entry                   m_passwordField;                // Password entry
        private Button                  m_loginButton;                  // Sign in button
        private Button                  m_websiteButton;                // Website button

        private Label m_errorLabel;                                     // Message area

        private Switch                  m_rememberMeCheckbox;           // Remember me checkbox
        private Label                   m_rememberMeLabel;              // Remember me label

        private Label                   m_versionLabel;                 // Version number text


        /// <summary>
        /// Explicit login intent.
        /// </summary>
        private enum ELoginIntent
        {
            /// <summary>
            /// Intent to app.
            /// </summary>
            LoginToApp,

            /// <summary>
            /// Intent to website.
            /// </summary>
            LoginToWebsite            
        }

        /// <summary>
        /// BuildUI must run first, because LoadSettings and every later step write to the controls
        /// it creates. UpdateStatusLabel queues its text on the main thread, so the version label
        /// fills in after the constructor returns.
        /// </summary>
        public LoginPage()
        {
            // build UI
            BuildUI();

            // Restores the remember-me switch and the credentials. On a first run it also saves
            // the tablet scale default.
            LoadSettings();

            // compatibility
            Xlt.SignalErrors = false;

            // The language is forced to English on every start and applied before the common texts
            // are initialized, so later Xlt.M lookups resolve against that language.
            AppCache.Settings.LanguageCode = ELanguage.English;
            AppLang.ApplyLanguage(AppCache.Settings.LanguageCode);
            BelneZa.CommonXltTexts.Initialize();
            UpdateStatusLabel();

            // load home-brew images
            AppCache.LoadHbImages();

            //Hook up any events that need to run in response to a user gesture.
            m_loginButton.Clicked += (sender, e) =>
                                     {
                                         // Settings are saved before the enabled check, so the
                                         // remember-me choice and the typed credentials persist
                                         // even when the button is disabled and no login is
                                         // attempted.
                                         SaveSettings();
                                         if (m_loginButton.IsEnabled)
                                         {
                                             TryLogin(ELoginIntent.LoginToApp);
                                         }
                                     };

            //Hook up any events that need to run in response to a user gesture.
            m_websiteButton.Clicked += (sender, e) =>
            {
                // Same handling as the sign-in button. Only the intent passed to TryLogin differs,
                // and it decides which permission LoginCompleted checks and where a successful
                // login leads.
                SaveSettings();
                if (m_websiteButton.IsEnabled)
                {
                    TryLogin(ELoginIntent.LoginToWebsite);
                }
            };

        }

        /// <summary>
        /// When appearing, translate ui.
        /// </summary>
        protected override void OnAppearing()
        {
            // Runs each time this page becomes visible again, including on return from pages
            // pushed on top of it. This is what reapplies translations and font sizes after the
            // settings page changes them.
            base.OnAppearing();
            TranslateUi();
            ResizeUi();

            // This is async void and is not awaited, so the permission dialogs can appear while
            // the page is already usable. Exceptions are caught inside it.
            VerifyBluetoothPermissions();

            // Drops any Bluetooth link left open by pages such as quick temp or calibration. The
            // null-conditional call does nothing when no central interface is returned.
            BTFactory.GetBtCentralInterface()?.Disconnect();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Also disconnects on leaving, so pages pushed from here begin without a link
            // inherited from this page.
            BTFactory.GetBtCentralInterface()?.Disconnect();
        }

        /// <summary>
        /// Update UI strings.
        /// </summary>
        private void TranslateUi()
        {
            Title = Xlt.M("WORD_HOME", "Home");

            // The heading is a fixed string and does not go through Xlt, unlike the other texts
            // here.
            m_headingLabel.Text = "Fentetor ColdChain";
            m_rememberMeLabel.Text = Xlt.M("LOGIN_REMEMBER_ME", "remember me");
            m_userNameField.Placeholder = Xlt.M("LOGIN_USERNAME", "Username");
            m_passwordField.Placeholder = Xlt.M("LOGIN_PASSWORD", "Password");

            m_loginButton.Text = Xlt.M("LOGIN_SIGNIN", "Sign In");

            // Buttonize runs after the texts are set, so whatever styling it applies sees the
            // current label.
            m_loginButton.Buttonize();
            m_websiteButton.Buttonize();
        }

        /// <summary>
        /// The switch state comes from the saved settings, and credentials are shown only when it
        /// is on. With it off both fields are cleared, even though SaveSettings may have stored
        /// values for them.
        /// </summary>
        private void LoadSettings()
        {
            AppCache.LoadSettings();

            m_rememberMeCheckbox.IsToggled = AppCache.Settings.RememberMe;

            if (m_rememberMeCheckbox.IsToggled)
            {
                m_userNameField.Text = AppCache.Settings.UserName;
                m_passwordField.Text = AppCache.Settings.Password;
            }
            else
            {
                m_userNameField.Text = string.Empty;
                m_passwordField.Text = string.Empty;
            }

            // This runs after AppCache.LoadSettings, so the FirstRun flag it reads is the one just
            // loaded.
            FirstTimeInitialization();
        }

        private void FirstTimeInitialization()
        {
            // FirstRun is cleared and saved straight away, so the tablet scale default is applied
            // only once. After that, a user's own UiScale choice is not overwritten.
            if (AppCache.Settings.FirstRun)
            {
                AppCache.Settings.FirstRun = false;

                if (Device.Idiom == TargetIdiom.Tablet)
                {
                    // For example, a tablet with a base font size of 16 would render text at about
                    // 20 if Uis multiplies sizes by UiScale.
                    AppCache.Settings.UiScale = 1.25; // Increase default size for tablets
                }

                AppCache.SaveSettings();
            }
        }

        /// <summary>
        /// Stores the credentials whatever the state of the remember-me switch. Only LoadSettings
        /// decides whether to show them again.
        /// </summary>
        private void SaveSettings()
        {
            AppCache.Settings.RememberMe = m_rememberMeCheckbox.IsToggled;
            AppCache.Settings.UserName = m_userNameField.Text;
            AppCache.Settings.Password = m_passwordField.Text;

            AppCache.SaveSettings();
        }

        /// <summary>
        /// PushAsync finishes once the settings page is shown, not when it closes. So these two
        /// calls run right away, and OnAppearing reapplies them when the user comes back.
        /// </summary>
        private async void ShowSettingsScreen()
        {
            var settingsPage = new AppSettingsPage();
            await Navigation.PushAsync(settingsPage);
            TranslateUi();
            ResizeUi();
        }

        /// <summary>
        /// Menu choices are matched by their translated text. If two options were translated to the
        /// same string, the first matching branch would win.
        /// </summary>
        private async void ShowMenu()
        {
            string optBleQuickTemp = Xlt.M("MENU_QUICK_TEMP", "Quick temp");
            string optBleProbeCalibration = Xlt.M("MENU_PROBE_CALIBRATION", "Probe calibration");
            string optBleQualityTest = Xlt.M("MENU_BLE_QUALITY", "Bluetooth quality test");
            string optSettings = Xlt.M("WORD_SETTINGS", "Settings");
            string optInternalTests = "Tests";
            
            // This array sets both which choices the action sheet offers and the order they appear
            // in.
            var options = new List<string> {optBleQuickTemp, optBleProbeCalibration, optBleQualityTest, optSettings };

            // The cancel label is returned as the action when the user cancels. It matches none of
            // the branches below, so nothing happens.
            var action = await DisplayActionSheet(Xlt.M("WORD_MENU", "Menu"), Xlt.M("WORD_CANCEL", "Cancel"), null, options.ToArray());

            // The null check also covers the sheet being dismissed without a selection.
            if (action != null)
            {
                if (action.Equals(optBleQualityTest, StringComparison.CurrentCultureIgnoreCase))
                {
                    TempProbeUtils.TestBleQuality(Navigation, AppCache.Settings.ProbeType);
                }
                else if (action.Equals(optBleProbeCalibration, StringComparison.CurrentCultureIgnoreCase))
                {
                    // No context is passed for calibration here, unlike the quick temp call.
                    MiscUtils.PerformProbeCalibration(Navigation, null);
                }
                else if (action.Equals(optBleQuickTemp, StringComparison.CurrentCultureIgnoreCase))
                {
                    MiscUtils.PerformQuickTemp(Navigation);
                }
                else if (action.Equals(optSettings, StringComparison.CurrentCultureIgnoreCase))
                {
                    ShowSettingsScreen();
                }
                else if (action.Equals(optInternalTests, StringComparison.CurrentCultureIgnoreCase))
                {
                    Tests();
                }
            }
        }

        private void Tests()
        {
            TestChecklist();
        }

        /// <summary>
        /// Builds five fixed items, two of them unchecked and one with no detail text, then shows
        /// them in a checklist page. When the list is accepted, each item's label and checked state
        /// are reported in an alert.
        /// </summary>
        private void TestChecklist()
        {
            List<CheckListItem> items = new List<CheckListItem>();
            items.Add(new CheckListItem(1, "Item 1", true, "detail 1", "item_checked_128.png", "item_unchecked_128.png"));
            items.Add(new CheckListItem(2, "Item 2", true, null, "item_checked_128.png", "item_unchecked_128.png"));
            items.Add(new CheckListItem(3, "Item 3", false, "detail 3", "item_checked_128.png", "item_unchecked_128.png"));
            items.Add(new CheckListItem(4, "Item 4", true, "detail 4", "item_checked_128.png", "item_unchecked_128.png"));
            items.Add(new CheckListItem(5, "Item 5", false, "detail 5", "item_checked_128.png", "item_unchecked_128.png"));

            var page = new CheckListPage(items, "Test list", false);
            page.Accepted += (sender, e) =>
            {
                StringBuilder sBuilder = new StringBuilder();
                foreach (var item in e.Items)
                {
                    // Each line reads "Label: True" or "Label: False", so the five items give five
                    // lines.
                    sBuilder.Append(item.Label).Append(": ").Append(item.IsChecked).Append(Environment.NewLine);
                }

                DisplayAlert("Accepted", sBuilder.ToString(), "OK");
            };

            // The push is queued on the main thread because navigation must happen on the UI
            // thread.
            Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
        }


        /// <summary>
        /// Lists five actionable types, using each enum value cast to long as the item key. The
        /// selection is handed to ActionableTypeSelected.
        /// </summary>
        private void TestActionables()
        {
            List<SelListItem> items = new List<SelListItem>();
            items.Add(new SelListItem((long)EActionType.TempProbe, "Temperature actionable"));
            items.Add(new SelListItem((long)EActionType.YesNo, "Yes/No actionable"));
            items.Add(new SelListItem((long)EActionType.FreeText, "Free text actionable"));
            items.Add(new SelListItem((long)EActionType.Number, "Number actionable"));
            items.Add(new SelListItem((long)EActionType.Survey, "Survey actionable"));

            var page = new SelListPage(items);
            page.Title = "Actionable type";
            page.ItemSelected += (sender, e) => ActionableTypeSelected(e.SelectedItem);

            Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
        }

        /// <summary>
        /// Builds a sample actionable for the chosen type and opens the matching input page. Its
        /// completion is reported by OnPageOnComplete.
        /// </summary>
        private void ActionableTypeSelected(SelListItem selectedItem)
        {
            if (selectedItem != null)
            {
                FsmAdminActionable actionable = new FsmAdminActionable()
                {
                    DescriptionID            = "1",
                    ActionType               = (EActionType) (int) selectedItem.Key,
                    AdminOrgMasterPkey       = 1,
                    CorrectiveActionCategoryID = "5",
                    DescriptionText          = "Task item description appearing on reports",
                    DescriptionInfoText      = "Additional task item information, usually describing the action specifics",
                    DescriptionInfoTextLinkID= 0,
                    DescriptionTextLinkID    = 0,
                    MinValue                 = 0,
                    MaxValue                 = 0,
                    PKey                     = 0
                };

                // The key is cast from long through int to the enum. Only Survey, TempProbe and
                // Number get a range. YesNo and FreeText keep 0 to 0 from the initializer.
                switch ((EActionType) (int) selectedItem.Key)
                {
                    case EActionType.Survey:
                        actionable.MinValue = 1;
                        actionable.MaxValue = 8;
                        break;

                    case EActionType.TempProbe:
                        actionable.MinValue = 10;
                        actionable.MaxValue = 24;
                        break;

                    case EActionType.Number:
                        actionable.MinValue = 20;
                        actionable.MaxValue = 50;
                        break;
                }

                // A temperature probe gets its own page, with the probe type from settings. Every
                // other type uses the generic page, which takes the Celsius setting instead.
                if ((int)selectedItem.Key == (int)EActionType.TempProbe)
                {
                    var page = new ActionableTempPage("Temperature", actionable, null, null, null,
                        new ActionableTempParameters(null, AppCache.Settings.ProbeType));
                    page.Complete += OnPageOnComplete;

                    Navigation.PushAsync(page);
                }
                else
                {
                    var page = new ActionableItemPage("Action", actionable, null, null, null,
                        AppCache.Settings.UseCelsius);
                    page.Complete += OnPageOnComplete;

                    Navigation.PushAsync(page);
                }
            }
        }

        /// <summary>
        /// Formats the result of either actionable page into a multi-line summary. The result
        /// fields are read only when the page was accepted, so a cancelled page reports just
        /// "Accepted: False".
        /// </summary>
        private void OnPageOnComplete(object sender, ActionableResultEventArgs args)
        {
            var sb = new StringBuilder();
            sb.Append("Accepted: ").Append(args.Accepted).Append(Environment.NewLine);
            if (args.Accepted)
            {
                sb.Append("Response type: ").Append(args.Result.ResponseType).Append(Environment.NewLine);
                sb.Append("Display response: ").Append(FsmActionableHistory.GetActionableResultText(args.Result, AppCache.Settings.UseCelsius)).Append(Environment.NewLine);
                sb.Append("Raw response: ").Append(args.Result.Response).Append(Environment.NewLine);
                sb.Append("Comments: ").Append(args.Result.Comments).Append(Environment.NewLine);
                // The corrective action abbreviation and text are joined by one space, so "CA: "
                // is followed by a lone space when both are empty.
                sb.Append("CA: ").Append(args.Result.CAAbbreviation + " " + args.Result.CAText).Append(Environment.NewLine);
                sb.Append("Resp. source: ").Append(args.Result.ResponseSource).Append(Environment.NewLine);
            }

            
            UIUtils.ShowSuccess(sb.ToString());
        }

        /// <summary>
        /// Opens the Wi-Fi configuration page with an argument of 0.
        /// </summary>
        private void TestWiFiConfiguration()
        {
            WiFiConfigurationPage wifiConfigPage = new WiFiConfigurationPage(0);
            Navigation.PushAsync(wifiConfigPage);
        }

        /// <summary>
        /// Try go get the user signed in with the provided user credentials.
        /// </summary>
        private void TryLogin(ELoginIntent loginIntent)
        {
            // The raw entry texts are used without trimming, so a user name with leading or
            // trailing spaces is sent as typed.
            string userName = m_userNameField.Text;
            string password = m_passwordField.Text;

            // An empty or null field stops the attempt before the UI is locked, so the error shows
            // without any lock to release.
            if (string.IsNullOrEmpty(userName))
            {
                UIUtils.ShowError(Xlt.M("ERR_NAME_EMPTY", "Name cannot be empty"), 2000);
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                UIUtils.ShowError(Xlt.M("ERR_PASS_EMPTY", "Password cannot be empty"), 2000);
                return;
            }

            // clear rights
            AppCache.HbUser.UserRoles = new HBUserRoles();

            // The lock stays in place until LoginCompleted unlocks it as its first step.
            UIUtils.LockUI(true, Xlt.M("LOGIN_STARTED", "Sending login request"));

            var loginDataProvider = new LoginUserProvider();
            loginDataProvider.Feedback += (sender, e) => AddLogLine(e.Message);
            // The lambda captures loginIntent, so the completion handler knows which button
            // started this request.
            loginDataProvider.RequestComplete += (sender, args) => LoginCompleted(args, loginIntent);
            // RunAsync is not awaited. The outcome arrives only through RequestComplete.
            loginDataProvider.RunAsync(userName, password);
        }

        /// <summary>
        /// Login request completed.
        /// Negotiate login response.
        /// </summary>
        /// <param name="e">event args</param>
        /// <param name="loginIntent">login intent</param>
        private void LoginCompleted(ResponseDataEventArgs<LoginUserResponseData> e, ELoginIntent loginIntent)
        {
            // Unlocking first ensures every path below, whether error or navigation, starts with
            // the UI released.
            UIUtils.LockUI(false);

            if (e.IsHttpSuccess())
            {
                if (e.Response != null)
                {
                    // The code is compared as an int so that the special value -1, which has no
                    // named case, can be handled next to the named codes.
                    int rspCode = (int)e.Response.ResponseCode;

                    switch (rspCode)
                    {
                        case (int)LoginUserResponseData.ResponseCodes.Success: // success !
                            // The signed-in user is cached before any permission check, so the
                            // checks below and later pages read it from AppCache.
                            AppCache.HbUser = e.Response.HBUser;

                            if (loginIntent == ELoginIntent.LoginToApp)
                            {
                                if (AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobileLoginToApp))
                                {
                                    // A super user must choose an account from the full list.
                                    // Other users go straight to their own container.
                                    if (AppCache.HbUser.UserRoles.IsSuperUser())
                                    {
                                        GetListOfAccounts();
                                    }
                                    else
                                    {
                                        RequestAccountDetails(e.Response.HBUser.ContainerPKey);
                                    }
                                }
                                else
                                {
                                    UIUtils.ShowError(MiscUtils.GetPermissionErrorMessage(EPermissionEntity.MobileLoginToApp,
                                        Xlt.M("MSG_MOBILE_LOGIN", "Mobile app login")));
                                }
                            }
                            else
                            {
                                // The website route needs its own permission, separate from the
                                // one for app login.
                                if (AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobileLaunchColdChain))
                                {
                                    OpenColdChainWebsite();
                                }
                                else
                                {
                                    UIUtils.ShowError(MiscUtils.GetPermissionErrorMessage(EPermissionEntity.MobileLaunchColdChain,
                                        Xlt.M("MSG_LAUNCH_WEBSITE", "Launch ColdChain website")));
                                }
                            }

                            break;

                        case (int)LoginUserResponseData.ResponseCodes.UserNotFound: // user not found
                            UIUtils.ShowError(Xlt.M("ERR_USER_NOT_FOUND", "User not found"), 2000);
                            break;

                        case (int)LoginUserResponseData.ResponseCodes.InvalidPassword: // invalid name/password
                            UIUtils.ShowError(Xlt.M("ERR_INV_NAME_PASS", "Invalid user name or password"), 2000);
                            break;

                        case (int)LoginUserResponseData.ResponseCodes.NoRespFromServer: // no response
                            UIUtils.ShowError(Xlt.M("ERR_NO_SERVER_RESP", "No response from server"), 2000);
                            break;

                        case (int)LoginUserResponseData.ResponseCodes.AlreadyLoggedIn: // Already logged in
                            UIUtils.ShowError(Xlt.M("ERR_ALREADY_LOGGEDIN", "Already logged in"), 2000);
                            break;

                        // -1 is reported as a connection failure rather than a server code.
                        case -1: // Internal error
                            UIUtils.ShowError(Xlt.M("ERR_NO_CONN", "Unable to connect"), 2000);
                            break;

                        // Any other code is shown by its number. For example, code 7 gives "Login
                        // failed with code 7".
                        default:
                            UIUtils.ShowError(
                                string.Format(Xlt.M("ERR_LOGIN_ERR_CODE", "Login failed with code {0}"), rspCode), 2000);
                            break;
                    }
                }
                else
                {
                    // An HTTP success with no response body is reported the same way as the
                    // NoRespFromServer code.
                    UIUtils.ShowError(Xlt.M("ERR_NO_SERVER_RESP", "No response from server"), 2000);
                }
            }
            else // Http error
            {
                // On an HTTP failure the status message comes first. The server's response code is
                // added on a second line only when a response came back.
                var sb = new StringBuilder(e.GetStatusCodeMessage());
                if (e.Response != null)
                {
                    sb.Append("\n").Append(Xlt.M("ERR_SERVER_RESP_CODE", "Server response code:")).Append(" ").Append(e.Response.ResponseCode);
                }

                UIUtils.ShowError(sb.ToString(), 2000);
            }
        }

        /// <summary>
        /// Locks the UI and requests every container this user may see.
        /// EntityContainersRequestComplete releases the lock and builds the account picker.
        /// </summary>
        private void GetListOfAccounts()
        {
            UIUtils.LockUI(true, Xlt.M("LOGIN_LOADING_ACCOUNTS", "Loading list of accounts"));

            EntityContainersProvider companyProvider = new EntityContainersProvider();
            companyProvider.Feedback += FeedbackHandler;
            companyProvider.RequestComplete += EntityContainersRequestComplete;
            companyProvider.RunAsync();
        }

        /// <summary>
        /// Only status 200 with a non-null list builds the picker. Anything else, including an
        /// empty body, shows one error message.
        /// </summary>
        private void EntityContainersRequestComplete(object sender1, ResponseDataEventArgs<List<HBContainer>> e1)
        {
            UIUtils.LockUI(false);

            if ((e1.StatusCode == 200) && (e1.Response != null))
            {
                List<SelListItem> items = new List<SelListItem>();

                // sort by description
                e1.Response.Sort((c1, c2) =>
                {
                    // Containers are sorted in place by description, ignoring case, before the
                    // labels are built. A blank description then takes its place in the sort order
                    // where the empty string falls, not where its generated label would.
                    return string.Compare(c1.Description, c2.Description, StringComparison.CurrentCultureIgnoreCase);
                });

                foreach (HBContainer hbContainer in e1.Response)
                {
                    string label = hbContainer.Description;

                    // if the label/description is empty, use the pkey as the label
                    if (string.IsNullOrWhiteSpace(label))
                    {
                        // For example, a container with a blank description and Pkey 42 is
                        // labelled "(42)". If its Type is 3 it becomes "[Ent] (42)".
                        label = "(" + hbContainer.Pkey + ")";
                    }

                    if (hbContainer.Type == 3)
                    {
                        label = "[Ent] " + label;
                    }

                    SelListItem item = new SelListItem(hbContainer.Pkey, label);

                    StringBuilder detailText = new StringBuilder();

                    // The address is read without null checks, so each container is expected to
                    // carry administrative properties with an address.
                    Address addr = hbContainer.AdministrativeProperties.Address;

                    if (!string.IsNullOrEmpty(addr.City))
                    {
                        detailText.Append(addr.City);
                    }

                    if (!string.IsNullOrEmpty(addr.State))
                    {
                        // A separator goes in only when text is already present, so missing parts
                        // leave no stray commas. For example, City "X", an empty State and
                        // AddressLine1 "Y" give "X, Y".
                        if (detailText.Length > 0)
                        {
                            detailText.Append(", ");
                        }
                        detailText.Append(addr.State);
                    }

                    if (!string.IsNullOrEmpty(addr.AddressLine1))
                    {
                        if (detailText.Length > 0)
                        {
                            detailText.Append(", ");
                        }
                        detailText.Append(addr.AddressLine1);
                    }

                    item.DetailText = detailText.ToString();

                    items.Add(item);
                }

                var page = new SelListPage(items);
                page.Title = Xlt.M("LOGIN_SELECT_ACCOUNT", "Select the account");

                // Choosing an entry continues with AccountSelected, using the container Pkey as
                // the key.
                page.ItemSelected += (sender, e) => AccountSelected(e.SelectedItem);

                Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(page));
            }
            else
            {
                UIUtils.ShowError(Xlt.M("ERR_LOADING_ACCOUNTS", "Error reading list of accounts"), 2000);
            }
        }

        /// <summary>
        /// Ignores a null selection and any negative key. For example, a key of 0 is still
        /// requested, while -1 does nothing.
        /// </summary>
        private void AccountSelected(SelListItem selectedItem)
        {
            if (selectedItem != null)
            {
                long topContainer = selectedItem.Key;
                if (topContainer >= 0)
                {
                    RequestAccountDetails(topContainer);
                }
            }
        }

        /// <summary>
        /// The Completed handler is attached before the lock and the load start, so a completion
        /// that fires quickly is not missed.
        /// </summary>
        private void RequestAccountDetails(long topContainer)
        {
            var agent = new AppDataAgent();
            agent.Feedback += FeedbackHandler;
            agent.Completed += (sender, e) =>
            {
                // Account's list of entities is loaded here
                UIUtils.LockUI(false);
                // On success ShowDashboard decides the next page from what the load left in
                // AppCache.TopContainer. On failure the agent's own message is shown.
                if (e.Success)
                {
                    ShowDashboard();
                }
                else
                {
                    UIUtils.ShowError(e.Message, 2000);
                }
            };
            UIUtils.LockUI(true, Xlt.M("LOGIN_LOADING_ACCOUNT_DETAILS", "Requesting account details"));
            // Loads the container tree under the given key. Both the super-user and regular-user
            // routes end up here.
            agent.LoadEntityFlatTree(topContainer);
        }

        /// <summary>
        /// Show original dasharoard or subaccounts, if account type is org.
        /// </summary>
        private void ShowDashboard()
        {
            // Unlocks again even though the caller already has, so this method is harmless when
            // called on its own.
            UIUtils.LockUI(false);

            // A top container of type 3 is not opened directly. Its subaccounts are fetched, and
            // the user continues from one of them.
            if (AppCache.TopContainer.Type == 3)
            {
                LoadOrgData(AppCache.TopContainer.Pkey);
            }
            else
            {
                // show main page
                var page = new DashboardPage();

                Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(page));
            }
        }

        /// <summary>
        /// Load org status
        /// </summary>
        /// <param name="containerPKey">container key</param>
        private void LoadOrgData(long containerPKey)
        {
            var agent = new AppDataAgent();
            agent.Feedback += FeedbackHandler;
            agent.Completed += (s1, e1) =>
            {
                // Account's list of entities is loaded here
                UIUtils.LockUI(false);
                if (e1.Success)
                {
                    // The data is read from AppCache.OrgStatus, not from the event, so the status
                    // load is expected to fill that cache.
                    OrgStatusResponseData statusData = AppCache.OrgStatus;

                    // If the status or its account list is missing after a successful load,
                    // nothing is shown and the user stays on this page.
                    if (statusData?.ListAccountStatuses != null)
                    {
                        var items = new List<SelListItem>();

                        foreach (AccountStatus accnt in statusData.ListAccountStatuses)
                        {
                            if (accnt.AccountType == 1)
                            {
                                items.Add(new SelListItem(accnt.ContainerPkey, accnt.BusinessName));
                            }
                        }

                        if (items.Count == 0)
                        {
                            UIUtils.ShowError("No subaccounts found", 2000);
                        }
                        else if (items.Count == 1)
                        {
                            // A single subaccount skips the picker and loads straight away.
                            AccountSelected(items[0]);
                        }
                        else
                        {
                            // sort by label
                            items.Sort((a, b) => { return string.Compare(a.Label, b.Label, StringComparison.CurrentCultureIgnoreCase); });

                            var page = new SelListPage(items);
                            page.Title = "Subaccounts";

                            page.ItemSelected += (s2, e2) => AccountSelected(e2.SelectedItem);

                            Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(page));
                        }
                    }
                }
                else
                {
                    UIUtils.ShowError(e1.Message, 2000);

                }
            };
            UIUtils.LockUI(true, "Requesting organization state");
            agent.LoadOrgStatus(containerPKey);
        }

        /// <summary>
        /// Builds the website login address from the current field texts, not the saved settings,
        /// and opens it in an in-app web view.
        /// </summary>
        private void OpenColdChainWebsite()
        {
            string url = BuildColdChainPageUrl(m_userNameField.Text, m_passwordField.Text);

            var page = new WebviewPage("ColdChain", url);
            Device.BeginInvokeOnMainThread(() => Navigation.PushAsync(page));
        }


        /// <summary>
        /// Each credential is encrypted with CryptUtils and then URI-escaped, so characters such as
        /// '+', '/' or '=' in the encrypted text survive as query values.
        /// </summary>
        private string BuildColdChainPageUrl(string user, string pass)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SessionId=").Append(Uri.EscapeDataString(CryptUtils.EncryptString(user)));
            sb.Append("&SessionToken=").Append(Uri.EscapeDataString(CryptUtils.EncryptString(pass)));

            string url = "https://login.tempportal.example/Account/LoginMobile/?" + sb;
            return url;
        }
        
        /// <summary>
        /// Builds the page as a two-row grid. The top row holds the heading, the credential fields
        /// and two equal-width buttons. The bottom row holds the error label, the remember-me
        /// switch and a logo and version strip. A toolbar item opens the menu.
        /// </summary>
        private void BuildUI()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            // A width request of 600 with centered options limits how wide the form grows on large
            // screens.
            var layout = new StackLayout                            // Main view
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 600
            };


            m_headingLabel = new Label
            {
                Text = "Fentetor ColdChain",
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            layout.Children.Add(m_headingLabel);

            m_userNameField = new Entry
            {
                Placeholder = Xlt.M("LOGIN_USERNAME", "Username"),
                Keyboard = Keyboard.Email
            };
            layout.Children.Add(m_userNameField);

            m_passwordField = new Entry
            {
                Placeholder = Xlt.M("LOGIN_PASSWORD", "Password"),
                IsPassword = true,
            };
            layout.Children.Add(m_passwordField);

            m_loginButton = new Button
            {
                Text = Xlt.M("LOGIN_SIGNIN", "Sign In"),
                FontSize = Uis.BigFontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ImageSource = "glyph_app_32.png"
            };

            m_websiteButton = new Button
            {
                Text = Xlt.M("LOGIN_WEBSITE", "Website"),
                FontSize = Uis.BigFontSize,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ImageSource = "glyph_web_32.png"
            };

            // login / signout buttons
            Grid loginButtons = new Grid { Margin = new Thickness(0, 4, 0, 0) };
            // Two columns of equal star width split the row in half, one for each button.
            loginButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            loginButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            loginButtons.Children.Add(m_loginButton, 0, 0);
            loginButtons.Children.Add(m_websiteButton, 1, 0);

            layout.Children.Add(loginButtons);


            var bottomFieldsLayout = new StackLayout
            {
            };

            // Error label: invisible initially
            m_errorLabel = new Label          // Error message
            {
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = Uis.BigFontSize,
                TextColor = Color.Red,
                IsVisible = false,
                Text = ""
            };

            // At the bottom of the layout, we have another layout containing the remember me functionality.
            // Note the StackLayout orientation is horizontal in this case.
            var cbLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.EndAndExpand, //Will place this one at the end of the view.
            };

            m_rememberMeCheckbox = new Switch { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center };

            m_rememberMeLabel = new Label
            {
                Text = Xlt.M("LOGIN_REMEMBER_ME", "remember me"),
                VerticalOptions = LayoutOptions.Center,
                FontSize = Uis.NormalFontSize
            };

            cbLayout.Children.Add(m_rememberMeCheckbox);
            cbLayout.Children.Add(m_rememberMeLabel);

            var versionLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(4, 10, 4, 4)
            };

            m_versionLabel = new Label
            {
                TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Remark),
                FontSize = Uis.SmallFontSize,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            var image3 = new Image { HeightRequest = 30 };
            image3.Source = ImageSource.FromFile("SafeTemps_h45.png");
            image3.HorizontalOptions = LayoutOptions.Start;

            var image2 = new Image { HeightRequest = 30 };
            image2.Source = ImageSource.FromFile("FentetorLogo_208x64.png");
            image2.HorizontalOptions = LayoutOptions.End;

            versionLayout.Children.Add(image3);
            versionLayout.Children.Add(m_versionLabel);
            versionLayout.Children.Add(image2);

            bottomFieldsLayout.Children.Add(m_errorLabel);
            bottomFieldsLayout.Children.Add(cbLayout);
            bottomFieldsLayout.Children.Add(versionLayout);


            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // On iOS the top padding becomes 24 instead of 4, adding 20 so the content clears the
            // status bar area.
            int spaceAtTop = 4;
            if (Device.RuntimePlatform == Device.iOS)
            {
                spaceAtTop += 20;
            }
            grid.Padding = new Thickness(4, spaceAtTop, 4, 0);

            // Star heights of 3 and 2 give the top section three fifths of the height and the
            // bottom section two fifths.
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(3, GridUnitType.Star)});
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });

            grid.Children.Add(layout , 0, 0);
            grid.Children.Add(bottomFieldsLayout, 0, 1);

            // Add the layout to the ContentPage
            Content = grid;

            // ShowMenu is passed as the toolbar command, so each tap opens the action sheet.
            var btn = new ToolbarItem(Xlt.M("WORD_MENU", "Menu"), "ic_action_menu.png", ShowMenu,  ToolbarItemOrder.Default, 0) { Order = ToolbarItemOrder.Primary };
            ToolbarItems.Add(btn);
        }

        /// <summary>
        /// Resize UI (mainly fonts)
        /// </summary>
        private void ResizeUi()
        {
            m_headingLabel.FontSize = Uis.BigFontSize;
            m_userNameField.FontSize = Uis.BigFontSize;
            m_passwordField.FontSize = Uis.BigFontSize;

            m_loginButton.FontSize = Uis.BigFontSize;
            m_websiteButton.FontSize = Uis.BigFontSize;

            m_rememberMeLabel.FontSize = Uis.NormalFontSize;
            m_versionLabel.FontSize = Uis.MicroFontSize;

            // Entry heights are 1.75 times the font size. For example, a font size of 20 gives a
            // height of 35.
            m_userNameField.HeightRequest = m_userNameField.FontSize * 1.75;
            m_passwordField.HeightRequest = m_passwordField.FontSize * 1.75;
            // The button height is measured from "Ag", so it fits both ascenders and descenders.
            // The website button copies it so the two buttons match.
            m_loginButton.HeightRequest = Uis.GetButtonHeight("Ag", m_loginButton.FontSize);
            m_websiteButton.HeightRequest = m_loginButton.HeightRequest;
            // Forces a layout pass so the new height requests take effect now, not at the next
            // layout change.
            ForceLayout();      // make sure layout is refreshed
        }


        /// <summary>
        /// The version text is built and assigned on the main thread. It uses the current year from
        /// the device clock.
        /// </summary>
        private void UpdateStatusLabel()
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    m_versionLabel.Text =
                        "ColdChain v." + PSpecific.AppVersion() + $", Copyright © 2016, {DateTime.Now.Year}" +
                        " Fentetor Int'l.";
                });
            }
            catch (Exception e)
            {
                // If scheduling fails, the exception message is shown in the version label
                // instead.
                m_versionLabel.Text = e.Message;
            }
        }

        /// <summary>
        /// Async check if has been gratned the "location" permission
        /// </summary>
        private async void VerifyBluetoothPermissions()
        {
            try
            {
                // Check if the app has permission to use our Bluetooth 4
                // Needed: To be able to scan for BLE devices..
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                // The label reflects the current status even when no request follows.
                ShowLocationPermissionStatus(status == PermissionStatus.Granted);

                if (status != PermissionStatus.Granted)
                {
                    // DisplayAlert is a Xamarin method asking 'yes/no' - always an async call
                    await DisplayAlert("Missing location permission",
                        "In order to use Bluetooth this app needs to be granted the 'Location' permission.\n\nPlease choose 'Allow' when asked.",
                        "OK");

                    // Try request permission
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Location);

                    //
                    // If we don't get a result for some strange reason - try to manually check..
                    //
                    if (results.ContainsKey(Permission.Location))
                        status = results[Permission.Location];
                    else status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Location);

                    ShowLocationPermissionStatus(status == PermissionStatus.Granted);

                    // After a refusal the user is told once per appearance. Because this runs from
                    // OnAppearing, returning to the page asks again.
                    if (status != PermissionStatus.Granted)
                    {
                        await DisplayAlert("Location Permission Denied",
                            "The application will not be able to use Bluetooth.\n\nYou can kill the application, re-launch it and try again.",
                            "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Because this method is async void, catching here keeps a permission error from
                // going unhandled.
                UIUtils.ShowError("Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Show location permission status on UI
        /// </summary>
        /// <param name="isGranted">gratned?</param>
        private void ShowLocationPermissionStatus(bool isGranted)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isGranted)
                {
                    m_errorLabel.IsVisible = false;
                }
                else
                {
                    m_errorLabel.IsVisible = true;
                    m_errorLabel.Text = "ERROR  App permission to use Bluetooth not granted";
                }
            });
        }

        #region Feedback support methods

        // Intercept event from agent
        private void FeedbackHandler(object sender, FeedbackEventArgs e)
        {
        }

        private void ClearLog()
        {
        }

        /// <summary>
        /// Add a new line in log screen. Index is auto trimmed
        /// </summary>
        /// <param name="message">message</param>
        private void AddLogLine(string message)
        {
        }

        /// <summary>
        /// Add new line in log
        /// </summary>
        /// <typeparam name="T">value type</typeparam>
        /// <param name="prefix">prefix message</param>
        /// <param name="value">the value</param>
        private void AddLogLine<T>(string prefix, T value)
        {
            AddLogLine(string.Format("{0}: {1}", prefix, value));
        }
        #endregion
    }
}
