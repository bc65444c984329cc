/*
 * Records service events for a device: the date, type, optional value and comment, and the user
 * who logged it. Reads use a device ID and a date range. Keys and most fields are nullable, so an
 * unsaved event carries no PKey.
 */
using EldeLio.Utils;
using System;

namespace EldeLio.Models.AdminObjects
{
    public class ServiceEventRequest
    {
        public long DeviceID { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class ServiceEvents
    {
        public long? PKey { get; set; }
        public long DeviceID { get; set; }
        public DateTime? ServiceDate { get; set; }
        public byte ServiceType { get; set; }
        public int? ServiceValue { get; set; }
        public byte? CommentType { get; set; }

        private string _commentText { get; set; }
        public string CommentText
        {
            get
            {
                return _commentText;
            }
            set
            {
                // Each assignment stores StrUtils.Left(value, 255), not the raw comment.
                _commentText = StrUtils.Left(value, 255);
            }
        }

        public long? UserID { get; set; }
    }
}
