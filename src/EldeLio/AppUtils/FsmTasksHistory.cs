/*
 * Keeps a log of completed scheduled tasks, capped at MaxTasks entries, and answers whether a
 * given task was already done in its current period. AddTask drops the oldest entries to make
 * room. IsTaskAlreadyPerformed scans the log for entries with the same container and task
 * description.
 */
using System;
using System.Collections.Generic;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;

namespace EldeLio.AppUtils
{
    public class FsmTasksHistory
    {
        public const int MaxTasks = 60;

        public List<FsmTaskLog> TasksLog { get; private set; }

        public FsmTasksHistory()
        {
            TasksLog = new List<FsmTaskLog>();
        }

        /// <summary>
        /// With 60 entries, adding one removes index 0 first, so the count stays 60 and the list
        /// stays ordered oldest first.
        /// </summary>
        public void AddTask(FsmTaskLog log)
        {
            while (TasksLog.Count >= MaxTasks)
            {
                TasksLog.RemoveAt(0);
            }
            TasksLog.Add(log);
        }

        /// <summary>
        /// Daily tasks count as done when any matching completion falls on the same day of year as
        /// the check time. Other tasks count as done when a completion is at or after the start of
        /// the latest period.
        /// </summary>
        public bool IsTaskAlreadyPerformed(FsmScheduleTask task, DateTime checkDateTimeUtc, TimeSpan utcOffset)
        {
            var alreadyDone = false;
            // The task's local start minus the offset (its UTC start), taken as a time of day and
            // added to midnight of the check date.
            var taskTime = task.GetLocalStart(utcOffset).Subtract(utcOffset);  // CALCULATE UTC TASK TIME
            var periodStartUtc = new DateTime(checkDateTimeUtc.Year, checkDateTimeUtc.Month, checkDateTimeUtc.Day).Add(taskTime); // CALCULATE UTC START TIME
            foreach (var tl in TasksLog)
            {
                if (tl.AdminContainerPkey == task.AdminContainerPkey 
                    && tl.TaskDescriptionID.Equals(task.TaskDescriptionID, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (task.TimeFrame == ETaskTimeFrame.Daily)
                    {
                        if (tl.CompletedTime.DayOfYear != checkDateTimeUtc.DayOfYear)
                        {
                            continue;
                        }
                        alreadyDone = true;
                        break;
                    }
                    else
                    {
                        // If the task's time has not yet come on the check date, the period began
                        // the day before. For example, a 06:00 task checked at 02:00 uses 06:00 of
                        // the previous day.
                        if (periodStartUtc > checkDateTimeUtc)
                        {
                            periodStartUtc = periodStartUtc.AddHours(-24); //DAYLY OFFSET
                        }
                        
                        if (tl.CompletedTime >= periodStartUtc)
                        {
                            alreadyDone = true;
                            break;
                        }
                    }
                }
            }

            return alreadyDone;
        }
    }
}
