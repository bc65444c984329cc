/*
 * Shapes that link scheduled tasks, identified by TaskDescriptionID under an admin org master key,
 * to user groups. FsmScheduleTasksUserGroup is one link. The read request filters by org, task,
 * group key and an optional group type. The update request carries one task's full list of links.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmScheduleTasksUserGroup
    {
        public Int64 PKey { get; set; }

        public Int64 AdminOrgMasterPkey { get; set; }
        
        public String TaskDescriptionID { get; set; }

        public Int64 UserGroupPKey { get; set; }
        
        public EGroupType GroupType { get; set; }
    }

    public class FsmScheduleTasksUserGroupReadRequest
    {
        public Int64 AdminOrgMasterPKey { get; set; }

        public String TaskDescriptionID { get; set; }

        /// <summary>
        /// This key is not nullable, unlike GroupType, so a read request always sends a group key,
        /// and an unset key is zero.
        /// </summary>
        public Int64 UserGroupPKey { get; set; }

        public EGroupType? GroupType { get; set; }
    }

    public class FsmScheduleTasksUserGroupReadResponse
    {
        public List<FsmScheduleTasksUserGroup> FsmScheduleTasksUserGroups { get; set; }
    }

    public class FsmScheduleTasksUserGroupUpdateRequest
    {
        public Int64 AdminOrgMasterPkey { get; set; }

        public String TaskDescriptionID { get; set; }
        
        public List<FsmScheduleTasksUserGroup> FsmScheduleTasksUserGroups { get; set; }
    }

    public class FsmScheduleTasksUserGroupUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }
    }
}
