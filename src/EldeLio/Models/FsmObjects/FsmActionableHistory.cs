/*
 * Holds one recorded response to an actionable item for a container and turns it into display
 * text. The constructor makes a fresh record read as not applicable with a manual source. The
 * instance GetActionableResultText passes itself to the static overload, which picks text first by
 * ResponseType and then, for responded items, by ActionType. Temperature text comes from
 * TemperatureUtils, and a Number response counts as a temperature only when DataRangeType is set
 * to Temperature.
 */
using System;

using EldeLio;
using EldeLio.Fsm;
using EldeLio.Models.AdminObjects;
using EldeLio.Utils;

namespace EldeLio.Models.FsmObjects
{
    public class FsmActionableHistory
    {
        public long PKey { get; set; }
        public long AdminContainerPkey { get; set; }
        public string TaskDescriptionID { get; set; }
        public string UnitDescriptionID { get; set; }
        public string DescriptionID { get; set; }
        public ETaskTimeFrame TimeFrame { get; set; }
        public EActionType ActionType { get; set; }
        public DateTime ActionDateTime { get; set; }
        public EActionResponseType ResponseType { get; set; }
        public string Response { get; set; }
        public EResponseSource ResponseSource { get; set; }
        public long UserPkey { get; set; }
        public string UserInitials { get; set; }
        public string CAAbbreviation { get; set; }
        public string CAText { get; set; }
        public string Comments { get; set; }
        public DateTime UploadDateTime { get; set; }
        
        /// <summary>
        /// Response codes are stored as strings; RespNA is also the constructor default, so a new
        /// record matches the N/A branch below.
        /// </summary>
        public const string RespNA = "-1";
        public const string RespYes = "1";
        public const string RespNo = "0";

        /// <summary>
        /// Defaults to Other, so a Number response is shown as its raw text unless a caller sets
        /// Temperature.
        /// </summary>
        public ERangeType DataRangeType { get; set; } = ERangeType.Other;

        public FsmActionableHistory()
        {
            ResponseType = EActionResponseType.NotApplicable;
            Response = RespNA;
            ResponseSource = EResponseSource.Manual;
        }

        public string GetActionableResultText(bool isCelsius, string sYes = "Yes", string sNo = "No", string sNa = "N/A", string sMissed = "Missed")
        {
            return GetActionableResultText(this, isCelsius, sYes, sNo, sNa, sMissed);
        }

        /// <summary>
        /// A null record yields an empty string rather than a label; the label parameters let
        /// callers supply their own wording.
        /// </summary>
        public static string GetActionableResultText(FsmActionableHistory result, bool isCelsius, string sYes = "Yes", string sNo = "No", string sNa = "N/A", string sMissed = "Missed")
        {
            string retText = string.Empty;

            if(result == null)
                return retText;

            switch(result.ResponseType)
            {
                case EActionResponseType.Responded:
                    switch(result.ActionType)
                    {
                        case EActionType.YesNo:
                        case EActionType.Checkbox:
                            // Only "0" gives the no label and only "-1" the N/A label; every other
                            // value, including "1", null or an empty string, falls through to the
                            // yes label.
                            if (FsmActionableHistory.RespNo.Equals(result.Response))
                            {
                                retText = sNo;
                            }
                            else if (FsmActionableHistory.RespNA.Equals(result.Response))
                            {
                                retText = sNa;
                            }
                            else
                            {
                                retText = sYes;
                            }
                            break;
                        case EActionType.TempProbe:
                            // The response string is converted to a float by
                            // StrUtils.CvtStrToFloat and labelled in Celsius or not according to
                            // isCelsius.
                            retText = TemperatureUtils.GetTemperatureLabel(StrUtils.CvtStrToFloat(result.Response, 0), isCelsius, false, "empty", "missed");
                            break;
                        case EActionType.Number:
                            retText = result.Response;
                            if (result.DataRangeType == ERangeType.Temperature) // Temp data, so needs to be converted
                            {
                                retText = TemperatureUtils.GetTemperatureLabel(StrUtils.CvtStrToFloat(result.Response, 0), isCelsius, false, "empty", "missed");
                            }
                            break;
                        default:
                            retText = result.Response;
                            break;
                    }
                    break;
                case EActionResponseType.NotApplicable:
                    retText = sNa;
                    break;
                case EActionResponseType.Missed:
                    retText = sMissed;
                    break;
                // Any other response type shows the stored Response unchanged.
                default:
                    retText = result.Response;
                    break;
            }

            return retText;
        }
    }
}
