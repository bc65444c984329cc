/*
 * One actionable check in a task unit: it holds the admin definition and, once done, the history
 * result. SetActionCompleted stores the result, marks the check done, then calls
 * DispPropertiesChanged and ImagePropertiesChanged so bound Disp* and image getters are read
 * again. The display properties carry JsonIgnore, so Newtonsoft serialization skips them.
 * ResultImageSource picks an image by action type, taking limits from a linked admin data range
 * when AppCache finds one and from the actionable itself otherwise.
 */
using EldeLio.Models.FsmObjects;
using EldeLio.Models.RptObjects;
using EldeLio.AppUtils;
using Newtonsoft.Json;
using System;
using EldeLio.Utils;
using AppResUtils = ColdChain.AppResUtils;
using XForms = Xamarin.Forms;
using EldeLio.Models.AdminObjects;
using BelneZa;

namespace ColdChain
{
    public class TaskCheckItemActionable : TaskCheckItemBase
    {
        #region Constructors

        /// <summary>
        /// A new item starts with no result, not done and not sent; its name is the actionable's
        /// DescriptionText.
        /// </summary>
        public TaskCheckItemActionable(FsmAdminActionable actionable)
        {
            Actionable = actionable;
            ItemName = actionable.DescriptionText;
            Result = null;
            IsCheckDone = false;
            IsSent = false;
        }
        #endregion

        #region Properties

        public string ItemName { get; set; }

        // Actionable to check - defined in Admin folder
        public FsmAdminActionable Actionable { get; }

        // Result of the check - generated when the Actionable check is done
        public FsmActionableHistory Result { get; set; }
        #endregion

        #region UI support properties

        [JsonIgnore]
        public string DispResult
        {
            get
            {
                // Both the done flag and a result are required; a done item without a result still
                // shows "--".
                if (IsCheckDone && Result != null)
                {
                    // The response is turned into text with the Celsius setting and the shared
                    // Yes, No, N/A and Missed words.
                    return Result.GetActionableResultText(
                        AppCache.Settings.UseCelsius, 
                        CommonXltTexts.Yes,
                        CommonXltTexts.No,
                        CommonXltTexts.Na,
                        CommonXltTexts.Missed);
                }
                else
                    return "--";
            }
        }

        [JsonIgnore]
        public string DispDescription
        {
            get
            {
                // Get the description for displaying in the UI
                if (Actionable == null)
                    return "";

                return Actionable.DescriptionInfoText;
            }
        }

        [JsonIgnore]
        public string DispDescription2
        {
            get
            {
                // A sent item with initials "AB" and corrective text "Cleaned" shows "(sent) AB
                // (Cleaned)". Blank corrective text adds nothing.
                if (IsCheckDone && Result != null)
                {
                    var s = IsSent ? "(sent) " : "";
                    s += Result.UserInitials;
                    if (!string.IsNullOrWhiteSpace(Result.CAText))
                        s += " (" + Result.CAText + ")";

                    return s;
                }
                else
                    return string.Empty;
            }
        }

        [JsonIgnore]
        public XForms.ImageSource ProductImageStream => XForms.ImageSource.FromFile("actionable_128.png");

        // Get the color of the checkbox, circle or any other defined by AppSettings
        [JsonIgnore]
        public string ResultImageSource
        {
            get
            {
                // With no actionable definition there is no action type to switch on, so the
                // unknown image is used.
                if (Actionable == null)
                    return AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempUnknown);


                if (Result != null && IsCheckDone)
                {
                    switch (Actionable.ActionType)
                    {
                        case EldeLio.Fsm.EActionType.Checkbox:
                            // The checkbox image depends on the response and on the
                            // NoTriggersCorrActions setting.
                            return AppResUtils.GetCheckboxResultImage(Result.Response, AppCache.Settings.NoTriggersCorrActions);

                        case EldeLio.Fsm.EActionType.YesNo:
                            // A "No" response gives the warning image when NoTriggersCorrActions
                            // is set and the bad image otherwise. Any other response gives the OK
                            // image.
                            return AppResUtils.GetTempImage(
                                FsmActionableHistory.RespNo.Equals(Result.Response) ? 
                                    (AppCache.Settings.NoTriggersCorrActions ?
                                        AppResUtils.ETdlTemperatureImage.TempWarning : AppResUtils.ETdlTemperatureImage.TempBad) : 
                                    AppResUtils.ETdlTemperatureImage.TempOk);

                        case EldeLio.Fsm.EActionType.Number:
                            GetMinMaxValues(out double? minValue, out double? maxValue);
                            // The response text goes through StrUtils.CvtStrToFloat with 0 as the
                            // second argument and is then checked against the resolved min/max
                            // limits.
                            return AppResUtils.GetDataRangeTempImage(StrUtils.CvtStrToFloat(Result.Response, 0), minValue, maxValue);

                        case EldeLio.Fsm.EActionType.TempProbe:
                            GetMinMaxValues(out double? minTemp, out double? maxTemp);
                            // The reading is checked against the same resolved limits, cast to
                            // float?, so a null limit is passed on as null.
                            float temp = StrUtils.CvtStrToFloat(Result.Response, 0);
                            return AppResUtils.GetTempImage(
                                TemperatureUtils.CheckTemperaturePass(temp, (float?)minTemp, (float?)maxTemp));

                        default:
                            return AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempOk);
                    }
                }
                else
                {
                    // Until a result is recorded, checkboxes show their state image for a null
                    // state and every other type shows the unknown image.
                    switch (Actionable.ActionType)
                    {
                        case EldeLio.Fsm.EActionType.Checkbox:
                            return AppResUtils.GetCheckboxStateImage(null, AppCache.Settings.NoTriggersCorrActions);

                        default:
                            return AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempUnknown);
                    }
                }
            }
        }

        // If the current Actionable has links to DataRange definitions I'll need to extract them to display
        // temperature emoticons correctly
        private void GetMinMaxValues(out double? minValue, out double? maxValue)
        {
            // Limits come from the admin data range when AppCache finds it for AdminDataRangePKey.
            // Otherwise they come from the actionable's own MinValue and MaxValue.
            var adminDataRange = AppCache.FindDataRange(Actionable.AdminDataRangePKey);
            if (adminDataRange != null)
            {
                // Each limit of the range is copied separately, so either one can stay null.
                minValue = adminDataRange.MinValue.HasValue ? (double?)adminDataRange.MinValue.Value : null;
                maxValue = adminDataRange.MaxValue.HasValue ? (double?)adminDataRange.MaxValue.Value : null;
            }
            else
            {
                minValue = Actionable.MinValue;      // basically, this value can't be null (not nullable in database)
                maxValue = Actionable.MaxValue;      // basically, this value can't be null (not nullable in database)
            }
        }
        #endregion

        #region Methods
        public void SetActionCompleted(FsmActionableHistory result)
        {
            // A null result is ignored: the item keeps its previous state and no change calls are
            // made.
            if (result != null)
            {
                Result = result;
                IsCheckDone = true;
                DispPropertiesChanged();
                ImagePropertiesChanged();
            }
        }
        #endregion
    }
}
