/*
 * Checks FsmTasksHistory.IsTaskAlreadyPerformed and FsmScheduleTask.GetTimeLeft against fixed UTC
 * times. Each case logs one completion for container 5 and asks whether the task counts as done at
 * a given moment, with the account three hours ahead of UTC.
 */
using System;
using EldeLio.AppUtils;
using EldeLio.Fsm;
using EldeLio.Models.FsmObjects;
using Xunit;

namespace EldeLio.Tests
{
    // The dashboard's checks of scheduled and daily tasks: "already done" against the completed-task log, and the time left.
    public class TasksHistoryTests
    {
        static readonly DateTime Day = new DateTime(2024, 6, 10, 0, 0, 0, DateTimeKind.Utc);
        static readonly TimeSpan Offset = TimeSpan.FromHours(3);   // account time is UTC+3

        static FsmScheduleTask Task(ETaskTimeFrame frame) => new FsmScheduleTask
        {
            AdminContainerPkey = 5, TaskDescriptionID = "CHK1", TimeFrame = frame, StartTime = new TimeSpan(8, 0, 0)   // 08:00 UTC
        };

        static FsmTasksHistory Done(DateTime completedUtc, string id = "chk1")
        {
            var h = new FsmTasksHistory();
            h.AddTask(new FsmTaskLog { AdminContainerPkey = 5, TaskDescriptionID = id, CompletedTime = completedUtc });
            return h;
        }

        [Fact]
        public void ScheduledTask_IsDoneWhenCompletedSinceItsLastStart()
        {
            var task = Task(ETaskTimeFrame.Hourly);

            // With the 08:00 start, a completion at 09:00 counts at 15:00 and one at 07:00 does
            // not. The logged id chk1 matches the task's CHK1 despite the case.
            Assert.True(Done(Day.AddHours(9)).IsTaskAlreadyPerformed(task, Day.AddHours(15), Offset));
            Assert.False(Done(Day.AddHours(7)).IsTaskAlreadyPerformed(task, Day.AddHours(15), Offset));
            // before today's start the period began at yesterday's start
            Assert.True(Done(Day.AddHours(-15)).IsTaskAlreadyPerformed(task, Day.AddHours(6), Offset));
            // A completion logged under a different task id does not count.
            Assert.False(Done(Day.AddHours(9), "other").IsTaskAlreadyPerformed(task, Day.AddHours(15), Offset));
        }

        [Fact]
        public void OvernightTask_AfterMidnightHasTheTimeLeftUntilItsEnd()
        {
            var task = new FsmScheduleTask { TimeFrame = ETaskTimeFrame.Hourly, LocalStartTime = new TimeSpan(22, 0, 0), LocalEndTime = new TimeSpan(2, 0, 0) };

            // From 23:00 to the 02:00 end is 3 hours. At 01:00, after midnight, the end is that
            // day's 02:00, 1 hour away.
            Assert.Equal(TimeSpan.FromHours(3), task.GetTimeLeft(Day.AddHours(23), Offset));
            Assert.Equal(TimeSpan.FromHours(1), task.GetTimeLeft(Day.AddHours(1), Offset));
        }

        [Fact]
        public void DailyTask_IsDoneWhenCompletedTheSameDay()
        {
            var task = Task(ETaskTimeFrame.Daily);

            // The daily check goes by the dates as given: 01:00 on the 10th counts at 23:00 that
            // day, but 23:00 on the 9th does not.
            Assert.True(Done(Day.AddHours(1)).IsTaskAlreadyPerformed(task, Day.AddHours(23), Offset));
            Assert.False(Done(Day.AddHours(-1)).IsTaskAlreadyPerformed(task, Day.AddHours(23), Offset));
        }
    }
}
