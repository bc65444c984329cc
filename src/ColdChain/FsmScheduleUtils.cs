/*
 * Loads schedule tasks and their lookup data from the server into the shared AppCache and a
 * caller-supplied FsmSchedulesData. It then turns that data into check lists, upload payloads,
 * history text, selectable rows and diagnostic text. RequestSchedule fetches the tasks. When tasks
 * exist and an org master key is known, it starts a fixed chain of reads: data ranges,
 * actionables, corrective actions, user groups. Each read's completion handler starts the next one
 * and stores its result in AppCache. BuildCheckList and BuildTempCheckItem depend on AppCache
 * already holding the location tree, data ranges and actionables. The send and label builders read
 * only the check items passed to them plus AppCache settings and user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EldeLio.Events;
using EldeLio.Providers;
using EldeLio.Utils;
using System.Threading.Tasks;
using EldeLio.AppUtils;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using BelneZa;
using Plugin.DeviceInfo;


namespace ColdChain
{
	public static class FsmScheduleUtils
	{
	    #region Loading data from HC

        /// <summary>
        /// Reads the schedule tasks for the given account, but the completion handler only prints
        /// the status code. Unlike RequestSchedule, it never stores or passes on the returned
        /// tasks.
        /// </summary>
        public static void LoadSchedules(long account)
	    {
            var request = new FsmScheduleTasksReadRequest()
            {
                AdminContainerPkey = account
            };

            var prov = new FsmScheduleTasksReadProvider();
            prov.Feedback += (sender, e) =>
            {
                System.Console.WriteLine(e.Message);
            };
            // Both handlers are attached before RunAsync, so the result reported through
            // RequestComplete has a listener.
            prov.RequestComplete += LoadSchedulesCompleteHandler;

            prov.RunAsync(request);
        }

        static void LoadSchedulesCompleteHandler(object sender, ResponseDataEventArgs<FsmScheduleTasksReadResponse> e)
        {
            System.Console.WriteLine(e.StatusCode);
        }

        
        /// <summary>
        /// Reads the tasks for the current entity, asking for user group keys as well. On
        /// completion it sorts the tasks, hands the whole response to fsmData, calls refreshAction,
        /// and may then start the lookup-data chain.
        /// </summary>
        public static void RequestSchedule(FsmSchedulesData fsmData, Action refreshAction)
        {
			var request = new EldeLio.Models.FsmObjects.FsmScheduleTasksReadRequest()
			{
                AdminContainerPkey = EldeLio.AppUtils.AppCache.EntityDetails.EntityID,
                ReturnUserGroupPKeys = true
			};
            // The null-conditional chain leaves the key null when TopContainer or
            // AccountProperties is missing; the check below depends on that.
            request.AdminOrgMasterPkey = EldeLio.AppUtils.AppCache.TopContainer?.AccountProperties?.AdminOrgMasterPkey;


			var prov = new EldeLio.Providers.FsmScheduleTasksReadProvider();
			prov.Feedback += (sender, e) =>
			{
				System.Console.WriteLine(e.Message);
			};
			prov.RequestComplete += (sender, args) =>
			{
                var response = args.Response;
			    // Sorting happens before ProcessReceivedTasks, so fsmData receives the tasks in
			    // FsmTaskComparer order. A null response or null task list skips the sort, and
			    // args are still passed on.
			    response?.FsmScheduleTasks?.Sort(new FsmTaskComparer());
                fsmData.ProcessReceivedTasks(args);

                // The refresh runs before the lookup chain starts, so the UI can show tasks while
                // data ranges, actionables, corrective actions and user groups are still the
                // previous values or null.
                refreshAction?.Invoke();

                // A lifted comparison of a null key with 0 is false, so the chain starts only with
                // a known positive key and at least one task. This matters because the chain
                // methods dereference TopContainer.AccountProperties without null checks.
                if (EldeLio.AppUtils.AppCache.TopContainer?.AccountProperties?.AdminOrgMasterPkey > 0 && fsmData.TotalTasksCount > 0)
                {
			        RequestDataRanges();
                }
			};

            prov.RunAsync(request);
        }

        

        /// <summary>
        /// First link of the lookup chain. Each completion handler starts the next request, giving
        /// the order DataRanges, Actionables, CorrectiveActions, UserGroups. Only one request is in
        /// flight at a time.
        /// </summary>
        private static void RequestDataRanges()
        {
			var request = new EldeLio.Models.AdminObjects.DataRangesReadRequest()
			{
                AdminOrgMasterPkey = EldeLio.AppUtils.AppCache.TopContainer.AccountProperties.AdminOrgMasterPkey,
                LanguageID = EldeLio.AppUtils.AppCache.Settings.LanguageCode
			};

			var prov = new EldeLio.Providers.DataRangesProvider();
			prov.Feedback += (sender, e) =>
			{
				System.Console.WriteLine(e.Message);
			};
            prov.RequestComplete += (sender, args) =>
			{
                // A missing response stores null instead of keeping the earlier cache. The chain
                // still continues, so one failed read does not stop the later ones.
                EldeLio.AppUtils.AppCache.DataRanges = args.Response?.DataRanges;

                RequestActionables();
			};

            prov.RunAsync(request);
        }

        /// <summary>
        /// Second link: caches the org's actionables, which BuildCheckList later resolves through
        /// AppCache.GetActionable.
        /// </summary>
        private static void RequestActionables()
        {
			var request = new EldeLio.Models.FsmObjects.FsmAdminActionablesReadRequest()
			{
                AdminOrgMasterPkey = EldeLio.AppUtils.AppCache.TopContainer.AccountProperties.AdminOrgMasterPkey,
                LanguageID = (byte) EldeLio.AppUtils.AppCache.Settings.LanguageCode
			};

			var prov = new EldeLio.Providers.FsmAdminActionablesReadProvider();
			prov.Feedback += (sender, e) =>
			{
				System.Console.WriteLine(e.Message);
			};
            prov.RequestComplete += (sender, args) =>
			{
                // Stored even when null, replacing any previous actionables list; then the next
                // link runs unconditionally.
                EldeLio.AppUtils.AppCache.MasterOrgActionables = args.Response?.FsmAdminActionables;

                RequestCorrectiveActions();
			};

            prov.RunAsync(request);
        }

        /// <summary>
        /// Third link: caches corrective actions, which BuildCorrActionsSelList later reads by
        /// category.
        /// </summary>
        private static void RequestCorrectiveActions()
        {
			var request = new EldeLio.Models.FsmObjects.FsmAdminCorrectiveActionReadRequest()
			{
                AdminOrgMasterPkey = EldeLio.AppUtils.AppCache.TopContainer.AccountProperties.AdminOrgMasterPkey,
                LanguageID = (byte) EldeLio.AppUtils.AppCache.Settings.LanguageCode
			};

			var prov = new EldeLio.Providers.FsmAdminCorrectiveActionReadProvider();
			prov.Feedback += (sender, e) =>
			{
				System.Console.WriteLine(e.Message);
			};
            prov.RequestComplete += (sender, args) =>
			{
                // Same store-then-continue pattern: a null response clears the cached corrective
                // actions before user groups are requested.
                EldeLio.AppUtils.AppCache.CorrectiveActions = args.Response?.FsmAdminCorrectiveActions;

                RequestUserGroups();
			};

            prov.RunAsync(request);
        }

        /// <summary>
        /// Last link of the chain; its handler starts nothing further.
        /// </summary>
        private static void RequestUserGroups()
        {
			var request = new EldeLio.Models.FsmObjects.FsmAdminUserGroupReadRequest()
			{
                AdminOrgMasterPkey = EldeLio.AppUtils.AppCache.TopContainer.AccountProperties.AdminOrgMasterPkey,
                LanguageID = (byte) EldeLio.AppUtils.AppCache.Settings.LanguageCode
			};

			var prov = new FsmAdminUserGroupsReadProvider();
			prov.Feedback += (sender, e) =>
			{
				System.Console.WriteLine(e.Message);
			};
            prov.RequestComplete += (sender, args) =>
			{
                // The user group list read later by BuildUserGroupsCheckList and
                // BuildUserGroupsLabel is replaced here, null included.
                EldeLio.AppUtils.AppCache.UserGroups = args.Response?.FsmAdminUserGroups;
			};

            prov.RunAsync(request);
        }

        #endregion

        #region Check list building

        /// <summary>
        /// Builds the check list for one task. Probe items become temperature checks for matching
        /// sampling points. Actionable items become actionable checks grouped by the task item's
        /// unit. Any item without a match is dropped silently. Each unit is then cut down to its
        /// minimum check count and ordered by Sequence.
        /// </summary>
        public static TaskCheckData BuildCheckList(List<FsmScheduleUnit> taskUnits, List<FsmScheduleItem> taskItems)
        {
            // First prepare the data we are going to use to locate sampling points
            var res = new TaskCheckData();
            
            // Both shared flat lists are emptied first so repeated calls do not pile up
            // duplicates. Any other reader of AllSPoints/AllGPoints sees the rebuilt contents
            // afterwards.
            EldeLio.AppUtils.AppCache.AllSPoints.Clear();
            EldeLio.AppUtils.AppCache.AllGPoints.Clear();

            var totals = new ContainerTreeTotals();
            // Walks AppCache.LocationContainersTree and refills the two flat lists. The totals
            // object is filled too but not read afterwards in this method.
            ContainerTreeUtils.CalcTotalsBuildFlatLists(EldeLio.AppUtils.AppCache.LocationContainersTree, totals, EldeLio.AppUtils.AppCache.AllSPoints, EldeLio.AppUtils.AppCache.AllGPoints, false, 0d);


            // Now process the task items
            foreach (var taskItem in taskItems)
            {
                if (taskItem.ScheduleItemType == EScheduleItemType.Probe)
                {
                    // Only sampling points with the Sample usage flag qualify, matched
                    // case-insensitively on DescriptionID. Find returns the first hit, so if two
                    // points share an ID, only the first one becomes a check.
                    var sp = EldeLio.AppUtils.AppCache.AllSPoints.Find(s =>
                        s.SPDetails.SP.IsUsageTypeSet(EUsageType.Sample) &&
                        s.SPDetails.SP.DescriptionID.Equals(taskItem.ItemDescriptionID, StringComparison.InvariantCultureIgnoreCase));

                    if (sp != null)
                    {
                        var tempCheckItem = BuildTempCheckItem(sp);

                        // Probe checks take IsRequired and Sequence from the task item; the rest
                        // of the item comes from the sampling point.
                        tempCheckItem.IsRequired = taskItem.IsRequired;
                        tempCheckItem.Sequence = taskItem.Sequence;
                            
                        // Probe checks are grouped under the sampling point's own container, not
                        // under the task item's UnitDescriptionID as actionables are.
                        res.Add(sp.Container.Description, sp.Container.DescriptionID, tempCheckItem);
                    }

                    continue;
                }

                if (taskItem.ScheduleItemType == EScheduleItemType.Actionable)
                {
                    var unitDescriptionId = taskItem.UnitDescriptionID;
                    var unitDescription = EldeLio.AppUtils.AppCache.GetUnitDescription(unitDescriptionId);

                    var actionable = EldeLio.AppUtils.AppCache.GetActionable(taskItem.ItemDescriptionID);
                    if (actionable != null)
                    {
                        // Actionable checks are always marked required, whatever
                        // taskItem.IsRequired says; only probe items copy that flag.
                        var actionableCheckItem = new TaskCheckItemActionable(actionable)
                        {
                            IsCheckDone = false,           // initialy each check item is not checked
                            IsRequired = true,
                            Sequence = taskItem.Sequence,
                            IsSent = false
                        };

                        res.Add(unitDescription, unitDescriptionId, actionableCheckItem);
                    }

                    // Items of any other ScheduleItemType fall through both branches and are
                    // ignored.
                    continue;
                }
            }
            
            
            // Sort out max minimum checks per unit
            foreach (var unit in res.Units)
            {
                // Example: a unit with 5 checks whose FsmScheduleUnit has MinimumChecks 3 keeps 3
                // randomly chosen checks. A unit with no matching entry gets 1000 and keeps
                // everything.
                int minimum = GetUnitMinimumChecks(taskUnits, unit.UnitDescriptionId);
                RemoveExtraItems(unit, minimum);
            }

            // Sort according to the "Sequence"
            foreach (var unit in res.Units)
            {
                // Sorting runs after trimming because RemoveExtraItems leaves the kept items in
                // shuffled order; this restores the Sequence order for display.
                unit.Items.Sort((a, b) => a.Sequence.CompareTo(b.Sequence));
            }

            return res;
        }
        
        /// <summary>
        /// Keeps a random subset of size minimum. A minimum of 0 means no limit, and units already
        /// at or below the limit are left as they are. Example: 5 items with minimum 2 keeps the
        /// first 2 of a shuffled copy. A new Random is created per call.
        /// </summary>
        static void RemoveExtraItems(TaskCheckUnit unit, int minimum)
        {
            if (minimum == 0 || unit.Items.Count <= minimum)
            {
                return;
            }
            
            // The copy is needed because unit.Items is cleared below before being refilled from
            // it.
            var shuffledItems = new List<TaskCheckItemBase>();
            shuffledItems.AddRange(unit.Items);
            shuffledItems.Shuffle(new Random());

            // Replace unit's items
            unit.Items.Clear();
            for (int i = 0; i < minimum; i++)
            {
                unit.Items.Add(shuffledItems[i]);
            }
        }
        
        /// <summary>
        /// Returns the unit's MinimumChecks matched case-insensitively by UnitDescriptionID. It
        /// falls back to 1000 when taskUnits is null or empty or no unit matches, so in practice
        /// only units over 1000 items are trimmed then. A matched value of 0 turns trimming off
        /// entirely.
        /// </summary>
        static int GetUnitMinimumChecks(List<FsmScheduleUnit> taskUnits, string unitDescriptionId)
        {
            int minimum = 1000; // not restricted - all items included

            if (taskUnits?.Count > 0)
            {
                var item = taskUnits.Find(a =>
                    a.UnitDescriptionID.Equals(unitDescriptionId, StringComparison.InvariantCultureIgnoreCase));

                if (item != null)
                {
                    minimum = item.MinimumChecks;
                }
            }

            return minimum;
        }
        
        /// <summary>
        /// Builds a temperature check from a sampling point. It starts from the point's own warning
        /// bounds and image, then overrides them with the cached data range when one is found. If
        /// RequestDataRanges has not filled the cache yet, the point's own bounds are used.
        /// </summary>
        public static TaskCheckItemTemperature BuildTempCheckItem(SPointListItem sp)
        {
            long sPointPKey = sp.SPDetails.SPointPkey;
            string description = sp.SPDetails.SP.Description;
            float minTemp = sp.SPDetails.SP.TempWarningFrom;
            float maxTemp = sp.SPDetails.SP.TempWarningTo;
            int imagePKey = sp.SPDetails.SP.ImagePkey;
            
            // Here we get data range from local cache (if any) and & overwrite the temperature bounds from equipment profile
            var dr = AppCache.FindDataRange(sp.SPDetails.SP.AdminDataRangePKey);
            if (dr != null)
            {
                // A data range with no MinValue or MaxValue yields -999f for that bound, not the
                // equipment value.
                minTemp = dr.MinValue ?? -999f;
                maxTemp = dr.MaxValue ?? -999f;
                // When a range is found its ImageLink replaces the point's image key as well, not
                // just the bounds.
                imagePKey = dr.ImageLink;
            }

            return new TaskCheckItemTemperature(sPointPKey, description, minTemp, maxTemp)
            {
                DataRange = sp.SPDetails.SP.DataRange,
                ImagePKey = imagePKey,
                SPointProfilePKey = sp.SPDetails.SP.SPointProfilePKey
            };
        }

        #endregion

        #region  Sending result

        /// <summary>
        /// Builds the upload payload from check items. Sent items are always skipped. Each item
        /// that goes out is added to SourceItems and also becomes a temperature sample or an
        /// actionable history record.
        /// </summary>
        public static FsmDataToSend BuildDataToSend(FsmScheduleTask fsmTask, string unitDescriptionId, IEnumerable<TaskCheckItemBase> checkItems)
        {
            var res = new FsmDataToSend();

            foreach (var item in checkItems)
            {
                // ignore all items which are already sent
                if (item.IsSent) continue;

                var sendItem = item.IsCheckDone;
                
                // In regular (not ad hoc) tasks, all items are implicitly checked
                if (!sendItem && fsmTask != null && !fsmTask.IsAdHoc)
                {
                    sendItem = true;
                }

                if (!sendItem) continue;
                
                
                // Temperature item (will meet all criteria above in regular tasks)
                res.SourceItems.Add(item);

                if (item is TaskCheckItemTemperature)
                {
                    // Temperature items go through BuildSampleTemperature, which reads whatever
                    // measured value the item holds at this moment.
                    var tempItem = BuildSampleTemperature(item, fsmTask, unitDescriptionId);
                    res.TemperatureItems.Add(tempItem);
                    continue;
                }

                // Actionable item
                if (item is TaskCheckItemActionable)
                {
                    // ReSharper disable once PossibleInvalidCastException
                    var actionableItem = (TaskCheckItemActionable) item;
                    
                    // An actionable with a recorded Result is sent as-is. Without one, a fresh
                    // record is built and marked Missed so the server sees it as not performed.
                    var response = actionableItem.Result;
                    if (response == null)
                    {
                        response = BuildActionableResponse(actionableItem.Actionable, fsmTask, unitDescriptionId);
                        response.ResponseType = EActionResponseType.Missed;
                    }

                    res.ActionableItems.Add(response);
                }
            }
            
            return res;
        }

        /// <summary>
        /// Converts a temperature check into a sample record, returning null for any other check
        /// type. The status is computed from the measured Celsius value against the item's required
        /// min/max. SampleTime comes from the item and CaptureTime is the current UTC time.
        /// </summary>
        public static SPSampleTemperature BuildSampleTemperature(TaskCheckItemBase checkItem, FsmScheduleTask fsmTask, string unitDescriptionId)
        {
            // At the moment this is only relevant for temperature items
            if (!(checkItem is TaskCheckItemTemperature)) return null;

            var item = (TaskCheckItemTemperature) checkItem;

            var res = new SPSampleTemperature
            {
                SPointPkey = item.SPointPKey,
                TaskDescriptionID = fsmTask?.TaskDescriptionID,
                UnitDescriptionID = unitDescriptionId,
				SampleTime = item.SampleTime,
                CaptureTime = DateTime.UtcNow,
				Temperature = (decimal)item.MeasuredTemperatureCelsius,
				SampleStatus = SPSampleTemperature.CalcSampleStatus((double)item.MeasuredTemperatureCelsius, item.MinTemperatureReq, item.MaxTemperatureReq),
				UserPkey = AppCache.HbUser.PKey,
				SampleSourceType = item.SampleSourceType
            };

            // BLE probe readings carry the probe address and battery level. Manual readings set
            // both to 0. Other source types leave them at the defaults from the
            // SPSampleTemperature initializer.
            if (item.SampleSourceType == SPSampleTemperature.ESampleSourceType.ProbeBLE)
            {
                res.ProbeID = item.ProbeAddress;
                res.BatteryLevel = item.BatteryLevel;
            }
            else if (item.SampleSourceType == SPSampleTemperature.ESampleSourceType.Manual)
            {
                res.ProbeID = 0;
                res.BatteryLevel = 0;
            }
            res.MobileID = 0;
            
            
            // The corrective action text and user initials come from the check item, while
            // UserPkey comes from AppCache.HbUser.
            res.Notes = item.CorrActionText;
            res.UserInitials = item.UserInitials;

            // Without a task the TimeFrame keeps the value set by the SPSampleTemperature
            // constructor.
            if (fsmTask != null)
            {
                res.TimeFrame = fsmTask.TimeFrame;
            }
            
            return res;
        }

        /// <summary>
        /// Creates a history record for an actionable stamped with the current UTC time for both
        /// action and upload. User data comes from AppCache, and actionable must not be null. A
        /// missing TopContainer gives container 0, and a missing task gives the Hourly time frame
        /// with a null TaskDescriptionID.
        /// </summary>
        public static FsmActionableHistory BuildActionableResponse(FsmAdminActionable actionable, FsmScheduleTask fsmTask, string unitDescriptionId)
        {
            var res = new FsmActionableHistory
            {
				ActionType = actionable.ActionType,
				ActionDateTime = DateTime.UtcNow,
				UploadDateTime = DateTime.UtcNow,
				DescriptionID = actionable.DescriptionID,
				UserPkey = AppCache.HbUser.PKey,
				UserInitials = AppCache.Settings.UserInitials,
				AdminContainerPkey = AppCache.TopContainer?.Pkey ?? 0,
                TimeFrame = fsmTask?.TimeFrame ?? ETaskTimeFrame.Hourly,
                TaskDescriptionID = fsmTask?.TaskDescriptionID,
                UnitDescriptionID = unitDescriptionId
			};

            // DataRangeType is set only when the actionable has a data range; otherwise it keeps
            // its default.
            if (actionable.DataRange != null)
            {
                res.DataRangeType = actionable.DataRange.RangeType;
            }

            return res;
        }

        #endregion

        #region  History note

        /// <summary>
        /// Builds the multi-line history note: a header with task, initials and local time, then
        /// each unit and each of its items. Temperature items show name, value and any corrective
        /// action. Actionables add a probe/manual marker for TempProbe results and their CA
        /// abbreviation plus text. If either the task or the data is null, a single placeholder
        /// line is written instead.
        /// </summary>
        public static string BuildLogDetails(FsmScheduleTask fsmTask, TaskCheckData allData, string initials, DateTime localDateTime)
        {
            var sb = new StringBuilder();

            if (fsmTask != null && allData != null)
            {
                sb.Append("Task: " + fsmTask.TaskDescriptionID + "-" + fsmTask.Description);
                sb.Append(Environment.NewLine).Append("Completed by: " + initials);
                // The "f" format is the current culture's full date with short time.
                sb.Append(Environment.NewLine).Append(string.Format("On: {0:f}", localDateTime));
                
                // Iterate and append all checked items
                foreach (var unit in allData.Units)
                {
                    sb.Append(Environment.NewLine).Append(Environment.NewLine).Append("Unit: " + unit.UnitName);

                    foreach (var item in unit.Items)
                    {
                        var tempItem = item as TaskCheckItemTemperature;
                        if (tempItem != null)
                        {
                            sb.Append(Environment.NewLine).Append(tempItem.ItemName ?? "");
                            sb.Append(Environment.NewLine).Append("  Value: " + tempItem.DispResult);
                            if (!string.IsNullOrWhiteSpace(tempItem.CorrActionText))
                            {
                                sb.Append(Environment.NewLine).Append("  CA: " + tempItem.CorrActionText);
                            }
                        }
                        else
                        {
                            var actionable = item as TaskCheckItemActionable;
                            if (actionable != null)
                            {
                                sb.Append(Environment.NewLine).Append(actionable.ItemName ?? "");
                                sb.Append(Environment.NewLine).Append("  Value: " + actionable.DispResult);
                                if (actionable.Result != null && actionable.Result.ActionType == EActionType.TempProbe)
                                {
                                    // The marker only distinguishes ProbeBLE from every other
                                    // source; any non-BLE source prints " (manual)".
                                    sb.Append(actionable.Result.ResponseSource == EResponseSource.ProbeBLE
                                        ? " (probe)"
                                        : " (manual)");
                                }

                                // The CA line is written only when CAText has visible text; the
                                // abbreviation alone is never printed.
                                if (!string.IsNullOrWhiteSpace(actionable.Result?.CAText))
                                {
                                    sb.Append(Environment.NewLine).Append("  CA: " + actionable.Result.CAAbbreviation + " " + actionable.Result.CAText);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // This branch starts with a newline, so the note begins with an empty line.
                sb.Append(Environment.NewLine).Append("No details are available");
            }
            
            return sb.ToString();
        }

        #endregion

        #region Tasks list

        /// <summary>
        /// Grouping used for the task lists. Scheduled covers every time frame except Daily and
        /// AdHoc.
        /// </summary>
        public enum ETasksGroup
        {
            Scheduled,          // Hourly/Weekly
            Daily,              // Daily
            AdHoc
        }
        
        /// <summary>
        /// Builds the selectable rows for one group. A null task list gives an empty list.
        /// </summary>
        public static List<SelListItem> BuildTasksSelList(List<FsmScheduleTask> tasks, ETasksGroup tasksGroup)
        {
            var res = new List<SelListItem>();

            if (tasks == null)
			{
				return res;
			}

			// The seven time-frame labels are translated once per call, outside the loop, and
			// passed to GetTimeFrameLabel for every task.
			var typeAdHoc = Xlt.M("TASK_TYPE_AH", "Ad Hoc");
			var typeHourly = Xlt.M("TASK_TYPE_H", "Hourly");
			var typeDaily = Xlt.M("TASK_TYPE_D", "Daily");
			var typeWeekly = Xlt.M("TASK_TYPE_W", "Weekly");
			var typeMonthly = Xlt.M("TASK_TYPE_M", "Monthly");
			var typeYearly = Xlt.M("TASK_TYPE_Y", "Yearly");
			var typeOther = Xlt.M("TASK_TYPE_O", "Other");

			foreach (var fsmTask in tasks)
			{
				bool addTask = false;
				switch (tasksGroup)
				{
					case ETasksGroup.Scheduled:
						// Scheduled takes every time frame that is neither AdHoc nor Daily, so
						// Weekly, Monthly, Yearly and others land here together with Hourly.
						addTask = fsmTask.TimeFrame != ETaskTimeFrame.AdHoc && fsmTask.TimeFrame != ETaskTimeFrame.Daily;
						break;

					case ETasksGroup.Daily:
						addTask = fsmTask.TimeFrame == ETaskTimeFrame.Daily;
						break;

					case ETasksGroup.AdHoc:
						addTask = fsmTask.TimeFrame == ETaskTimeFrame.AdHoc;
						break;
				}

				if (!addTask) continue;
				
				var timeOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
				var useCelsius = AppCache.Settings.UseCelsius;
				var label = fsmTask.Description;
				var details = fsmTask.GetTimeFrameLabel(timeOffset, useCelsius, typeAdHoc, typeHourly, typeDaily, 
					typeWeekly, typeMonthly, typeYearly, typeOther);

				// The row id is TaskDescriptionID converted to long with 0 as the given default;
				// the task itself travels in Data.
				var rt = new SelListItem(StrUtils.CvtStrToLong(fsmTask.TaskDescriptionID, 0), label)
				{
					DetailText = details,
                    Data = fsmTask
				};

                // Ad hoc tasks always get the neutral icon; the performed and deadline checks
                // apply only to timed tasks.
                if (fsmTask.TimeFrame == ETaskTimeFrame.AdHoc)
				{
					rt.ImageSource = "temp_unk_32.png";
				}
				else
				{
					// Indicate 'unfinished' ones

					bool taskAlmostDue = false;     // the deadline is getting closer
					// The deadline warning applies only to Hourly tasks and only when the setting
					// is positive. Example: with a 15-minute setting and 10 minutes left,
					// taskAlmostDue becomes true.
					if (AppCache.Settings.TasksDeadlineWarningMins > 0 && fsmTask.TimeFrame == ETaskTimeFrame.Hourly)
					{
					    if (fsmTask.GetTimeLeft(DateTime.Now, timeOffset).TotalMinutes <= AppCache.Settings.TasksDeadlineWarningMins)
						{
							taskAlmostDue = true;
						}

                    }

                    // A task already performed in its current period shows the OK icon even when
                    // it is almost due. Otherwise the warning icon is used when near the deadline,
                    // and the neutral icon if not.
                    rt.ImageSource = AppCache.Settings.FsmTasksHistory.IsTaskAlreadyPerformed(fsmTask, DateTime.UtcNow, timeOffset)
				        ? "temp_ok_32.png"
				        : taskAlmostDue ? "temp_unk_bad_32.png" : "temp_unk_32.png";

				}

				res.Add(rt);
			}

			return res;
		}

        /// <summary>
        /// Lists the stored task log from last entry to first, each row showing description,
        /// initials and completion time converted from UTC to the account offset. An empty log
        /// yields a single placeholder row, so the result is never empty.
        /// </summary>
        public static List<SelListItem> GetTasksHistoryListItems()
        {
            var res =new List<SelListItem>();

            var timeOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
			var useCelsius = AppCache.Settings.UseCelsius;
			
            for (int i = AppCache.Settings.FsmTasksHistory.TasksLog.Count-1; i >= 0; i--)
            {
                var log = AppCache.Settings.FsmTasksHistory.TasksLog[i];
                var dispTime = DateTimeTools.UTCToAccount(log.CompletedTime, timeOffset);
                string details = string.Format(Xlt.M("TASKS_PERFORMED_BY", "By '{0}' on {1}"),
                    log.UserInitials,
                    DateTimeTools.DateTimeToRegionalFormatString(
                        dispTime, useCelsius));

                var item = new SelListItem(0L, log.Description, details);
                res.Add(item);
            }

            if (res.Count == 0)
            {
                res.Add(new SelListItem(0L, Xlt.M("TASKS_NONE_PERFORMED", "No tasks performed yet")));
            }
            
            return res;
        }

        /// <summary>
        /// One row per task from fsmData.GetAllTasks(), with id 0 and the task in Data. The detail
        /// reads like "&lt;time frame label&gt;, Groups: 2", or N/A when the task has no group
        /// keys. A null fsmData yields an empty list.
        /// </summary>
        public static List<SelListItem> GetAllTasksListItems(FsmSchedulesData fsmData)
        {
            var res = new List<SelListItem>();
            
            if (fsmData != null)
            {
                var timeOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
                var useCelsius = AppCache.Settings.UseCelsius;

                var typeAdHoc = Xlt.M("TASK_TYPE_AH", "Ad Hoc");
                var typeHourly = Xlt.M("TASK_TYPE_H", "Hourly");
                var typeDaily = Xlt.M("TASK_TYPE_D", "Daily");
                var typeWeekly = Xlt.M("TASK_TYPE_W", "Weekly");
                var typeMonthly = Xlt.M("TASK_TYPE_M", "Monthly");
                var typeYearly = Xlt.M("TASK_TYPE_Y", "Yearly");
                var typeOther = Xlt.M("TASK_TYPE_O", "Other");

                foreach (var fsmTask in fsmData.GetAllTasks())
                {
                    var sb = new StringBuilder();
                    sb.Append(fsmTask.GetTimeFrameLabel(timeOffset, useCelsius, typeAdHoc, typeHourly, typeDaily, typeWeekly, typeMonthly, typeYearly, typeOther));
                    sb.Append(", " + Xlt.M("TASKS_GROUPS", "Groups") + ": ");
                    
                    if (fsmTask.UserGroupPKeys == null || fsmTask.UserGroupPKeys.Count == 0)
                    {
                        sb.Append(Xlt.M("WORD_NA", "N/A"));
                    }
                    else
                    {
                        sb.Append(fsmTask.UserGroupPKeys.Count);
                    }
                    
                    var item = new SelListItem(0L, fsmTask.Description, sb.ToString()) {Data = fsmTask};
                    res.Add(item);
                }
            }
            
            return res;
        }

        /// <summary>
        /// Assembles a plain-text diagnostic report: account, device clock and hardware, app
        /// version and ID, task lists and stats, task history, then app settings. Section headers
        /// are English literals, not translated.
        /// </summary>
        public static string BuildTasksDiagText(FsmSchedulesData fsmData)
		{
			var sb = new StringBuilder();
		    
		    //== Device info

		    if (AppCache.EntityDetails != null)
		    {
		        sb.Append("App cache: loaded");
		        sb.Append(Environment.NewLine).Append("Account: " + $"{AppCache.EntityDetails.EntityName} ({AppCache.EntityDetails.EntityID})");
		        sb.Append(Environment.NewLine).Append("Acc. UTC offset: ").Append(AppCache.EntityDetails?.TzOffset.UTCOffset);
		    }
		    else
		    {
		        sb.Append("No account loaded");
            }
		    
		    sb.Append(Environment.NewLine);
		    sb.Append(Environment.NewLine).Append("Device time: ").Append(DateTime.Now);
		    sb.Append(Environment.NewLine).Append("Device UTC: ").Append(DateTime.UtcNow);

			sb.Append(Environment.NewLine).Append("Platform: ").Append(CrossDeviceInfo.Current.Platform);
		    sb.Append(Environment.NewLine).Append("Version: ").Append(CrossDeviceInfo.Current.Version);
		    sb.Append(Environment.NewLine).Append("Model: ").Append(CrossDeviceInfo.Current.Model);
		    sb.Append(Environment.NewLine).Append("Manufacturer: ").Append(CrossDeviceInfo.Current.Manufacturer);
		    sb.Append(Environment.NewLine).Append("Device name: ").Append(CrossDeviceInfo.Current.DeviceName);
		    sb.Append(Environment.NewLine).Append("Device idiom: ").Append(CrossDeviceInfo.Current.Idiom);

		    sb.Append(Environment.NewLine).Append("App version: ColdChain ").Append(PSpecific.AppVersion());
            // The local address from settings is printed as hex using the Smart syntax of
            // AddressUtils.
            sb.Append(Environment.NewLine).Append("App ID: ").Append(AddressUtils.LongToHex(AppCache.Settings.LocalAddress, AddressUtils.HexAddressSyntax.Smart));
            
            
            //== Tasks data
		    
		    if (fsmData != null)
		    {
		        // Called with null before the stats section reads TotalTasksCount and the other
		        // counters from fsmData.
		        fsmData.UpdateTasksTotals(null);
                
                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine).Append("List of current tasks");
                sb.Append(Environment.NewLine).Append(BuildCurrentTasksList(fsmData));

                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine).Append("Current tasks stats");
                sb.Append(Environment.NewLine).Append(BuildCurrentTasksStats(fsmData));

                sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine).Append("All tasks");
                sb.Append(Environment.NewLine).Append(BuildAllTasks(fsmData));
            }
            else
		    {
		        sb.Append(Environment.NewLine);
                sb.Append(Environment.NewLine).Append("No schedule data loaded");
            }
			
			//== Tasks Log

			sb.Append(Environment.NewLine);
			sb.Append(Environment.NewLine).Append("Tasks history");
			sb.Append(Environment.NewLine).Append(BuildTasksHistory());
		    
            //== App settings

		    sb.Append(Environment.NewLine);
		    sb.Append(Environment.NewLine).Append("App settings");
            sb.Append(Environment.NewLine).Append(BuildAppSettings());
            
            return sb.ToString();
		}

        /// <summary>
        /// Lists each active task with its time-frame label and, for non-ad-hoc tasks, whether it
        /// was performed in the current period. A null or empty list gives a single message line.
        /// </summary>
        private static string BuildCurrentTasksList(FsmSchedulesData fsmData)
        {
            var sb = new StringBuilder();
            
            var tasks = fsmData.GetActiveTasks();
            if (tasks?.Count > 0)
            {
                var timeOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
                var useCelsius = AppCache.Settings.UseCelsius;

                foreach (var fsmTask in tasks)
                {
                    sb.Append(Environment.NewLine).Append(fsmTask.Description);
                    sb.Append(Environment.NewLine).Append("    " + fsmTask.GetTimeFrameLabel(timeOffset, useCelsius, "Ad Hoc", "Hourly", "Daily", "Weekly", "Monthly", "Yearly", "Other"));
                    if (fsmTask.TimeFrame == ETaskTimeFrame.AdHoc)
                    {
                        sb.Append(Environment.NewLine).Append("    Performed: n/a");
                    }
                    else
                    {
                        sb.Append(Environment.NewLine).Append(string.Format("    Performed: {0}", 
                            AppCache.Settings.FsmTasksHistory.IsTaskAlreadyPerformed(fsmTask, DateTime.UtcNow, timeOffset)));
                    }
                    
                }
            }
            else
            {
                sb.Append(Environment.NewLine).Append("There are no scheduled tasks at this time");
            }
            
            return sb.ToString();
        }
        
        private static string BuildCurrentTasksStats(FsmSchedulesData fsmData)
        {
            var sb = new StringBuilder();

            sb.Append(Environment.NewLine).Append("Total tasks: " + fsmData.TotalTasksCount);
            sb.Append(Environment.NewLine).Append("Current tasks: " + fsmData.ScheduledTasksCount);
            sb.Append(Environment.NewLine).Append("Due hourly tasks: " + fsmData.DueScheduledTasksCount);
            sb.Append(Environment.NewLine).Append("Daily tasks: " + fsmData.DailyTasksCount);
            sb.Append(Environment.NewLine).Append("Due daily tasks: " + fsmData.DueDailyTasksCount);
            sb.Append(Environment.NewLine).Append("Optional tasks: " + fsmData.OptionalTasksCount);
            sb.Append(Environment.NewLine).Append("Ad hoc tasks: " + fsmData.AdHocTasksCount);
            // TimeSpan.MaxValue serves as "no hourly task", shown as n/a. Otherwise the minutes
            // are rounded to one decimal, e.g. 754 seconds prints as 12.6min.
            sb.Append(Environment.NewLine).Append("Shortest time left: " + (fsmData.ShortestHourlyTimeLeft == TimeSpan.MaxValue ? "n/a" : $"{NumUtils.RoundDouble(fsmData.ShortestHourlyTimeLeft.TotalMinutes, 1)}min"));
            sb.Append(Environment.NewLine).Append("Shortest time setting: " + $"{AppCache.Settings.TasksDeadlineWarningMins}min");

            return sb.ToString();
        }
        
        private static string BuildAllTasks(FsmSchedulesData fsmData)
        {
            var sb = new StringBuilder();
            
            // Reuses GetAllTasksListItems, so this section carries the translated time-frame
            // labels and group counts of the task list screen.
            foreach (var item in GetAllTasksListItems(fsmData))
            {
                sb.Append(Environment.NewLine).Append(item.Label);
                sb.Append(Environment.NewLine).Append("    " + item.DetailText);
            }
            
            return sb.ToString();
        }

        private static string BuildTasksHistory()
        {
            var sb = new StringBuilder();

            var log = AppCache.Settings.FsmTasksHistory;
            if (log != null && log.TasksLog.Count > 0)
            {
                sb.Append(Environment.NewLine).Append("History items: " + log.TasksLog.Count);
            
                // Ordered by CompletedTime, newest first, unlike GetTasksHistoryListItems, which
                // goes by position in the log.
                foreach (var tl in log.TasksLog.OrderByDescending(t => t.CompletedTime))
                {
                    // A missing EntityDetails falls back to a zero UTC offset for the display
                    // times.
                    var item = new TaskLogViewModel(tl, AppCache.EntityDetails?.TzOffset.UTCOffset ?? TimeSpan.Zero);

                    sb.Append(Environment.NewLine).Append(item.DispTitle);
                    sb.Append(Environment.NewLine).Append("    " + item.DispSubtitle);
                    sb.Append(Environment.NewLine).Append("    By '" + item.UserInitials+ "'");
                    sb.Append(Environment.NewLine).Append($"    Account: {item.Log.AdminContainerPkey}");
                }
            }
            else
            {
                sb.Append(Environment.NewLine).Append("History items: 0");
            }

            return sb.ToString();
        }

        /// <summary>
        /// One line for each settings item, read by its AppSettingsPage key.
        /// </summary>
        private static string BuildAppSettings()
        {
            var sb = new StringBuilder();

            sb.Append(Environment.NewLine).Append("Language: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyLanguage));
            sb.Append(Environment.NewLine).Append("TempUnits: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyTempUnits));
            sb.Append(Environment.NewLine).Append("UiScale: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyUiScale));
            sb.Append(Environment.NewLine).Append("TempProbeType: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyTempProbeType));
            sb.Append(Environment.NewLine).Append("AskForInitials: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyAskForInitials));
            sb.Append(Environment.NewLine).Append("TempCorrActions: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyTempCorrActions));
            sb.Append(Environment.NewLine).Append("AllowSkipCA: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyAllowSkipCA));
            sb.Append(Environment.NewLine).Append("NoTriggersCA: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyNoTriggersCA));
            sb.Append(Environment.NewLine).Append("TasksDeadlineWarning: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyTasksDeadlineWarning));
            sb.Append(Environment.NewLine).Append("BubblingUp: " + AppSettingsPage.GetItemValue(AppSettingsPage.ItemKeyBubblingUp));

            return sb.ToString();
        }


        /// <summary>
        /// Returns the progress text for a unit: a no-items message for null, a completed message
        /// once sent, otherwise done versus total. Example: 2 of 5 checked gives "Progress: 2 of
        /// 5". A unit with 0 items counts as ready, since 0 &gt;= 0.
        /// </summary>
        public static string GetUnitProgressLabel(TaskCheckUnit unit)
        {
            string res;

            if (unit == null)
            {
                res = Xlt.M("ERR_NO_ITEMS", "No items to check");
            }
            else if (unit.IsSent)
            {
                res = Xlt.M("MSG_UNIT_COMPLETED_SENT", "Unit completed and sent");
            }
            else
            {
                var total = unit.TotalItems();
                var done = unit.TotalCheckedItems();
                if (done >= total)
                {
                    res = string.Format(Xlt.M("MSG_PRGRS_READY", "Progress: ready to send"));
                }
                else
                {
                    res = string.Format(Xlt.M("MSG_PRGRS_GOING", "Progress: {0} of {1}"), done, total);
                }
            }

            return res;
        }

        /// <summary>
        /// Builds the corrective action choices. Rows from the actionable's default category and/or
        /// its below-minimum category get id +1 with the abbreviation as detail. Then comes a
        /// free-text row with id 0 and, if settings allow skipping, a "no action" row with id -1.
        /// The ids only tell the kinds apart; a specific action is identified by its label and
        /// detail.
        /// </summary>
        public static List<SelListItem> BuildCorrActionsSelList(FsmAdminActionable actionable, ECorrActionType type = ECorrActionType.Default)
        {
            var res = new List<SelListItem>();

            if (type == ECorrActionType.Default || type == ECorrActionType.Both)
            {
                var cas = AppCache.GetCorrectiveActions(actionable.CorrectiveActionCategoryID);
                foreach (var ca in cas)
                {
                    
                    var item = new SelListItem(+1, ca.DescriptionText, ca.CAAbbreviation);
                    res.Add(item);
                }
            }

            if (type == ECorrActionType.Below || type == ECorrActionType.Both)
            {
                var caBelow = AppCache.GetCorrectiveActions(actionable.MinCorrectiveActionCategoryID);
                foreach (var ca in caBelow)
                {
                    // Below-range actions are skipped when their abbreviation, compared
                    // case-insensitively, already appears. Example: with Both, default [A, B] and
                    // below [B, C] give A, B, C. Duplicates inside the default category itself are
                    // not filtered.
                    if (res.Find(a => a.DetailText.Equals(ca.CAAbbreviation, StringComparison.OrdinalIgnoreCase)) == null)
                    {
                        var item = new SelListItem(+1, ca.DescriptionText, ca.CAAbbreviation);
                        res.Add(item);
                    }
                }
            }

            // New option
            res.Add(new SelListItem(0, Xlt.M("CORR_ACT_OTHER", "Action taken (free text)"), "--"));

            // CA optionality?
            if (AppCache.Settings.AllowSkipCorrActions)
            {
                res.Add(new SelListItem(-1, Xlt.M("CORR_ACT_NONE", "No corrective action")));
            }

            return res;
        }

        /// <summary>
        /// Builds a check list of user groups: only groups of type User are considered. When
        /// allowedGroups is null every such group is listed; otherwise only those whose key it
        /// contains. Every row is created checked. An empty allowedGroups list therefore yields no
        /// rows.
        /// </summary>
        public static List<CheckListItem> BuildUserGroupsCheckList(List<long> allowedGroups)
        {
            // Firstly collect all 'General' groups
            var tmp = new List<Tuple<long, string, bool>>();
            if (AppCache.UserGroups != null && AppCache.UserGroups.Count > 0)
            {
                foreach (var group in AppCache.UserGroups)
                {
                    if (group.GroupType == EGroupType.User)
                    {
                        tmp.Add(new Tuple<long, string, bool>(group.PKey, group.DescriptionText, allowedGroups?.Contains(group.PKey) ?? false));
                    }
                }
            }

            var res = new List<CheckListItem>();            
            if (tmp.Count > 0)
            {
                foreach (var item in tmp)
                {
                    // Filtering repeats the Contains test instead of reading the flag stored in
                    // the tuple, which this loop does not use.
                    if (allowedGroups == null || allowedGroups.Contains(item.Item1))
                    {
                        var row = new CheckListItem(item.Item1, item.Item2, true);
                        res.Add(row);
                    }
                }
            }
            
            return res;
        }

        /// <summary>
        /// Joins group descriptions with ", ". Keys not found in AppCache are shown as "(key)",
        /// e.g. [3, 9] with 9 unknown gives "&lt;group 3 text&gt;, (9)". A null list gives an empty
        /// string.
        /// </summary>
        public static string BuildUserGroupsLabel(List<long> groupPKeys)
        {
            var sb = new StringBuilder();

            if (groupPKeys != null)
            {
                foreach (var pkey in groupPKeys)
                {
                    var group = AppCache.FindUserGroup(pkey);
                    var desc = group != null ? group.DescriptionText : $"({pkey})" ;
                    
                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }
                    sb.Append(desc);

                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Summarises a group check list: "All" when every row is checked, and also when the list
        /// is null or empty. It gives "None" when no row is checked. Otherwise it lists the checked
        /// labels with their count in front, e.g. "2: A, C".
        /// </summary>
        public static string BuildUserGroupsLabel(List<CheckListItem> groups)
        {
            var sb = new StringBuilder();

            if (groups != null && groups.Count > 0)
            {
                var allComplete = true;
                var allReset = true;
                foreach (var group in groups)
                {
                    if (group.IsChecked)
                    {
                        allReset = false;
                    }
                    else
                    {
                        allComplete = false;
                    }
                }

                if (allComplete)
                {
                    sb.Append(Xlt.M("WORD_ALL", "All"));
                }
                else if (allReset)
                {
                    sb.Append(Xlt.M("WORD_NONE", "None"));
                }
                else
                {
                    var numSelected = 0;
                    foreach (var group in groups)
                    {
                        if (group.IsChecked)
                        {
                            numSelected++;

                            if (sb.Length > 0)
                            {
                                sb.Append(", ");
                            }

                            sb.Append(group.Label);
                        }
                        
                    }
                    
                    // The count is only known after the loop, so it is inserted at the front of
                    // the already built name list.
                    sb.Insert(0, numSelected + ": ");
                }
            }
            else
            {
                sb.Append(Xlt.M("WORD_ALL", "All"));
            }

            return sb.ToString();
        }
        
	    #endregion
	}
}
