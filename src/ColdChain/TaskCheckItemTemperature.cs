/*
 * One temperature check for a sensor point in a task unit. It holds the required min/max range in
 * Celsius, the measured value and the sample details. SetMeasuredTemp records a reading and marks
 * the check done. It flags the item empty when TemperatureUtils.IsTempValid rejects the reading,
 * then calls the base change methods so display and image getters are read again. Before that the
 * item shows "--" and the unknown result image.
 */
using EldeLio.AppUtils;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using Newtonsoft.Json;
using BelneZa;
using System;
using static EldeLio.Models.RptObjects.SPSampleTemperature;
using AppResUtils = ColdChain.AppResUtils;
using XForms = Xamarin.Forms;
using System.IO;

namespace ColdChain
{
    public class TaskCheckItemTemperature : TaskCheckItemBase
    {
        public TaskCheckItemTemperature(long id, string name, float tempMin, float tempMax)
        {
            SPointPKey = id;
            ItemName = name;
            MinTemperatureReq = tempMin;
            MaxTemperatureReq = tempMax;
            CorrActionText = string.Empty;
            ImagePKey = 0;
            SPointProfilePKey = 0;

            MeasuredTemperatureCelsius = -998f;
            SampleTime = DateTime.UtcNow;
            CorrActionText = string.Empty;
            IsCheckDone = false;
            IsEmpty = false;
            IsSent = false;
        }

        #region Properties
        public string ItemName { get; set; }

        public long SPointPKey { get; set; }

        // Sensor Area
        public DataRange DataRange { get; set; }
        public float MeasuredTemperatureCelsius { get; set; }
        public ESampleSourceType SampleSourceType { get; set; }
        public DateTime SampleTime { get; set; }
        public string UserInitials { get; set; }
        public string CorrActionText { get; set; }
        public long ProbeAddress { get; set; }
        public int BatteryLevel { get; set; }

        // Container Area
        public float MinTemperatureReq { get; set; }
        public float MaxTemperatureReq { get; set; }
        #endregion

        #region UI support properties

        [JsonIgnore]
        public string DispResult
        {
            get
            {
                // A value is shown only when the check is done and the reading is valid.
                // SetMeasuredTemp sets IsEmpty only for invalid readings, which fail this test and
                // show "--". So "(e)" appears only when IsEmpty has been set through its public
                // setter while the reading is valid.
                if (IsCheckDone &&
                    TemperatureUtils.IsTempValid((double)MeasuredTemperatureCelsius))
                {
                    if (IsEmpty)
                        return "(e)";

                    return CommonXltTexts.GetTemperatureLabel(MeasuredTemperatureCelsius, AppCache.Settings.UseCelsius);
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
                // The requirement label is built from both limits in the user's chosen unit; the
                // untranslated words "to" and "any temperature" are passed in for it.
                return TemperatureUtils.GetTemperatureRangeLabel(MinTemperatureReq, MaxTemperatureReq,
                    AppCache.Settings.UseCelsius, "to", "any temperature");
            }
        }

        [JsonIgnore]
        public string DispDescription2
        {
            get
            {
                if (IsCheckDone)
                {
                    // A sent check by "AB" with corrective text "Probe replaced" shows "(sent) AB
                    // (Probe replaced)". When the item is not sent, the prefix is left out.
                    var s = IsSent ? "(sent) " : "";
                    s += UserInitials;
                    if (!string.IsNullOrWhiteSpace(CorrActionText))
                        s += " (" + CorrActionText + ")";

                    return s;
                }
                else
                    return string.Empty;
            }
        }

        [JsonIgnore]
        public XForms.ImageSource ProductImageStream
        {
            get
            {
                // DataRange may be null; then a null range key is passed to the image lookup
                // together with the image and profile keys.
                var bytes = AppResUtils.GetSpImage(ImagePKey, DataRange?.PKey, SPointProfilePKey, false);
                XForms.ImageSource imgSource = null;
                if (bytes != null)
                    imgSource = XForms.ImageSource.FromStream(() => new MemoryStream(bytes));
                return imgSource;
            }
        }

        [JsonIgnore]
        public string ResultImageSource
        {
            get
            {
                if (IsCheckDone)
                {
                    // An empty reading shows the ignored image instead of a pass/fail result.
                    // Otherwise the Celsius reading is checked against the required limits.
                    if (IsEmpty)
                        return AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempIgnored);        // return N/A image
                    else
                        return AppResUtils.GetTempImage(
                            TemperatureUtils.CheckTemperaturePass(MeasuredTemperatureCelsius, MinTemperatureReq, MaxTemperatureReq));
                }
                else
                    return AppResUtils.GetTempImage(AppResUtils.ETdlTemperatureImage.TempUnknown);
            }
        }

        public int ImagePKey { get; set; }

        public long SPointProfilePKey { get; set; }

        public bool IsEmpty { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Records one reading with its time, source, probe address, battery level and corrective
        /// text, and marks the check done.
        /// </summary>
        public void SetMeasuredTemp(float temperature, DateTime dt, ESampleSourceType sampleSourceType,
            long probeAddress, int batteryLevel, string corrActionText)
        {
            MeasuredTemperatureCelsius = temperature;
            SampleTime = dt;
            SampleSourceType = sampleSourceType;
            ProbeAddress = probeAddress;
            BatteryLevel = batteryLevel;
            CorrActionText = corrActionText;
            IsCheckDone = true;
            // IsEmpty is set after the other fields so the change calls below see the final state.
            IsEmpty = !TemperatureUtils.IsTempValid((double)temperature);
            DispPropertiesChanged();
            ImagePropertiesChanged();
        }
        #endregion
    }
}
