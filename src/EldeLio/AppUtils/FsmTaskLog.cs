/*
 * Records one completed scheduled task: the container and task description it was for, who
 * performed it, when, and free-text details that default to empty.
 */
using System;

namespace EldeLio.AppUtils
{
    public class FsmTaskLog
    {
        public long AdminContainerPkey { get; set; }

        public string TaskDescriptionID { get; set; }

        public string Description { get; set; }

        public string UserInitials { get; set; }

        public DateTime CompletedTime { get; set; }

        public string TaskDetails { get; set; }

        public FsmTaskLog()
        {
            TaskDetails = string.Empty;
        }
    }
}
