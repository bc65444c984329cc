using EldeLio.AppUtils;
using System;
using System.Collections.Generic;

namespace ColdChain
{
    // Class to track tasks that are "on hold" (interrupted) during check execution.
    public class OnHoldTasksCache
    {
        /// <summary>
        /// Snapshot of an interrupted task: its definition, the partial check data and when it was
        /// first put on hold.
        /// </summary>
        public class OnHoldTaskCacheItem
        {
            public DateTime? StartDateTime = null;
            public EldeLio.Models.FsmObjects.FsmScheduleTask TaskDefinition = null;
            public TaskCheckData TaskData = null;

            public OnHoldTaskCacheItem() { }

            public OnHoldTaskCacheItem(EldeLio.Models.FsmObjects.FsmScheduleTask task, TaskCheckData data, DateTime startDateTime)
            {
                TaskDefinition = task;
                TaskData = data;
                StartDateTime = startDateTime;
            }
        }

        // List of tasks kept in memory
        public List<OnHoldTaskCacheItem> TasksCache;

        public OnHoldTasksCache()
        {
            TasksCache = new List<OnHoldTaskCacheItem>();
        }

        // Add a task in OnHold state to the memory cache. 
        public void AddTask(EldeLio.Models.FsmObjects.FsmScheduleTask task, TaskCheckData data, TimeSpan? localDayStartTime)
        {
            var dt = DateTime.Now;
            var existingTask = FindTask(task, dt, localDayStartTime);
            if (existingTask != null)
            {
                TasksCache.Remove(existingTask);
                if (existingTask.StartDateTime.HasValue)
                    dt = existingTask.StartDateTime.Value;
            }

            TasksCache.Add(new OnHoldTaskCacheItem(task, data, dt));
        }

        // Search for a task with certain parameters.
        public OnHoldTaskCacheItem FindTask(EldeLio.Models.FsmObjects.FsmScheduleTask task, DateTime dt, TimeSpan? localDayStartTime)
        {
            if ((task == null || task.TaskDescriptionID == null) || TasksCache == null || TasksCache.Count == 0)
            {
                return null;
            }
            
            foreach (var cacheItem in TasksCache)
            {
                if (string.Equals(task.TaskDescriptionID, cacheItem.TaskDefinition.TaskDescriptionID, StringComparison.OrdinalIgnoreCase) &&
                    IsSameTimeFrame(cacheItem, dt, localDayStartTime))
                {
                    return cacheItem;
                }
            }

            return null;
        }

        // Remove tasks whose time frame has expired from the memory cache.
        public int ExpireOldTasks(TimeSpan? localDayStartTime)
        {
            var dt = DateTime.Now;
            var count = TasksCache.Count;
            // Entries whose time frame is not Daily never count as the same frame, so this always
            // drops them.
            TasksCache.RemoveAll(c => !IsSameTimeFrame(c, dt, localDayStartTime));
            return count - TasksCache.Count;
        }

        // Helper method that checks if one monitoring/task period (time frame) applies while the other one started at given time.    
        private bool IsSameTimeFrame(OnHoldTaskCacheItem cacheItem, DateTime dt, TimeSpan? localDayStartTime)
        {
            bool res = false;

            if (cacheItem.TaskDefinition.TimeFrame == EldeLio.Fsm.ETaskTimeFrame.Daily)
            {
                if (cacheItem.StartDateTime.HasValue)
                {
                    // A null day start means midnight.
                    var startTime = localDayStartTime ?? new TimeSpan(0);
                    var minDt = cacheItem.StartDateTime.Value.Subtract(startTime).Date.Add(startTime);
                    var maxDt = minDt.AddDays(1);
                    res = dt >= minDt && dt <= maxDt;
                }
            }
            else
            {
                // unknown time frame - by default no merge occurs
                res = false;
            }

            return res;
        }
    }
}
