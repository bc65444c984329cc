/*
 * Runs one temperature check: it takes a reading from a Bluetooth probe or from manual entry,
 * grades it against the parameters' minimum and maximum, collects a corrective action when the
 * grade fails, and raises Complete with the filled-in response. The mode is fixed at construction.
 * Smart probes are connected through SmartProbeConnectorPage, subscribed to, and deliver readings
 * through BTResponse. Other probes are found by repeated scans whose DeviceDiscovered events carry
 * the temperature. m_canScan gates all incoming BLE data, m_tempCelsius holds the current Celsius
 * reading (-999 when there is none), and m_activeProbe holds the probe being shown. OnAppearing
 * wires the handlers and starts reading; OnDisappearing and both finish paths unwire them, and
 * every control update is posted through Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Fsm;
using EldeLio.GarveTo;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using BelneZa;
using Xamarin.Forms;

namespace ColdChain
{
    /// <summary>
    /// Each instance serves a single actionable and pops itself off the navigation stack before
    /// raising Complete.
    /// </summary>
    public class ActionableTempPage : ContentPage
    {
        /// <summary>
        /// Initialised with an empty handler so raising the event never needs a null check; the
        /// args always carry Accepted = true and the shared m_response.
        /// </summary>
        public event EventHandler<ActionableResultEventArgs> Complete = (a, b) => { };

        /// <summary>
        /// The actionable being answered; its description texts fill the heading and its
        /// corrective-action list feeds the selection page.
        /// </summary>
        private readonly FsmAdminActionable m_actionable;
        /// <summary>
        /// The response object that every path mutates (comments, response value, corrective
        /// action, timestamps) and finally hands to Complete; it is the caller's previousState when
        /// one was given.
        /// </summary>
        private readonly FsmActionableHistory m_response;
        private readonly FsmScheduleTask m_fsmTask;
        /// <summary>
        /// Holds the temperature limits, display colours, probe type and unit choice; ViewCelsius
        /// is flipped in place by tapping the temperature.
        /// </summary>
        private ActionableTempParameters m_parameters;

        /// <summary>
        /// The Bluetooth central obtained once from the factory; handler wiring null-checks it, but
        /// several direct calls below do not.
        /// </summary>
        private readonly IBTCentralInterface m_ble = BTFactory.GetBtCentralInterface();
        /// <summary>
        /// True only for the SmartKType probe type; it selects connect-and-subscribe over scanning
        /// in every branch below.
        /// </summary>
        private readonly bool m_isConnectableProbe;

        /// <summary>
        /// Lets OnAppearing auto-connect a smart probe only on the first appearance, not when
        /// returning from a pushed page.
        /// </summary>
        private bool m_firstAppearing = true;
        /// <summary>
        /// Gate for incoming BLE data and scan restarts: false until OnAppearing and set false
        /// again when the page finishes.
        /// </summary>
        private bool m_canScan;
        /// <summary>
        /// Counts completed scans; ShowStatus prefixes every status message with it.
        /// </summary>
        private int  m_cycle;
        /// <summary>
        /// Scans completed since a probe was last seen; UpdateScanSpinner shows the spinner once it
        /// exceeds 5.
        /// </summary>
        private int  m_cyclesWithNoDiscoveredProbes;

        /// <summary>
        /// Last state sent to a TA probe and when it was sent, used by SignalTempStateOnProbe to
        /// throttle repeats; the timestamp starts at DateTime.MinValue, so the first signal always
        /// goes out.
        /// </summary>
        private TemperatureUtils.EThermalState m_lastSignaledState;
        private DateTime m_lastSignaledTimestamp;

        /// <summary>
        /// Addresses of probes seen so far, kept in first-seen order with no duplicates;
        /// SelectNextProbe cycles through them.
        /// </summary>
        private readonly List<long> m_discoveredProbes = new List<long>();

        /// <summary>
        /// True until the first reading after appearing is applied, so ApplyTemperature fetches the
        /// TA probe battery level only once per appearance.
        /// </summary>
        private bool m_firstTemperature;
        /// <summary>
        /// Always Celsius, whatever the display unit; -999 marks "no reading".
        /// </summary>
        private float m_tempCelsius;
        /// <summary>
        /// Address of the probe whose readings are shown; 0 means none, which is set after manual
        /// entry and lets the next discovered probe take over.
        /// </summary>
        private long  m_activeProbe;
        /// <summary>
        /// Battery percentage of the active probe; 0 hides the battery text.
        /// </summary>
        private int   m_activeProbeBattery;

        private Label            m_headingLabel;
        private Label            m_infoLabel;

        private ActivityIndicator m_activityIndicator;
        private Image             m_manualInputImage;

        private Button m_probeButton;
        private Label  m_probeInfoLabel;

        private Button m_naButton;
        private Label m_corrActionLabel;
        private Button m_acceptButton;
        private Button m_corrActionsButton;
        
        private Label m_statusLabel;

        private Label m_tempValueLabel;
        private Label m_tempStateLabel;
        private Label m_expectedTempLabel;

        public ActionableTempPage(string title, FsmAdminActionable actionable, FsmScheduleTask fsmTask, string unitDescriptionId, FsmActionableHistory previousState, ActionableTempParameters parameters)
        {
            m_actionable = actionable;
            m_fsmTask = fsmTask;
            // Without caller-supplied parameters, they are built from the actionable and the probe
            // type in the app settings.
            m_parameters = parameters ?? new ActionableTempParameters(actionable, AppCache.Settings.ProbeType);

            m_isConnectableProbe = m_parameters.ProbeType == EldeLio.TempProbe.ETempProbeType.SmartKType;

            // Reusing previousState keeps earlier comments and corrective-action text when the
            // actionable is reopened.
            m_response = previousState ?? FsmScheduleUtils.BuildActionableResponse(actionable, fsmTask, unitDescriptionId);

            // Must run before the lines below, which touch buttons, labels and the image that only
            // exist once BuildUI has created them.
            BuildUI();
            
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);
            Title = title;
            
            // Master switch to enable corrective actions set
            m_corrActionsButton.IsEnabled = AppCache.Settings.PermaTempCorrActions;

            m_canScan                    = false;
            m_cycle                      = 0;
            m_cyclesWithNoDiscoveredProbes = 0;

            // Accept stays disabled until ApplyTemperature receives a reading.
            m_acceptButton.IsEnabled = false;

            m_tempCelsius            = -999.0f;
            m_discoveredProbes.Clear();
            // The last used probe is preselected, so readings from other scanned probes are
            // ignored until the user cycles to one of them.
            m_activeProbe            = m_parameters.LastUsedProbe;
            m_firstTemperature       = true;

            // Tapping the pencil image opens manual entry; tapping the big temperature value
            // toggles between Celsius and Fahrenheit.
            var tapped = new TapGestureRecognizer {NumberOfTapsRequired = 1};
            tapped.Tapped += (s, e) => { ManualTemperatureClicked(); };
            m_manualInputImage.GestureRecognizers.Add(tapped);
            
            tapped = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapped.Tapped += (s, e) => { ToggleTempUnitsOptionClicked(); };
            m_tempValueLabel.GestureRecognizers.Add(tapped);
        }
        
        /// <summary>
        /// Wires handlers and starts reading each time the page is shown. It pairs with
        /// OnDisappearing, which runs when this page is covered by a pushed page such as the
        /// corrective-action list, so the handlers never pile up.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Add some visual sugar to the buttons
            UIUtils.Buttonize(m_corrActionsButton, 2, 2);
            UIUtils.Buttonize(m_acceptButton, 2, 2);
            UIUtils.Buttonize(m_naButton, 2, 2);
            
            // Wire up UI event handlers
            m_acceptButton.Clicked      += AcceptButtonClicked;
            m_naButton.Clicked          += NaClicked;
            m_corrActionsButton.Clicked += CorrActionsButtonClicked;
            m_probeButton.Clicked       += SelectNextProbeClicked;

            // BLE handlers must be attached before scanning or connecting starts, so that the
            // first events are not missed.
            WireupBleHandlers();
            
            ShowSettings();
            ShowTemperatureInfo();
            ShowProbeInfo();
            UpdateProbeButtonLabel();
            ShowCorrectiveAction();

            // Opened before the scan starts so the first discovered readings are not dropped.
            m_canScan = true;
            // Reset so the battery level is read again on the first reading after each appearance.
            m_firstTemperature = true;

            if (m_isConnectableProbe)
            {
                // Only on first appearance; later appearances reuse any existing connection, and
                // the probe button offers a manual reconnect.
                if (m_firstAppearing && !IsSmartProbeConnected())
                {
                    ConnectToSmartProbe();
                }
            }
            else
            {
                // Starts the scan loop; BleScanCompleteHandler restarts scanning after each pass
                // while m_canScan stays true.
                m_ble?.BeginScanningForDevices();
            }

            m_firstAppearing = false;
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Remove UI event handlers
            m_acceptButton.Clicked      -= AcceptButtonClicked;
            m_naButton.Clicked          -= NaClicked;
            m_corrActionsButton.Clicked -= CorrActionsButtonClicked;
            m_probeButton.Clicked       -= SelectNextProbeClicked;

            // Clears any indication on a connected TA probe before the page stops receiving data.
            SignalTempStateOnProbe(false, TemperatureUtils.EThermalState.NA);
            RemoveBleHandlers();
        }
        
        /// <summary>
        /// Removes the handlers first so a second call cannot attach them twice. Connectable mode
        /// only needs BTResponse; scan mode needs discovery, completion and failure events.
        /// </summary>
        private void WireupBleHandlers()
        {
            if (m_ble != null)
            {
                RemoveBleHandlers();
                m_ble.Feedback += BleFeedbackHandler;

                if (m_isConnectableProbe)
                {
                    m_ble.BTResponse += BleOnBTResponse;
                }
                else
                {
                    // The discovery timeout is set before OnAppearing begins scanning.
                    m_ble.DiscoveryTimeoutMSecs = 1100;
  
                    m_ble.DeviceDiscovered += BleDeviceDiscoveredHandler;
                    m_ble.ScanComplete     += BleScanCompleteHandler;
                    m_ble.ScanFailed       += BleScanFailed;
                }
            }
        }
        
        /// <summary>
        /// Removing a delegate that is not attached does nothing in C#, so this can run from both
        /// OnDisappearing and the finish paths. In scan mode it also stops scanning.
        /// </summary>
        private void RemoveBleHandlers()
        {
            if (m_ble != null)
            {
                m_ble.Feedback -= BleFeedbackHandler;

                if (m_isConnectableProbe)
                {
                    m_ble.BTResponse -= BleOnBTResponse;
                }
                else
                {
                    m_ble.StopScanningForDevices();

                    m_ble.DeviceDiscovered -= BleDeviceDiscoveredHandler;
                    m_ble.ScanComplete     -= BleScanCompleteHandler;
                    m_ble.ScanFailed       -= BleScanFailed;
                }
            }
        }

        /// <summary>
        /// Decodes a subscribed smart-probe packet according to the class of the connected device.
        /// Packets from other classes, or packets that fail to parse, are ignored. Only the FT
        /// probe reports a battery level here; the TA battery is read in ApplyTemperature.
        /// </summary>
        private void BleOnBTResponse(object sender, BTResponseEventArgs e)
        {
            if (!m_canScan)
            {
                return;
            }
            
            switch (m_ble.GetConnectedDeviceClass())
            {
                case EBleDevClass.FtSmartProbe:
                    var ftResult = BleDevFtSmartProbe.ParseTempDataResponse(e.Bytes);
                    if (ftResult.Success)
                    {
                        // Smart probes report under fixed ids from BNTagDefines rather than a
                        // scanned address, so m_activeProbe becomes that id.
                        ApplyTemperature(ftResult.Temperature, ftResult.Battery, BNTagDefines.SmartTempsProbeId);
                        // A pressed probe button accepts the reading at once. ApplyTemperature has
                        // no await for this device class, so m_tempCelsius is already updated when
                        // AcceptButtonClicked reads it.
                        if (ftResult.ButtonState > 0)
                        {
                            AcceptButtonClicked(null, null);
                        }
                    }

                    break;
            
                case EBleDevClass.TAProbe:
                    var taResult = BleDevTAProbe.ParseTempDataResponse(e.Bytes);
                    if (taResult.Success)
                    {
                        ApplyTemperature(taResult.Temperature, 0, BNTagDefines.TAProbeId);
                    }

                    break;
                
                case EBleDevClass.MsIrTempGun:
                    var msResult = BleDevMsIrTempGun.ParseTempDataResponse(e.Bytes);
                    if (msResult.Success)
                    {
                        ApplyTemperature(msResult.Temperature, 0, BNTagDefines.IrGunTempProbeId);
                    }
                    break;
            }
        }
        
        private void BleFeedbackHandler(object sender, FeedbackEventArgs e)
        {
            ShowStatus(e.Message);
        }
        
        /// <summary>
        /// Only devices whose name starts with "bnp" (case-insensitive) are treated as probes; any
        /// other device name is only shown in the status line.
        /// </summary>
        private void BleDeviceDiscoveredHandler(object sender, DeviceDiscoveredEventArgs e)
        {
            if (e.Device.Name.StartsWith("bnp", StringComparison.OrdinalIgnoreCase))
            {
                m_cyclesWithNoDiscoveredProbes = 0;
                
                // Hides the spinner once a probe is seen again, because the counter was just reset
                // to 0.
                if (m_activityIndicator.IsVisible)
                {
                    UpdateScanSpinner();
                }
                
                // This also applies after a manual entry reset m_activeProbe to 0.
                if (m_activeProbe == 0L)
                {
                    // Make the only discovered probe the default one
                    ActivateProbe(e.Device.Address);
                }
                
                // Readings from non-active probes are dropped; they only count toward the probe
                // list.
                if (m_activeProbe == e.Device.Address)
                {
                    // We are showing the active probe and can display its temperature
                    ApplyTemperature(e.Device.Temperature, e.Device.Battery, e.Device.Address);
                }
                
                // m_discoveredProbes grows only here, so the button count and the cycling order
                // reflect first sightings.
                if (!m_discoveredProbes.Contains(e.Device.Address))
                {
                    // This is the first sighting of this probe
                    m_discoveredProbes.Add(e.Device.Address);
                    
                    UpdateProbeButtonLabel();
                    ShowProbeInfo();
                }
            }
            else
            {
                ShowStatus(e.Device.Name);
            }
        }
        
        /// <summary>
        /// Stores a reading and refreshes the display. As an async void method, any code after the
        /// first await runs later than the caller, so on a TA probe's first reading the new value
        /// appears only after the battery read finishes.
        /// </summary>
        private async void ApplyTemperature(float tempCelsius, int battery, long deviceAddress)
        {
            if (m_firstTemperature)
            {
                // We are seeing the first temperature coming from a new probe so we don't know the
                // battery level yet, and we will have to request it from the probe.

                if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
                {
                    var response = await m_ble.ReadCharacteristic(m_ble.TAProbe.ChrBattery);
                    // The first byte of the battery characteristic replaces the 0 battery passed
                    // in; an empty or null reply keeps 0, which hides the battery text.
                    if (response != null && response.Length > 0)
                    {
                        battery = response[0];
                    }
                }

                // Cleared after the battery read so it happens once per appearance.
                m_firstTemperature = false;
            }
            
            // Probe readings are kept to one decimal place via NumUtils.RoundDouble; manual
            // entries keep two.
            m_tempCelsius = (float)NumUtils.RoundDouble(tempCelsius, 1);
            m_activeProbe = deviceAddress;
            m_activeProbeBattery = battery;
            
            // Enabling happens on the main thread because BLE callbacks may arrive on other
            // threads.
            Device.BeginInvokeOnMainThread(() =>
            {
                m_acceptButton.IsEnabled = true;
            });
            
            ShowTemperatureInfo();
            ShowProbeInfo();
        }
        
        /// <summary>
        /// Runs after each scan pass. Each pass bumps both counters and restarts scanning, while
        /// m_canScan is true. For example, after six passes without a "bnp" device the counter is
        /// 6, above 5, so the spinner appears.
        /// </summary>
        private void BleScanCompleteHandler(object sender, EventArgs e)
        {
            if (m_canScan)
            {
                ++m_cycle;
                ++m_cyclesWithNoDiscoveredProbes;
                
                UpdateScanSpinner();
                m_ble?.BeginScanningForDevices();
            }
        }
        
        private void BleScanFailed(object sender, GenericEventArgs<string> e)
        {
            ShowStatus(e.EventData);
        }
        
        /// <summary>
        /// Counts only FT smart probes and TA probes as connected; an IR gun connection returns
        /// false, so first appearance still opens the connector page and subscription reports "not
        /// connected".
        /// </summary>
        private bool IsSmartProbeConnected()
        {
            return m_ble?.GetConnectedDeviceClass() == EBleDevClass.FtSmartProbe || m_ble?.GetConnectedDeviceClass() == EBleDevClass.TAProbe;
        }
        
        /// <summary>
        /// Runs on the main thread. It drops any current connection and pushes the connector page,
        /// attaching Completed before Run so the result cannot be missed. On success, a TA probe is
        /// kept alive and the probe is subscribed; a failed subscription disconnects again.
        /// </summary>
        private void ConnectToSmartProbe()
        {
            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               m_ble?.Disconnect();

                                               var connectorPage = new SmartProbeConnectorPage(m_ble);
                                               Navigation.PushAsync(connectorPage);

                                               connectorPage.Completed += (o, args) =>
                                                                          {
                                                                              if (args.Success)
                                                                              {
                                                                                  KeepProbeAlive();
                                                                                  if (SubscribeToSmartProbe())
                                                                                  {
                                                                                      ShowStatus("Connected and reading");
                                                                                  }
                                                                                  else
                                                                                  {
                                                                                      ShowStatus("Failed to subscribe");
                                                                                      m_ble?.Disconnect();
                                                                                  }
                                                                              }
                                                                              else
                                                                              {
                                                                                  ShowStatus("Failed to connect");
                                                                              }
                                                                          };

                                               connectorPage.Run();
                                           });
        }

        private void KeepProbeAlive()
        {
            if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
            {
                m_ble.TAProbe.KeepAlive();
            }
        }
        
        /// <summary>
        /// Sends a state indication to a connected TA probe; other devices are left alone. A signal
        /// is sent only when the state differs from the last one or more than 3 s have passed. With
        /// a steady OK state reported every second, it goes out at 0 s and again at about 4 s. Each
        /// signal is switched off 500 ms later on a background task.
        /// </summary>
        private void SignalTempStateOnProbe(bool active, TemperatureUtils.EThermalState state)
        {
            if (m_ble.GetConnectedDeviceClass() == EBleDevClass.TAProbe)
            {
                var elapsed = DateTime.Now - m_lastSignaledTimestamp;
                if (m_lastSignaledState != state || elapsed.TotalSeconds > 3.0)
                {
                    m_ble.TAProbe.SignalState(active, state);
                    Task.Factory.StartNew(() =>
                                          {
                                              // turn it off after a while
                                              Thread.Sleep(500);
                                              m_ble.TAProbe.SignalState(false, TemperatureUtils.EThermalState.NA);
                                          });

                    m_lastSignaledState = state;
                    m_lastSignaledTimestamp = DateTime.Now;
                }
            }
        }
        
        /// <summary>
        /// Subscribes according to the connected device class and returns the result; it returns
        /// false when no FT or TA probe is connected. verbose controls whether the outcome is shown
        /// in the status line.
        /// </summary>
        private bool SubscribeToSmartProbe(bool verbose = true)
        {
            var success = false;

            if (IsSmartProbeConnected())
            {
                switch (m_ble.GetConnectedDeviceClass())
                {
                    case EBleDevClass.FtSmartProbe:
                        success = m_ble.FtSmartProbe.Subscribe();
                        break;
                    
                    case EBleDevClass.TAProbe:
                        success = m_ble.TAProbe.Subscribe();
                        break;
                }

                if (verbose)
                {
                    ShowStatus($"Probe response subscription: {success}");
                }
            }
            else
            {
                if (verbose)
                {
                    ShowStatus("Smart probe not connected");
                }
            }

            return success;
        }
        
        /// <summary>
        /// Replaces the response comments with whatever text comes back, without checking it.
        /// </summary>
        private async void CommentsSelected()
        {
            var newComments = await UIUtils.InputText("Comments", Xlt.M("MSG_PLEASE_ENTER", "Please enter"), "", UIUtils.EInputKbdType.Default);
            m_response.Comments = newComments;
        }
        
        /// <summary>
        /// Both the Accept button and the FT probe's physical button come through here, so both are
        /// tagged ProbeBLE.
        /// </summary>
        private void AcceptButtonClicked(Object sender, EventArgs e)
        {
            AcceptTemperature(EResponseSource.ProbeBLE);
        }

        /// <summary>
        /// Marks the response as not applicable and finishes without checking any temperature.
        /// </summary>
        void NaClicked(Object sender, EventArgs e)
        {
            m_response.Response = FsmActionableHistory.RespNA;
            TriggerFinishedEvent(EActionResponseType.NotApplicable, EResponseSource.Manual);
        }
        
        /// <summary>
        /// Manual corrective action: offers both list types and does not finish the page, so the
        /// user can still take a reading.
        /// </summary>
        void CorrActionsButtonClicked(Object sender, EventArgs eventArgs)
        {
            GetActionableCorrectiveAction(m_actionable, ECorrActionType.Both, false, EResponseSource.Manual);
        }
        
        /// <summary>
        /// Grades the current reading and either finishes or asks for a corrective action. An OK or
        /// NA state finishes at once. TooCold opens the Below list, and any other failing state
        /// opens the Default list. In both failing cases the page finishes from the selection
        /// handler instead.
        /// </summary>
        private void AcceptTemperature(EResponseSource source)
        {
            var acceptanceFound = false;
            var respType = EActionResponseType.Responded;
            var respVal = m_tempCelsius;
            // Stored as the float's string form, formatted with the current culture.
            m_response.Response = $"{respVal}";

            var thermalState = TemperatureUtils.CheckTemperaturePass(respVal, m_parameters.MinTemperature, m_parameters.MaxTemperature);
            if (thermalState == TemperatureUtils.EThermalState.OK || thermalState == TemperatureUtils.EThermalState.NA)
            {
                acceptanceFound = true;
            }
            else
            {
                // Corrective action
                var type = thermalState == TemperatureUtils.EThermalState.TooCold ? ECorrActionType.Below : ECorrActionType.Default;
                GetActionableCorrectiveAction(m_actionable, type, true, source);
            }

            if (acceptanceFound)
            {
                TriggerFinishedEvent(respType, source);
            }
        }

        /// <summary>
        /// Pushes a selection page of corrective actions. A key above 0 takes the item's label and
        /// detail text. Key 0 asks for free text and stores it only if it is not blank. Key -1
        /// clears both fields. When completeOnAccept is set, any selection, even null, stops BLE,
        /// pops this page and raises Complete as Responded.
        /// </summary>
        private void GetActionableCorrectiveAction(FsmAdminActionable actionable, ECorrActionType type, bool completeOnAccept, EResponseSource source)
        {
            List<SelListItem> corrActions = FsmScheduleUtils.BuildCorrActionsSelList(actionable, type);
            var page = new SelListPage(corrActions, Xlt.M("CORRECTIVE_ACTION", "Corrective action"), false);

            page.ItemSelected += async (sender, e) =>
            {
                if (e.SelectedItem != null)
                {
                    if (e.SelectedItem.Key > 0)
                    {
                        // corrective action selected by user
                        m_response.CAText = e.SelectedItem.Label;
                        m_response.CAAbbreviation = e.SelectedItem.DetailText;
                    }
                    else if (e.SelectedItem.Key == 0)
                    {
                        // Enter manually
                        var userInput = await UIUtils.InputText(Xlt.M("CORRECTIVE_ACTION", "Corrective action"), Xlt.M("MSG_PLEASE_ENTER", "Please enter"), "", UIUtils.EInputKbdType.Default);
                        if (!string.IsNullOrWhiteSpace(userInput))
                        {
                            m_response.CAText         = userInput;
                            m_response.CAAbbreviation = e.SelectedItem.DetailText;
                        }
                    }
                    else if (e.SelectedItem.Key == -1)
                    {
                        // clear corrective action
                        m_response.CAText = string.Empty;
                        m_response.CAAbbreviation = string.Empty;
                    }

                    ShowCorrectiveAction();
                }

                if (completeOnAccept)
                {
                    // Stops readings before the pop, so no late BLE event can change the response.
                    m_canScan = false;
                    RemoveBleHandlers();
                    
                    // The list page has already popped itself, so this pop removes the temperature
                    // page before the result is raised.
                    await Navigation.PopAsync();
                    
                    Complete(this, BuildResponseEventArgs(EActionResponseType.Responded, source));
                }
            };

            // The handler is attached before the push, and the push runs on the main thread
            // because this can be reached from BLE callbacks.
            Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
        }
        
        /// <summary>
        /// Stamps the shared response with the action type, response type and source, and sets both
        /// ActionDateTime and UploadDateTime to the same UtcNow moment. The returned args wrap that
        /// same m_response object, not a copy.
        /// </summary>
        private ActionableResultEventArgs BuildResponseEventArgs(EActionResponseType respType, EResponseSource source)
        {
            m_response.ActionType = m_actionable.ActionType;
            m_response.ResponseType = respType;
            m_response.ResponseSource = source;
            m_response.ActionDateTime = DateTime.UtcNow;
            m_response.UploadDateTime = DateTime.UtcNow;

            var resultArgs = new ActionableResultEventArgs {Accepted = true, Result = m_response};

            return resultArgs;
        }

        /// <summary>
        /// Manual entry prompts with the expected range in the current display unit and the product
        /// name. Text that does not parse becomes -999, and an entry that fails IsTempValid shows
        /// an error for 2000 ms. A valid value is stored as Celsius rounded to two places, the
        /// active probe is cleared, and the value is graded like a probe reading but tagged Manual.
        /// </summary>
        private async void ManualTemperatureClicked()
        {
            var product = m_parameters.ProductName;
            
            var entry = await UIUtils.InputText(Xlt.M("PROBE_EXPECTED", "Expected:") + " " + TemperatureUtils.GetTemperatureRangeLabel(m_parameters.MinTemperature, m_parameters.MaxTemperature, m_parameters.ViewCelsius, Xlt.M("PROBE_TEMP_RANGE", "to"), Xlt.M("PROBE_TEMP_ANY", "any temperature")), product, "", UIUtils.EInputKbdType.Phone);
            if (!string.IsNullOrWhiteSpace(entry))
            {
                var newTemperature = StrUtils.CvtStrToFloat(entry, -999.0f);
                if (TemperatureUtils.IsTempValid(newTemperature))
                {
                    // The temperature utility functions work always on celsius values, so if it comes from the master device
                    // as fahrenheit value we need to convert it to celsius
                    if (!m_parameters.ViewCelsius) newTemperature = TemperatureUtils.ToCelsius(newTemperature);

                    m_tempCelsius = NumUtils.RoundFloat(newTemperature, 2);
                    
                    // Clearing the active probe shows "--" as the probe and lets the next
                    // discovered probe become active again.
                    m_activeProbe = 0L;
                    
                    ShowTemperatureInfo();
                    ShowProbeInfo();

                    AcceptTemperature(EResponseSource.Manual);
                }
                else
                {
                    UIUtils.ShowError(string.Format(Xlt.M("ERR_TEMP_BAD_NUMBER", "Invalid number: [{0}]"), entry), 2000);
                }
            }
        }
        
        /// <summary>
        /// Only the display unit changes; m_tempCelsius stays in Celsius and is redrawn in the new
        /// unit.
        /// </summary>
        private void ToggleTempUnitsOptionClicked()
        {
            m_parameters.ViewCelsius = !m_parameters.ViewCelsius;

            ShowSettings();
            ShowTemperatureInfo();
        }

        /// <summary>
        /// Shared finish path for Accept and N/A. Closing m_canScan first makes late BLE callbacks
        /// return early. PopAsync is started but not awaited, so Complete is raised while the pop
        /// is still under way, unlike the corrective-action path, which awaits it.
        /// </summary>
        private void TriggerFinishedEvent(EActionResponseType respType, EResponseSource source)
        {
            // Stop reading data from probe
            m_canScan = false;
            RemoveBleHandlers();

            if (!m_isConnectableProbe)
            {
                m_ble?.StopScanningForDevices();
            }

            Device.BeginInvokeOnMainThread(() =>
                                           {
                                               // Restore UI toolbar
                                               Navigation.PopAsync();

                                               // Notify everyone that the actionable finished
                                               Complete(this, BuildResponseEventArgs(respType, source));
                                           });
        }
        
        /// <summary>
        /// Builds the whole layout. A 2:5 star grid holds the heading and the temperature controls,
        /// followed by the corrective-action label, the probe button row, a 3:5:3 row of N/A,
        /// Corrective action and Accept, and the status line. The toolbar gets a Comments item.
        /// </summary>
        private void BuildUI()
        {
            var headingLayout = new StackLayout {HorizontalOptions = LayoutOptions.Center};
            m_headingLabel = new Label {Text = m_actionable.DescriptionText.AddNewLines("|"), FontAttributes = FontAttributes.Bold, FontSize = Uis.BiggerFontSize, TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center};
            m_infoLabel    = new Label {Text = m_actionable.DescriptionInfoText.AddNewLines("|"), FontSize = Uis.NormalFontSize, TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text), VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalTextAlignment = TextAlignment.Center};
            headingLayout.Children.Add(m_headingLabel);
            headingLayout.Children.Add(m_infoLabel);
            
            var controlsLayout = new StackLayout {Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.EndAndExpand, Padding = new Thickness(0, 10, 0, 0)};
            AddActionableControls(controlsLayout, m_actionable);

            // Pushing more downwards on the iPhone (status bar)
            var topMargin = 4;
            // iOS gets 20 extra points on top of the 4-point margin, giving 24.
            if (Device.RuntimePlatform == Device.iOS)
            {
                topMargin += 20;
            }
            
            var mainGrid = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, WidthRequest = 400, Padding = new Thickness(4, topMargin, 4, 0) };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5, GridUnitType.Star) });
            mainGrid.Children.Add(headingLayout, 0, 0);
            mainGrid.Children.Add(controlsLayout, 0, 1);
            
            // Probe selection button & information
            m_probeButton = new Button {HorizontalOptions = LayoutOptions.Start};
            
            m_probeInfoLabel = new Label { VerticalOptions = LayoutOptions.Center, TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Remark), };
            var probeLayout = new StackLayout {Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.StartAndExpand};
            probeLayout.Children.Add(m_probeButton);
            probeLayout.Children.Add(m_probeInfoLabel);

            // Bottom buttons
            var buttonFont = Uis.BiggerFontSize;
            // Bottom buttons are 1.4 times the height Uis reports for "Ag" at the bigger font
            // size.
            var buttonHeight = Uis.GetButtonHeight("Ag", Uis.BiggerFontSize) * 1.4;

            m_naButton = new Button {Text = Xlt.M("WORD_NA", "N/A"), HorizontalOptions = LayoutOptions.FillAndExpand};
            
            m_corrActionLabel = new Label { VerticalOptions = LayoutOptions.End, FontSize = Uis.NormalFontSize };

            m_corrActionsButton = new Button {Text = Xlt.M("CORRECTIVE_ACTION", "Corrective action"), HeightRequest = buttonHeight, HorizontalOptions = LayoutOptions.FillAndExpand, FontSize = buttonFont};
            m_acceptButton      = new Button {Text = Xlt.M("WORD_ACCEPT", "Accept"), HeightRequest = buttonHeight, HorizontalOptions = LayoutOptions.FillAndExpand, TextColor = Color.Green, FontAttributes = FontAttributes.Bold, FontSize = buttonFont};

            var bottomLayout = new Grid {Margin = new Thickness(0, 4, 0, 2)};
            bottomLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            bottomLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
            bottomLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            bottomLayout.Children.Add(m_naButton, 0, 0);
            bottomLayout.Children.Add(m_corrActionsButton, 1, 0);
            bottomLayout.Children.Add(m_acceptButton, 2, 0);
            
            m_statusLabel = new Label {HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = Uis.MicroFontSize, TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Remark)};

            var centralLayout = new StackLayout {Orientation = StackOrientation.Vertical, WidthRequest = 600};
            centralLayout.Children.Add(mainGrid);
            centralLayout.Children.Add(m_corrActionLabel);
            centralLayout.Children.Add(probeLayout);
            centralLayout.Children.Add(bottomLayout);
            centralLayout.Children.Add(m_statusLabel);
            
            Content = centralLayout;

            var comments = new ToolbarItem {Text = Xlt.M("WORD_COMMENTS", "Comments"), Order = ToolbarItemOrder.Primary, Priority = 0};
            comments.Clicked += (o, args) => { CommentsSelected(); };
            ToolbarItems.Add(comments);
        }
        
        /// <summary>
        /// Adds the big temperature value, its pass/fail label, and a row with the scan spinner,
        /// the expected-range text and the pencil icon. Sizes scale with UiScale: at 1.5 the value
        /// font is 108, the icons 48, the side columns 72 and the side margins 24. With a null
        /// actionable nothing is created.
        /// </summary>
        private void AddActionableControls(StackLayout controlsLayout, FsmAdminActionable actionable)
        {
            if (actionable == null) return;

            m_tempValueLabel = new Label {Text = string.Empty, HorizontalTextAlignment = TextAlignment.Center, FontSize = 72 * AppCache.Settings.UiScale, FontAttributes = FontAttributes.Bold};
            m_tempStateLabel = new Label {Text = string.Empty, HorizontalTextAlignment = TextAlignment.Center, FontSize = Uis.NormalFontSize};

            var probeSize      = 32.0 * AppCache.Settings.UiScale;
            var imageSize      = 48.0 * AppCache.Settings.UiScale;
            var widthRedundancy = 16.0 * AppCache.Settings.UiScale;

            m_activityIndicator = new ActivityIndicator
            {
                HeightRequest = probeSize,
                WidthRequest = probeSize,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            m_expectedTempLabel = new Label {HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, FontSize = Uis.NormalFontSize, TextColor = Color.Gray};

            m_manualInputImage = new Image();
            m_manualInputImage.Source = "btn_pencil_128.png";
            m_manualInputImage.HeightRequest = probeSize;
            m_manualInputImage.WidthRequest = probeSize;
            m_manualInputImage.HorizontalOptions = LayoutOptions.Center;
            m_manualInputImage.VerticalOptions = LayoutOptions.Center;

            // The fixed side columns keep the spinner and pencil the same width, so the
            // expected-range text stays centred.
            var grid = new Grid {HorizontalOptions = LayoutOptions.FillAndExpand, Margin = new Thickness(widthRedundancy, 0, widthRedundancy, 0)};
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(imageSize, GridUnitType.Absolute) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(imageSize, GridUnitType.Absolute) });
            grid.Children.Add(m_activityIndicator, 0, 0);
            grid.Children.Add(m_expectedTempLabel, 1, 0);
            grid.Children.Add(m_manualInputImage, 2, 0);
            
            controlsLayout.Children.Add(m_tempValueLabel);
            controlsLayout.Children.Add(m_tempStateLabel);
            controlsLayout.Children.Add(grid);
        }
        
        /// <summary>
        /// In connectable mode the probe button means "reconnect"; otherwise it moves to the next
        /// discovered probe.
        /// </summary>
        private void SelectNextProbeClicked(object sender, EventArgs e)
        {
            if (m_isConnectableProbe)
            {
                ConnectToSmartProbe();
            }
            else
            {
                SelectNextProbe();
            }
        }
        
        /// <summary>
        /// Advances to the probe after the active one, wrapping around. With [A, B, C], B moves to
        /// C and C moves to A. An active probe not in the list (such as 0 after manual entry)
        /// counts as index 0, so B is chosen. A single probe is re-activated, which clears its
        /// shown reading, and an empty list does nothing.
        /// </summary>
        private void SelectNextProbe()
        {
            var activeIndex = -1;
            
            if (m_discoveredProbes.Count > 1)
            {
                activeIndex = 0;
                for (var i = 0; i < m_discoveredProbes.Count; i++)
                {
                    if (m_discoveredProbes[i] == m_activeProbe)
                    {
                        activeIndex = i;
                        break;
                    }
                }
            }
            else if (m_discoveredProbes.Count == 1)
            {
                activeIndex = 0;
            }
            if (activeIndex >= 0)
            {
                ++activeIndex;
                if (activeIndex >= m_discoveredProbes.Count)
                {
                    activeIndex = 0;
                }

                ActivateProbe(m_discoveredProbes[activeIndex]);
            }
        }
        
        /// <summary>
        /// Switches the displayed probe and blanks its battery and temperature until that probe's
        /// next reading arrives; the Accept button state is left unchanged.
        /// </summary>
        private void ActivateProbe(long address)
        {
            m_activeProbe = address;
            m_activeProbeBattery = 0;
            m_tempCelsius = -999.0f;
            
            ShowTemperatureInfo();
            ShowProbeInfo();
        }
        
        /// <summary>
        /// Shows the expected range in the current display unit; it is called again whenever the
        /// unit is toggled.
        /// </summary>
        private void ShowSettings()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var tempRule = TemperatureUtils.GetTemperatureRangeLabel(m_parameters.MinTemperature, m_parameters.MaxTemperature, m_parameters.ViewCelsius, Xlt.M("PROBE_TEMP_RANGE", "to"), Xlt.M("PROBE_TEMP_ANY", "any temperature"));
                var tempInfo = Xlt.M("PROBE_EXPECTED", "Expected:") + " " + tempRule;
                
                m_expectedTempLabel.Text = tempInfo;
            });
        }

        /// <summary>
        /// Shows "--" plus the unit when there is no valid reading. Otherwise it shows the value in
        /// the display unit, with colour and text taken from its state against the limits, and
        /// signals that state on a connected TA probe, subject to that method's throttle.
        /// </summary>
        private void ShowTemperatureInfo()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!TemperatureUtils.IsTempValid(m_tempCelsius))
                {
                    m_tempValueLabel.Text = "-- " + TemperatureUtils.GetUnitsLabel(m_parameters.ViewCelsius);
                    m_tempStateLabel.Text = "";
                }
                else
                {
                    var tempState = TemperatureUtils.CheckTemperaturePass(m_tempCelsius, m_parameters.MinTemperature, m_parameters.MaxTemperature);
                    Color tempColor;
                    string tempText;
                    switch (tempState)
                    {
                        case TemperatureUtils.EThermalState.OK:
                            tempColor = m_parameters.ColorTempOk;
                            tempText = Xlt.M("PROBE_TEMP_PASS", "Pass");
                            break;
                            
                        case TemperatureUtils.EThermalState.TooHot:
                            tempColor = m_parameters.ColorTempTooHot;
                            tempText = Xlt.M("PROBE_TEMP_HOT", "Too hot!");
                            break;
                            
                        case TemperatureUtils.EThermalState.TooCold:
                            tempColor = m_parameters.ColorTempTooCold;
                            tempText = Xlt.M("PROBE_TEMP_COLD", "Too cold!");
                            break;
                            
                        default:
                            tempColor = m_parameters.ColorTempUnknown;
                            tempText = string.Empty;
                            break;
                    }

                    m_tempValueLabel.Text = CommonXltTexts.GetTemperatureLabel(m_tempCelsius, m_parameters.ViewCelsius);
                    m_tempValueLabel.TextColor = tempColor;
                    m_tempStateLabel.Text = tempText;
                    m_tempStateLabel.TextColor = tempColor;
                    
                    SignalTempStateOnProbe(true, tempState);
                }
            });
        }

        /// <summary>
        /// Formats the corrective action as "(abbreviation): text". An abbreviation "RC" with text
        /// "Re-chill" shows "(RC): Re-chill", and blank fields are left out.
        /// </summary>
        private void ShowCorrectiveAction()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                var sb = new StringBuilder();
                if (m_response != null)
                {
                    if (!string.IsNullOrWhiteSpace(m_response.CAAbbreviation))
                    {
                        sb.Append("(").Append(m_response.CAAbbreviation).Append("): ");
                    }

                    if (!string.IsNullOrWhiteSpace(m_response.CAText))
                    {
                        sb.Append(m_response.CAText);
                    }
                }

                m_corrActionLabel.Text = sb.ToString();
            });
        }
        
        /// <summary>
        /// Connectable mode shows no address, because readings carry a fixed id. Scan mode shows
        /// "--" without an active probe, or the address in hex. A positive battery is appended only
        /// if ShowBattery is set, capped at 100, so 120 shows as 100%.
        /// </summary>
        private void ShowProbeInfo()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_isConnectableProbe)
                {
                    m_probeInfoLabel.Text = "";
                }
                else if (m_activeProbe == 0L)
                {
                    m_probeInfoLabel.Text = "--";
                }
                else
                {
                    m_probeInfoLabel.Text = AddressUtils.LongToHex(m_activeProbe, AddressUtils.HexAddressSyntax.Smart);
                    if (m_parameters.ShowBattery && m_activeProbeBattery > 0)
                    {
                        m_probeInfoLabel.Text += " (" + Xlt.M("WORD_BATTERY", "battery") + ": " + (m_activeProbeBattery > 100 ? 100 : m_activeProbeBattery) + "%)";
                    }
                }
            });
        }

        /// <summary>
        /// IsEnabled is only ever set true here, never false. Buttonize is applied again after each
        /// text change.
        /// </summary>
        private void UpdateProbeButtonLabel()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_isConnectableProbe)
                {
                    m_probeButton.Text = "Reconnect";
                }
                else if (m_discoveredProbes.Count > 0)
                {
                    m_probeButton.Text = string.Format(Xlt.M("PROBE_WITH_COUNT", "Probe ({0})"), m_discoveredProbes.Count);
                    m_probeButton.IsEnabled = true;
                }
                else
                {
                    m_probeButton.Text = Xlt.M("PROBE_SELPROBE", "Probe");
                }

                UIUtils.Buttonize(m_probeButton, 2, 2);
            });
        }
        
        /// <summary>
        /// The spinner is visible only after more than five consecutive scans without a probe, and
        /// is hidden as soon as one is seen.
        /// </summary>
        private void UpdateScanSpinner()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (m_cyclesWithNoDiscoveredProbes > 5)
                {
                    m_activityIndicator.Color = GetSpinnerColor(m_cyclesWithNoDiscoveredProbes - 5);
                    m_activityIndicator.IsRunning = true;
                    m_activityIndicator.IsVisible = true;
                }
                else
                {
                    m_activityIndicator.IsRunning = false;
                    m_activityIndicator.IsVisible = false;
                }
            });
        }

        /// <summary>
        /// The argument is ignored; the colour is always red.
        /// </summary>
        private Color GetSpinnerColor(int noProbeCycles)
        {
            return Color.Red;
        }
        
        /// <summary>
        /// Prefixes the scan count, for example "[12] Failed to connect", so repeated messages can
        /// be told apart.
        /// </summary>
        private void ShowStatus(string text)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_statusLabel.Text = $"[{m_cycle}] {text}";
            });
        }
    }
}
