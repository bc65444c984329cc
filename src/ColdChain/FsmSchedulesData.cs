/*
 * Keeps the latest schedule task list from a server response and derives per-category counts and
 * status texts from it. ProcessReceivedTasks replaces the list on a successful response and then
 * calls UpdateTasksTotals; on failure it sets only the error texts. UpdateTasksTotals walks only
 * the tasks returned by GetActiveTasks, which filters by the checked entries in UserGroups and,
 * for hourly tasks, by whether the current local time falls in the task's range. The count
 * properties are recomputed only inside UpdateTasksTotals, so they reflect UserGroups as it was at
 * that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EldeLio.AppUtils;
using EldeLio.Events;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;
using EldeLio.Utils;
using BelneZa;

namespace ColdChain
{
  public class FsmSchedulesData
  {
    /// <summary>
    /// Backs TotalTasksCount, which counts every received task with no group or time filtering,
    /// unlike the other counts.
    /// </summary>
    private List<FsmScheduleTask> m_fsmTasks;
    public int TotalTasksCount
    {
      get { return m_fsmTasks.Count; }
    }
    public int ScheduledTasksCount { get; private set; }
    public int DueScheduledTasksCount { get; private set; }
    public string ScheduledTasksStatusText { get; private set; }

    public int DailyTasksCount { get; private set; }
    public int DueDailyTasksCount { get; private set; }
    public string DailyTasksStatusText { get; private set; }

    public int OptionalTasksCount { get; private set; }
    public int AdHocTasksCount { get; private set; }
    public TimeSpan ShortestHourlyTimeLeft { get; private set; }


    /// <summary>
    /// When null, no task is filtered out by user group.
    /// </summary>
    public List<CheckListItem> UserGroups { get; set; }

    public FsmSchedulesData()
    {
      m_fsmTasks = new List<FsmScheduleTask>();
      UserGroups = null;
    }

    // =========================================================================

    public void ProcessReceivedTasks(ResponseDataEventArgs<FsmScheduleTasksReadResponse> e)
    {
      if (e.IsHttpSuccess())
      {
        if (e.Response?.FsmScheduleTasks != null)
        {
          // The whole list is replaced. An empty list is accepted and yields zero for every count.
          m_fsmTasks = e.Response.FsmScheduleTasks;
          UpdateTasksTotals();
        }
        else
        {
          // On failure the previous task list and counts are kept and only the status texts
          // change.
          ScheduledTasksStatusText = Xlt.M("TASKS_ERR_CHECK_SCHEDULE", "Failed to check the schedule");
          DailyTasksStatusText = string.Empty;
        }
      }
      else
      {
        ScheduledTasksStatusText = e.GetStatusCodeMessage();
        DailyTasksStatusText = string.Empty;
      }
    }

    public void UpdateTasksTotals(StringBuilder sb = null)
    {
      ScheduledTasksCount = 0;
      DueScheduledTasksCount = 0;
      DailyTasksCount = 0;
      DueDailyTasksCount = 0;
      OptionalTasksCount = 0;
      AdHocTasksCount = 0;
      // Starting at MaxValue lets the first due hourly task's time left replace it. It stays
      // MaxValue when no hourly task is due.
      ShortestHourlyTimeLeft = TimeSpan.MaxValue;

      // Check if scheduled tasks are already completed
      var utcNow = DateTime.UtcNow;
      var customerTzOffset = AppCache.EntityDetails.TzOffset.UTCOffset;

      // Update counts
      foreach (FsmScheduleTask FsmScheduleTask in GetActiveTasks())
      {
        if (FsmScheduleTask.TimeFrame == ETaskTimeFrame.Hourly)
        {
          ScheduledTasksCount++;
          if (!AppCache.Settings.FsmTasksHistory.IsTaskAlreadyPerformed(FsmScheduleTask, utcNow, customerTzOffset))
          {
            DueScheduledTasksCount++;
            TimeSpan timeLeft = FsmScheduleTask.GetTimeLeft(DateTime.Now, customerTzOffset);
            if (timeLeft < ShortestHourlyTimeLeft)
            {
              ShortestHourlyTimeLeft = timeLeft;
            }
          }
        }
        else if (FsmScheduleTask.TimeFrame == ETaskTimeFrame.Daily)
        {
          DailyTasksCount++;
          if (!AppCache.Settings.FsmTasksHistory.IsTaskAlreadyPerformed(FsmScheduleTask, utcNow, customerTzOffset))
          {
            DueDailyTasksCount++;
          }
        }
        else if (FsmScheduleTask.IsAdHoc)
        {
          AdHocTasksCount++;
        }
        else
        {
          OptionalTasksCount++;
        }
      }

      // Update status texts
      this.ScheduledTasksStatusText = $"{Xlt.M("TASKS_DUE", "Due tasks")}: {DueScheduledTasksCount}";
      // The optional line is added only when the count is nonzero. For example, 3 due and 2
      // optional gives "Due tasks: 3" and then "Other tasks: 2" on a new line. Ad hoc tasks never
      // appear in either text.
      if (OptionalTasksCount > 0)
      {
        this.ScheduledTasksStatusText += $"{Environment.NewLine}{Xlt.M("TASKS_OTHER", "Other tasks")}: {OptionalTasksCount}";
      }

      this.DailyTasksStatusText = $"{Xlt.M("MENU_DAILY_TASKS", "Daily tasks")}: {DailyTasksCount}" +
                                  $"{Environment.NewLine}{Xlt.M("WORD_DUE", "Due")}: {DueDailyTasksCount}";
    }

    // =======================================================

    public List<FsmScheduleTask> GetAllTasks()
    {
      // Returns the stored list itself rather than a copy, so changes made by callers affect later
      // totals.
      return m_fsmTasks;
    }

    public List<FsmScheduleTask> GetActiveTasks()
    {
      var activeTasks = new List<FsmScheduleTask>();

      // If an exception is thrown, the tasks collected before it are returned, so the result may
      // be partial.
      try
      {
        DateTime localNow = DateTime.Now;
        var customerTzOffset = AppCache.EntityDetails.TzOffset.UTCOffset;
        foreach (FsmScheduleTask FsmScheduleTask in m_fsmTasks)
        {
          // The group filter applies to every time frame. Only hourly tasks are also filtered by
          // time range.
          if (!IsTasksUserGroupActive(FsmScheduleTask))
            continue;

          if (FsmScheduleTask.TimeFrame == ETaskTimeFrame.Hourly)
          {
            if (FsmScheduleTask.IsLocalTimeInRange(localNow, customerTzOffset))
              activeTasks.Add(FsmScheduleTask);
          }
          else
          {
            activeTasks.Add(FsmScheduleTask);
          }
        }
      }
      catch (Exception)
      {
        // There might be incompatibilities between different versions
      }

      return activeTasks;
    }

    private bool IsTasksUserGroupActive(FsmScheduleTask task)
    {
      bool isActive = false;

      // A task with no group keys is active for everyone. Otherwise it is active only if at least
      // one of its keys matches a checked group. If no group is checked, such a task is inactive.
      if (UserGroups == null || task.UserGroupPKeys == null || task.UserGroupPKeys.Count == 0)
      {
        isActive = true;
      }
      else
      {
        foreach (var userGroup in UserGroups)
        {
          if (userGroup.IsChecked && task.UserGroupPKeys.Contains(userGroup.Key))
          {
            isActive = true;
            break;
          }
        }
      }

      return isActive;
    }

    public List<long> GetUsedUserGroupsPKeys()
    {
      var pkeys = new List<long>();

      // Scans all stored tasks, not only active ones, and collects each key once in first-seen
      // order.
      foreach (var task in m_fsmTasks)
      {
        if (task.UserGroupPKeys != null)
        {
          foreach (var taskPkey in task.UserGroupPKeys)
          {
            if (!pkeys.Contains(taskPkey))
            {
              pkeys.Add(taskPkey);
            }
          }
        }
      }

      return pkeys;
    }
  }
}
