/*
 * Checks the schedule rules by building schedules in memory and reading what FsmScheduleUtils,
 * FsmSchedulesData and OnHoldTasksCache make of them. xUnit builds a new instance for each test,
 * so the constructor resets the static AppCache every time: a new temporary documents folder,
 * settings loaded from it, a zero time-zone offset, and a single data range with key 82, minimum
 * 74 and no maximum. Dispose removes the folder again. The builders Point, Unit, Item and Task
 * keep the tests short: every point from Point carries the same 0 to 5 warning band, and every
 * item from Item is required.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelneZa;
using ColdChain;
using EldeLio.AppUtils;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Xunit;

namespace App.Tests
{
	/// <summary>
	/// The rules the task jobs rest on: building a task's checklist, the time frames that decide
	/// which tasks are current and due, keeping on-hold tasks, and temperature range checks.
	/// </summary>
	public class TaskRulesTests : IDisposable
	{
		/// <summary>
		/// A new folder name per test instance, from a fresh GUID, so no two runs read each other's
		/// settings.
		/// </summary>
		readonly string m_home = Path.Combine(Path.GetTempPath(), "coldchain-rules-" + Guid.NewGuid().ToString("N"));

		public TaskRulesTests()
		{
			// fresh settings (empty task history), account time equal to UTC
			Directory.CreateDirectory(m_home);
			// Set ahead of LoadSettings, so the settings it loads belong to this test's empty
			// folder.
			Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", m_home);
			AppCache.LoadSettings();
			AppCache.EntityDetails = new EntityDetailsResponseData { TzOffset = new TimeZoneOffsetResponseData() };
			// Key 82 is the range the temperature test links through Point's dataRange; the null
			// maximum is what leaves that check open above 74.
			AppCache.DataRanges = new List<DataRange> { new DataRange { PKey = 82, MinValue = 74f, MaxValue = null } };
		}

		public void Dispose()
		{
			Directory.Delete(m_home, true);
		}

		/// <summary>
		/// Builds a sample point whose warning band is always 0 to 5; with no dataRange, the
		/// temperature check shows that band as "0.0°C to 5.0°C".
		/// </summary>
		static SPDetails Point(long pkey, string name, string id, EUsageType usage, int? dataRange = null)
		{
			var sp = new SPoint { Description = name, DescriptionID = id, TempWarningFrom = 0, TempWarningTo = 5, AdminDataRangePKey = dataRange };
			sp.UsageType = 0;
			sp.SetUsageType(usage);
			return new SPDetails { SPointPkey = pkey, SP = sp };
		}

		static HBContainerTree Unit(string name, string id, params SPDetails[] points)
		{
			return new HBContainerTree { HBContainer = new HBContainer { Description = name, DescriptionID = id }, SPointDetailsList = points.ToList() };
		}

		static FsmScheduleItem Item(string unit, string id, EScheduleItemType type, short sequence)
		{
			return new FsmScheduleItem { UnitDescriptionID = unit, ItemDescriptionID = id, ScheduleItemType = type, Sequence = sequence, IsRequired = true };
		}

		/// <summary>
		/// The description is the id itself, so the labels from BuildTasksSelList can be compared
		/// with the ids; with no groups the group list is empty rather than null.
		/// </summary>
		static FsmScheduleTask Task(string id, ETaskTimeFrame frame, params long[] groups)
		{
			return new FsmScheduleTask { TaskDescriptionID = id, Description = id, TimeFrame = frame, UserGroupPKeys = groups.ToList() };
		}

		[Fact]
		public void CheckList_GroupsMatchedItemsByUnit_InSequence_UpToTheUnitsMinimum()
		{
			// Walk-in holds two sample probes and one automatic point, and Prep Line holds one
			// sample probe; schedule items refer to them by DescriptionID.
			var walkIn = Unit("Walk-in", "WIC", Point(11, "Milk", "P-MILK", EUsageType.Sample),
				Point(12, "Cream", "P-CREAM", EUsageType.Sample), Point(13, "Air", "WIC-A", EUsageType.Automatic));
			var prep = Unit("Prep Line", "PREP", Point(21, "Soup", "P-SOUP", EUsageType.Sample));
			AppCache.LocationContainersTree = new HBContainerTree
			{
				HBContainer = new HBContainer { Description = "Kitchen" },
				HBSubContainerTreesList = new List<HBContainerTree> { walkIn, prep }
			};
			AppCache.AllUnits = new List<HBContainer> { walkIn.HBContainer, prep.HBContainer };
			AppCache.MasterOrgActionables = new List<FsmAdminActionable>
			{
				new FsmAdminActionable { DescriptionID = "HANDS", DescriptionText = "Hands", ActionType = EActionType.YesNo }
			};

			// The schedule unit is given as "wic" and some items are in lower case, so matching is
			// expected to ignore case. Prep Line must come out as Soup then Hands, ordered by
			// Sequence rather than list order. The automatic point, the unknown actionable and the
			// SPoint-type item are dropped. Walk-in has two matching probes but a minimum of 1, so
			// only one is kept, and the test accepts either.
			var data = FsmScheduleUtils.BuildCheckList(
				new List<FsmScheduleUnit> { new FsmScheduleUnit { UnitDescriptionID = "wic", MinimumChecks = 1 } },
				new List<FsmScheduleItem>
				{
					Item("PREP", "hands", EScheduleItemType.Actionable, 2),
					Item("PREP", "p-soup", EScheduleItemType.Probe, 1),
					Item("WIC", "P-MILK", EScheduleItemType.Probe, 1),
					Item("WIC", "P-CREAM", EScheduleItemType.Probe, 2),
					Item("WIC", "WIC-A", EScheduleItemType.Probe, 3),      // an automatic point: no probe check
					Item("PREP", "GONE", EScheduleItemType.Actionable, 4), // no such actionable
					Item("PREP", "P-SOUP", EScheduleItemType.SPoint, 5)    // not a checklist item type
				});

			// The order of the units is not fixed, so the names are sorted before comparing.
			Assert.Equal(new[] { "Prep Line", "Walk-in" }, data.Units.Select(u => u.UnitName).OrderBy(n => n));
			var prepItems = data.Units.Single(u => u.UnitName == "Prep Line").Items;
			Assert.Equal("Soup", Assert.IsType<TaskCheckItemTemperature>(prepItems[0]).ItemName);
			Assert.Equal("Hands", Assert.IsType<TaskCheckItemActionable>(prepItems[1]).ItemName);
			Assert.Equal("PREP", data.Units.Single(u => u.UnitName == "Prep Line").UnitDescriptionId);
			var kept = Assert.Single(data.Units.Single(u => u.UnitName == "Walk-in").Items);
			Assert.Contains(((TaskCheckItemTemperature)kept).ItemName, new[] { "Milk", "Cream" });
		}

		[Fact]
		public void TimeFrames_DecideTheCurrentAndDueTasks_AndTheirLists()
		{
			// Local time of day, since the hourly windows are local: H1's window is open now and
			// H2's opens two hours later.
			var now = DateTime.Now.TimeOfDay;
			var current = Task("H1", ETaskTimeFrame.Hourly, 11);
			current.LocalStartTime = now - TimeSpan.FromHours(1);
			current.LocalEndTime = now + TimeSpan.FromHours(1);
			var later = Task("H2", ETaskTimeFrame.Hourly, 11);
			later.LocalStartTime = now + TimeSpan.FromHours(2);
			later.LocalEndTime = now + TimeSpan.FromHours(3);
			// D and W belong to group 12, A to no group; H2 is hourly but not yet open.
			var tasks = new List<FsmScheduleTask> { current, later, Task("D", ETaskTimeFrame.Daily, 12), Task("A", ETaskTimeFrame.AdHoc), Task("W", ETaskTimeFrame.Weekly, 12) };
			var data = new FsmSchedulesData();
			data.ProcessReceivedTasks(new EldeLio.Events.ResponseDataEventArgs<FsmScheduleTasksReadResponse>(200,
				new FsmScheduleTasksReadResponse { FsmScheduleTasks = tasks }));

			// H2 is left out until its window opens; the others keep the order they were received
			// in.
			Assert.Equal(new[] { "H1", "D", "A", "W" }, data.GetActiveTasks().Select(t => t.TaskDescriptionID));
			// One active task falls in each of the due, daily, ad hoc and optional counts; W, the
			// weekly task, is the optional one.
			Assert.Equal(1, data.DueScheduledTasksCount);
			Assert.Equal(1, data.DailyTasksCount);
			Assert.Equal(1, data.AdHocTasksCount);
			Assert.Equal(1, data.OptionalTasksCount);
			// H1 ends one hour after now, so its time left is just under 60 minutes; the range
			// allows for the time spent between reading now and this check.
			Assert.InRange(data.ShortestHourlyTimeLeft.TotalMinutes, 58, 60);

			string[] List(FsmScheduleUtils.ETasksGroup group) =>
				FsmScheduleUtils.BuildTasksSelList(data.GetActiveTasks(), group).Select(i => i.Label).ToArray();
			// The weekly task is listed with the scheduled ones rather than in a group of its own.
			Assert.Equal(new[] { "H1", "W" }, List(FsmScheduleUtils.ETasksGroup.Scheduled));
			Assert.Equal(new[] { "D" }, List(FsmScheduleUtils.ETasksGroup.Daily));
			Assert.Equal(new[] { "A" }, List(FsmScheduleUtils.ETasksGroup.AdHoc));

			// user-group filter: group 12 unchecked hides its tasks, a task with no groups stays
			data.UserGroups = new List<CheckListItem> { new CheckListItem(11, "Kitchen", true), new CheckListItem(12, "Managers", false) };
			// The filter is applied on each GetActiveTasks call: UserGroups was set after
			// ProcessReceivedTasks and still changes the result.
			Assert.Equal(new[] { "H1", "A" }, data.GetActiveTasks().Select(t => t.TaskDescriptionID));
		}

		[Fact]
		public void OnHoldTask_IsFoundInItsDailyFrame_AndExpiresAfterIt()
		{
			var dayStart = TimeSpan.FromHours(4);
			var daily = Task("OPEN", ETaskTimeFrame.Daily);
			var day = new DateTime(2024, 6, 10);
			var cache = new OnHoldTasksCache();
			// Added straight to TasksCache so the hold time can be set to 02:00 instead of the
			// time AddTask would use.
			cache.TasksCache.Add(new OnHoldTasksCache.OnHoldTaskCacheItem(daily, new TaskCheckData(), day.AddHours(2)));

			// put on hold at 02:00, before the 04:00 day start: the frame is the day before's
			Assert.NotNull(cache.FindTask(Task("open", ETaskTimeFrame.Daily), day.AddHours(3), dayStart));
			// The lookup above matched with the id in lower case. At 05:00 a new frame has begun
			// after the 02:00 hold, so the same task is no longer found. A task that was never
			// held is never found.
			Assert.Null(cache.FindTask(daily, day.AddHours(5), dayStart));
			Assert.Null(cache.FindTask(Task("CLOSE", ETaskTimeFrame.Daily), day.AddHours(3), dayStart));

			cache = new OnHoldTasksCache();
			// OPEN goes in through AddTask and is the item the expiry below must keep.
			cache.AddTask(daily, new TaskCheckData(), dayStart);
			// Held two days back, outside any frame that could still be current.
			cache.TasksCache.Add(new OnHoldTasksCache.OnHoldTaskCacheItem(Task("OLD", ETaskTimeFrame.Daily), new TaskCheckData(), DateTime.Now.AddDays(-2)));
			cache.TasksCache.Add(new OnHoldTasksCache.OnHoldTaskCacheItem(Task("HOURLY", ETaskTimeFrame.Hourly), new TaskCheckData(), DateTime.Now));

			// The count is of removed items. OLD goes for its old frame, and HOURLY goes even
			// though it was held a moment ago, which leaves only the daily task added through
			// AddTask.
			Assert.Equal(2, cache.ExpireOldTasks(dayStart));
			Assert.Equal("OPEN", Assert.Single(cache.TasksCache).TaskDefinition.TaskDescriptionID);
		}

		[Fact]
		public void TemperatureCheck_TakesTheDataRangeBounds_AnOpenBoundLimitsNothing()
		{
			// Point 5 is linked to data range 82 from the constructor and point 6 to none, so one
			// takes its bounds from the range and the other from the warning band.
			var ranged = FsmScheduleUtils.BuildTempCheckItem(new SPointListItem { SPDetails = Point(5, "Chicken", "P-CHK", EUsageType.Sample, 82) });
			var plain = FsmScheduleUtils.BuildTempCheckItem(new SPointListItem { SPDetails = Point(6, "Milk", "P-MILK", EUsageType.Sample) });

			Assert.Equal("> 74.0°C", ranged.DispDescription);
			// With no maximum, even 200 passes; only the 74 minimum applies, so 73.9 is too cold.
			Assert.Equal(TemperatureUtils.EThermalState.OK, TemperatureUtils.CheckTemperaturePass(200f, ranged.MinTemperatureReq, ranged.MaxTemperatureReq));
			Assert.Equal(TemperatureUtils.EThermalState.TooCold, TemperatureUtils.CheckTemperaturePass(73.9f, ranged.MinTemperatureReq, ranged.MaxTemperatureReq));
			Assert.Equal("0.0°C to 5.0°C", plain.DispDescription);

			// 5.5 is above the band's 5.0 maximum; the note given here is expected to reach the
			// sample unchanged.
			plain.SetMeasuredTemp(5.5f, DateTime.UtcNow, SPSampleTemperature.ESampleSourceType.Manual, 0, 0, "Throw away");
			// The sample takes its time frame from the task passed in, here Daily.
			var sample = FsmScheduleUtils.BuildSampleTemperature(plain, Task("OPEN", ETaskTimeFrame.Daily), "WIC");
			Assert.Equal(SPSampleTemperature.ESampleStatus.CriticalHighTemp, sample.SampleStatus);
			Assert.Equal("Throw away", sample.Notes);
			Assert.Equal(ETaskTimeFrame.Daily, sample.TimeFrame);
		}

		[Fact]
		public void DataToSend_TakesEveryUnsentItemOfAScheduledTask_ButOnlyCheckedOnesOfAnAdHocTask()
		{
			// Three items: one measured within its 0 to 5 band, one actionable never answered, and
			// one already checked and sent.
			var measured = new TaskCheckItemTemperature(1, "Milk", 0, 5);
			measured.SetMeasuredTemp(3f, DateTime.UtcNow, SPSampleTemperature.ESampleSourceType.Manual, 0, 0, null);
			var unanswered = new TaskCheckItemActionable(new FsmAdminActionable { DescriptionID = "HANDS", ActionType = EActionType.YesNo });
			var sent = new TaskCheckItemTemperature(2, "Cream", 0, 5) { IsCheckDone = true, IsSent = true };
			var items = new List<TaskCheckItemBase> { measured, unanswered, sent };

			// For a scheduled task the sent item is skipped, the measured one goes as a
			// temperature item, and the unanswered actionable goes as Missed under the unit id
			// passed in.
			var scheduled = FsmScheduleUtils.BuildDataToSend(Task("OPEN", ETaskTimeFrame.Daily), "WIC", items);
			Assert.Equal(1, scheduled.TemperatureItems.Single().SPointPkey);
			var missed = Assert.Single(scheduled.ActionableItems);
			Assert.Equal(EActionResponseType.Missed, missed.ResponseType);
			Assert.Equal("WIC", missed.UnitDescriptionID);

			// An ad hoc task sends only checked items, so the unanswered actionable is left out
			// rather than marked Missed.
			var adHoc = FsmScheduleUtils.BuildDataToSend(Task("DELIV", ETaskTimeFrame.AdHoc), "WIC", items);
			Assert.Equal(new TaskCheckItemBase[] { measured }, adHoc.SourceItems);
		}
	}
}
