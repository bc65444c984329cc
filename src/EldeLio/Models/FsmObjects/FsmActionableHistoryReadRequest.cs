/*
 * Filter for reading the actionable history of one container, identified by AdminContainerPkey,
 * which is not nullable. The nullable members let a filter be left unset, and the start and end
 * pairs bound action time and upload time separately.
 */
using System;
using EldeLio.Fsm;

namespace EldeLio.Models.FsmObjects
{
    public class FsmActionableHistoryReadRequest
    {
        public long AdminContainerPkey { get; set; }
        public DateTime? StartActionDateTime { get; set; }
        public DateTime? EndActionDateTime { get; set; }
        public string DescriptionID { get; set; }
        public ETaskTimeFrame? TimeFrame { get; set; }
        public EActionResponseType? ResponseType { get; set; }
        public long? UserPkey { get; set; }
        public string UserInitials { get; set; }
        public string CAAbbreviation { get; set; }
        public string CAText { get; set; }
        public string Comments { get; set; }
        public DateTime? StartUploadDateTime { get; set; }
        public DateTime? EndUploadDateTime { get; set; }
    }
}
