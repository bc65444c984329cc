/*
 * Models a scheduled task's time window and timeframe, and works out in local time whether a
 * moment falls in that window, how long remains, and what label to show. GetLocalStart and
 * GetLocalEnd use the explicit local time when it is set. Otherwise they shift the stored start or
 * end by the given UTC offset. IsLocalTimeInRange, GetTimeLeft and GetTimeRangeLabel all build on
 * those two, and an end earlier than the start is treated as a window that crosses midnight. The
 * remaining types are the read, create, update and delete request and response shapes for tasks.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    #region ScheduleTask
    public class FsmScheduleTask
    {
        #region Properties

        public FsmScheduleTask()
        {
            // New tasks default to Hourly. This is the only timeframe that GetTimeFrameLabel turns
            // into a time range label.
            TimeFrame = ETaskTimeFrame.Hourly;
        }

        public int PKey { get; set; }

        public Int64 AdminContainerPkey { get; set; }

        public String TaskDescriptionID { get; set; }

        public String Description { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }

        /// <summary>
        /// When set, GetLocalStart returns this value as it is, instead of StartTime plus the
        /// offset. LocalEndTime plays the same role for GetLocalEnd.
        /// </summary>
        public TimeSpan? LocalStartTime { get; set; }

        public TimeSpan? LocalEndTime { get; set; }

        public List<Int64> UserGroupPKeys { get; set; }

        /// <summary>
        /// Derived from TimeFrame alone: true exactly when TimeFrame is AdHoc.
        /// </summary>
        public Boolean IsAdHoc
        {
            get
            {
                return TimeFrame == ETaskTimeFrame.AdHoc;
            }
            // The setter discards its value, so assigning IsAdHoc changes nothing. Set TimeFrame
            // to AdHoc instead.
            set
            {
            }
        }

        public ETaskTimeFrame TimeFrame { get; set; }

        public DateTime LocalStartDateTimeCalculated { get; set; }

        public DateTime LocalEndDateTimeCalculated { get; set; }

        public String StartTimeDisplay { get; set; }

        public DateTime? StartDateTimeCalculated { get; set; }

        public String EndTimeDisplay { get; set; }

        public DateTime? EndDateTimeCalculated { get; set; }

        public String TimeFrameLabel { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Returns whether the time of day of sampleLocalTimestamp lies inside the task's local
        /// window, with both ends inclusive. The date part of the timestamp is ignored.
        /// </summary>
        public Boolean IsLocalTimeInRange(DateTime sampleLocalTimestamp, TimeSpan utcOffset)
        {
            TimeSpan localStart = this.GetLocalStart(utcOffset);
            TimeSpan localEnd = this.GetLocalEnd(utcOffset);
            // Offset-shifted bounds can fall outside one day, so both are run through
            // DateTimeTools.NormalizeTime before they are compared.
            localStart = DateTimeTools.NormalizeTime(localStart);
            localEnd = DateTimeTools.NormalizeTime(localEnd);

                //There's an overflow issue that occurs from time start to midnight. If there's another
            //  tasks that starts at midnight and runs to the end of day, the previous time will encompass
            //  it. Below, we remove the need for that by giving the end total of 24 hours.
            if (localEnd < localStart)
                localEnd = localEnd.Add(new TimeSpan(24, 00, 00));

            // A sample earlier than the start is moved forward one day. It is then measured as
            // time elapsed since the most recent start.
            TimeSpan sampleTime = sampleLocalTimestamp.TimeOfDay;
                //We need to adjust the sampleTime to start with the localStart. That's the beginning
                //  of the interval from which we will take the difference in days/hours/minutes.
                if (sampleTime < localStart)
                    sampleTime = sampleTime.Add(new TimeSpan(24, 00, 00));

            // For a window from 22:00 to 02:00, the end becomes 26:00 and the span is 240 minutes.
            // A 01:00 sample becomes 25:00, which is 180 minutes in, so the result is true. A
            // 03:00 sample becomes 27:00, which is 300 minutes in, so it is false. A 21:00 sample
            // becomes 45:00, which is 1380 minutes in, so it is false too.
            double dblSampleMinutes = (sampleTime - localStart).TotalMinutes;
            double dblMaxMinutes = (localEnd - localStart).TotalMinutes;

            // Both ends are inclusive. If start equals end, the span is zero and only a sample
            // exactly at the start matches.
            return dblSampleMinutes <= dblMaxMinutes;
        }

        public TimeSpan GetLocalStart(TimeSpan utcOffset)
        {
            // LocalStartTime wins whenever it is set. Otherwise the method returns StartTime plus
            // utcOffset with no wrapping, so 01:00 with an offset of -05:00 gives -04:00, and
            // 22:00 with +05:00 gives 27:00.
            return (this.LocalStartTime == null ?
                        this.StartTime.Add(utcOffset) :
                        this.LocalStartTime.GetValueOrDefault());
        }

        public TimeSpan GetLocalEnd(TimeSpan utcOffset)
        {
            // This is the same rule as GetLocalStart, applied to LocalEndTime and EndTime.
            return (this.LocalEndTime == null ?
                        this.EndTime.Add(utcOffset) :
                        this.LocalEndTime.GetValueOrDefault());
        }

        /// <summary>
        /// Picks the label for TimeFrame from the strings supplied. Their defaults are English, so
        /// callers can pass other text.
        /// </summary>
        public String GetTimeFrameLabel(TimeSpan utcOffset,
            Boolean isCelsius,
            String ah = "Ad Hoc",
            String h = "Hourly",
            String d = "Daily",
            String w = "Weekly",
            String m = "Monthly",
            String y = "Yearly",
            String o = "Other")
        {
            // Starts from the fallback o, which is what comes back for any TimeFrame value not
            // matched below.
            String label = o;

            switch (TimeFrame)
            {
                case ETaskTimeFrame.AdHoc:
                    label = ah;
                    break;
                case ETaskTimeFrame.Hourly:
                    // Hourly is the only case that shows the task's own local window. Every other
                    // case returns one of the passed-in words.
                    label = GetTimeRangeLabel(utcOffset, isCelsius);
                    break;
                case ETaskTimeFrame.Daily:
                    label = d;
                    break;
                case ETaskTimeFrame.Weekly:
                    label = w;
                    break;
                case ETaskTimeFrame.Monthly:
                    label = m;
                    break;
                case ETaskTimeFrame.Yearly:
                    label = y;
                    break;
            }

            return label;
        }

        /// <summary>
        /// Builds a "From X to Y" label from the normalised local bounds. Each bound is formatted
        /// by DateTimeTools.TimeToRegionalFormatString with the isCelsius flag.
        /// </summary>
        public String GetTimeRangeLabel(TimeSpan utcOffset, Boolean isCelsius)
        {
            TimeSpan localStart = this.GetLocalStart(utcOffset);
            TimeSpan localEnd = this.GetLocalEnd(utcOffset);
            localStart = DateTimeTools.NormalizeTime(localStart);
            localEnd = DateTimeTools.NormalizeTime(localEnd);

            return String.Format("From {0} to {1}",
                DateTimeTools.TimeToRegionalFormatString(localStart, isCelsius),
                DateTimeTools.TimeToRegionalFormatString(localEnd, isCelsius));
        }

        /// <summary>
        /// Returns the local end minus the time of day of localNow. In a window that does not cross
        /// midnight the result can be negative or longer than the window: for 08:00 to 10:00, 11:00
        /// gives -1 hour and 07:00 gives 3 hours.
        /// </summary>
        public TimeSpan GetTimeLeft(DateTime localNow, TimeSpan utcOffset)
        {
            TimeSpan localStart = this.GetLocalStart(utcOffset);
            TimeSpan localEnd = this.GetLocalEnd(utcOffset);

            //There's an overflow issue that occurs from time start to midnight. If there's another
            //  tasks that starts at midnight and runs to the end of day, the previous time will encompass
            //  it. Below, we remove the need for that by giving the end total of 24 hours.
            TimeSpan nowTime = localNow.TimeOfDay;
            // Only a window that crosses midnight is shifted, and only then is nowTime moved
            // forward a day if it lies before the start. For 22:00 to 02:00 at 23:00, this gives
            // 26:00 minus 23:00, which is 3 hours.
            if (localEnd < localStart)
            {
                localEnd = localEnd.Add(new TimeSpan(24, 00, 00));
                if (nowTime < localStart)
                    nowTime = nowTime.Add(new TimeSpan(24, 00, 00));
            }

            // localNow is moved past midnight as well, so at 01:00 in the example above it returns
            // 1h.
            return (localEnd - nowTime);
        }

        #endregion
    }
    #endregion

    #region ScheduleTask

        public class FsmScheduleTasksReadRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }

            public Int64? AdminOrgMasterPkey { get; set; }

            public Boolean ReturnUserGroupPKeys { get; set; }

            #endregion
        }

        public class FsmScheduleTasksReadResponse
        {
            #region Properties

            public List<FsmScheduleTask> FsmScheduleTasks { get; set; }

            #endregion
        }

        public class FsmScheduleTaskCreateRequest
        {
            #region Properties

            public FsmScheduleTaskCreateRequest()
            {
                // Defaults to Hourly, like FsmScheduleTask.
                TimeFrame = ETaskTimeFrame.Hourly;
            }

            public Int64 AdminContainerPkey { get; set; }

            const int TaskDescriptionIDMaxLength = 8;
            /// <summary>
            /// This is a public backing property. Setting it directly skips the 8-character limit
            /// that TaskDescriptionID applies.
            /// </summary>
            public string _taskDescriptionID { get; set; }
            public string TaskDescriptionID
            {
                get { return _taskDescriptionID; }
                // The value goes through StrUtils.Left with a limit of 8 and no null check.
                // Description below does the same with 100.
                set { _taskDescriptionID = StrUtils.Left(value, TaskDescriptionIDMaxLength); }
            }

            const int DescriptionMaxLength = 100;
            private string _description;
            public string Description
            {
                get { return _description; }
                set { _description = StrUtils.Left(value, DescriptionMaxLength); }
            }

            public TimeSpan StartTime { get; set; }

            public TimeSpan EndTime { get; set; }

            /// <summary>
            /// These are non-nullable here, unlike on FsmScheduleTask, so an unset local time is
            /// TimeSpan.Zero rather than null.
            /// </summary>
            public TimeSpan LocalStartTime { get; set; }

            public TimeSpan LocalEndTime { get; set; }

            /// <summary>
            /// Stored separately from TimeFrame. On FsmScheduleTask, by contrast, IsAdHoc is
            /// derived from TimeFrame.
            /// </summary>
            public Boolean IsAdHoc { get; set; }

            public ETaskTimeFrame TimeFrame { get; set; }

            #endregion
        }
        public class FsmScheduleTaskCreateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmScheduleTaskUpdateRequest
        {
            #region Properties

            const int DescriptionMaxLength = 100;
            const int TaskDescriptionIDMaxLength = 8;

            public int PKey { get; set; }
            public Int64 AdminContainerPkey { get; set; }
            /// <summary>
            /// Kept alongside NewTaskDescriptionID, which is cut to 8 through StrUtils.Left. This
            /// one is stored exactly as given.
            /// </summary>
            public String OldTaskDescriptionID { get; set; }

            private string _newTaskDescriptionID;
            public string NewTaskDescriptionID
            {
                get { return _newTaskDescriptionID; }
                set { _newTaskDescriptionID = StrUtils.Left(value, TaskDescriptionIDMaxLength); }
            }

            private string _description;
            public string Description
            {
                get { return _description; }
                set { _description = StrUtils.Left(value, DescriptionMaxLength); }
            }

            /// <summary>
            /// The times and IsAdHoc are nullable, so an update can leave any of them unset.
            /// TimeFrame is not nullable and always carries a value, Hourly included.
            /// </summary>
            public TimeSpan? StartTime { get; set; }

            public TimeSpan? EndTime { get; set; }

            public TimeSpan? LocalStartTime { get; set; }

            public TimeSpan? LocalEndTime { get; set; }

            public Boolean? IsAdHoc { get; set; }

            public ETaskTimeFrame TimeFrame { get; set; }

            #endregion
        }
        public class FsmScheduleTaskUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmScheduleTaskDeleteRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }

            public String TaskDescriptionID { get; set; }

            #endregion
        }

        public class FsmScheduleTaskDeleteResponse
        {
            /// <summary>
            /// This is a public field rather than a property, unlike the create and update
            /// responses.
            /// </summary>
            public DeleteObjectResult Result;
        }

    #endregion
}
