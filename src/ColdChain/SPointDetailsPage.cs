/*
 * Shows the details of one sensor or probe point, with its recent temperatures in the lower half
 * of the page. The constructor builds the layout once, and the point's Automatic usage flag picks
 * the lower half: an automatic point gets a server-rendered graph image plus four duration
 * buttons, and any other point gets a list of sampled readings. On the first appearance, or on the
 * first layout once the graph is tall enough, ViewTempData sends one asynchronous request through
 * a provider. The provider's completion handler switches to the main thread to fill the image or
 * the list and to release the UI lock. The selected duration lives in m_durationHours, and a
 * button tap both restyles the buttons and sends a new request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Text;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Providers;
using EldeLio.Utils;
using BelneZa;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;

namespace ColdChain
{
    /// <summary>
    /// Page for one point, built in code; its labels bind to properties of the point item, and the
    /// temperature view is filled when a request completes.
    /// </summary>
    public class SPointDetailsPage : ContentPage
    {
        /// <summary>
        /// Point item shown by the page; Bind makes it the binding context of every bound label,
        /// and its SPDetails gives the usage type and the key sent in requests.
        /// </summary>
        private readonly SPointListItem m_sPoint;
        /// <summary>
        /// Container key sent as CPKey in every graph request.
        /// </summary>
        private readonly long m_topContainer;
        /// <summary>
        /// Account offset from UTC; it shifts "now" when the graph window is computed and is passed
        /// along when list sample times are formatted.
        /// </summary>
        private readonly TimeSpan m_utcOffset;
        private ListView m_listView;
        private Image m_graph;
        private Button m_duration12HButton;
        private Button m_duration1DButton;
        private Button m_duration3DButton;
        private Button m_duration7DButton;
        private Grid m_durationGrid;

        /// <summary>
        /// Duration choices in hours; each button carries its value as AutomationId text, so
        /// DurationButtonSelected can read the hours straight back from the tapped button.
        /// </summary>
        private const int Duration12H = 12;
        private const int Duration1D = 24;
        private const int Duration3D = 72;
        private const int Duration7D = 168;
        
        /// <summary>
        /// One request object reused for every graph request; ViewGraph overwrites its fields each
        /// time before sending it.
        /// </summary>
        private readonly TempGraphRequestData m_graphRequest = new TempGraphRequestData();
        /// <summary>
        /// Stays true until the first request is sent; OnAppearing and OnSizeAllocated both check
        /// and clear it, so only one of them starts the initial load.
        /// </summary>
        private bool m_firstAppearance = true;
        /// <summary>
        /// Stays at 168 for probe points, because they have no duration buttons, so their list
        /// always covers seven days.
        /// </summary>
        private int m_durationHours = Duration7D; // by default
        /// <summary>
        /// Rows for the probe list; rebuilt on each sample response and set as the list's items
        /// source.
        /// </summary>
        private readonly List<SelListItem> m_items = new List<SelListItem>();
  
        /// <summary>
        /// If sPoint is null the page only gets an error title and no content, so no request can
        /// find a point to show.
        /// </summary>
        public SPointDetailsPage(SPointListItem sPoint, long topContainer, TimeSpan utcOffset)
        {
            m_sPoint = sPoint;
            m_topContainer = topContainer;
            m_utcOffset = utcOffset;

            if (m_sPoint == null)
            {
                Title = Xlt.M("WORD_ERROR", "Error");
            }
            else
            {
                // BuildUI must run before the duration buttons are styled or wired, because it
                // creates them, and only for automatic points.
                BuildUI(sPoint.SPDetails.SP.IsUsageTypeSet(EUsageType.Automatic));

                NavigationPage.SetHasBackButton(this, true);
                Title = sPoint.SPDetails.SP.IsUsageTypeSet(EUsageType.Automatic) ? Xlt.M("TASKS_SENSOR_POINT", "Sensor Point") : Xlt.M("TASKS_PROBE_POINT", "Probe Point");

                // Marks 7 days as selected. For probe points the buttons are null, and
                // SkinDurationButton skips them, so this call only sets m_durationHours.
                ActivateDurationButton(Duration7D);
                if (sPoint.SPDetails.SP.IsUsageTypeSet(EUsageType.Automatic))
                {
                    m_duration12HButton.Clicked += DurationButtonOnClicked;
                    m_duration1DButton.Clicked += DurationButtonOnClicked;
                    m_duration3DButton.Clicked += DurationButtonOnClicked;
                    m_duration7DButton.Clicked += DurationButtonOnClicked;
                }
            }
        }

        /// <summary>
        /// Hands the tapped button's AutomationId, which holds the hour count as text, to
        /// DurationButtonSelected.
        /// </summary>
        private void DurationButtonOnClicked(object sender, EventArgs eventArgs)
        {
            DurationButtonSelected((sender as Button)?.AutomationId);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The request is sent only on the first appearance. Coming back to this page keeps the
            // graph or list already shown. The graph asks for its own size, so it waits for layout.
            if (m_firstAppearance && (m_graph == null || m_graph.Height >= 20))
            {
                m_firstAppearance = false;
                ViewTempData(m_durationHours);
            }
        }

        /// <summary>
        /// Covers the graph case that OnAppearing skips because the image was still under 20 units
        /// tall. When m_graph is null the lifted comparison is false, so probe pages never load
        /// from here.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (m_firstAppearance && m_graph?.Height >= 20)
            {
                m_firstAppearance = false;
                ViewTempData(m_durationHours);
            }
        }
        
        /// <summary>
        /// Picks the graph or the probe list by the point's usage type; anything thrown while
        /// choosing or starting a request is only written to the console.
        /// </summary>
        private void ViewTempData(int durationHours)
        {
            try
            {
                if (m_sPoint.SPDetails.SP.IsUsageTypeSet(EUsageType.Automatic))
                {
                    ViewGraph(durationHours);
                }
                else
                {
                    ViewProbeTemps(durationHours);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
        
        /// <summary>
        /// Builds the whole page: a top half with the temperature row and a scrollable details
        /// grid, and a bottom half with either the graph image or the sample list. Below them sits
        /// the duration bar, added only when useGraph is true.
        /// </summary>
        private void BuildUI(bool useGraph)
        {
            // Scale sizes the 48-unit images and the 76-unit list rows, so they keep their
            // proportions across screen densities.
            var scale = Uis.Scale;
            // TEMP image at top
            var imageStack = new StackLayout { Orientation = StackOrientation.Vertical };
            var profileImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = (int)(48 * scale),
                HeightRequest = (int)(48 * scale)
            };
            profileImage.SetBinding(Image.SourceProperty, new Binding("ProfileImageStream"));
            var userLabel = new Label { HorizontalOptions = LayoutOptions.Center };
            userLabel.SetBinding(Label.TextProperty, new Binding("DispProfileName"));
            // Only the views passed to Bind get the point as binding context, so a bound label
            // added without Bind would show nothing.
            imageStack.Children.Add(Bind(profileImage));
            imageStack.Children.Add(Bind(userLabel));

            // TEMP indicator 
            var tempIndicatorStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.End
            }; 

            // TEMP value
            var tempValueLabel = new Label
            {
                FontSize = Uis.LargeFontSize,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0, 0, 6, 0)
            };
            tempValueLabel.SetBinding(Label.TextProperty, new Binding("DispTemperature"));
            tempValueLabel.SetBinding(Label.TextColorProperty, new Binding("DispTemperatureColor"));

            var indicatorImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = (int)(48 * scale),
                HeightRequest = (int)(48 * scale)
            };
            indicatorImage.SetBinding(Image.SourceProperty, new Binding("TempStateImageStream"));
            var indicatorLabel = new Label{HorizontalOptions = LayoutOptions.Center};
            indicatorLabel.SetBinding(Label.TextProperty, new Binding("DispTempState"));
            tempIndicatorStack.Children.Add(Bind(indicatorImage));
            tempIndicatorStack.Children.Add(Bind(indicatorLabel));
            
            // Temp row
            var tempRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 2, 0, 10)
            };
            tempRow.Children.Add(imageStack);
            tempRow.Children.Add(Bind(tempValueLabel));
            tempRow.Children.Add(tempIndicatorStack);
            
            // Detail Grid
            var detailsGrid = new Grid{ColumnSpacing = 12};
            // Column 0 sizes to the widest caption, and column 1 takes the remaining width for the
            // bound values.
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)});
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition()); // text

            detailsGrid.RowDefinitions.Add(new RowDefinition());
            detailsGrid.RowDefinitions.Add(new RowDefinition());
            detailsGrid.RowDefinitions.Add(new RowDefinition());

            var locationLabel = new Label();
            locationLabel.SetBinding(Label.TextProperty, new Binding("DispLocation"));
            
            detailsGrid.Children.Add(SkinLabel(new Label { Text = Xlt.M("SP_UNIT_SP", "Unit - SP:")}), 0, 0);
            detailsGrid.Children.Add(Bind(SkinValue(locationLabel)), 1, 0);
            
            var descrLabel = new Label();
            descrLabel.SetBinding(Label.TextProperty, new Binding("DispSpDescription"));
            detailsGrid.Children.Add(SkinLabel(new Label { Text = Xlt.M("SP_DESCR", "Description") + ":"}), 0, 1);
            detailsGrid.Children.Add(Bind(SkinValue(descrLabel)), 1, 1);

            var typeLabel = new Label();
            typeLabel.SetBinding(Label.TextProperty, new Binding("DispUnitDescription"));
            // The unit description has no caption and is written in small text beneath the
            // description value.
            detailsGrid.Children.Add(Bind(SkinValue(typeLabel, small:true)), 1, 2);
            
            detailsGrid.Children.Add(SkinLabel(new Label { Text = Xlt.M("SP_SENSOR_ID", "Sensor ID") + ":"}), 0, 3);
            var macAddressLabel = new Label { FontSize = Uis.NormalFontSize };
            macAddressLabel.SetBinding(Label.TextProperty, new Binding("DispSensorAddress"));
            detailsGrid.Children.Add(Bind(SkinValue(macAddressLabel)), 1, 3);

            detailsGrid.Children.Add(SkinLabel(new Label { Text = Xlt.M("SP_UPDATED", "Updated") + ":"}), 0, 4);
            var lastUpdatedLabel = new Label { FontSize = Uis.NormalFontSize };
            lastUpdatedLabel.SetBinding(Label.TextProperty, new Binding("DispLastUpdatedAge"));
            detailsGrid.Children.Add(Bind(SkinValue(lastUpdatedLabel)), 1, 4);

            var lastUpdatedDate = new Label { FontSize = Uis.NormalFontSize };
            lastUpdatedDate.SetBinding(Label.TextProperty, new Binding("DispLastUpdated"));
            detailsGrid.Children.Add(Bind(SkinValue(lastUpdatedDate, small: true)), 1, 5);
                    
            // Top StackLayout has temp row and detail grid
            var topStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            // Only the details grid scrolls; the temperature row above it stays fixed.
            var scrollView = new ScrollView();
            scrollView.Content = detailsGrid;
            topStack.Children.Add(tempRow);
            topStack.Children.Add(scrollView);

            // graph
            var mainStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            if (useGraph)
            {
                // The graph image fills the bottom half, and its laid-out height and width become
                // the pixel size asked of the server.
                m_graph = new Image { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
                mainStack.Children.Add(m_graph);
            }
            else
            {
                m_listView = new ListView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowHeight = (int)(76 * scale)
                };
                // Rows use the shared custom cell of the selection list page and show the Label
                // and DetailText of each SelListItem.
                m_listView.ItemTemplate = new DataTemplate(typeof(SelListPage.CustomListCell));
                mainStack.Children.Add(m_listView);
            }

            // Duration Grid
            if (useGraph)
            {
                // Four equal star columns give each duration button a quarter of the width, and
                // the grid is held at a height of 40.
                m_durationGrid = new Grid {HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End, Padding = new Thickness(0, 4, 0, 0)};
                m_durationGrid.HeightRequest = 40;
                m_durationGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                m_durationGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                m_durationGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });
                m_durationGrid.ColumnDefinitions.Add(new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                });

                m_duration12HButton = new Button
                    {Text = Xlt.M("MSG_LAST_12H", "Last 12h"), HorizontalOptions = LayoutOptions.FillAndExpand, AutomationId = Duration12H.ToString()};
                m_duration1DButton = new Button
                    {Text = Xlt.M("WORD_TODAY", "Today"), HorizontalOptions = LayoutOptions.FillAndExpand, AutomationId = Duration1D.ToString()};
                m_duration3DButton = new Button
                    {Text = Xlt.M("MSG_3_DAYS", "3 days"), HorizontalOptions = LayoutOptions.FillAndExpand, AutomationId = Duration3D.ToString()};
                m_duration7DButton = new Button
                    {Text = Xlt.M("MSG_7_DAYS", "7 days"), HorizontalOptions = LayoutOptions.FillAndExpand, AutomationId = Duration7D.ToString()};
                m_durationGrid.Children.Add(m_duration12HButton, 0, 0);
                m_durationGrid.Children.Add(m_duration1DButton, 1, 0);
                m_durationGrid.Children.Add(m_duration3DButton, 2, 0);
                m_durationGrid.Children.Add(m_duration7DButton, 3, 0);
            }

            // Main Grid splits between top and bottom
            var mainGrid = new Grid {VerticalOptions = LayoutOptions.FillAndExpand};
            // Two equal star rows split the page height evenly between the details and the graph
            // or list.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            mainGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
            mainGrid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});
            
            // Add the top and bottom stacks
            mainGrid.Children.Add(topStack, 0, 0);
            mainGrid.Children.Add(mainStack, 0, 1);

            // Top padding is 8, or 28 on iOS, where the tab bar would otherwise cover the top
            // stack.
            int barHeight = 8;
            if (Device.RuntimePlatform == Device.iOS) // tabbed page overlaps top stack
            {
                barHeight += 20;
            }

            // Entire page stack
            var pageStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8, barHeight, 8, 4)
            };
            pageStack.Children.Add(mainGrid);
            
            if (useGraph)
            {
                pageStack.Children.Add(m_durationGrid); // at the bottom IFF graph displayed
            }
            
            // Add the page stack's content
            Content = pageStack;
        }
  
        /// <summary>
        /// Styles a caption in the left column: bigger font in the theme's Text colour.
        /// </summary>
        private View SkinLabel(Label label)
        {
            label.FontSize = Uis.BiggerFontSize;
            label.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Text);
            return label;
        }

        /// <summary>
        /// Styles a value: bold bigger font by default, or normal size when small is set, always in
        /// the theme's Heading colour.
        /// </summary>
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
            label.TextColor = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);
            return label;
        }
        
        /// <summary>
        /// Sets the point as this view's binding context and returns the same view, so calls can be
        /// nested inside Children.Add.
        /// </summary>
        private View Bind(View view)
        {
            view.BindingContext = m_sPoint;   
            return view;
        }
        
        /// <summary>
        /// Highlights the button whose hours match and resets the other three, then records the
        /// duration for later requests. A value that matches no constant would leave every button
        /// unselected.
        /// </summary>
        private void ActivateDurationButton(int durationHours)
        {
            SkinDurationButton(m_duration12HButton, durationHours == Duration12H);
            SkinDurationButton(m_duration1DButton, durationHours == Duration1D);
            SkinDurationButton(m_duration3DButton, durationHours == Duration3D);
            SkinDurationButton(m_duration7DButton, durationHours == Duration7D);

            m_durationHours = durationHours;
        }
        
        /// <summary>
        /// Parses the AutomationId text with 0 as the fallback, so an empty or non-numeric id does
        /// nothing. For example, "72" selects the 3-day button and requests the graph for three
        /// calendar days.
        /// </summary>
        private void DurationButtonSelected(string durationHoursText)
        {
            int durationHours = StrUtils.CvtStrToInt(durationHoursText, 0);
            if (durationHours > 0)
            {
                ActivateDurationButton(durationHours);
                ViewTempData(m_durationHours);
            }
        }

        /// <summary>
        /// Selected buttons swap colours, with Heading as the background and white text in bold;
        /// unselected buttons are white with Heading-coloured text. A null button is skipped, which
        /// covers probe pages.
        /// </summary>
        private void SkinDurationButton(Button button, bool isSelected)
        {
            if (button != null)
            {
                var color = UIAttr.GetUiColor(UIAttr.EUiElement.Heading);
                var backgroundColor = Color.White;
                button.BackgroundColor = isSelected ? color : backgroundColor;
                button.TextColor = isSelected ? backgroundColor : color;
                button.BorderColor = color;
                button.BorderWidth = 1;
                button.FontSize = Uis.NormalFontSize;
                if (isSelected)
                {
                    button.FontAttributes = FontAttributes.Bold; 
                }
                else
                {
                    button.FontAttributes = FontAttributes.None;
                }
            }
        }
        
        /// <summary>
        /// Builds and sends the graph request, but returns before locking the UI when the image is
        /// missing or under 20 units tall, so an early button tap sends nothing. The lock is
        /// released by TempGraphCompleteHandler.
        /// </summary>
        private void ViewGraph(int durationHours)
        {
            if (m_graph == null || m_graph.Height < 20)
            {
                return;
            }
            
            UIUtils.LockUI(true, Xlt.M("MSG_REQUESTING_GRAPH", "Requesting Graph") + "...");

            // Turns hours into a fraction of days: 12 gives 0.5 and 168 gives 7.
            double days = durationHours / 24.0;
            
            // The step number goes into the error message and shows which assignment threw.
            int step = 0;
            try
            {
                step = 1;
                // This is the correct end of the date period
                DateTime endDate = DateTime.UtcNow + m_utcOffset;
                // A whole-day duration ends at the next midnight of the offset day. For example,
                // at 15:00 on day D, "3 days" gives an end of D+1 00:00 and a start of D-2 00:00,
                // covering D-2 through D, and "Today" covers D alone. "Last 12h" keeps the current
                // time as the end and starts 12 hours earlier.
                if (days >= 1)
                {
                    endDate = endDate.Date.AddDays(1); // End of the requested day
                }

                // Move back today's end-date by requested period
                DateTime startDate = endDate.AddDays(-days);

                // Units are in UTC
                TempGraphProvider graphProvider = new TempGraphProvider();
                // The handler is attached to a provider made fresh for each request, so each
                // request's completion calls it once through its own provider.
                graphProvider.RequestComplete += TempGraphCompleteHandler;

                step = 2;
                m_graphRequest.CPKey = m_topContainer; // Active Container ID    WARNING: must not be the storage mode container
                step = 3;
                m_graphRequest.SPointId = m_sPoint.SPDetails.SPointPkey;
                step = 4;
                m_graphRequest.FromDate = startDate;
                step = 5;
                m_graphRequest.ToDate = endDate;
                step = 6;

                // Request the actual dimensions to avoid stretched labels and horizontal being wider than vertical
                m_graphRequest.Height = (int) m_graph.Height; // This is now device independent!!
                m_graphRequest.Width = (int) m_graph.Width;
                m_graphRequest.Dpi = 0; // Unspecified

                step = 7;
                m_graphRequest.PlotBattery = false; // battery is plotted below the temp
                step = 8;
                m_graphRequest.IsCelsius = AppCache.Settings.UseCelsius;

                step = 9;
                // Runs without waiting, and the result comes back through
                // TempGraphCompleteHandler.
                graphProvider.RunAsync(m_graphRequest);
            }
            catch (Exception e)
            {
                UIUtils.ShowError(string.Format(Xlt.M("MSG_REQUEST_ERROR_STEP", "Request error at step {0}: {1}"), step, e.Message));
            }
        }
        
        /// <summary>
        /// Runs its work on the main thread because it changes the image and the UI lock. Every
        /// branch falls through to the unlock at the end, so a null response or null bytes shows an
        /// error and still frees the page.
        /// </summary>
        private void TempGraphCompleteHandler(object sender, ResponseDataEventArgs<TempGraphResponseData> e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                int step = 0;
                if (e.Response != null)
                {
                    if (e.Response.ImageBytes != null)
                    {
                        // Display in the page
                        try
                        {
                            step = 1;
                            var buf = e.Response.ImageBytes; // note: direct variable reference causes lambda to capture whole object!
                            step = 2;
                            if (buf != null)
                            {
                                step = 3;
                                // The factory makes a new MemoryStream over the same bytes each
                                // time the image source asks for a stream.
                                ImageSource imgSrc = ImageSource.FromStream(() =>
                                {
                                    return new MemoryStream(buf);
                                });
                                step = 4;
                                m_graph.Source = imgSrc;
                            }
                        }
                        catch (Exception ex)
                        {
                            UIUtils.ShowError(string.Format(Xlt.M("MSG_RESPONSE_ERROR_STEP", "Response error at step {0}: {1}"), step, ex.Message));
                        }
                    }
                    else
                        UIUtils.ShowError(Xlt.M("ERR_NULL_IMAGE_DATA", "NULL image data"));
                }
                else
                    UIUtils.ShowError(Xlt.M("ERR_NULL_RESPONSE", "NULL response"));

                UIUtils.LockUI(false, null);
            });
        }

        /// <summary>
        /// Requests probe samples for the window and locks the UI until SampledDataCompleteHandler
        /// runs. Unlike the graph, the window is not aligned to days: it starts exactly
        /// durationHours before now in UTC.
        /// </summary>
        private void ViewProbeTemps(int durationHours)
        {
            UIUtils.LockUI(true, Xlt.M("MSG_REQUESTING_DATA", "Requesting Data..."));

            double days = durationHours / 24.0;
            
            try
            {
                // This is the correct end of the date period
                DateTime endDate = DateTime.UtcNow.AddHours(12); // always "now" in future
                DateTime startDate = DateTime.UtcNow.AddDays(-days);

                SampleTemperatureReadProvider sampleTemperatureReadProvider = new SampleTemperatureReadProvider();
                sampleTemperatureReadProvider.RequestComplete += SampledDataCompleteHandler;

                SPSampleTemperatureReadRequest sPSampleTemperatureReadRequest = new SPSampleTemperatureReadRequest();
                sPSampleTemperatureReadRequest.SPPkey = m_sPoint.SPDetails.SPointPkey;
                sPSampleTemperatureReadRequest.StartDate = startDate;
                sPSampleTemperatureReadRequest.EndDate = endDate;
                // Asks for user names so each row can say who took the reading.
                sPSampleTemperatureReadRequest.IncludeUserName = true;

                sampleTemperatureReadProvider.RunAsync(sPSampleTemperatureReadRequest);
            }
            catch (Exception e)
            {
                UIUtils.ShowError(string.Format(Xlt.M("ERR_DATA_REQ_FAILED", "Data request error: {0}"), e.Message));
            }
        }
        
        /// <summary>
        /// Unlocks first, then, on a non-empty response, sorts the samples newest first and
        /// rebuilds m_items; an empty or missing list shows an error instead.
        /// </summary>
        private void SampledDataCompleteHandler(object sender, ResponseDataEventArgs<SPSampleTemperatureReadResponse> e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                UIUtils.LockUI(false, null);

                if (e.Response != null && e.Response.SPSampleTempsAndUsers != null && e.Response.SPSampleTempsAndUsers.Count > 0)
                {
                    // Sort most recent first
                    e.Response.SPSampleTempsAndUsers.Sort(delegate (SPSampleTempAndUser a, SPSampleTempAndUser b) {return b.SampleTime.CompareTo(a.SampleTime);});

                    m_items.Clear();
                    foreach (SPSampleTempAndUser tstamp in e.Response.SPSampleTempsAndUsers)
                    {
                        // Formats each sample time with the account offset, so the shown times
                        // follow the account's local time rather than the device's.
                        String dispLocalDate = DateTimeTools.DateTimeToRegionalFormatString(DateTimeTools.UTCToAccount(tstamp.SampleTime, m_utcOffset), AppCache.Settings.UseCelsius);

                        SelListItem item = new SelListItem();
                        // The row title reads as "date, temperature, status", with the status from
                        // GetSampleStatusAbbrev.
                        item.Label = string.Format("{0}, {1}, {2}", dispLocalDate,
                            BelneZa.CommonXltTexts.GetTemperatureLabel((float)tstamp.Temperature, AppCache.Settings.UseCelsius), GetSampleStatusAbbrev(tstamp.SampleStatus));
                        var builder = new StringBuilder($"{Xlt.M("WORD_USER", "User")}: ");
                        // Initials win when present; otherwise the display name follows "User: ".
                        if (!string.IsNullOrWhiteSpace(tstamp.UserInitials))
                        {
                            builder.Append(tstamp.UserInitials);
                        }
                        else
                        {
                            builder.Append(tstamp.DisplayUserName);
                        }
                        string sourceTypeAbbrev = GetSampleSourceTypeAbbrev(tstamp.SampleSourceType);
                        // With the default texts every source type gives a non-blank abbreviation,
                        // so each row shows one in parentheses, and "-" for types other than
                        // manual and probe.
                        if (!string.IsNullOrWhiteSpace(sourceTypeAbbrev))
                        {
                            builder.Append($" ({sourceTypeAbbrev})");
                        }
                        if (!string.IsNullOrWhiteSpace(tstamp.Notes))
                        {
                            // Notes are added only when non-blank, after a lower-cased "notes"
                            // word.
                            builder.Append($", {Xlt.M("WORD_NOTES", "notes").ToLower()}: ").Append(tstamp.Notes);
                        }
                        
                        item.DetailText = builder.ToString();
                        m_items.Add(item);
                    }

                    // The same list instance is assigned again after it has been refilled.
                    m_listView.ItemsSource = m_items;
                    m_listView.ItemTapped += ItemSelected;
                }
                else
                    UIUtils.ShowError(Xlt.M("ERR_NO_TEMP_DATA", "No temperature data found"));
            });
        }

        /// <summary>
        /// Clears the selection at once so a tapped row does not stay highlighted; rows have no
        /// other action.
        /// </summary>
        private void ItemSelected(object sender, ItemTappedEventArgs e)
        {
            m_listView.SelectedItem = null; // Clear the selection 
        }

        /// <summary>
        /// Only the two critical statuses get their own text; every other status is shown as
        /// "Pass".
        /// </summary>
        private string GetSampleStatusAbbrev(SPSampleTemperature.ESampleStatus sampleStatus)
        {
            switch (sampleStatus)
            {
                case SPSampleTemperature.ESampleStatus.CriticalLowTemp:
                    return Xlt.M("PROBE_TEMP_COLD", "too cold");
                case SPSampleTemperature.ESampleStatus.CriticalHighTemp:
                    return Xlt.M("PROBE_TEMP_HOT", "too hot");
                default:
                    return Xlt.M("PROBE_TEMP_PASS", "Pass");
            }
        }

        /// <summary>
        /// Gives a short source label for the detail line; source types other than manual and probe
        /// all map to "-".
        /// </summary>
        private string GetSampleSourceTypeAbbrev(SPSampleTemperature.ESampleSourceType sampleSourceType)
        {
            switch (sampleSourceType)
            {
                case SPSampleTemperature.ESampleSourceType.Manual:
                    return Xlt.M("MSG_SOURCE_MANUAL", "manual");
                case SPSampleTemperature.ESampleSourceType.ProbeBLE:
                    return Xlt.M("MSG_SOURCE_PROBE", "probe");
                default:
                    return "-";
            }
        }
        
    }
}
