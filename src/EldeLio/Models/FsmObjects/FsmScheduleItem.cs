/*
 * Models items scheduled under an admin container and a task, plus request and response shapes.
 * Lists of items can be read and replaced for one container and task, and a single item can be
 * updated. FsmScheduleItem points to its item, unit and task by description ID and carries a
 * required flag, a sequence and an item type. The list update request sends the full item list
 * together with the container key and task ID.
 */
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;
using System;
using System.Collections.Generic;

namespace EldeLio.Models.FsmObjects
{
    public class FsmScheduleItem
    {
        #region Properties

        public FsmScheduleItem() { }

        public int PKey { get; set; }

        public Int64 AdminContainerPkey { get; set; }

        public String ItemDescriptionID { get; set; }

        public String UnitDescriptionID { get; set; }

        public String TaskDescriptionID { get; set; }

        public Boolean IsRequired { get; set; }

        /// <summary>
        /// This is an Int16, so sequence values range from -32768 to 32767.
        /// </summary>
        public Int16 Sequence { get; set; }

        public EScheduleItemType ScheduleItemType { get; set; }

        #endregion
    }

    #region ScheduleItems

        public class FsmScheduleItemsReadRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }
            public String TaskDescriptionID { get; set; }

            #endregion
        }

        public class FsmScheduleItemsReadResponse
        {
            #region Properties

            public List<FsmScheduleItem> FsmScheduleItems { get; set; }

            #endregion
        }

        public class FsmScheduleItemsUpdateRequest
        {
            #region Properties

            public Int64 AdminContainerPkey { get; set; }
            public String TaskDescriptionID { get; set; }
            public List<FsmScheduleItem> FsmScheduleItems { get; set; }

            #endregion
        }
        public class FsmScheduleItemsUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion

    #region ScheduleItem

        public class FsmScheduleItemCreateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmScheduleItemUpdateRequest
        {
            #region Properties
            const int DescriptionMaxLength = 100;
            const int DescriptionIDMaxLength = 8;

            public Int64 PKey { get; set; }
            public Int64 AdminContainerPkey { get; set; }

            private string _descriptionID;
            public string DescriptionID
            {
                get { return _descriptionID; }
                // Every value goes through StrUtils.Left with a limit of 8. There is no null
                // check, so null reaches StrUtils.Left as well.
                set { _descriptionID = StrUtils.Left(value, DescriptionIDMaxLength); }
            }

            private string _description;
            public string Description
            {
                get { return _description; }
                // This follows the same pattern with a limit of 100.
                set { _description = StrUtils.Left(value, DescriptionMaxLength); }
            }

            /// <summary>
            /// These are plain TimeSpan values, so an unset start or end is TimeSpan.Zero rather
            /// than null.
            /// </summary>
            public TimeSpan StartTime { get; set; }

            public TimeSpan EndTime { get; set; }

            public Boolean IsAdHoc { get; set; }

            #endregion
        }
        public class FsmScheduleItemUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

        public class FsmScheduleItemSPointsUpdateResponse
        {
            #region Properties

            public UpdateObjectResult Result { get; set; }

            #endregion
        }

    #endregion

}
