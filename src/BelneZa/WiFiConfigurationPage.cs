/*
 * Broadcasts the stored Wi-Fi settings to one device over Bluetooth LE, and shows those settings
 * with a log of what was sent. Start checks the settings and Bluetooth and builds the packet list.
 * A one-second loop then posts AdvertisingTick to the main thread, and each tick moves a small
 * state machine that advertises a start header for 30 ticks and then each packet for 5 ticks. The
 * loop and the tick share the step, the counters and the packet list through fields, and m_runId
 * lets a newer run retire an older loop. The Stop button, a failed advertisement and the end of
 * the last packet all finish through StopAdvertising.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using EldeLio;
using EldeLio.AppUtils;
using EldeLio.GarveTo;
using Xlt = EldeLio.Utils.Xlt;

namespace BelneZa {
	/// <summary>
	/// Config Wi-Fi page.
	/// </summary>
	public class WiFiConfigurationPage : ContentPage {
		private Grid m_detailsGrid;
		private Button m_startButton;
		private Button m_stopButton;
		private ProgressBar m_progressBar;
		private Label m_progressLabel;
		private Label m_statusLabel;

		/// <summary>
		/// Single peripheral interface used for every start and stop of advertising on this page.
		/// </summary>
		private readonly IBTPeripheralInterface m_ble = BTFactory.GetBtPeripheralInterface();

		/// <summary>
		/// Filled by StartAdvertising and read by each tick, indexed by m_packetToSend.
		/// </summary>
		private List<WaspFullSettings.CfgPacket> m_packets = new List<WaspFullSettings.CfgPacket>();

		/// <summary>
		/// Number of ticks each step lasts; with one tick per second these are seconds.
		/// </summary>
		private const int HeaderSendSecs = 30;
		private const int PacketSendSecs = 5;

		/// <summary>
		/// Cleared by StopAdvertising so the one-second loop ends after its pending delay.
		/// </summary>
		private bool m_canAdvertise;
		/// <summary>
		/// Incremented on each start, so a loop left over from an earlier start sees a different
		/// value and exits.
		/// </summary>
		private int m_runId;
		private EAdvertisingStep m_sendStep;
		/// <summary>
		/// Ticks spent in the current step; m_totalAdvertisingTime counts ticks since start and
		/// drives the progress bar.
		/// </summary>
		private int m_timeInStep;
		private int m_totalAdvertisingTime;
		private int m_packetToSend;

		/// <summary>
		/// None moves to Header on the first tick, Header to Packet, and the step after the last
		/// packet is Finished.
		/// </summary>
		private enum EAdvertisingStep {
			None,
			Header,
			Packet,
			Finished
		}

		public WiFiConfigurationPage(long deviceAddress) {
			// Sets the address filter from the given device, which the details grid shows as the
			// device SN row.
			AppCache.Settings.BtWaspFullSettings.InitializeWaspAddressFilter(deviceAddress);
			BuildUI();
			NavigationPage.SetHasBackButton(this,true);
			Title = Xlt.M("GW_WIFI_CONFIG", "Wi-Fi Configuration");
			AddLogLine(Xlt.M("WORD_READY", "Ready"));

			UIUtils.Buttonize(m_startButton, 2, 2);
			UIUtils.Buttonize(m_stopButton, 2, 2);

			m_startButton.Clicked += StartConfiguring;
			m_stopButton.Clicked += StopConfiguring;
		}

		protected override void OnAppearing() {
			base.OnAppearing();
			// Rebuilt on every appearance, so values changed in the editor page show when it is
			// popped.
			ShowConfiguration();
		}

		private void StartConfiguring(object sender, EventArgs eventArgs) {
			ClearLog();
			StartAdvertising();
		}

		private void StopConfiguring(object sender,EventArgs e) {
			StopAdvertising(Xlt.M("GW_INTERRUPTED", "Interrupted"));
		}

		private void EditConfiguration() {
			Device.BeginInvokeOnMainThread(() => {
				WiFiSettingsEditorPage editor = new WiFiSettingsEditorPage();
				Navigation.PushAsync(editor);
			});
		}

		private void AddLogLine(string text) {
			Device.BeginInvokeOnMainThread(() => {
				if (text != null) {
					Console.WriteLine(text);
					// The newest line is prepended, so the log reads from latest at the top to
					// oldest; a null text clears the whole log instead.
					m_progressLabel.Text = text + "\n" + m_progressLabel.Text;
				} else {
					ClearLog();
				}
			});
		}

		private void AddLogLine<T>(string prefix, T value) {
			AddLogLine($"{prefix}: {value}");
		}

		private void ClearLog() {
			Device.BeginInvokeOnMainThread(() => {
				m_progressLabel.Text = "";
			});
		}

		private void LockUI(bool lockOn, string message = "") {
			UIUtils.LockUI(lockOn, message);

			Device.BeginInvokeOnMainThread(() => {
				// The progress bar is visible only while the UI is locked, that is, during a run.
				m_progressBar.IsVisible = lockOn;
			});
		}

		private void ShowConfiguration() {
			Device.BeginInvokeOnMainThread(() => {
				// Clear.
				m_detailsGrid.Children.Clear();

				// Fill.
				SetGridDetail(0,Xlt.M("GW_OPT_DEV_SN","Device SN"),AppCache.Settings.BtWaspFullSettings.WaspAddrFilter);
				SetGridDetail(1,Xlt.M("GW_OPT_SSID", "Wi-Fi SSID"), AppCache.Settings.BtWaspFullSettings.Ssid);
				SetGridDetail(2,Xlt.M("GW_OPT_SSID_LEN","SSID length"),AppCache.Settings.BtWaspFullSettings.Ssid.Length.ToString() ?? "");
				// The password is shown as asterisks of the same length, e.g. an 8-character
				// password becomes ********, and the next row gives the count.
				SetGridDetail(3,Xlt.M("GW_OPT_PASS", "Wi-Fi password"), new String('*',AppCache.Settings.BtWaspFullSettings.Pass.Length));
				SetGridDetail(4,Xlt.M("GW_OPT_PASS_LEN","Password length"),AppCache.Settings.BtWaspFullSettings.Pass.Length.ToString() ?? "");
				SetGridDetail(5,Xlt.M("GW_OPT_STYPE","Security type"),AppCache.Settings.BtWaspFullSettings.SecurityTypeLabel());
				SetGridDetail(6,Xlt.M("GW_OPT_IPADDR","IP address"),AppCache.Settings.BtWaspFullSettings.GetIpAddressLabel());
				SetGridDetail(7,Xlt.M("GW_OPT_SEND_ITV","Sending interval"),AppCache.Settings.BtWaspFullSettings.SendInterval + " min");
				// Feature bit 1u is shown as an upper-cased Yes, otherwise as No.
				SetGridDetail(8,Xlt.M("GW_OPT_IS_DISCONN","Is disconnecting"),AppCache.Settings.BtWaspFullSettings.HasFeature(1u)?Xlt.M("WORD_YES","Yes").ToUpper():Xlt.M("WORD_NO","No"));
			});
		}

		private void SetGridDetail(int row,string name,string detail) {
			m_detailsGrid.Children.Add(new Label { Text = name + ": ",FontSize = Uis.NormalFontSize }, 0, row);
			m_detailsGrid.Children.Add(new Label { Text = detail,FontSize = Uis.NormalFontSize }, 1, row);
		}

		/// <summary>
		/// Build UI.
		/// </summary>
		private void BuildUI() {
			// Details.
			m_detailsGrid = new Grid() {
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 600,
				ColumnSpacing = 12,
				RowSpacing = 0
			};
			// The first column sizes to its longest label and the second takes the remaining
			// width.
			m_detailsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Auto)});
			m_detailsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			ScrollView detailsScrollView = new ScrollView {
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Content = m_detailsGrid
			};

			// Bottom buttons.
			m_startButton = new Button() {
				Text = Xlt.M("WORD_START", "Start"),
				FontSize = Uis.BigFontSize
			};
			m_stopButton = new Button() {
				Text = Xlt.M("WORD_STOP","Stop"),
				FontSize = Uis.BigFontSize
			};

			Grid buttonsGrid = new Grid {
				Margin = new Thickness(0,8,0,8),
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				WidthRequest = 600
			};
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Star)});
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1,GridUnitType.Star)});
			buttonsGrid.Children.Add(m_startButton,0,0);
			buttonsGrid.Children.Add(m_stopButton,1,0);

			// Progress bar.
			m_progressBar = new ProgressBar() {
				IsVisible = false
			};

			// Log.
			m_progressLabel = new Label() {
				LineBreakMode = LineBreakMode.WordWrap,
				HeightRequest = 120
			};

			ScrollView progressScrollView = new ScrollView {
				Content = m_progressLabel,
				BackgroundColor = Color.FromHex("fffffde8")
			};

			m_statusLabel = new Label() {
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
			};

			// Construction.
			StackLayout layout = new StackLayout() {
				VerticalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Vertical,
				Padding = new Thickness(8,8 + (Device.RuntimePlatform == Device.iOS ? 20 : 0),8,4),
				Children = {
					detailsScrollView,
					buttonsGrid,
					m_progressBar,
					progressScrollView,
					m_statusLabel,
				}
			};
			Content = layout;


			// Top nav bar.
			ToolbarItem editItem = new ToolbarItem(Xlt.M("WORD_EDIT", "Edit"), null, EditConfiguration, 0, 0) {
				Order = ToolbarItemOrder.Primary,
			};
			ToolbarItems.Add(editItem);
		}

		/// <summary>
		/// Start the advertising process.
		/// </summary>
		private async void StartAdvertising() {
			string messageIfFalse;
			// Invalid settings or Bluetooth being off log the reason and return before any run
			// state is touched.
			if (!AppCache.Settings.BtWaspFullSettings.AreSettingsValid(out messageIfFalse)) {
				AddLogLine(messageIfFalse);
				return;
			}

			if (!m_ble.IsBluetoothPoweredOn()) {
				AddLogLine(Xlt.M("GW_BT_IS_OFF","Bluetooth not powered on"));
				return;
			}

			// Validate runs before the packets are built, so they come from the settings as they
			// are after it, and the grid is redrawn to show that same state.
			AppCache.Settings.BtWaspFullSettings.Validate();

			ShowConfiguration();

			m_packets = AppCache.Settings.BtWaspFullSettings.BuildConfigPackets();
			AddLogLine(String.Format(Xlt.M("GW_PREPARED_PACKETS", "Prepared {0} configuration packets"), m_packets.Count));

			m_canAdvertise = true;
			// Captures this run's id; pressing Start again bumps m_runId, and the older loop
			// leaves at its next check without logging Ready.
			int runId = ++m_runId;
			m_timeInStep = 0;
			m_totalAdvertisingTime = 0;
			m_packetToSend = 0;
			m_sendStep = EAdvertisingStep.None;

			m_progressBar.Progress = 0;
			LockUI(true,Xlt.M("GW_CFG_IN_PROGRESS", "Configuration in progress"));

			// One tick per second; Stop clears m_canAdvertise, so the loop ends after the pending
			// delay and logs Ready.
			while (m_canAdvertise && runId == m_runId) {
				await Task.Delay(1000);
				if (runId != m_runId) {
					return;
				}
				// The tick changes controls and shared fields, so it is posted to the main thread.
				Device.BeginInvokeOnMainThread(() => {
					AdvertisingTick();
				});
			}
			AddLogLine(Xlt.M("WORD_READY", "Ready"));
		}

		/// <summary>
		/// A one-second tick.
		/// </summary>
		private void AdvertisingTick() {
			// Update progress bar.
			m_totalAdvertisingTime++;
			m_timeInStep++;

			// Progress is the fraction of the planned time, e.g. 4 packets give 30 + 4*5 = 50
			// seconds, so tick 25 shows 0.5.
			float totalAdvertiseSeconds = HeaderSendSecs + (m_packets.Count) * PacketSendSecs;
			float progress = (float)m_totalAdvertisingTime / totalAdvertiseSeconds;
			m_progressBar.Progress = progress;

			// Test for advertise.
			int advertiseInStep = 0;
			// Number of ticks the current step lasts; None lasts 0, so the first tick moves
			// straight to Header.
			switch (m_sendStep) {
				case EAdvertisingStep.None:
					advertiseInStep = 0;
					break;
				case EAdvertisingStep.Header:
					advertiseInStep = HeaderSendSecs;
					break;
				case EAdvertisingStep.Packet:
					advertiseInStep = PacketSendSecs;
					break;
			}

			// Trace with 2 packets: tick 1 sends the header, tick 31 packet 1/2, tick 36 packet
			// 2/2, and tick 41 reaches Finished and stops.
			if (m_timeInStep >= advertiseInStep) {
				// Switch step.
				m_timeInStep = 0;
				switch (m_sendStep) {
					case EAdvertisingStep.None:
						m_sendStep = EAdvertisingStep.Header;
						break;
					case EAdvertisingStep.Header:
						m_sendStep = EAdvertisingStep.Packet;
						m_packetToSend = 0;
						break;
					case EAdvertisingStep.Packet:
						m_packetToSend++;
						if (m_packetToSend >= m_packets.Count) {
							m_sendStep = EAdvertisingStep.Finished;
						}
						break;
					default:
						// Reached only when the step is already Finished; it ends the loop.
						m_canAdvertise = false;
						break;
				}

				// Send.
				if (m_canAdvertise && m_sendStep != EAdvertisingStep.Finished) {
					string toSend = string.Empty;
					switch (m_sendStep) {
						case EAdvertisingStep.Header:
							toSend = AppCache.Settings.BtWaspFullSettings.BuildCfgStartBroadcastString();
							break;
						case EAdvertisingStep.Packet:
							toSend = AppCache.Settings.BtWaspFullSettings.BuildCfgAdvertisementString(m_packets,m_packetToSend);
							break;
					}
					if (toSend.Length > 0) {
						// The previous payload is stopped before the next one is started.
						m_ble.StopAdvertising();

						string errMsg;
						if (m_ble.StartAdvertising(toSend,out errMsg)) {
							// Log.
							AddLogLine(" >> [" + toSend + "]");
							string msg = m_packets[m_packetToSend].PacketName;
							if (m_sendStep == EAdvertisingStep.Packet) {
								// Packet steps add a 1-based position, e.g. index 0 of 3 logs 1/3.
								msg += string.Format(" {0}/{1}",m_packetToSend + 1,m_packets.Count);
							}
							AddLogLine(msg);
						} else {
							AddLogLine(Xlt.M("GW_CFG_ADV_ERROR","ERROR, BLE advertising failed"));
							// On failure the run ends and the UI unlocks before the error message
							// is shown.
							StopAdvertising(Xlt.M("WORD_READY","Ready"));
							UIUtils.ShowError(errMsg ?? Xlt.M("WORD_ERROR","Error"),2000);
						}
					}
				} else {
					// Reached once the last packet's time is up.
					StopAdvertising(Xlt.M("WORD_READY","Ready"));
				}
			}
		}

		/// <summary>
		/// Stop the advertising.
		/// </summary>
		private void StopAdvertising(string message) {
			// Called by the Stop button, on failure and on completion; clearing the flag ends the
			// loop, and unlocking hides the progress bar.
			m_canAdvertise = false;
			m_ble.StopAdvertising();
			LockUI(false,message);
		}

	}
}
