/*
 * Drives the cold-chain dashboard: a grid of option tiles, an account heading, a user-groups
 * selector and a status line, with each tile tap or toolbar-menu choice routed to task lists,
 * probe-point checks, history, sensor views or probe tools. On first appearance the account tree
 * is loaded, the flat point lists are rebuilt from it, and schedules are requested into the shared
 * m_fsmData, whose load callback refreshes the tiles and permissions. A 15-second timer re-reads
 * task totals while the page is visible. Running a task chains two server reads, units then items,
 * builds a check list (replaced by a saved on-hold copy when one exists), optionally asks for
 * initials, and pushes TaskChecksPage.
 */
using System;
using static EldeLio.Utils.TaskExtensions;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using BelneZa;
using EldeLio.Utils;
using BelneZa.Controls;
using BelneZa.UI;
using EldeLio.Fsm;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Gateways;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Providers;
using static BelneZa.UIUtils;

namespace ColdChain
{
	public class DashboardPage : ContentPage
	{
		// UI Elements:
		private Label m_accountNameLabel;
		/// <summary>
		/// Shows an empty string when loading succeeds, or an error or "no SensorPoints" message;
		/// always written through ShowStatus so background callbacks can update it.
		/// </summary>
		private Label m_statusLabel;
		/// <summary>
		/// Holds the eight tiles in the order they are added in BuildUI; OnSizeAllocated resizes
		/// every child of it, so anything added here gets tile sizing too.
		/// </summary>
		private WrapLayout m_tilesLayout;
		private Image m_groupsImage;
		private Label m_groupsLabel;
		private OptionTile m_scheduledTasksTile;
		private OptionTile m_unscheduledChecksTile;
		private OptionTile m_dailyTasksTile;
		private OptionTile m_tasksHistoryTile;
		private OptionTile m_calibrateProbeTile;
		private OptionTile m_quickTempTile;
		private OptionTile m_viewAutomatedSPointsTile;
		private OptionTile m_viewProbeSPointsTile;

		// UI element IDs:
		private const string IdScheduledTasks = "1";
		private const string IdUnscheduledChecks = "2";
		private const string IdDailyTasks = "3";
		private const string IdTasksHistory = "4";
		private const string IdAutomaticSps = "10";
		private const string IdProbeSps = "11";
		private const string IdQuickTemp = "20";
		private const string IdCalibrate = "21";

		/// <summary>
		/// Lets OnAppearing load account data only once; returning from a pushed page does not
		/// reload it, and reloading afterwards happens only through the menu's Refresh option.
		/// </summary>
		private bool m_firstAppearance = true;
		/// <summary>
		/// Keeps OnAppearing from starting a second timer when the page reappears before the
		/// running timer has seen the page as inactive.
		/// </summary>
		private bool m_isTimerRunning;
		private bool m_isFormActive;
		/// <summary>
		/// The single schedule and task state for the page, filled by
		/// FsmScheduleUtils.RequestSchedule and read by every tile refresh, task list, the
		/// diagnostics text and the groups selector.
		/// </summary>
		private readonly FsmSchedulesData m_fsmData = new FsmSchedulesData();
		/// <summary>
		/// A sentinel key for the synthetic "Probe Points" entry that SelectUnscheduledCheck
		/// appends; UnscheduledCheckSelected treats any item with this key as that entry rather
		/// than a task.
		/// </summary>
		private const long ProbePointsKey = -1;

		/// <summary>
		/// Builds the controls first so the tile and group fields exist before gesture recognizers
		/// are attached and before the first refresh reads them.
		/// </summary>
		public DashboardPage()
		{
			// build the UI first
			BuildUI();

			// add tap recognizers
			TapGestureRecognizer dashboardTapRecognizer = new TapGestureRecognizer();
			// One recognizer is shared by all eight tiles; DashboardTileTapped tells them apart by
			// the sender's AutomationId.
			dashboardTapRecognizer.Tapped += DashboardTileTapped;
			m_scheduledTasksTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_unscheduledChecksTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_dailyTasksTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_tasksHistoryTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_viewAutomatedSPointsTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_viewProbeSPointsTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_quickTempTile.GestureRecognizers.Add(dashboardTapRecognizer);
			m_calibrateProbeTile.GestureRecognizers.Add(dashboardTapRecognizer);

			// The groups icon and its label share one recognizer, so a tap on either opens the
			// same selector.
			var selectGroupsTapped = new TapGestureRecognizer();
			selectGroupsTapped.Tapped += GroupsTapped;
			m_groupsImage.GestureRecognizers.Add(selectGroupsTapped);
			m_groupsLabel.GestureRecognizers.Add(selectGroupsTapped);

			// initially populate the UI with null data
			RefreshScreenData();
		}

		/// <summary>
		/// Each appearance marks the page active, refreshes the labels and task counts, makes sure
		/// the refresh timer runs, and reapplies permissions, which can change after the account
		/// data and schedules load.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// load account data the first time
			if (m_firstAppearance)
			{
				m_firstAppearance = false;

				LoadAccountData();
			}

			// mark us as active & initiate the tasks timer
			m_isFormActive = true;
			RefreshScreenData();
			RefreshTasksInfo();
			if (!m_isTimerRunning)
			{
				// Device.StartTimer keeps calling TimerCallback while it returns true; the
				// callback returns false once the page is inactive, which stops this timer.
				Device.StartTimer(TimeSpan.FromSeconds(15), TimerCallback);
				m_isTimerRunning = true;
			}
			ApplyUserPermissions();
		}

		/// <summary>
		/// Clearing the flag does not stop the timer at once; the next tick sees it false and ends
		/// the timer.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			m_isFormActive = false;
		}

		/// <summary>
		/// Refreshes one more time on the tick that ends the timer, then records whether the timer
		/// survives so OnAppearing can start a new one. If the page disappears and reappears within
		/// the 15 seconds, the flag is true again by the next tick and the existing timer keeps
		/// running.
		/// </summary>
		private bool TimerCallback()
		{
			RefreshTasksInfo();
			m_isTimerRunning = m_isFormActive;
			return m_isFormActive;
		}

		/// <summary>
		/// Shows an action sheet and dispatches on the returned label text; the label variables
		/// double as both menu entries and comparison keys, so the entries must stay distinct for
		/// each branch to be reachable.
		/// </summary>
		private async void ShowMenu()
		{
			string optBleQuickTemp = Xlt.M("MENU_QUICK_TEMP", "Quick temp");
			string optBleProbeCalibration = Xlt.M("MENU_PROBE_CALIBRATION", "Probe calibration");
			string optGateways = Xlt.M("MENU_GATEWAYS", "Gateways");
			string optFsmTasksHistory = Xlt.M("MENU_TASKS_HISTORY", "Tasks history");
			string optFsmListOfTasks = Xlt.M("MENU_LIST_OF_TASKS", "List of all tasks");
			string optRefresh = Xlt.M("WORD_REFRESH", "Refresh");
			string optBleQualityTest = Xlt.M("MENU_BLE_QUALITY", "Bluetooth quality test");
			// These two entries are not passed through Xlt.M, so they show in English in every
			// language.
			string optClearDailyCache = "Clear daily tasks cache";
			string optTasksDiag = "Tasks diagnostics";

			var menuChoices = new List<string>
			{
				optBleQuickTemp,
				optBleProbeCalibration,
				optGateways,
				optRefresh,
				optBleQualityTest,
				optClearDailyCache,
				optFsmTasksHistory,
				optFsmListOfTasks,
				optTasksDiag
			};
			string sResult = await DisplayActionSheet(
				Xlt.M("WORD_MENU", "Menu"),
				Xlt.M("WORD_CANCEL", "Cancel"),
				null,
				menuChoices.ToArray());

			// A null result, or the Cancel text, which matches none of the options, leaves the
			// menu without any action.
			if (sResult != null)
			{
				if (sResult.Equals(optBleQualityTest, StringComparison.InvariantCultureIgnoreCase))
				{
					TempProbeUtils.TestBleQuality(Navigation, AppCache.Settings.ProbeType);
				}
				else if (sResult.Equals(optBleProbeCalibration, StringComparison.InvariantCultureIgnoreCase))
				{
					MiscUtils.PerformProbeCalibration(Navigation, RefreshScreenData);
				}
				else if (sResult.Equals(optBleQuickTemp, StringComparison.InvariantCultureIgnoreCase))
				{
					MiscUtils.PerformQuickTemp(Navigation);
				}
				else if (sResult.Equals(optGateways, StringComparison.InvariantCultureIgnoreCase))
				{
					ViewGateways();
				}
				else if (sResult.Equals(optFsmTasksHistory, StringComparison.InvariantCultureIgnoreCase))
				{
					ShowTasksHistory();
				}
				else if (sResult.Equals(optFsmListOfTasks, StringComparison.InvariantCultureIgnoreCase))
				{
					ShowAllTasks();
				}
				else if (sResult.Equals(optRefresh, StringComparison.InvariantCultureIgnoreCase))
				{
					LoadAccountData();
				}
				else if (sResult.Equals(optClearDailyCache, StringComparison.InvariantCultureIgnoreCase))
				{
					ClearDailyCache();
				}
				else if (sResult.Equals(optTasksDiag, StringComparison.InvariantCultureIgnoreCase))
				{
					ShowTasksDiag();
				}
			}
		}

		/// <summary>
		/// Builds the diagnostics text once from the current schedule data; the page shows it line
		/// by line and Submit uploads that same full text, not a rebuilt one.
		/// </summary>
		private void ShowTasksDiag()
		{
			string text = FsmScheduleUtils.BuildTasksDiagText(m_fsmData);
			var tvp = new TextviewPage(
				"Tasks Diagnostics",
				text.Split('\n'),
				"Submit",
				async () =>
				{
					// Uploads the text as bytes under a fixed name along with the device's local
					// address and app version, and reports the boolean outcome in an alert.
					bool bSuccess = await GatewayUploadUtils.UploadAnyData(StrUtils.StringToBytes(text),
																		   "TasksDiag_ColdChain",
																		   AppCache.Settings.LocalAddress,
																	       PSpecific.AppVersion());

					if (bSuccess)
					{
						await DisplayAlert("Tasks diagnostics", "Diagnostics have been submitted\n\nThank you!", "OK");
					}
					else
					{
						await DisplayAlert("Tasks diagnostics", "Failed to submit diagnostics\n\nPlease try again...", "OK");
					}
				});
			// The push is not awaited; the page appears asynchronously after this method returns.
			Navigation.PushAsync(tvp);
		}

		/// <summary>
		/// Ignores taps from anything that is not an OptionTile and from disabled tiles, whose
		/// Enabled state is set in BuildUI and ApplyUserPermissions.
		/// </summary>
		private void DashboardTileTapped(object s, EventArgs e)
		{
			var tile = s as OptionTile;
			if (tile == null)
			{
				return;
			}
			// The scheduled-tasks tile starts disabled, so its taps are dropped until
			// ApplyUserPermissions enables it.
			if (!tile.Enabled)
			{
				return;
			}
			string id = tile.AutomationId;
			switch (id)
			{
				case IdScheduledTasks:
					SelectScheduledTask();
					break;

				case IdDailyTasks:
					SelectDailyTask();
					break;

				case IdUnscheduledChecks:
					SelectUnscheduledCheck();
					break;

				case IdTasksHistory:
					ShowTasksHistory();
					break;

				case IdQuickTemp:
					MiscUtils.PerformQuickTemp(Navigation);
					break;

				case IdCalibrate:
					MiscUtils.PerformProbeCalibration(Navigation, RefreshScreenData);
					break;

				case IdAutomaticSps:
					ShowSPoints(automatics: true);
					break;

				case IdProbeSps:
					ShowSPoints(automatics: false);
					break;
			}
		}

		/// <summary>
		/// Sizes every tile from the page size on the main thread. For a width of 400 the tile
		/// width is 160; for a width of 320, 320/2.5 is 128, below the 150 minimum, so it becomes
		/// 160-22 = 138, giving two tiles per row. In portrait (height 800, width 400) the height
		/// is 800/5 = 160; in landscape (height 400, width 800) it is 400/3.5, about 114.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);

			Device.BeginInvokeOnMainThread(() =>
			{
				double tileWidth = width / 2.5;
				if (tileWidth < 150)
				{
					tileWidth = (width / 2) - 22;
				}
				double tileHeight = height / 3.5;
				if (height > width)
				{
					tileHeight = height / 5;
				}

				foreach (var child in m_tilesLayout.Children)
				{
					// The cast assumes every child of the tiles layout is a VisualElement, which
					// holds for the OptionTiles added in BuildUI.
					var tile = (VisualElement)child;
					tile.WidthRequest = tileWidth;
					tile.HeightRequest = tileHeight;
				}
			});
		}

		/// <summary>
		/// Lays out, top to bottom, the account heading, the scrolling tile grid, and a bottom row
		/// holding the groups selector and the status label, then adds the Menu toolbar item that
		/// opens ShowMenu.
		/// </summary>
		private void BuildUI()
		{
			Title = Xlt.M("WORD_DASHBOARD", "Dashboard");

			m_accountNameLabel = new Label {
				Text = Xlt.M("WORD_ACCOUNT", "Account"),
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Start,
				FontSize = Uis.BigFontSize,
				FontAttributes = FontAttributes.Bold
			};
			m_accountNameLabel.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);
			var scroller = new ScrollView {
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			m_tilesLayout = new WrapLayout {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(4, 8, 4, 8),
				SpacingX = 12,
				SpacingY = 6,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			scroller.Content = m_tilesLayout;

			// Footer "???" shows until RefreshTasksInfo replaces it with the scheduled-tasks
			// status text.
			m_scheduledTasksTile = new OptionTile {
				AutomationId = IdScheduledTasks,
				LabelText = Xlt.M("MENU_TASKS", "Tasks"),
				FooterText = "???",
				ImageSource = "glyph_probe_32.png",
				Enabled = false // will be adjusted in OnAppearing
			};
			m_unscheduledChecksTile = new OptionTile {
				AutomationId = IdUnscheduledChecks,
				LabelText = Xlt.M("MENU_UNSCHEDULED_CHECKS", "Unscheduled checks"),
				ImageSource = "glyph_probe_32.png"
			};
			m_dailyTasksTile = new OptionTile {
				AutomationId = IdDailyTasks,
				LabelText = Xlt.M("MENU_DAILY_TASKS", "Daily tasks"),
				ImageSource = "glyph_probe_32.png"
			};
			m_tasksHistoryTile = new OptionTile {
				AutomationId = IdTasksHistory,
				LabelText = Xlt.M("MENU_TASKS_HISTORY", "Tasks history"),
				ImageSource = "glyph_probe_32.png"
			};
			m_viewAutomatedSPointsTile = new OptionTile {
				AutomationId = IdAutomaticSps,
				LabelText = Xlt.M("MENU_VIEW_SENSORS", "View Sensors"),
				ImageSource = "glyph_spoint_32.png",
				Enabled = true
			};
			m_viewProbeSPointsTile = new OptionTile {
				AutomationId = IdProbeSps,
				LabelText = Xlt.M("MENU_VIEW_PROBEPOINTS", "View Probe Points"),
				ImageSource = "glyph_spoint_32.png",
				Enabled = true
			};

			m_quickTempTile = new OptionTile {
				AutomationId = IdQuickTemp,
				LabelText = Xlt.M("MENU_QUICK_TEMP", "Quick temp"),
				ImageSource = "glyph_probe_32.png"
			};
			m_calibrateProbeTile = new OptionTile {
				AutomationId = IdCalibrate,
				LabelText = Xlt.M("MENU_PROBE_CALIBRATION", "Probe calibration"),
				ImageSource = "glyph_probe_32.png"
			};

			// The order of these adds sets the order of the tiles in the wrap layout.
			m_tilesLayout.Children.Add(StyleTile(m_scheduledTasksTile));
			m_tilesLayout.Children.Add(StyleTile(m_unscheduledChecksTile));
			m_tilesLayout.Children.Add(StyleTile(m_dailyTasksTile));
			m_tilesLayout.Children.Add(StyleTile(m_tasksHistoryTile));
			m_tilesLayout.Children.Add(StyleTile(m_viewAutomatedSPointsTile));
			m_tilesLayout.Children.Add(StyleTile(m_viewProbeSPointsTile));
			m_tilesLayout.Children.Add(StyleTile(m_quickTempTile));
			m_tilesLayout.Children.Add(StyleTile(m_calibrateProbeTile));

			var bottomRowStack = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.End
			};
			var userGroupsLayout = new StackLayout {
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(12, 0, 0, 0)
			};
			m_groupsImage = new Image {
				Source = "groups_128.png",
				WidthRequest = (int)(32 * Uis.Scale),
				HeightRequest = (int)(32 * Uis.Scale)
			};
			m_groupsLabel = new Label {
				Text = Xlt.M("WORD_ALL", "All"),
				VerticalOptions = LayoutOptions.Center,
				LineBreakMode = LineBreakMode.TailTruncation,
				FontSize = Uis.SmallFontSize
			};
			userGroupsLayout.Children.Add(m_groupsImage);
			userGroupsLayout.Children.Add(m_groupsLabel);

			// status label
			m_statusLabel = new Label {
				Text = string.Empty,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				FontSize = Uis.SmallFontSize
			};

			// add user group and status labels to bottom row
			bottomRowStack.Children.Add(userGroupsLayout);
			bottomRowStack.Children.Add(m_statusLabel);

			// add to content
			int iTopSpace = 8;
			// iOS gets 20 extra points of top padding, so the content starts 28 points down
			// instead of 8.
			if (Device.RuntimePlatform == Device.iOS)
			{
				iTopSpace += 20;
			}
			var mainStack = new StackLayout {
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(4, iTopSpace, 4, 0)
			};
			mainStack.Children.Add(m_accountNameLabel);
			mainStack.Children.Add(scroller);
			mainStack.Children.Add(bottomRowStack);
			Content = mainStack;

			// add toolbar menu
			var menuToolbarItem = new ToolbarItem(Xlt.M("WORD_MENU", "Menu"), "ic_action_menu.png", ShowMenu, ToolbarItemOrder.Default, 0) {
				Order = ToolbarItemOrder.Primary
			};
			ToolbarItems.Add(menuToolbarItem);
		}

		/// <summary>
		/// Applies the shared tile colours and returns the same tile, so it can be used inline when
		/// adding to the layout.
		/// </summary>
		private OptionTile StyleTile(OptionTile tile)
		{
			tile.BackgroundColorNormal = UIAttr.GetUiColor(UIAttr.EUiElement.TileBackground);
			tile.LabelColor = UIAttr.GetUiColor(UIAttr.EUiElement.TileForeground);
			tile.FooterColor = UIAttr.GetUiColor(UIAttr.EUiElement.TileForeground);
			return tile;
		}

		/// <summary>
		/// Posts the label update to the main thread, so it can be called from network callbacks
		/// and from code already on the main thread.
		/// </summary>
		private void ShowStatus(string message)
		{
			Device.BeginInvokeOnMainThread(() => {
				m_statusLabel.Text = message;
			});
		}

		/// <summary>
		/// Recomputes task totals in m_fsmData and writes them to the scheduled and daily tiles.
		/// The alert badge shows the count of due scheduled tasks, blank when that count is zero or
		/// less. With a warning threshold of 10 minutes and 8 minutes left on the nearest hourly
		/// task, the tile turns to Danger; with 12 minutes left it shows no alert. A threshold of
		/// zero or less turns the danger alert off entirely.
		/// </summary>
		private void RefreshTasksInfo()
		{
			Device.BeginInvokeOnMainThread(() => {
				if (m_fsmData != null)
				{
					// tasks section
					m_fsmData.UpdateTasksTotals(null);
					m_scheduledTasksTile.FooterText = m_fsmData.ScheduledTasksStatusText;
					m_scheduledTasksTile.AlertText = (m_fsmData.DueScheduledTasksCount <= 0)
															? string.Empty
															: m_fsmData.DueScheduledTasksCount.ToString();
					if (AppCache.Settings.TasksDeadlineWarningMins <= 0)
					{
						m_scheduledTasksTile.AlertLevel = OptionTile.EAlertLevel.NoAlert;
					}
					else
					{
						if (m_fsmData.ShortestHourlyTimeLeft.TotalMinutes <= AppCache.Settings.TasksDeadlineWarningMins)
						{
							m_scheduledTasksTile.AlertLevel = OptionTile.EAlertLevel.Danger;
						}
						else
						{
							m_scheduledTasksTile.AlertLevel = OptionTile.EAlertLevel.NoAlert;
						}
					}

					// daily tasks section
					m_dailyTasksTile.FooterText = m_fsmData.DailyTasksStatusText;
				}
			});
		}

		/// <summary>
		/// Updates the account heading and the unscheduled-checks footer. The heading shows "___"
		/// until the top container is loaded; with no location tree it shows a status message and
		/// returns early, leaving the footer unchanged.
		/// </summary>
		private void RefreshScreenData()
		{
			Device.BeginInvokeOnMainThread(() => {
				if (AppCache.TopContainer == null)
				{
					m_accountNameLabel.Text = "___";
				}
				else
				{
					m_accountNameLabel.Text = AppCache.TopContainer.Description;
				}
				if (AppCache.LocationContainersTree == null)
				{
					ShowStatus(Xlt.M("ERR_NO_SP_INSTALLED", "No SensorPoints installed"));
					return;
				}

				// unscheduled checks section
				TaskCheckData probeTasks = BuildProbePointsTempCheckList();
				m_fsmData.UpdateTasksTotals(null);
				string s = Xlt.M("TASKS_ADHOC_TASKS", "Ad Hoc tasks") + ": " + m_fsmData.AdHocTasksCount;
				if (probeTasks.GetItemsCount() > 0)
				{
					s += Environment.NewLine + Xlt.M("TASKS_PROBE_POINTS", "Probe Points") + ": " + probeTasks.GetItemsCount();
				}
				m_unscheduledChecksTile.FooterText = s;

				ShowStatus(string.Empty);
			});
		}

		/// <summary>
		/// Sets tile enabled states from the user's group permissions. The two sensor tiles are
		/// only ever disabled here, under the tasks-only restriction; when that restriction is
		/// absent they keep the Enabled value they already have.
		/// </summary>
		private void ApplyUserPermissions()
		{
			Device.BeginInvokeOnMainThread(() => {
				// enable/disable UI controls to work within the permission restrictions:

				m_scheduledTasksTile.Enabled = AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobilePerformTasks);
				m_dailyTasksTile.Enabled = AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobilePerformTasks);
				m_unscheduledChecksTile.Enabled = AppCache.HbUser.HasGroupPermission(EPermissionEntity.MobilePerformUnscheduledChecks);
				if (AppCache.HbUser.HasGroupRestriction(EPermissionEntity.MobileRestrictionTasksOnlyUser))
				{
					m_viewAutomatedSPointsTile.Enabled = false;
					m_viewProbeSPointsTile.Enabled = false;
				}
			});
		}

		/// <summary>
		/// Loads the account tree asynchronously with the UI locked. The Completed handler is
		/// attached before the load starts so the result is not missed, and it unlocks the UI with
		/// the result message whether the load succeeds or fails.
		/// </summary>
		private void LoadAccountData()
		{
			// create a data loader object:
			var loader = new AppDataAgent();

			// wire up event, handle response:
			loader.Completed += (sender, e) => {
				LockUI(false, e.Message);
				if (e.Success)
				{
					// rebuild flat lists:
					AppCache.AllSPoints.Clear();
					AppCache.AllGPoints.Clear();
					var newTotals = new ContainerTreeTotals();
					ContainerTreeUtils.CalcTotalsBuildFlatLists(
						AppCache.LocationContainersTree, newTotals,
						AppCache.AllSPoints, AppCache.AllGPoints, false, 0.0);

					RefreshScreenData();
					RefreshTasksInfo();

					// request schedules:
					FsmScheduleUtils.RequestSchedule(m_fsmData, FsmScheduleLoadedCallback);
				}
				else
				{
					ShowError(e.Message, 2000);
					ShowStatus(e.Message);
				}
			};

			// kick off data loading:
			LockUI(true, Xlt.M("LOGIN_LOADING_ACCOUNT_DATA", "Requesting account data"));
			loader.LoadAccountTree();
		}

		/// <summary>
		/// Runs after schedules load: loads on-hold tasks from storage, then refreshes labels, task
		/// totals and permissions so the tiles reflect the new schedule data.
		/// </summary>
		private void FsmScheduleLoadedCallback()
		{
			AppStorage.LoadOnHoldTasks();
			RefreshScreenData();
			RefreshTasksInfo();
			ApplyUserPermissions();
		}

		/// <summary>
		/// Shows error, info and debug feedback messages in the status line; other feedback types
		/// are ignored.
		/// </summary>
		private void FeedbackHandler(object sender, FeedbackEventArgs e)
		{
			if (e.FType == FeedbackEventType.Err || 
				e.FType == FeedbackEventType.Inf ||
				e.FType == FeedbackEventType.Dbg)
			{
				ShowStatus(e.Message);
			}
		}

		private void SelectScheduledTask()
		{
			SelectTask(
				FsmScheduleUtils.ETasksGroup.Scheduled, 
				Xlt.M("TASKS_NO_SCHEDULED_TASKS", "There are no scheduled tasks at this time"));
		}

		private void SelectDailyTask()
		{
			SelectTask(
				FsmScheduleUtils.ETasksGroup.Daily,
				Xlt.M("TASKS_NO_SCHEDULED_TASKS", "There are no daily tasks defined"));
		}

		/// <summary>
		/// Builds the selectable list of active tasks in the given group; a null or empty list
		/// shows the given message for 2 seconds instead of opening a page.
		/// </summary>
		private void SelectTask(FsmScheduleUtils.ETasksGroup taskGroup, string failMessage)
		{
			List<SelListItem> items = FsmScheduleUtils.BuildTasksSelList(m_fsmData.GetActiveTasks(), taskGroup);
			if (items?.Count > 0)
			{
				var page = new SelListPage(items) {
					Title = Xlt.M("TASKS_SELECT_TASK", "Select a task")
				};
				page.ItemSelected += (sender, e) => { TaskSelected(e.SelectedItem); };
				Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
			}
			else
			{
				ShowError(failMessage, 2000);
			}
		}

		/// <summary>
		/// Lists active ad-hoc tasks and, when sample-type points exist, one extra "Probe Points"
		/// entry keyed by ProbePointsKey that runs a temperature check across all of them.
		/// </summary>
		private void SelectUnscheduledCheck()
		{
			List<SelListItem> items = FsmScheduleUtils.BuildTasksSelList(m_fsmData.GetActiveTasks(), FsmScheduleUtils.ETasksGroup.AdHoc);
			TaskCheckData plist = BuildProbePointsTempCheckList();
			if (plist.GetItemsCount() > 0)
			{
				var item = new SelListItem(
					ProbePointsKey,
					Xlt.M("TASKS_PROBE_POINTS", "Probe Points"),
					Xlt.M("TASKS_TOTAL_PROBE_POINTS", "Total Probe Points") + ": " + plist.GetItemsCount()) {
				};
				items.Add(item);
			}
			if (items?.Count > 0)
			{
				foreach (var si in items)
				{
					// Clears the image on every entry, including the synthetic probe-points one.
					si.ImageSource = null; // no thermometer body image on this list
				}
				var page = new SelListPage(items) {
					Title = Xlt.M("TASKS_SELECT_CHECK", "Select a check")
				};
				page.ItemSelected += (sender, e) => { UnscheduledCheckSelected(e.SelectedItem); };
				Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
			}
			else
			{
				ShowError(Xlt.M("TASKS_NO_UNSCHEDULED_TASKS", "No unscheduled tasks found"), 2000);
			}
		}

		/// <summary>
		/// Routes the synthetic probe-points entry to a check of all points and any other entry to
		/// the normal task flow; a null selection does nothing.
		/// </summary>
		private void UnscheduledCheckSelected(SelListItem selectedItem)
		{
			if (selectedItem == null)
			{
				return;
			}
			if (selectedItem.Key == ProbePointsKey)
			{
				RunAllProbePointsCheck();
			}
			else
			{
				TaskSelected(selectedItem);
			}
		}

		/// <summary>
		/// Runs the probe-point check with no schedule task attached, so TaskChecksPage receives
		/// null for the task.
		/// </summary>
		private void RunAllProbePointsCheck()
		{
			TaskCheckData itemsToCheck = BuildProbePointsTempCheckList();
			RunTaskChecks(itemsToCheck, Xlt.M("MENU_TEMP_CHECK", "Temp check"),
						  null).Forget();
		}

		/// <summary>
		/// Collects a temperature check item for each sensor point whose SP has the Sample usage
		/// type, grouped by container description and ID. Returns an empty list when AllSPoints is
		/// null or holds no sample points.
		/// </summary>
		private TaskCheckData BuildProbePointsTempCheckList()
		{
			var result = new TaskCheckData();
			if (AppCache.AllSPoints != null)
			{
				foreach (SPointListItem pi in AppCache.AllSPoints)
				{
					if (pi.SPDetails.SP.IsUsageTypeSet(EUsageType.Sample))
					{
						TaskCheckItemTemperature checkItem = FsmScheduleUtils.BuildTempCheckItem(pi);
						result.Add(pi.Container.Description, pi.Container.DescriptionID, checkItem);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Entries whose Data is not an FsmScheduleTask are ignored.
		/// </summary>
		private void TaskSelected(SelListItem item)
		{
			var fsmTask = item.Data as FsmScheduleTask;
			if (fsmTask != null)
			{
				PerformTask(fsmTask);
			}
		}

		/// <summary>
		/// Starts a scheduled task. On-hold tasks are first reloaded and those older than the
		/// account's local day start are expired; storage is rewritten only when at least one
		/// expired.
		/// </summary>
		private void PerformTask(FsmScheduleTask task)
		{
			// re-synch on-hold tasks with server times
			AppStorage.LoadOnHoldTasks();
			if (AppStorage.OnHoldTasks.ExpireOldTasks(AppCache.TopContainer.AccountProperties.LocalDayStartTime) > 0)
			{
				AppStorage.SaveOnHoldTasks();
			}
			// The units read must succeed before the items read starts, because BuildCheckList
			// needs both responses; a failure or empty response at either step shows the HTTP
			// status message for 2 seconds and stops.
			var request1 = new FsmScheduleUnitsReadRequest {
				AdminContainerPkey = AppCache.EntityDetails.EntityID,
				TaskDescriptionID = task.TaskDescriptionID
			};
			var reader1 = new FsmScheduleUnitsReadProvider();
			reader1.Feedback += (sender, e) => {
				Console.WriteLine(e.Message);
			};
			reader1.RequestComplete += (senderUnits, argsUnits) => {
				if (!argsUnits.IsHttpSuccess() || argsUnits.Response == null)
				{
					ShowError(argsUnits.GetStatusCodeMessage(), 2000);
					return;
				}
				var request2 = new FsmScheduleItemsReadRequest {
					AdminContainerPkey = AppCache.EntityDetails.EntityID,
					TaskDescriptionID = task.TaskDescriptionID
				};
				var reader2 = new FsmScheduleItemsProvider();
				reader2.Feedback += (sender, e) => {
					Console.WriteLine(e.Message);
				};
				reader2.RequestComplete += (sender, args) => {
					if (args.IsHttpSuccess() && args.Response != null)
					{
						// argsUnits.Response was checked before the second read started; here
						// the second response is checked.
						TaskCheckData checkData = FsmScheduleUtils.BuildCheckList(
							argsUnits.Response.FsmScheduleUnits, args.Response.FsmScheduleItems);
						// If a saved on-hold copy of this task exists for today, it replaces the
						// freshly built list, so progress that was put on hold resumes instead of
						// starting over.
						OnHoldTasksCache.OnHoldTaskCacheItem onHoldItem = AppStorage.OnHoldTasks.FindTask(task, DateTime.Now,
							AppCache.TopContainer.AccountProperties.LocalDayStartTime);
						if (onHoldItem != null)
						{
							checkData = onHoldItem.TaskData;
						}
						RunTaskChecks(checkData, task.Description, task).Forget();
					}
					else
					{
						ShowError(args.GetStatusCodeMessage(), 2000);
					}
				};
				reader2.RunAsync(request2);
			};
			reader1.RunAsync(request1);
		}


		/// <summary>
		/// Opens the check page for a check list. An empty Units list shows an error and returns.
		/// </summary>
		private async Task RunTaskChecks(TaskCheckData itemsToCheck, string title, FsmScheduleTask fsmTask)
		{
			if (itemsToCheck.Units.Count == 0)
			{
				ShowError(Xlt.M("TASKS_EMPTY_TASK_NTODO", "Empty task, nothing to do"), 2000);
				return;
			}

			// do we have an asker name for this session?
			string sInitials = string.Empty;
			if (AppCache.Settings.AskForInitials)
			{
				sInitials = await InputText
					(
						Xlt.M("MSG_ENTER_INITIALS", "Please enter your initials"),
						Xlt.M("WORD_INITIALS", "Initials"),
						AppCache.Settings.UserInitials
					);
			}
			// When initials are required, a cancelled or blank entry stops here, before the
			// settings are saved or a page is pushed.
			if (AppCache.Settings.AskForInitials && string.IsNullOrWhiteSpace(sInitials))
			{
				// do not proceed
				return;
			}

			// save for next time
			AppCache.Settings.UserInitials = sInitials;
			AppCache.SaveSettings();

			// go
			Device.BeginInvokeOnMainThread(() =>
			{
				// Units are sorted just before the page is created, so TaskChecksPage receives
				// them in sorted order.
				itemsToCheck.SortUnits();
				var page = new TaskChecksPage(itemsToCheck, title, fsmTask);
				Navigation.PushAsync(page).Forget();
			});
		}

		/// <summary>
		/// Opens the history page on the main thread with the task history kept in settings.
		/// </summary>
		private void ShowTasksHistory()
		{
			Device.BeginInvokeOnMainThread(() => {
				var page = new TasksHistoryPage(AppCache.Settings.FsmTasksHistory);
				Navigation.PushAsync(page).Forget();
			});
		}

		/// <summary>
		/// Lists every task from m_fsmData; choosing one shows an alert with its description, its
		/// time-frame label (computed with the entity's UTC offset and the Celsius setting) and its
		/// user groups, without starting the task.
		/// </summary>
		private void ShowAllTasks()
		{
			List<SelListItem> items = FsmScheduleUtils.GetAllTasksListItems(m_fsmData);
			var page = new SelListPage(items) {
				Title = Xlt.M("TASKS_ALL", "All tasks")
			};
			page.ItemSelected += (sender, args) => {
				var sb = new StringBuilder();
				TimeSpan tzOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
				bool tempCelsius = AppCache.Settings.UseCelsius;
				var task = args.SelectedItem?.Data as FsmScheduleTask;
				if (task != null)
				{
					sb.Append(task.Description).Append(Environment.NewLine);
					// The English constants serve as Xlt.M fallbacks for the translated period
					// labels passed to GetTimeFrameLabel.
					const string sTaskTypeAdHoc = "Ad Hoc";
					const string sTaskTypeHourly = "Hourly";
					const string sTaskTypeDaily = "Daily";
					const string sTaskTypeWeekly = "Weekly";
					const string sTaskTypeMonthly = "Monthly";
					const string sTaskTypeYearly = "Yearly";
					const string sTaskTypeOther = "Other";

					string sTaskAdHoc = Xlt.M("TASK_TYPE_AH", sTaskTypeAdHoc);
					string sTaskHourly = Xlt.M("TASK_TYPE_H", sTaskTypeHourly);
					string sTaskDaily = Xlt.M("TASK_TYPE_D", sTaskTypeDaily);
					string sTaskWeekly = Xlt.M("TASK_TYPE_W", sTaskTypeWeekly);
					string sTaskMonthly = Xlt.M("TASK_TYPE_M", sTaskTypeMonthly);
					string sTaskYearly = Xlt.M("TASK_TYPE_Y", sTaskTypeYearly);
					string sTaskOther = Xlt.M("TASK_TYPE_O", sTaskTypeOther);

					sb.Append(task.GetTimeFrameLabel(tzOffset, tempCelsius, sTaskAdHoc, sTaskHourly, sTaskDaily, 
						                             sTaskWeekly, sTaskMonthly, sTaskYearly, sTaskOther));
					sb.Append(Environment.NewLine).Append(Environment.NewLine).Append(Xlt.M("TASKS_GROUPS", "Groups") + ": ");
					sb.Append(FsmScheduleUtils.BuildUserGroupsLabel(task.UserGroupPKeys));
					DisplayAlert(Xlt.M("TASKS_TASK_INFO", "Task info"), sb.ToString(), Xlt.M("WORD_OK", "OK"));
				}
			};
			Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
		}

		/// <summary>
		/// Erases all saved on-hold (daily) task state, but only for users with the task-management
		/// permission and only after a Yes confirmation; other users get a 3-second restriction
		/// message.
		/// </summary>
		private async void ClearDailyCache()
		{
			if (AppCache.HbUser.HasGroupPermission(EPermissionEntity.AdminManageTasks))
			{
				string sMsg = "This option will erase all saved state of daily tasks.\nAre you sure you want to continue?";
				bool confirm = await DisplayAlert(Xlt.M("WORD_WARNING", "Warning"), sMsg, Xlt.M("WORD_YES", "Yes"), Xlt.M("WORD_NO", "No"));
				if (confirm)
				{
					AppStorage.ClearOnHoldTasks();
					ShowSuccess("Cache erased", 1000);
				}
			}
			else
			{
				ShowError(MiscUtils.GetRestrictionErrorMessage(EPermissionEntity.AdminManageTasks, "Tasks management"), 3000);
			}
		}

		/// <summary>
		/// Opens a check list of user groups. It reuses the list accepted last time, so earlier
		/// choices stay ticked; on first use it builds one from the groups the loaded tasks refer
		/// to. An empty list shows a warning instead.
		/// </summary>
		private void GroupsTapped(object sender, EventArgs eventArgs)
		{
			List<CheckListItem> items = m_fsmData.UserGroups ?? FsmScheduleUtils.BuildUserGroupsCheckList(m_fsmData.GetUsedUserGroupsPKeys());
			if (items.Count > 0)
			{
				var page = new CheckListPage(items, Xlt.M("TASKS_USER_GROUPS", "User groups"));
				// On accept, stores the list that was passed to the page, labels the selector with
				// the accepted items, and refreshes both the screen data and the task totals.
				page.Accepted += (s, e) => {
					Device.BeginInvokeOnMainThread(() => {
						m_fsmData.UserGroups = items;
						m_groupsLabel.Text = FsmScheduleUtils.BuildUserGroupsLabel(e.Items);
						RefreshScreenData();
						RefreshTasksInfo();
					});
				};
				Device.BeginInvokeOnMainThread(() => { Navigation.PushAsync(page); });
			}
			else
			{
				DisplayAlert(Xlt.M("WORD_WARNING", "Warning"),
							 Xlt.M("TASKS_NO_USER_GROUPS_FOUND", "No user groups found"),
							 Xlt.M("WORD_OK", "OK"));
			}
		}

		/// <summary>
		/// Both sensor tiles open the same page over all sensor points; the flag selects automatic
		/// sensors or probe points.
		/// </summary>
		private void ShowSPoints(bool automatics)
		{
			Device.BeginInvokeOnMainThread(() => {
				var page = new ViewSPointsPage(AppCache.AllSPoints, automatics);
				Navigation.PushAsync(page).Forget();
			});
		}

		/// <summary>
		/// Tasks-only users get a 3-second restriction message instead of the gateways page.
		/// </summary>
		private void ViewGateways()
		{
			// Tasks-only users cannot see gateways.
			if (!AppCache.HbUser.HasGroupRestriction(EPermissionEntity.MobileRestrictionTasksOnlyUser))
			{
				Device.BeginInvokeOnMainThread(() => {
					var page = new ViewGatewaysPage(AppCache.AllGPoints);
					Navigation.PushAsync(page).Forget();
				});
			}
			else
			{
				ShowError(MiscUtils.GetRestrictionErrorMessage(EPermissionEntity.MobileRestrictionTasksOnlyUser, Xlt.M("MSG_TASKS_ONLY_USER", "Tasks-only user")), 3000);
			}
		}

		private void RandomTests()
		{
		}
	}
}
