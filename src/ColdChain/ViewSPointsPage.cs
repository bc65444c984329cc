/*
 * Shows a list of sensor or probe points, filtered by usage type, with a status line that counts
 * them and a toolbar menu whose only action is Refresh. Refresh locks the UI and starts an
 * asynchronous account tree request. Its completion handler either unlocks the UI and reports the
 * HTTP status, or flattens the tree on the main thread, copies fresh details into the existing
 * view models by point key, and rebinds the list. Tapping a row opens a details page for that
 * item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using BelneZa;
using EldeLio.AppUtils;
using EldeLio.Providers;

namespace ColdChain
{
	public class ViewSPointsPage : ContentPage 
	{
		/// <summary>
		/// Both controls are created in BuildUI, which the constructor calls first; the constructor
		/// reads them afterwards.
		/// </summary>
		ListView m_listView;
		Label m_statusLabel;

		/// <summary>
		/// Built once in the constructor. Refresh never adds or removes entries; it only replaces
		/// SPDetails on the entries already here.
		/// </summary>
		readonly ObservableCollection<SPointViewModel> m_allItems;

		//**********************************************************************
		public ViewSPointsPage(List<SPointListItem> items, bool automatics)
		{
			BuildUI();

			NavigationPage.SetHasBackButton (this, true);
			// The same flag picks both the title and the usage type used to filter below.
			this.Title = automatics ? Xlt.M("TASKS_SENSOR_POINTS", "Sensor Points") : Xlt.M("TASKS_PROBE_POINTS", "Probe Points");

			SPUtils.SortSPointItems(items);

			m_allItems = new ObservableCollection<SPointViewModel>();

			foreach (SPointListItem item in items)
			{
				// A point is kept when its usage type matches the page mode: Automatic for sensor
				// points and Sample for probe points. A point that has both flags set appears on
				// both pages.
				if ((automatics && item.SPDetails.SP.IsUsageTypeSet(EldeLio.Models.AdminObjects.EUsageType.Automatic)) ||
					(!automatics && item.SPDetails.SP.IsUsageTypeSet(EldeLio.Models.AdminObjects.EUsageType.Sample)))
				{
					m_allItems.Add(new SPointViewModel(item));
				}
			}
			m_listView.ItemsSource = m_allItems;
			m_listView.ItemTapped += ItemSelected;

			// The status line reuses the translated title plus the count. For example, three
			// automatic points give "Sensor Points: 3" when the translation returns the fallback
			// text.
			m_statusLabel.Text = this.Title + ": " + m_allItems.Count.ToString();
		}

		//**********************************************************************
		async void ShowMenu()
		{
			string refreshOption = Xlt.M("WORD_REFRESH", "Refresh" );
			// The result is the chosen button's text, the cancel text, or null if the sheet is
			// dismissed, so the null check comes before the case-insensitive match on the Refresh
			// label.
			string act = await DisplayActionSheet (Xlt.M("WORD_MENU", "Menu"), Xlt.M("WORD_CANCEL", "Cancel"), null, new string[] {refreshOption} );
			if ((act != null) && (act.Equals(refreshOption, StringComparison.InvariantCultureIgnoreCase)))
			{
				RefreshData();
			}
		}
	
		//**********************************************************************
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
		}

		//**********************************************************************
		public class CustomCell : ViewCell
		{
			/// <summary>
			/// Each row has four parts from left to right: a profile image, a title and subtitle
			/// stack, a temperature and age stack, and an alarm image. Every value is bound by
			/// property name to the row's item.
			/// </summary>
			public CustomCell()
			{
				double scale = Uis.Scale;

				var grid = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(8, 0, 8, 0)
				};

				// Both images are 48 units times Uis.Scale, truncated to an integer. For example,
				// a scale of 1.5 gives 72.
				var probeImage = new Image
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Start,
					WidthRequest = (int)(48 * scale),
					HeightRequest = (int)(48 * scale),
				};
				probeImage.SetBinding(Image.SourceProperty, "ProfileImageStream");
				var left = new StackLayout 
				{ 
					Orientation = StackOrientation.Vertical, 
					HorizontalOptions = LayoutOptions.StartAndExpand, 
					VerticalOptions = LayoutOptions.CenterAndExpand,
					Padding = new Thickness(4, 0, 0, 0)
				};
				var probeName = new Label
				{
					FontSize = Uis.BigFontSize,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				probeName.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);
				probeName.SetBinding(Label.TextProperty, "DispTitle");

				var probeSN = new Label
				{
					FontSize = Uis.NormalFontSize,
					HorizontalOptions = LayoutOptions.StartAndExpand,
					LineBreakMode = LineBreakMode.TailTruncation,
				};
				probeSN.SetBinding(Label.TextProperty, "DispSubtitle");


				left.Children.Add(probeName);
				left.Children.Add(probeSN);

				var temp = new Label
				{
					FontSize = Uis.BigFontSize,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.Center,
					Margin = new Thickness(0,0,4,0)
				};
				temp.SetBinding(Label.TextProperty, "DispTemperature");
				// The text and the colour of the temperature both come from the item, so the
				// colour can change with the reading.
				temp.SetBinding(Label.TextColorProperty, "DispTemperatureColor");
		
				var dateAge = new Label
				{
					FontSize = Uis.SmallFontSize,
					HorizontalOptions = LayoutOptions.Center,
					TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
				};
				dateAge.SetBinding(Label.TextProperty, "DispLastUpdatedAge");

				var alarmImage = new Image
				{
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.End,
					WidthRequest = (int)(48 * scale),
					HeightRequest = (int)(48 * scale),
				};
				alarmImage.SetBinding(Image.SourceProperty, "TempStateImageStream");

				var right = new StackLayout 
				{ 
					Orientation = StackOrientation.Vertical, 
					HorizontalOptions = LayoutOptions.End, 
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				right.Children.Add(temp);
				right.Children.Add(dateAge);

				grid.Children.Add(probeImage);
				grid.Children.Add(left);
				grid.Children.Add(right);
				grid.Children.Add(alarmImage);
				
				View = grid;
			}
		}

		//**********************************************************************
		void BuildUI()
		{
			double scale = Uis.Scale;

			m_listView = new ListView () 
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowHeight = (int)(76 * scale),
			};
			m_listView.ItemTemplate = new DataTemplate(typeof(CustomCell));

			StackLayout statusLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.End
			};
			m_statusLabel = new Label 
			{
				Text = "",
				HorizontalOptions = LayoutOptions.CenterAndExpand,
			};
			statusLayout.Children.Add(m_statusLabel);

			int topMargin = 4;
			// On iOS the top padding grows from 4 to 24.
			if (Device.RuntimePlatform == Device.iOS)
			{
				topMargin += 20;
			}
			var master = new StackLayout 
			{ 
				Padding = new Thickness(4, topMargin, 4, 0),
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			master.Children.Add (m_listView);
			master.Children.Add (statusLayout);

			this.Content = master;

			// The toolbar button calls ShowMenu, which is the only way to reach RefreshData.
			ToolbarItem menuTBI = new ToolbarItem(Xlt.M("WORD_MENU", "Menu"), "ic_action_menu.png", ShowMenu, ToolbarItemOrder.Default);
			menuTBI.Order = ToolbarItemOrder.Primary;
			this.ToolbarItems.Add(menuTBI);
		}

		//***********************************************************************
		private void RepaintList()
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Clearing and then resetting ItemsSource makes the ListView rebuild its cells
				// from m_allItems. This picks up details that were replaced in place, which the
				// collection itself sends no change event for.
				m_listView.ItemsSource = null;
				m_listView.ItemsSource = m_allItems;
			});
		}

		//***********************************************************************
		void ItemSelected(object sender, ItemTappedEventArgs e)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// Clearing the selection removes the row highlight before the details page is
				// pushed.
				m_listView.SelectedItem = null;
				SPointDetailsPage detailsPage = new SPointDetailsPage(e.Item as SPointListItem, AppCache.TopContainer.Pkey, AppCache.EntityDetails.TzOffset.UTCOffset);
				Navigation.PushAsync(detailsPage);
			});
		}

		//***********************************************************************
		void RefreshData()
		{
			LoadAccountTree();
		}

		//***********************************************************************
		void LoadAccountTree()
		{
			if (AppCache.TopContainer != null)
			{
				// The UI stays locked until the completion handler unlocks it, either in
				// SetContainerTreeData or in its error branch.
				UIUtils.LockUI(true, Xlt.M("LOGIN_LOADING_ACCOUNT_DATA", "Loading account data" ) + "...");
				AccountTreeProvider atp = new AccountTreeProvider();
				// Each refresh creates a new provider and subscribes to its completion event.
				atp.RequestComplete += AccountTreeRequestCompleteHandler;
				atp.RunAsync(AppCache.TopContainer.Pkey);
			}
			else
			{
				// Without a top container no request is made, and nothing is locked that would
				// need unlocking.
				UIUtils.ShowError(Xlt.M("ERR_NO_TOP_ACCOUNT", "Error - missing top account"), 2000);
			}
		}

		//***********************************************************************
		void AccountTreeRequestCompleteHandler(object sender, EldeLio.Events.ResponseDataEventArgs<HBContainerTree> e)
		{
			// Only status 200 counts as success; any other code unlocks the UI and shows the code
			// to the user.
			if (e.StatusCode == 200)
			{
				SetContainerTreeData(e.Response);
			}
			else 
			{
				UIUtils.LockUI(false, null);
				ProcessRequestError(e.StatusCode);
			}
		}

		//***********************************************************************
		void SetContainerTreeData(HBContainerTree accountTree)
		{
			// The handler may run on a non-UI thread, so the merge, the repaint and the unlock are
			// all posted to the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				List<SPointListItem> spointList = new List<SPointListItem>();
				List<GatewaysListItem> gatewayList = new List<GatewaysListItem>();

				ContainerTreeTotals containerTreeTotals = new ContainerTreeTotals();
				ContainerTreeUtils.CalcTotalsBuildFlatLists(accountTree, containerTreeTotals, spointList, gatewayList, false, 0.0 );

				//Update current data with new details
				foreach (SPointListItem item in spointList)
				{
					// This is a linear scan that stops at the first view model with the same point
					// key. Points in the new tree that are not on this page are ignored, and
					// points missing from the tree keep their old details.
					foreach (SPointViewModel current in m_allItems)
					{
						if (item.SPDetails.SPointPkey == current.SPDetails.SPointPkey)
						{
							current.SPDetails = item.SPDetails;
							break;
						}
					}
				}

				RepaintList();
				UIUtils.LockUI(false, null);
			});
		}

		//***********************************************************************
		void ProcessRequestError(int statusCode)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				// The message shows the numeric code, for example "HTTP error 500".
				UIUtils.ShowError(Xlt.M("ERR_HTTP_ERROR", "HTTP error") + " " + statusCode.ToString(), 2000);
			});
		}
	}
}
