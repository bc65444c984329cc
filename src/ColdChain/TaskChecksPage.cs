/*
 * Runs a check session for one scheduled task: the user picks a unit, records a probe temperature
 * or an action result for each of its items, and completes the unit, which uploads that unit's
 * data. The constructor receives the TaskCheckData. OnAppearing then either activates the only
 * unit or opens the unit picker. Tapping an item pushes a probe, action or corrective-action page,
 * and that page's callback stores the result and calls ItemCheckPerformed. Completing a unit sends
 * temperatures first and actionables second, and only when both succeed marks the unit sent and
 * moves on to the next unit or closes the task. m_currentUnit and m_currentItems hold the active
 * unit and the list's copy of its items, and UpdateUI re-derives the button states from them after
 * each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using EldeLio.AppUtils;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;

using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

using EldeLio.Models.AdminObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using EldeLio.TempProbe;
using EldeLio.Events;

using BelneZa;
using BelneZa.BLE.Xamarin;

namespace ColdChain
{
    /// <summary>
    /// Page that walks through the units of a TaskCheckData one at a time and keeps the list, the
    /// buttons and the status label in step with the active unit.
    /// </summary>
    public class TaskChecksPage : ContentPage
    {
        private ListView m_listView;
        private Button m_unitsButton;
        private Button m_unitCompleteButton;
        private Button m_unitOnHoldButton;
        private Label m_statusLabel;

        /// <summary>
        /// Replaced by demo data when ActivateUnit runs with a null value.
        /// </summary>
        private TaskCheckData m_allData;            // carries the units and items to be sent
        /// <summary>
        /// Set only by BuildDemoItems; when true, UnitCompleteButtonClicked imitates a send with a
        /// delay instead of calling the providers.
        /// </summary>
        private bool m_isDemo;

        /// <summary>
        /// Active unit, or null when no unit name matched in ActivateUnit; ItemSelected, UpdateUI
        /// and the send chain read it.
        /// </summary>
        private TaskCheckUnit m_currentUnit;

        /// <summary>
        /// Bound as the list view's ItemsSource; it holds the same item objects as
        /// m_currentUnit.Items, so results written to an item change the unit's data, but
        /// SortTaskItems reorders only this collection.
        /// </summary>
        private readonly ObservableCollection<TaskCheckItemBase> m_currentItems;
        private readonly FsmScheduleTask m_fsmTask;
        /// <summary>
        /// True only when the task's time frame is Daily; a null task gives false. It controls the
        /// on-hold button, on-hold storage and sending each item as soon as it is checked.
        /// </summary>
        private readonly bool m_onHoldAvailable;
        /// <summary>
        /// Captured once in the constructor; ItemSelected uses it to block every item action for a
        /// read-only user.
        /// </summary>
        private readonly bool m_readOnlyUser;
        /// <summary>
        /// Lets OnAppearing run its setup only once, so returning from pushed probe or picker pages
        /// does not reopen the unit picker.
        /// </summary>
        private bool m_firstAppearance = true;

        public TaskChecksPage(TaskCheckData data, string title, FsmScheduleTask fsmTask)
        {
            // Must be set before BuildUI, because BuildUI reads it to decide whether the on-hold
            // button is added to the button row.
            m_onHoldAvailable = (fsmTask?.TimeFrame) == ETaskTimeFrame.Daily;

            BuildUI();

            NavigationPage.SetHasBackButton(this, false);
            Title = title;

            m_allData = data;
            m_fsmTask = fsmTask;

            // Created after BuildUI so that m_listView already exists when it is bound as the item
            // source on the next line.
            m_currentItems = new ObservableCollection<TaskCheckItemBase>();   // fills in when units load
            m_listView.ItemsSource = m_currentItems;

            m_unitsButton.Clicked += SelectUnitClicked;
            m_listView.ItemTapped += ItemSelected;

            m_unitCompleteButton.Clicked += UnitCompleteButtonClicked;
            m_unitOnHoldButton.Clicked += UnitOnHoldButtonOnClicked;

            m_readOnlyUser = AppCache.HbUser.HasGroupRestriction(EPermissionEntity.MobileRestrictionReadOnlyUser);
            // Daily tasks are stored as on-hold tasks on creation together with the account's
            // local day start time, so later SaveOnHoldTasks calls persist progress made on this
            // same data object.
            if(m_onHoldAvailable)
            {
                // save the task in the on hold tasks
                AppStorage.OnHoldTasks.AddTask(m_fsmTask, m_allData, 
                    AppCache.TopContainer.AccountProperties.LocalDayStartTime);
            }
        }

        /// <summary>
        /// Leaves the page while keeping progress: the task was already registered in the on-hold
        /// store by the constructor, so saving here and popping is enough to resume it later.
        /// </summary>
        private async void UnitOnHoldButtonOnClicked(object sender, EventArgs eventArgs)
        {
            // Guard for non-daily tasks; in that case BuildUI never adds this button to the
            // layout.
            if (m_onHoldAvailable == false)
            {
                return;
            }
            AppStorage.SaveOnHoldTasks();
            await Navigation.PopAsync();
        }


        /// <summary>
        /// Setup is deferred to the first appearance so the page is already on the navigation stack
        /// when SelectUnit pushes the picker.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (m_firstAppearance)
            {
                UIUtils.Buttonize(m_unitCompleteButton);
                UIUtils.Buttonize(m_unitOnHoldButton);
                UIUtils.Buttonize(m_unitsButton);
                m_firstAppearance = false;

                // With two or more units the user chooses one first; with one unit or none,
                // ActivateUnit(null) picks the first unit if there is one.
                if (m_allData.Units.Count > 1)
                {
                    SelectUnit();
                }
                else
                {
                    ActivateUnit(null);
                }
            }
        }

        /// <summary>
        /// Builds two fixed units of temperature items, each with an id, a name and a min/max
        /// range, and switches the page into demo mode; ActivateUnit calls it when there is no
        /// data.
        /// </summary>
        private void BuildDemoItems()
        {
            m_allData = new TaskCheckData();
            m_isDemo = true;

            var unit = new TaskCheckUnit() { UnitName = "Deli" };

            unit.Items.Add(new TaskCheckItemTemperature(1, "Blackforest Ham", 0, 10));
            unit.Items.Add(new TaskCheckItemTemperature(2, "Mayonnaise", 2, 20));
            unit.Items.Add(new TaskCheckItemTemperature(3, "Pickled eggs", -12, -10));
            unit.Items.Add(new TaskCheckItemTemperature(4, "Roast beef", 4, 30));

            m_allData.Units.Add(unit);

            unit = new TaskCheckUnit() { UnitName = "Hot Holding" };
            unit.Items.Add(new TaskCheckItemTemperature(6, "Bean soup", 50, 65));
            unit.Items.Add(new TaskCheckItemTemperature(5, "Cabbage rolls", 50, 65));

            m_allData.Units.Add(unit);
        }

        /// <summary>
        /// Action sheet behind the toolbar Menu item. The choice is matched by comparing the
        /// returned text with each option label. Cancel and dismissal match no option, so nothing
        /// happens.
        /// </summary>
        private async void ShowMenu()
        {
            // The first option's label comes from the current unit setting, so the label it shows
            // changes after each toggle.
            var temperatureUnitToggleOption = TemperatureUtils.GetUnitsLabel(AppCache.Settings.UseCelsius);
            var bleProbeCalibrationOption = Xlt.M("MENU_PROBE_CALIBRATION", "Probe calibration");
            var reopenUnitOption = Xlt.M("TASKS_REOPEN_UNIT", "Re-open unit");
            var exitTempCheckOption = Xlt.M("TASKS_ASK_EXIT", "Exit task check");

            var action = await DisplayActionSheet(
                Xlt.M("WORD_MENU", "Menu"),
                Xlt.M("WORD_CANCEL", "Cancel"), null,
                temperatureUnitToggleOption,
                bleProbeCalibrationOption,
                reopenUnitOption,
                exitTempCheckOption);
            if (action != null)
            {
                if (action.Equals(bleProbeCalibrationOption, StringComparison.InvariantCultureIgnoreCase))
                {
                    MiscUtils.PerformProbeCalibration(Navigation);
                }
                else if (action.Equals(temperatureUnitToggleOption, StringComparison.InvariantCultureIgnoreCase))
                {
                    ToggleTempUnits();
                }
                else if (action.Equals(reopenUnitOption, StringComparison.InvariantCultureIgnoreCase))
                {
                    ReopenUnit();
                }
                else if (action.Equals(exitTempCheckOption, StringComparison.InvariantCultureIgnoreCase))
                {
                    ExitTempCheckOptionSelected();
                }
            }
        }

        /// <summary>
        /// Flips the app-wide unit setting and refreshes every visible row; MeasureSpTempUsingProbe
        /// also calls this when the probe page returns with the other unit.
        /// </summary>
        private void ToggleTempUnits()
        {
            AppCache.Settings.UseCelsius = !AppCache.Settings.UseCelsius;
            RepaintList();
        }

        /// <summary>
        /// Returning false lets the default back navigation run, which happens once every unit has
        /// been sent; otherwise navigation is cancelled and the exit confirmation is shown.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (m_allData.AreAllUnitsSent() == true)
            {
                return false;
            }

            // AskExit marshals its dialog onto the main thread itself, so running it on a plain
            // thread only keeps this override from waiting for the alert.
            var t = new Thread(AskExit);
            t.Start();
            return true;
        }

        //'selectedItem' can be either TaskCheckItemTemperature or TaskCheckItemActionable
        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            // The tap handling runs on the main thread because it changes the selection and pushes
            // pages.
            Device.BeginInvokeOnMainThread(() =>
            {
                // Clearing the selection lets the same row be tapped again after its page returns.
                m_listView.SelectedItem = null;     // de-select upon return

                // Items of a completed unit can't be changed until the unit is re-opened from the
                // menu.
                if (m_currentUnit.IsSent == true)
                {
                    UIUtils.ShowSuccess(Xlt.M("ERR_UNIT_COMPLETED", "Unit already completed"));
                    return;
                }

                // check if read-only user
                if (m_readOnlyUser == false)
                {
                    // Temperature items go to the probe page and actionable items to
                    // ProcessActionable; a tapped item of any other type does nothing.
                    if (e.Item is TaskCheckItemTemperature)
                    {
                        MeasureSpTempUsingProbe((TaskCheckItemTemperature)e.Item);
                        return;
                    }

                    if (e.Item is TaskCheckItemActionable)
                    {
                        ProcessActionable((TaskCheckItemActionable)e.Item);
                        return;
                    }
                }
                else
                {
                    // read only user restriction
                    UIUtils.ShowError(
                        MiscUtils.GetRestrictionErrorMessage(
                            EPermissionEntity.MobileRestrictionReadOnlyUser, Xlt.M(
                                "MSG_READ_ONLY_USER", "Read-only user")), 3000);
                }
            });
        }

        /// <summary>
        /// Asks each item in the current list to refresh its temperature display after the unit
        /// setting changed; items of other units are not touched here.
        /// </summary>
        private void RepaintList()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                foreach (var item in m_currentItems)
                {
                    item.TempMeasureUnitsChanged();
                }
            });
        }

        /// <summary>
        /// Clears only the unit's sent flag, not the items' flags, so the unit can be edited and
        /// completed again. UpdateUI then enables Complete unit if at least one item is checked.
        /// </summary>
        private void ReopenUnit()
        {
            if (m_currentUnit != null)
            {
                if (m_currentUnit.IsSent == true)
                {
                    m_currentUnit.IsSent = false;
                    UpdateUI();
                }
                else
                {
                    UIUtils.ShowError(Xlt.M("TASKS_UNIT_NOT_COMPLETED", "Unit has not been completed yet"));
                }
            }
        }

        /// <summary>
        /// True as soon as any item in the current list has IsCheckDone set; UpdateUI uses it to
        /// decide whether Complete unit is enabled.
        /// </summary>
        private bool CheckCurrentUnitTempCheckStarted()
        {
            if (m_currentItems == null)
            {
                return false;
            }
            var hasSth = false;

            foreach (var item in m_currentItems)
            {
                if (item.IsCheckDone == true)
                {
                    hasSth = true;
                    break;
                }
            }
            return hasSth;
        }

        /// <summary>
        /// Decides whether to ask before completing. With no task, or an AdHoc task, the answer is
        /// always true. For any other time frame, every item must have IsCheckDone; for example, 3
        /// of 4 done gives false.
        /// </summary>
        private bool CheckCurrentUnitTempCheckCompleted()
        {
            if (m_currentItems == null)
            {
                return false;
            } 
            var fReturn = true;

            // a daily task has to be completed, no problem with ad-hoc
            if(m_fsmTask != null && m_fsmTask.TimeFrame != ETaskTimeFrame.AdHoc)
            {
                foreach (var item in m_currentItems)
                {
                    if (item.IsCheckDone == false)
                    {
                        fReturn = false;
                        break;
                    }
                }
            }

            return fReturn;
        }

        /// <summary>
        /// From the menu: once all units are sent the page just closes; otherwise the same
        /// confirmation as the back button is shown.
        /// </summary>
        private void ExitTempCheckOptionSelected()
        {
            if (m_allData.AreAllUnitsSent() == true)
            {
                Device.BeginInvokeOnMainThread(async () => { await Navigation.PopAsync(); });
                return;
            }
            AskExit();
        }

        /// <summary>
        /// Chooses the warning text from the data's state: when all items are checked but some unit
        /// is unsent, the warning says so; otherwise it says not all items are checked. The page is
        /// popped only when the user answers Yes.
        /// </summary>
        private void AskExit()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                string msg;
                if (m_allData.AreAllItemsChecked() == true)
                {
                    // all items checked - some units not sent
                    msg = Xlt.M("MSG_NOT_ALL_SENT", "Not all items have been sent") + ".\n" + Xlt.M("MSG_CONFIRM_EXIT", "Are you sure you want to exit?");
                }
                else
                {
                    // not all items checked
                    msg = Xlt.M("MSG_NOT_ALL_CHECKED", "Not all items have been checked") + ".\n" + Xlt.M("MSG_CONFIRM_EXIT", "Are you sure you want to exit?");
                }

                if (await DisplayAlert(Xlt.M("WORD_WARNING", "Warning"), msg, Xlt.M("WORD_YES", "Yes"), Xlt.M("WORD_NO", "No")))
                {
                    await Navigation.PopAsync();
                }
            });
        }

        // user wishes to change to a different unit
        private void SelectUnitClicked(object sender, EventArgs e)
        {
            SelectUnit();
        }


        /// <summary>
        /// Builds the unit picker. Each row gets the unit name and a progress label, plus an icon:
        /// OK when the unit is sent and all its items are checked, warning when it is sent with
        /// fewer checked, and unknown when it is not sent.
        /// </summary>
        private void SelectUnit()
        {
            if (m_allData.Units.Count > 1)
            {
                var items = new List<SelListItem>();
                foreach (var u in m_allData.Units)
                {
                    // get label
                    var label = FsmScheduleUtils.GetUnitProgressLabel(u);
                    // Every row uses key 0, so the picked unit is identified by its text;
                    // ActivateUnit matches that text against unit names without regard to case.
                    var item = new SelListItem(0, u.UnitName, label);

                    if (u.IsSent == true)
                    {
                        var allItems = u.TotalItems();
                        // Uses >= so a checked count equal to the total counts as complete; for
                        // example, 5 of 5 gives OK and 4 of 5 gives warning.
                        if (u.TotalCheckedItems() >= allItems)
                        {
                            item.ImageSource = AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempOk);
                        }
                        else
                        {
                            item.ImageSource = AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempWarning);
                        }
                    }
                    else
                    {
                        item.ImageSource = AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempUnknown);
                    }
                    items.Add(item);
                }

                var page = new SelListPage(items, Xlt.M("MSG_SEL_UNIT", "Select the unit"), false);
                page.ItemSelected += (sender1, e1) =>
                {
                    ActivateUnit(e1.SelectedItem.Label);
                };
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushAsync(page);
                });
            }
            else if (m_allData.Units.Count == 1)
            {
                UIUtils.ShowSuccess(Xlt.M("MSG_NO_MORE_UNITS", "No more units exist"));
            }
            else
            {
                UIUtils.ShowError(Xlt.M("ERR_NO_UNITS", "No units found"));
            }
        }

        // can provide null as a unit name - will pick the first unit in such case
        private void ActivateUnit(string unitName)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_allData != null)
                {
                    // Cleared before matching so the previous unit's rows never remain, even when
                    // no unit matches.
                    m_currentItems.Clear();
                    if (String.IsNullOrEmpty(unitName) == true && m_allData.Units.Count > 0)
                    {
                        unitName = m_allData.Units[0].UnitName;
                    }
                    var matchingUnit = m_allData.Units.FirstOrDefault(u => u.UnitName.Equals(unitName, StringComparison.InvariantCultureIgnoreCase));
                    if (matchingUnit != null)
                    {
                        m_currentUnit = matchingUnit;
                        foreach (var item in matchingUnit.Items)
                        {
                            m_currentItems.Add(item);
                        }
                        // Passing null as the most recent item moves every checked item below the
                        // unchecked ones, keeping their relative order.
                        SortTaskItems(m_currentItems, null);
                    }
                    else
                    {
                        m_currentUnit = null;
                    }
                }
                else
                {
                    BuildDemoItems();
                }
                UpdateUI();
            });
        }

        /// <summary>
        /// Opens the probe page for one temperature item. Its limits, image, unit preference and
        /// last probe come from the item and app settings, and manual input is allowed.
        /// </summary>
        private void MeasureSpTempUsingProbe(TaskCheckItemTemperature logItem)
        {
            var prodName = logItem.ItemName;
            var param = new TempProbeParameters()
            {
                ProbeType = AppCache.Settings.ProbeType,
                MinTemperature = logItem.MinTemperatureReq,
                MaxTemperature = logItem.MaxTemperatureReq,
                DemoMode = false,
                LastUsedProbe = AppCache.Settings.LastUsedProbe,
                ProductName = prodName,
                ProductImageSource = String.Empty,
                ProductImageBytes = AppResUtils.GetSpImage(logItem.ImagePKey, logItem.DataRange?.PKey,
                    logItem.SPointProfilePKey, false),
                ViewCelsius = AppCache.Settings.UseCelsius,
                ShowBattery = true,
                ColorTempOk = AppResUtils.GetThermalStateColor(TemperatureUtils.EThermalState.OK),
                ColorTempTooHot = AppResUtils.GetThermalStateColor(TemperatureUtils.EThermalState.TooHot),
                ColorTempTooCold = AppResUtils.GetThermalStateColor(TemperatureUtils.EThermalState.TooCold),
                ColorTempUnknown = AppResUtils.GetThermalStateColor(TemperatureUtils.EThermalState.NA),
                AllowManualInput = true
            };

            var page = new TempProbeBnPage(param);
            // Runs when the probe page finishes. The unit choice made on that page is copied into
            // settings, and the probe address, battery level and unit choice are persisted. A
            // result is recorded only for Accepted or Empty outcomes.
            page.Complete += (s1, e1) =>
            {
                // probably toggle the temperature units
                if (e1.ViewCelsius != AppCache.Settings.UseCelsius)
                {
                    ToggleTempUnits();
                }
                AppCache.PersistProbeState(e1.ProbeAddress, e1.BatteryLevel, e1.ViewCelsius);

                switch (e1.Accepted)
                {
                    case TempProbeResultEventArgs.EProbeResult.Accepted:

                        // An accepted reading goes through the range check, which may open the
                        // corrective-action picker before anything is stored.
                        TemperatureMeasured(logItem, e1.Temperature,
                            e1.SampleSourceType, e1.ProbeAddress, e1.BatteryLevel);
                        break;

                    case TempProbeResultEventArgs.EProbeResult.Empty:
                        // An empty result records the value -999 as a Manual sample with zero
                        // probe address and battery.
                        TemperatureMeasured(logItem, -999, SPSampleTemperature.ESampleSourceType.Manual, 0, 0);
                        break;
                }
                UpdateUI();
            };
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(page);
            });
        }


        /// <summary>
        /// Readings inside the item's min/max range, and values that IsTempValid rejects, are
        /// stored at once with no action. Any other reading opens the corrective-action picker and
        /// is stored only if an action is given.
        /// </summary>
        private void TemperatureMeasured(TaskCheckItemTemperature logItem, float temperature,
            SPSampleTemperature.ESampleSourceType sampleSourceType, long probeAddress, int batteryLevel)
        {
            var tempInRange = TemperatureUtils.CheckTemperaturePass(temperature, 
                logItem.MinTemperatureReq, logItem.MaxTemperatureReq);
            var validTemp = TemperatureUtils.IsTempValid(temperature);
            if (tempInRange == TemperatureUtils.EThermalState.OK || validTemp == false)
            {
                // all good and no corrective action is needed
                PutTemperature(logItem, temperature, sampleSourceType, probeAddress, batteryLevel, null);
            }
            else
            {
                // out of range - corrective action may be required
                var actions = new List<SelListItem>()
                {
                    new SelListItem(1, Xlt.M("CORR_ACT_TA", "Throw away")),
                    new SelListItem(2, Xlt.M("CORR_ACT_DT", "Decrease temperature")),
                    new SelListItem(3, Xlt.M("CORR_ACT_IT", "Increase temperature")),
                    new SelListItem(4, Xlt.M("CORR_ACT_IP", "Insufficient product")),
                    new SelListItem(0, Xlt.M("CORR_ACT_OTHER", "Action taken (free text)")),
                    new SelListItem(-1, Xlt.M("CORR_ACT_CANCEL", "Cancel measurement"))
                };
                var page = new SelListPage(actions, Xlt.M("CORRECTIVE_ACTION", "Corrective action"), false);

                page.ItemSelected += async (sender, e) =>
                {
                    if (e.SelectedItem != null)
                    {
                        if (e.SelectedItem.Key > 0)
                        {
                            // user selected an action from list
                            PutTemperature(logItem, temperature, sampleSourceType, probeAddress, batteryLevel,
                                e.SelectedItem.Label);
                        }
                        else if (e.SelectedItem.Key == 0)
                        {
                            // user wants to input the action manually
                            var res = await UIUtils.InputText(Xlt.M("CORRECTIVE_ACTION", "Corrective action"),
                                Xlt.M("MSG_PLEASE_ENTER", "Please enter"), "", UIUtils.EInputKbdType.Default);
                            // Empty or whitespace-only text stores nothing, so the item stays
                            // unchecked, the same as choosing cancel.
                            if (!String.IsNullOrWhiteSpace(res))
                            {
                                PutTemperature(logItem, temperature, sampleSourceType, probeAddress, batteryLevel,
                                    res);
                                UpdateUI();
                            }
                        }
                    }
                    // Runs for every outcome, including cancel, so the buttons reflect whatever
                    // was stored.
                    UpdateUI();
                };
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushAsync(page);
                });
            }
        }

        /// <summary>
        /// Writes the reading with the current UTC time, the source, the probe data and the
        /// optional action, stamps the user's initials, then runs the shared after-check steps.
        /// </summary>
        private void PutTemperature(TaskCheckItemTemperature logItem, float temperature, 
            SPSampleTemperature.ESampleSourceType sampleSourceType, long probeAddress, int batteryLevel,
            string action)
        {
            logItem.SetMeasuredTemp(temperature, DateTime.UtcNow, sampleSourceType,
                probeAddress, batteryLevel, action);
            logItem.UserInitials = AppCache.Settings.UserInitials;
            ItemCheckPerformed(logItem);
        }

        /// <summary>
        /// Routes an actionable item by its type: TempProbe opens the temperature page, Checkbox
        /// toggles inline without any page, and any other type opens the general action form seeded
        /// with the item's current result.
        /// </summary>
        private void ProcessActionable(TaskCheckItemActionable logItem)
        {
            // check if actionable data available
            if (logItem.Actionable == null)
            {
                UIUtils.ShowError(Xlt.M("TASKS_MISSING_ACTION_DATA", "Missing action data"));
                return;
            }
            var actionable = logItem.Actionable;

            if (actionable.ActionType == EActionType.TempProbe)
            {
                // temperature probe
                ActionableTempProbe(logItem);
                return;
            }
            else if (actionable.ActionType == EActionType.Checkbox)
            {
                ToggleActionableCheckbox(logItem);
                ItemCheckPerformed(logItem);
                UpdateUI();
                return;
            }

            // instantiate the recorder form
            var page = new ActionableItemPage(Xlt.M("WORD_ACTION", "Action"), actionable, m_fsmTask,
                m_currentUnit?.UnitDescriptionId, logItem.Result, AppCache.Settings.UseCelsius);
            // The item is changed only when the form was accepted and returned a result;
            // cancelling leaves any earlier result as it was.
            page.Complete += (object sender, ActionableResultEventArgs args) =>
            {
                if (args.Accepted && args.Result != null)
                {
                    logItem.SetActionCompleted(args.Result);
                    this.ItemCheckPerformed(logItem);
                }
                UpdateUI();
            };
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// Flips a checkbox item between RespYes and RespNo. When the item has no result yet, a new
        /// response is built for this task and unit first. Any response other than RespYes,
        /// including null, becomes RespYes. The result is then marked Responded and stamped with
        /// the current user's key and initials.
        /// </summary>
        private void ToggleActionableCheckbox(TaskCheckItemActionable logItem)
        {
            // create a new response object - that will be discarded if it does not succeed
            var logResult = logItem.Result;
            if (logResult == null)
            {
                logResult = FsmScheduleUtils.BuildActionableResponse(logItem.Actionable, m_fsmTask,
                    m_currentUnit?.UnitDescriptionId);
            }

            if (FsmActionableHistory.RespYes.Equals(logResult.Response))
            {
                logResult.Response = FsmActionableHistory.RespNo;       // special response = no
            }
            else
            {
                logResult.Response = FsmActionableHistory.RespYes;       // special response = yes, have data
            }

            logResult.ResponseType = EActionResponseType.Responded;
            logResult.UserPkey = AppCache.HbUser.PKey;
            logResult.UserInitials = AppCache.Settings.UserInitials;
            logItem.SetActionCompleted(logResult);
        }

        /// <summary>
        /// Same flow as the general action form, but uses the temperature page with probe-type
        /// parameters; an item without actionable data is ignored.
        /// </summary>
        private void ActionableTempProbe(TaskCheckItemActionable logItem)
        {
            if (logItem.Actionable == null)
            {
                return;
            }
            var actionable = logItem.Actionable;

            var parameters = new ActionableTempParameters(actionable, AppCache.Settings.ProbeType);
            var page = new ActionableTempPage(Xlt.M("WORD_TEMPERATURE", "Temperature"), actionable, m_fsmTask,
                m_currentUnit?.UnitDescriptionId, logItem.Result, parameters);
            page.Complete += (object sender, ActionableResultEventArgs args) =>
            {
                if (args.Accepted && args.Result != null)
                {
                    logItem.SetActionCompleted(args.Result);
                    this.ItemCheckPerformed(logItem);
                }
                UpdateUI();
            };

            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PushAsync(page);
            });
        }

        /// <summary>
        /// Shared step after any item result is stored. IsSent is cleared because the item now
        /// differs from anything sent before, the row is refreshed and re-sorted, and for daily
        /// tasks the on-hold store is saved and the item is uploaded on its own.
        /// </summary>
        private void ItemCheckPerformed(TaskCheckItemBase logItem)
        {
            logItem.IsSent = false;
            logItem.DispPropertiesChanged();
            SortTaskItems(m_currentItems, logItem);
            if (m_onHoldAvailable)
            {
                AppStorage.SaveOnHoldTasks();
                TrySendSingleTaskItem(logItem);
            }
        }

        /// <summary>
        /// When BubblingUp is on and there are at least 4 items, unchecked items and the most
        /// recent item come first in their original order, followed by the other checked items. For
        /// example, [A done, B, C done, D] with C most recent becomes [B, C, D, A].
        /// </summary>
        private void SortTaskItems(ObservableCollection<TaskCheckItemBase> items, TaskCheckItemBase mostRecentItem)
        {
            // Lists of 3 items or fewer, and a disabled setting, keep their order.
            if (items == null || items.Count < 4
                || AppCache.Settings.BubblingUp == false)
            {
                return;
            }

            var reorderedItems = new List<TaskCheckItemBase>(items.Count);

            foreach (var item in items)
            {
                if (item.IsCheckDone == false || item.Equals(mostRecentItem))
                {
                    reorderedItems.Add(item);
                }
            }

            foreach (var item in items)
            {
                if (item.IsCheckDone == true && item.Equals(mostRecentItem) == false)
                {
                    reorderedItems.Add(item);
                }
            }

            // The collection is rebuilt in place rather than replaced, because the list view stays
            // bound to this same instance.
            items.Clear();
            foreach (var item in reorderedItems)
            {
                items.Add(item);
            }
        }

        // the complete unit button has been clicked
        private async void UnitCompleteButtonClicked(object sender, EventArgs e)
        {
            if (m_currentItems.Count == 0)
            {
                // no items on this unit - nothing to do
                return;
            }

            if (CheckCurrentUnitTempCheckCompleted() == false)
            {
                var msg = Xlt.M("MSG_NOT_ALL_CHECKED", "Not all items have been checked") + ".\n"
                          + Xlt.M("WORD_CONTINUE", "Continue") + "?";
                var confirmed = await DisplayAlert(Xlt.M("WORD_WARNING", "Warning"), msg,
                    Xlt.M("TDL_WORD_YES", "Yes"), Xlt.M("TDL_WORD_NO", "No"));
                if (!confirmed)
                {
                    return;
                }
            }

            // Collects the current unit's data into temperature and actionable lists for this task
            // and unit, along with the source items that are marked sent after success.
            var itemsToSend = FsmScheduleUtils.BuildDataToSend(m_fsmTask, m_currentUnit?.UnitDescriptionId,
                m_currentItems);

            if (itemsToSend.Count == 0)
            {
                // there is no data to send - we check if the unit can be signed off
                TaskAllDataSendSuccess(itemsToSend);
                return;
            }

            // is this a demo?
            if (m_isDemo == true)
            {
                UIUtils.LockUI(true, Xlt.M("MSG_DEMO_SENDING", "DEMO mode\nSending data, please wait"));
                // Demo mode holds the UI lock for 1.5 seconds and then marks the unit sent without
                // contacting a server or running the task-completion step.
                await Task.Delay(1500);
                UIUtils.LockUI(false);
                if (m_currentUnit != null)
                {
                    m_currentUnit.IsSent = true;
                }

                UIUtils.ShowSuccess(Xlt.M("MSG_DATA_SENT_OK", "Data sent successfully"));
                UpdateUI();
                return;
            }

            SendTaskData(itemsToSend);
        }

        /// <summary>
        /// Uploads one checked item right away (only daily tasks reach here) without locking the UI
        /// or showing errors. Only an HTTP 200 reply marks the item sent; any other reply leaves
        /// IsSent false.
        /// </summary>
        private void TrySendSingleTaskItem(TaskCheckItemBase logItem)
        {
            if (logItem is TaskCheckItemActionable)
            {
                // build up the send request
                var actionable = (logItem as TaskCheckItemActionable).Result;
                var req = new FsmActionableHistoryCreateRequest()
                {
                    FsmAdminActionableHistorys = new List<FsmActionableHistory>() { actionable }
                };
                var provider = new FsmActionableHistoryCreateProvider();
                provider.RequestComplete += (object o, ResponseDataEventArgs<FsmActionableHistoryCreateResponse> args) =>
                {
                    if (args.StatusCode == 200)
                    {
                        logItem.IsSent = true;
                        logItem.DispPropertiesChanged();
                    }
                };
                provider.RunAsync(req);
            }
            else if (logItem is TaskCheckItemTemperature)
            {
                // The temperature record is built from the item for this task and the current
                // unit.
                var sampleTemp = FsmScheduleUtils.BuildSampleTemperature(logItem, m_fsmTask, m_currentUnit?.UnitDescriptionId);
                var req = new SPSampleTemperatureCreateRequest()
                {
                    SPSampleTemperatures = new List<SPSampleTemperature>() { sampleTemp }
                };
                var provider = new SampleTemperatureCreateProvider();
                provider.RequestComplete += (object o, ResponseDataEventArgs<SPSampleTemperatureCreateResponse> args) =>
                {
                    if (args.StatusCode == 200)
                    {
                        logItem.IsSent = true;
                        logItem.DispPropertiesChanged();
                    }
                };
                provider.RunAsync(req);
            }
        }

        /// <summary>
        /// First step of the send chain. When there are temperatures, they are posted with the UI
        /// locked, and only a Created result continues to the actionables. With no temperatures,
        /// the chain goes straight to the actionables.
        /// </summary>
        private void SendTaskData(FsmDataToSend itemsToSend)
        {
            if (itemsToSend.TemperatureItems.Count > 0)
            {
                UIUtils.LockUI(true, Xlt.M("MSG_SENDING", "Sending data..."));
                var safeTempItems = new SPSampleTemperatureCreateRequest()
                {
                    SPSampleTemperatures = itemsToSend.TemperatureItems
                };
                var provider = new SampleTemperatureCreateProvider();
                provider.RequestComplete += (object o, ResponseDataEventArgs<SPSampleTemperatureCreateResponse> args) =>
                {
                    // The lock is released before any outcome is handled; each failure shows an
                    // error prefixed "STMP:" and stops the chain, so the unit stays unsent.
                    UIUtils.LockUI(false);
                    var logTitle = "STMP: " + Xlt.M("ERR_SEND_WITH_CODE", "Failed to send data, please try again.\n Error details:\n");
                    if (args.IsHttpSuccess())
                    {
                        // check result
                        if (args.Response?.Result == CreateObjectResult.Created)
                        {
                            // send actionables
                            SendActionablesData(itemsToSend);
                        }
                        else if (args.Response != null)
                        {
                            // create failed
                            UIUtils.ShowError($"{logTitle} {args.Response.Result}");
                        }
                        else
                        {
                            // no response
                            UIUtils.ShowError(logTitle + " " + Xlt.M("ERR_NO_SERVER_RESP", "No response from server"));
                        }
                    }
                    else
                    {
                        // http error
                        UIUtils.ShowError(logTitle + " " + args.GetStatusCodeMessage());
                    }
                    UpdateUI();
                };
                // Returning here leaves the next step to the callback, so the actionables are
                // never sent before the temperatures succeed.
                provider.RunAsync(safeTempItems);
                return;
            }

            SendActionablesData(itemsToSend);
        }

        /// <summary>
        /// Second step of the send chain: actionables are posted the same way, and an Updated
        /// result completes the unit. With no actionables, the unit completes at once.
        /// </summary>
        private void SendActionablesData(FsmDataToSend itemsToSend)
        {
            if (itemsToSend.ActionableItems.Count > 0)
            {
                UIUtils.LockUI(true, Xlt.M("MSG_SENDING", "Sending data..."));
                var actionablesRequest = new FsmActionableHistoryCreateRequest()
                {
                    FsmAdminActionableHistorys = itemsToSend.ActionableItems
                };
                var provider = new FsmActionableHistoryCreateProvider();
                provider.RequestComplete += (object o, ResponseDataEventArgs<FsmActionableHistoryCreateResponse> args) =>
                {
                    UIUtils.LockUI(false);
                    // Failures here use the "ACT:" prefix and leave the unit unsent, so Complete
                    // unit stays available for another attempt.
                    var logTitle = "ACT: " + Xlt.M("ERR_SEND_WITH_CODE", "Failed to send data, please try again.\n Error details:\n");
                    if (args.IsHttpSuccess())
                    {
                        // check result
                        if (args.Response?.Result == UpdateObjectResult.Updated)
                        {
                            // clear this unit items
                            TaskAllDataSendSuccess(itemsToSend);
                        }
                        else if (args.Response != null)
                        {
                            // update failed
                            UIUtils.ShowError($"{logTitle} {args.Response.Result}");
                        }
                        else
                        {
                            // no response
                            UIUtils.ShowError(logTitle + " " + Xlt.M("ERR_NO_SERVER_RESP", "No response from server"));
                        }
                    }
                    else
                    {
                        // http error
                        UIUtils.ShowError(logTitle + " " + args.GetStatusCodeMessage());
                    }
                    UpdateUI();
                };
                provider.RunAsync(actionablesRequest);
                return;
            }

            TaskAllDataSendSuccess(itemsToSend);
        }

        /// <summary>
        /// Marks the sent items and the current unit as sent. Without a task the flow ends there.
        /// Once every unit is sent, a history entry is written, settings are saved, and the page
        /// closes after an alert. Otherwise the unit picker opens for the next unit.
        /// </summary>
        private void TaskAllDataSendSuccess(FsmDataToSend itemsSent)
        {
            // clear this unit data and take note that unit has been sent
            MarkItemsAsSent(itemsSent);
            m_currentUnit.IsSent = true;
            UIUtils.ShowSuccess(Xlt.M("MSG_DATA_SENT_OK", "Data sent successfully"));
            UpdateUI();

            if (m_fsmTask == null)
            {
                return;
            }

            // check if all units done, then the task is complete
            if (m_allData.AreAllUnitsSent())
            {
                // all units completed in this session, we will add the session to the history
                FsmTaskLog log = new FsmTaskLog()
                {
                    AdminContainerPkey = m_fsmTask.AdminContainerPkey,
                    TaskDescriptionID = m_fsmTask.TaskDescriptionID,
                    Description = m_fsmTask.Description,
                    UserInitials = AppCache.Settings.UserInitials,
                    CompletedTime = DateTime.UtcNow
                };
                log.TaskDetails = FsmScheduleUtils.BuildLogDetails(m_fsmTask, m_allData,
                    AppCache.Settings.UserInitials, DateTime.Now);
                AppCache.Settings.FsmTasksHistory.AddTask(log);
                // Saving settings persists the history entry that AddTask just put into
                // AppCache.Settings.
                AppCache.SaveSettings();

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The back button is restored before the final alert, since the constructor
                    // hid it.
                    NavigationPage.SetHasBackButton(this, true);
                    await DisplayAlert("Task complete", "It was the last unit, the task has been completed",
                        Xlt.M("WORD_OK", "OK"));
                    await Navigation.PopAsync();
                });
            }
            else
            {
                SelectUnit();
            }
        }

        /// <summary>
        /// Sets IsSent on each source item in the sent data and refreshes its row; a null value or
        /// an empty list changes nothing.
        /// </summary>
        private void MarkItemsAsSent(FsmDataToSend itemsSent)
        {
            if(itemsSent?.SourceItems?.Count > 0)
            {
                foreach(var taskCheckItem in itemsSent.SourceItems)
                {
                    taskCheckItem.IsSent = true;
                    taskCheckItem.DispPropertiesChanged();
                }
            }
        }

        /// <summary>
        /// Re-derives the controls from the state on the main thread. The on-hold button follows
        /// m_onHoldAvailable. Complete unit is enabled only for an unsent unit with at least one
        /// checked item. The unit button and status label show the active unit, or the no-units
        /// text when there is none.
        /// </summary>
        private void UpdateUI()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_unitOnHoldButton.IsEnabled = m_onHoldAvailable;
                m_unitCompleteButton.IsEnabled = false;
                if (m_currentUnit != null)
                {
                    m_unitsButton.Text = m_currentUnit.UnitName;
                    if (m_currentUnit.IsSent == true)
                    {
                        m_unitCompleteButton.IsEnabled = false;
                    }
                    else
                    {
                        m_unitCompleteButton.IsEnabled = CheckCurrentUnitTempCheckStarted();
                    }
                }
                else
                {
                    m_unitsButton.Text = Xlt.M("ERR_NO_UNITS", "No units found");
                }
                // Buttonize runs again because the unit button's text was just changed.
                UIUtils.Buttonize(m_unitsButton);
                m_statusLabel.Text = FsmScheduleUtils.GetUnitProgressLabel(m_currentUnit);
            });
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// Builds the page layout: the unit button on top, the item list in the middle, and the
        /// on-hold and complete buttons with the status label at the bottom. It also adds the Menu
        /// toolbar item.
        /// </summary>
        private void BuildUI()
        {
            var scale = Uis.Scale;

            var topPart = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start
            };

            m_unitsButton = new Button()
            {
                Text = Xlt.M("MSG_ACTIVE_UNIT", "Active unit"),
                FontSize = Uis.NormalFontSize,
                ImageSource = "btn_dropdown_16.png"
            };
            topPart.Children.Add(m_unitsButton);

            m_listView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)(86 * scale)
            };
            m_listView.ItemTemplate = new DataTemplate(typeof(CustomTaskItemCell));

            var lowerPart = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.End
            };
            var buttonRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Both bottom buttons start disabled until UpdateUI sets them from the active unit.
            m_unitOnHoldButton = new Button() { Text = Xlt.M("MSG_UNIT_ON_HOLD", "On hold"),
                HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Uis.NormalFontSize,
                IsEnabled = false
            };

            m_unitCompleteButton = new Button () { Text = Xlt.M("MSG_COMPLETE_UNIT", "Complete unit"),
                HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = Uis.NormalFontSize,
                IsEnabled = false
            };

            if (m_onHoldAvailable)
            {
                buttonRow.Children.Add(m_unitOnHoldButton);
            }
            buttonRow.Children.Add(m_unitCompleteButton);

            m_statusLabel = new Label() { Text = "", HorizontalOptions = LayoutOptions.CenterAndExpand };

            lowerPart.Children.Add(buttonRow);
            lowerPart.Children.Add(m_statusLabel);

            var content = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // iOS fix
            var topPadding = 4;
            if (Device.RuntimePlatform == Device.iOS)
            {
                // On iOS the top padding becomes 4 + 20 = 24.
                topPadding += 20; // iPhone X fix
            }
            content.Padding = new Thickness(4, topPadding, 4, 0);

            content.Children.Add(topPart);
            content.Children.Add(m_listView);
            content.Children.Add(lowerPart);

            Content = content;

            var menuSetup = new ToolbarItem(Xlt.M("WORD_MENU", "Menu"), "ic_action_menu.png", ShowMenu)
            {
                Order = ToolbarItemOrder.Primary
            };
            ToolbarItems.Add(menuSetup);
        }


        // Templates
        private class CustomTaskItemCell : ViewCell
        {
            public CustomTaskItemCell()
            {
                var scale = Uis.Scale;
                var itemImage = new Image()
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start,
                    WidthRequest = (int)(64 * scale),
                    HeightRequest = (int)(64 * scale),
                };
                // Bound to ProductImageStream on the tapped item type; a row whose item lacks that
                // property shows no image.
                itemImage.SetBinding(Image.SourceProperty, "ProductImageStream");

                var textView = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(4, 0, 0, 0)
                };
                var tlProduct = new Label()
                {
                    FontSize = Uis.NormalFontSize * 1.3,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Text = "test"
                };
                tlProduct.SetBinding(Label.TextProperty, "ItemName");
                var tlRange = new Label()
                {
                    FontSize = Uis.NormalFontSize * 0.9,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                tlRange.SetBinding(Label.TextProperty, "DispDescription");
                var tlStatus = new Label()
                {
                    FontSize = Uis.NormalFontSize * 0.9,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                tlStatus.SetBinding(Label.TextProperty, "DispDescription2");
                textView.Children.Add(tlProduct);
                textView.Children.Add(tlRange);
                textView.Children.Add(tlStatus);

                // temperature section
                var imagePixels = 48 * scale;
                var tempView = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = imagePixels + 12
                };
                var measuredTempImg = new Image()
                {
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = imagePixels,
                    HeightRequest = imagePixels
                };
                measuredTempImg.SetBinding(Image.SourceProperty, "ResultImageSource");
                var labelTemp = new Label()
                {
                    FontSize = Uis.NormalFontSize,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    WidthRequest = (int)(imagePixels + 10),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // DispResult holds the row's result text; RepaintList and DispPropertiesChanged
                // trigger its refresh through the item.
                labelTemp.SetBinding(Label.TextProperty, "DispResult");
                tempView.Children.Add(measuredTempImg);
                tempView.Children.Add(labelTemp);

                var cellLayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(8, 0, 8, 0)
                };
                cellLayout.Children.Add(itemImage);
                cellLayout.Children.Add(textView);
                cellLayout.Children.Add(tempView);

                View = cellLayout;
            }
        }

    }
}
