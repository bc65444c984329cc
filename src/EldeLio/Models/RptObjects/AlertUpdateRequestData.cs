/*
 * Carries one request to update an alert, either its acknowledgment (expiry in hours or minutes,
 * plus notes) or its corrective action (abbreviation, text, initials and time), selected by
 * RequestType.
 */
using System;

using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class AlertUpdateRequestData
    {
        public enum AlertUpdateRequestType
        {
            Unknown,
            UpdateAcknowledgment,
            UpdateCorrectiveAction
        }

        /// <summary>
        /// These limits are passed to StrUtils.Left by the setters below; the initials limit is
        /// 400, the same as the text limit.
        /// </summary>
        const int CAAbbreviationMaxLength = 5;
        const int CATextMaxLength = 400;
        const int CAUserInitialsMaxLength = 400;

        public Int64 AccountContainerPkey { get; set; }
        public Int64? AdminContainerPKey { get; set; }
        public AlertUpdateRequestType RequestType { get; set; }
        public Int64 AlertPkey { get; set; }
        public Int16 AckHoursToExpiry { get; set; }
        public int? AckMinsToExpiry { get; set; }
        private String _ackNotes { get; set; }
        public String AckNotes
        {
            get { return _ackNotes; }
            set { _ackNotes = StrUtils.Left(value, 50); }
        }

        private String _caAbbreviation { get; set; }
        public String CAAbbreviation
        {
            get { return _caAbbreviation; }
            set { _caAbbreviation = StrUtils.Left(value, CAAbbreviationMaxLength); }
        }

        private String _caText { get; set; }
        public String CAText
        {
            get { return _caText; }
            set { _caText = StrUtils.Left(value, CATextMaxLength); }
        }

        private String _caUserInitials { get; set; }
        public string CAUserInitials
        {
            get { return _caUserInitials; }
            set { _caUserInitials = StrUtils.Left(value, CAUserInitialsMaxLength); }
        }
        public DateTime? CADateTime { get; set; }

        /// <summary>
        /// Leaves every member at its default, so RequestType starts as Unknown and the text
        /// properties stay null until set.
        /// </summary>
        public AlertUpdateRequestData()
        {
        }
    }
}
