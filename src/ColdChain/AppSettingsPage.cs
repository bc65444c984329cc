/*
 * Shows a list of app settings, where each row's value text is read from AppCache.Settings and
 * tapping a row changes that setting. The constructor builds the list view and status label, binds
 * an observable collection and fills it; GetItemValue turns each setting into display text. A tap
 * either flips a boolean or enum in place, or pushes a SelListPage whose selection callback stores
 * the chosen key. After each change the settings are saved and the whole list is rebuilt.
 * OnAppearing refreshes the title and the sizes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using EldeLio.AppUtils;
using EldeLio.Models.AdminObjects;
using EldeLio.TempProbe;
using EldeLio.Utils;
using BelneZa;
using Xamarin.Forms;

namespace ColdChain
{
	public class AppSettingsPage : ContentPage
	{
		/// <summary>
		/// These keys are matched in both the GetItemValue and ItemSelected switches, so a new
		/// setting needs a row in BuildSettingsItems and a case in each switch.
		/// </summary>
		public const int ItemKeyLanguage = 1;
		public const int ItemKeyTempUnits = 2;
		public const int ItemKeyTempProbeType = 4;
		public const int ItemKeyAskForInitials = 5;
		public const int ItemKeyUiScale = 3;
		public const int ItemKeyTempCorrActions = 6;
		public const int ItemKeyAllowSkipCA = 7;
		public const int ItemKeyNoTriggersCA = 8;
		public const int ItemKeyTasksDeadlineWarning = 9;
		public const int ItemKeyBubblingUp = 10;

		private ListView m_listView;
		private ObservableCollection<SelListItem> m_items;
		private Label m_statusLabel;


		public AppSettingsPage()
		{
			// BuildUI must run first because m_listView is created there and used on the next
			// lines.
			BuildUI();

			// Set the list item values in a form so the user can easily 
			// select a suitable value of them by tapping on 
			// the list item.

			m_items = new ObservableCollection<SelListItem>();
			m_listView.ItemsSource = m_items;
			m_listView.ItemTapped += ItemSelected;
			BuildSettingsItems();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// The title is translated again on each appearance, and row height and font size are
			// reapplied from the current Uis values.
			TranslateUi();
			ResizeUi();
		}

		private void TranslateUi()
		{
			Title = Xlt.M("WORD_SETTINGS", "Settings");
		}

		/** 
		* BuildSettingsItems builds the items of a user form.
		* A user form is a list of items, each having a name (=key), a title and
		* a value. 
		* 
		*/
		private void BuildSettingsItems()
		{
			// Clearing the existing collection keeps the same instance that the list view is bound
			// to.
			if (m_items == null)
			{
				m_items = new ObservableCollection<SelListItem>();
			}
			else
			{
				m_items.Clear();
			}

			m_items.Add(new SelListItem(
				ItemKeyTempUnits,
				Xlt.M("SETT_UNITS_LABEL", "Temperature units"),
				Xlt.M("SETT_UNITS_INFO", "Celsius or Fahrenheit")));

			m_items.Add(new SelListItem(
				ItemKeyUiScale,
				Xlt.M("SETT_UI_SCALE_LABEL", "UI scale"),
				Xlt.M("SETT_UI_SCALE_INFO", "User interface elements scale")));

			m_items.Add(new SelListItem(
				ItemKeyTempProbeType,
				"Temperature probe model",
				@"'Temp' probe (silver) or 'Smart' probe (black/white)"));

			m_items.Add(new SelListItem(
				ItemKeyAskForInitials,
				Xlt.M("SETT_INITIALS_LABEL", "Ask for initials"),
				Xlt.M("SETT_INITIALS_INFO", "Ask for initials before actions?")));

			m_items.Add(new SelListItem(
				ItemKeyTempCorrActions,
				"Corrective Actions everywhere",
				"Allow even for valid temp checks?"));

			m_items.Add(new SelListItem(
				ItemKeyAllowSkipCA,
				"Bypassing Corrective Actions",
				"Allow to choose 'No Corrective Action' from the list?"));

			m_items.Add(new SelListItem(
				ItemKeyNoTriggersCA,
				"'No' answer means a problem",
				"Should 'No' answer prompt a Corrective Action?"));

			m_items.Add(new SelListItem(
				ItemKeyTasksDeadlineWarning,
				"Highlight soon ending tasks",
				"Displays soon ending tasks tiles in red"));

			m_items.Add(new SelListItem(
				ItemKeyBubblingUp,
				"Bubbling up",
				"Performed tasks are moved to the bottom"));

			// Hack: each new item must be initialized in other functions.

			foreach (var kvp in m_items)
			{
				// Values are filled by key only after all rows exist; a key with no case in
				// GetItemValue shows an empty string.
				kvp.Value = GetItemValue(kvp.Key);
			}

			// Setting ItemsSource to null and back makes the list view rebind to the collection
			// and redraw every row with its new Value.
			m_listView.ItemsSource = null;
			m_listView.ItemsSource = m_items;
		}


		void RepaintList()
		{
			BuildSettingsItems();
		}

		/// <summary>
		/// Returns display text for one setting key, or an empty string for an unknown key.
		/// </summary>
		public static string GetItemValue(long key)
		{
			string value = string.Empty;
			var settings = AppCache.Settings;

			switch (key)
			{
				case ItemKeyLanguage:
					switch (settings.LanguageCode)
					{
						case ELanguage.French:
							value = Xlt.M("LANG_FR", "French");
							break;

						case ELanguage.Spanish:
							value = Xlt.M("LANG_SP", "Spanish");
							break;

						default:
							value = Xlt.M("LANG_EN", "English");
							break;
					}
					break;

				case ItemKeyTempUnits:
					value = TemperatureUtils.GetUnitsLabel(settings.UseCelsius);
					break;

				case ItemKeyUiScale:
					// The scale factor is shown as a truncated percentage, e.g. UiScale 1.25 gives
					// 125 and "125%".
					value = ((int)(settings.UiScale * 100)).ToString() + "%";
					break;

				case ItemKeyTempProbeType:
					// Any probe type other than SmartKType is shown as "Temp".
					value = (settings.ProbeType == ETempProbeType.SmartKType) ? "Smart" : "Temp";
					break;

				case ItemKeyAskForInitials:
					value = settings.AskForInitials ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
					break;

				case ItemKeyTempCorrActions:
					value = settings.PermaTempCorrActions ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
					break;

				case ItemKeyAllowSkipCA:
					value = settings.AllowSkipCorrActions ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
					break;

				case ItemKeyNoTriggersCA:
					value = settings.NoTriggersCorrActions ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
					break;

				case ItemKeyTasksDeadlineWarning:
					// Zero or negative minutes show "No"; otherwise, e.g. 15, the text is "15
					// min".
					if (settings.TasksDeadlineWarningMins <= 0)
					{
						value = Xlt.M("WORD_NO", "No");
					}
					else
					{
						value = $"{settings.TasksDeadlineWarningMins} min";
					}
					break;

				case ItemKeyBubblingUp:
					value = settings.BubblingUp ? Xlt.M("WORD_YES", "Yes") : Xlt.M("WORD_NO", "No");
					break;
			}

			return value;
		}

		private void ItemSelected(object sender, ItemTappedEventArgs e)
		{
			// Clearing the selection keeps the tapped row from staying highlighted.
			m_listView.SelectedItem = null;
			var listItem = e.Item as SelListItem;

			if (listItem != null)
			{
				// Using local variable settings to make code more readable.

				var settings = AppCache.Settings;

				// The value of the selected setting item is saved after 
				// after it is selected.

				switch (listItem.Key)
				{
					case ItemKeyLanguage:
						// The language only toggles between English and French; Spanish, or any
						// other code, switches to English. The translations are then reapplied and
						// the title redrawn.
						if (settings.LanguageCode == ELanguage.English)
						{
							settings.LanguageCode = ELanguage.French;
						}
						else
						{
							settings.LanguageCode = ELanguage.English;
						}
						AppLang.ApplyLanguage(settings.LanguageCode);
						CommonXltTexts.Initialize();
						TranslateUi();
						break;

					case ItemKeyTempUnits:
						if (settings.UseCelsius == false)
						{
							settings.UseCelsius = true;
						}
						else
						{
							settings.UseCelsius = false;
						}
						// This flag is raised on every unit toggle, alongside the new value.
						settings.TempUnitsChanged = true;
						break;

					case ItemKeyUiScale:
						// The UI scale and deadline rows open a picker page and return at once;
						// their callbacks save and repaint later, when a choice is made.
						RequestUiScalingFactor();
						break;

					case ItemKeyTempProbeType:
						if (settings.ProbeType == ETempProbeType.SmartKType)
						{
							settings.ProbeType = ETempProbeType.SafeTempsKTypeAdvert;
						}
						else
						{
							settings.ProbeType = ETempProbeType.SmartKType;
						}
						break;

					case ItemKeyAskForInitials:
						settings.AskForInitials = !settings.AskForInitials;
						break;

					case ItemKeyTempCorrActions:
						settings.PermaTempCorrActions = !settings.PermaTempCorrActions;
						break;

					case ItemKeyAllowSkipCA:
						settings.AllowSkipCorrActions = !settings.AllowSkipCorrActions;
						break;

					case ItemKeyNoTriggersCA:
						settings.NoTriggersCorrActions = !settings.NoTriggersCorrActions;
						break;

					case ItemKeyTasksDeadlineWarning:
						RequestTasksDeadlineWarningMins();
						break;

					case ItemKeyBubblingUp:
						settings.BubblingUp = !settings.BubblingUp;
						break;
				}

				// The value is refreshed and the settings saved for every key, including the
				// picker cases, where the value is still the old one at this point.
				listItem.Value = GetItemValue(listItem.Key);
				AppCache.SaveSettings();
			}

			// The list is rebuilt after every tap, even when the tapped item is not a SelListItem.
			RepaintList();
		}

		private void RequestUiScalingFactor()
		{
			// Each key is the scale in percent and maps directly to settings.UiScale.
			var page = new SelListPage(new List<SelListItem>
				{
					new SelListItem(50, "50%", "tiny"),
					new SelListItem(75, "75%", "smaller"),
					new SelListItem(90, "90%", "slightly smaller"),
					new SelListItem(100, "100%", "normal"),
					new SelListItem(110, "110%", "slightly bigger"),
					new SelListItem(125, "125%", "bigger"),
					new SelListItem(150, "150%", "big"),
					new SelListItem(175, "175%", "large"),
					new SelListItem(200, "200%", "jumbo")
				}, null, false);

			page.Title = Xlt.M("SETT_UI_SCALE_LABEL", "UI scale");
			page.ItemSelected += (sender, e) =>
			{
				if (e.SelectedItem != null)
				{
					var settings = AppCache.Settings;
					// The key is divided by 100, so 175 gives a UiScale of 1.75.
					settings.UiScale = ((double)e.SelectedItem.Key) / 100;
					AppCache.SaveSettings();

					ResizeUi();
					RepaintList();
				}
			};

			// PushAsync is not awaited, so the method returns while the page is still opening.
			Navigation.PushAsync(page);
		}

		private void RequestTasksDeadlineWarningMins()
		{
			var page = new SelListPage(new List<SelListItem>
				{
					new SelListItem(0, "No warning (default)", "0"),
					new SelListItem(5, "5 minutes", "5 minutes before task end time"),
					new SelListItem(10, "10 minutes", "10 minutes before task end time"),
					new SelListItem(15, "15 minutes", "15 minutes before task end time"),
					new SelListItem(20, "20 minutes", "20 minutes before task end time"),
					new SelListItem(30, "30 minutes", "30 minutes before task end time"),
					new SelListItem(45, "45 minutes", "45 minutes before task end time"),
					new SelListItem(60, "1 hour", "1 hour before task end time"),
				}, null, false);

			page.Title = "Tasks deadline warning";

			page.ItemSelected += (sender, e) =>
			{
				if (e.SelectedItem != null)
				{
					// The key is the warning time in minutes, and 0 makes GetItemValue show "No".
					AppCache.Settings.TasksDeadlineWarningMins = (int)e.SelectedItem.Key;
					AppCache.SaveSettings();

					ResizeUi();
					RepaintList();
				}
			};

			Navigation.PushAsync(page);
		}

		private void BuildUI()
		{
			NavigationPage.SetHasNavigationBar(this, true);

			// The root layout is centred horizontally; the following brace block only groups the
			// creation of its children.
			var root = new StackLayout();
			root.HorizontalOptions = LayoutOptions.Center;
			{
				m_listView = new ListView()
				{
					VerticalOptions = LayoutOptions.FillAndExpand,
					RowHeight = (int)(72 * Uis.Scale),
					ItemTemplate = new DataTemplate(typeof(CustomSettingsCell))
				};

				m_statusLabel = new Label()
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					TextColor = Color.Gray,
					FontSize = Uis.NormalFontSize,
					LineBreakMode = LineBreakMode.TailTruncation
				};

				root.Children.Add(m_listView);
				root.Children.Add(m_statusLabel);
			}

			Content = root;
		}


		private void ResizeUi()
		{
			// The same formula as in BuildUI, so rows and label resize after the scale changes.
			m_listView.RowHeight = (int)(72 * Uis.Scale);
			m_statusLabel.FontSize = Uis.NormalFontSize;
		}
	}
}
