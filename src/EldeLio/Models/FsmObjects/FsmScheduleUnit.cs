/*
 * Models the units assigned to a schedule task, each with a minimum check count, together with the
 * request and response shapes for reading and updating them. The plural read and update requests
 * name a container and a task, and the update request sends the complete list of FsmScheduleUnit
 * entries. The singular ScheduleUnit types identify only the container.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmScheduleUnit
    {
        #region Properties

        public Int64 AdminContainerPkey { get; set; }

        public String TaskDescriptionID { get; set; }

        public String UnitDescriptionID { get; set; }

        /// <summary>
        /// This is an Int32 with no range check here, so zero or negative counts pass through
        /// unchanged.
        /// </summary>
        public Int32 MinimumChecks { get; set; }

        #endregion
    }

    #region ScheduleUnits

        public class FsmScheduleUnitsReadRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }
            public String TaskDescriptionID { get; set; }

            #endregion
        }

        public class FsmScheduleUnitsReadResponse
        {
            #region Properties

            public List<FsmScheduleUnit> FsmScheduleUnits { get; set; }

            #endregion
        }

        public class FsmScheduleUnitsUpdateRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }
            public String TaskDescriptionID { get; set; }
            public List<FsmScheduleUnit> FsmScheduleUnits { get; set; }

            #endregion
        }
        public class FsmScheduleUnitsUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion

    #region ScheduleUnit

        public class FsmScheduleUnitReadRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }

            #endregion
        }

        public class FsmScheduleUnitUpdateRequest
        {
            #region Properties

            /// <summary>
            /// This key is a string here, while every other AdminContainerPkey in these types is an
            /// Int64, so it is sent as text.
            /// </summary>
            public String AdminContainerPkey { get; set; }
            public List<FsmScheduleUnit> FsmScheduleUnits { get; set; }

            #endregion
        }
        public class FsmScheduleUnitUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion

}
