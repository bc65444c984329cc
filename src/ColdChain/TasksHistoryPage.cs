/*
 * Shows the task logs from an FsmTasksHistory as a list, newest first, with a count underneath,
 * and pops up a task's stored details when its row is tapped. The constructor calls BuildUI first,
 * so the list and label exist. It then wraps each log in a TaskLogViewModel using the entity's UTC
 * offset and binds the list. CustomCell draws each row by binding to that view model's properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldeLio.AppUtils;
using Xamarin.Forms;
using EldeLio.Utils;
using BelneZa;
using System.Runtime.CompilerServices;

namespace ColdChain
{
    public class TasksHistoryPage : ContentPage
    {
        #region Variables
        private ListView m_listView;
        private Label m_statusLabel;

        /// <summary>
        /// Filled once in the constructor and never replaced, so RepaintList rebinds this same
        /// instance.
        /// </summary>
        private readonly List<TaskLogViewModel> m_allItems;
        #endregion // Variables

        #region Construction
        /// <summary>
        /// A null history, or one with no logs, leaves the list empty and the status line ends in
        /// ": 0".
        /// </summary>
        public TasksHistoryPage(FsmTasksHistory tasksHistory)
        {
            BuildUI();
            NavigationPage.SetHasBackButton(this, true);
            Title = Xlt.M("MENU_TASKS_HISTORY", "Tasks history");

            // Sort the items from newest to oldest
            m_allItems = new List<TaskLogViewModel>();
            if (tasksHistory != null && tasksHistory.TasksLog.Count > 0)
            {
                // Sorts descending by CompletedTime, so a log completed at 10:00 is listed above
                // one completed at 09:00. Logs with equal times keep their original relative
                // order, because OrderByDescending is a stable sort.
                foreach (FsmTaskLog taskLog in tasksHistory.TasksLog.OrderByDescending(t => t.CompletedTime))
                {
                    // Reads the offset from AppCache again for each log. If EntityDetails is null,
                    // every row gets TimeSpan.Zero.
                    m_allItems.Add(new TaskLogViewModel(taskLog, AppCache.EntityDetails?.TzOffset.UTCOffset ?? TimeSpan.Zero));
                }
            }

            m_listView.ItemsSource = m_allItems;
            m_listView.ItemTapped += ItemSelected;
            // The count is the number of wrapped logs. For example, three logs give the translated
            // heading followed by ": 3".
            m_statusLabel.Text = Xlt.M("TASKS_PERFORMED", "Performed tasks") + ": " + m_allItems.Count;
        }

        private void BuildUI()
        {
            double scale = Uis.Scale;
            // The scaled height is truncated to an int, so a scale of 1.5 gives a row height of 96
            // and 1.33 gives 85.
            m_listView = new ListView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowHeight = (int)(64 * scale),
                ItemTemplate = new DataTemplate(typeof(CustomCell))
            };

            StackLayout status = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.End
            };

            m_statusLabel = new Label
            {
                Text = "",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
            };
            status.Children.Add(m_statusLabel);

            int topPadding = 4;

            // On iOS the top padding becomes 24. On every other platform it stays at 4.
            if (Device.RuntimePlatform == Device.iOS)
            {
                topPadding = topPadding + 20;
            }

            StackLayout body = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(4, topPadding, 4, 0)
            };

            body.Children.Add(m_listView);
            body.Children.Add(status);
            Content = body;
        }

        /// <summary>
        /// A plain List raises no change notifications. Setting ItemsSource to null and then back
        /// makes the ListView rebuild its rows from the list's current contents. This runs on the
        /// main thread because it touches the view.
        /// </summary>
        private void RepaintList()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                m_listView.ItemsSource = null;
                m_listView.ItemsSource = m_allItems;
            });
        }
        #endregion // Construction

        #region Tap Event
        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {   
			Device.BeginInvokeOnMainThread(() =>
            {
	            // Clearing the selection keeps the tapped row from staying highlighted. It also
	            // lets the same row be tapped again.
	            m_listView.SelectedItem = null;
	            if(e.Item is TaskLogViewModel tvm)
	            {
	                string msg = tvm.Log.TaskDetails;
	                // Null, empty or whitespace-only details all fall back to the fixed message
	                // below.
	                if (string.IsNullOrWhiteSpace(msg))
	                {
	                    msg = "No details are available." + Environment.NewLine + Environment.NewLine + 
	                          "The task was performed using an older version of the app.";
	                }
	                DisplayAlert("Task History", msg, "OK");
	            }

	            else
	            {
	                DisplayAlert("Task History", "It's NOT TaskLogViewModel", "OK");
	            }
            });
        }
        #endregion // Tap Event

        /// <summary>
        /// Each row shows an icon, a title and subtitle column, and a user column. Its bindings
        /// resolve against the row's BindingContext, which the ListView sets to the
        /// TaskLogViewModel for that item.
        /// </summary>
        public class CustomCell : ViewCell
        {
            public CustomCell()
            {
                double scale = Uis.Scale;

                StackLayout main = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(8, 0, 8, 0),
                };

                Image m_taskImageView = new Image
                {
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.End,
                    WidthRequest = (int)(32 * scale),
                    HeightRequest = (int)(32 * scale),
                };
                // This binding path is a literal string, unlike the nameof paths below. It must
                // match a property name on the view model, and a mismatch leaves the image empty
                // without throwing.
                m_taskImageView.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding("ItemImageStream"));
                // The top margin of 8 moves the icon down, since it is aligned to the start rather
                // than centred.
                m_taskImageView.Margin = new Thickness(0, 8, 0, 0);

                StackLayout taskDesc = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(4, 0, 0, 0),
                };

                Label lblTitle = new Label
                {
                    FontSize = Uis.BigFontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                    LineBreakMode = LineBreakMode.TailTruncation
                   
                };
                // Using nameof keeps the binding path in step with the view model property if it
                // is renamed.
                lblTitle.SetBinding(Label.TextProperty, new Binding(nameof(TaskLogViewModel.DispTitle)));

                Label lblDetail = new Label
                {
                    FontSize = Uis.NormalFontSize,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                lblDetail.SetBinding(Label.TextProperty, new Binding(nameof(TaskLogViewModel.DispSubtitle)));
                taskDesc.Children.Add(lblTitle);
                taskDesc.Children.Add(lblDetail);

                StackLayout userDesc = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };

                Label lbl = new Label
                {
                    FontSize = Uis.NormalFontSize,
                    HorizontalOptions = LayoutOptions.Center,
                    Text = "User",
                    Margin = new Thickness(0, 0, 4, 0)
                };

                Label lblInit = new Label
                {
                    FontSize = Uis.BiggerFontSize,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.Center,
                    TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading),
                    
                };
                // The initials label sits under the fixed "User" caption and uses the larger
                // heading style.
                lblInit.SetBinding(Label.TextProperty, new Binding(nameof(TaskLogViewModel.UserInitials)));

                userDesc.Children.Add(lbl);
                userDesc.Children.Add(lblInit);

                // The order the children are added sets their left-to-right order: icon,
                // description, then user.
                main.Children.Add(m_taskImageView);
                main.Children.Add(taskDesc);
                main.Children.Add(userDesc);
                View = main;
            }
        }
    }
}
