/*
 * Models one temperature sample for an SPoint and turns its status into the byte-coded state
 * fields of an SPointState. CalcSampleStatus maps a reading checked against optional bounds to an
 * ESampleStatus. GetSPStateFromSampleState maps that status to alert, temperature-state and detail
 * bytes, and CalculateSampleTemperatureSPState uses it to build a state snapshot from the sample's
 * own status, time and value. SPSampleTemperatureCreateRequest carries either one sample or a list
 * for creation.
 */
using System;
using EldeLio.Fsm;
using EldeLio.Utils;

namespace EldeLio.Models.RptObjects
{
    public class SPSampleTemperature
    {
        public const int MaxInitialsLen = 20;

        public long Pkey { get; set; }

        public long SPointPkey { get; set; }

        public decimal Temperature { get; set; }

        public ETaskTimeFrame TimeFrame { get; set; }

        public DateTime SampleTime { get; set; }

        public DateTime CaptureTime { get; set; }

        public ESampleSourceType SampleSourceType { get; set; }

        public ESampleStatus SampleStatus { get; set; }

        public long ProbeID { get; set; }

        public int BatteryLevel { get; set; }
        
        public long MobileID { get; set; }
        
        public long UserPkey { get; set; }

        public string UserInitials { get; set; }

        public string TaskDescriptionID { get; set; }

        public string UnitDescriptionID { get; set; }

        private string _notes { get; set; }

        public string Notes        
        {
            get
            {
                return _notes;
            }

            set
            {
                // Every assignment goes through StrUtils.Left with a limit of 400, so a read
                // returns what that call produced, which need not be the value assigned.
                _notes = StrUtils.Left(value, 400);
            }
        }


        public enum ESampleSourceType
        {
            Manual = 0,
            ProbeBLE = 1,
        }

        public enum ESampleStatus
        {
            Unknown = 0,
            OK=1,
            CriticalLowTemp=2,
            WarnLowTemp=3,
            WarnHighTemp=4,
            CriticalHighTemp=5,
        }

        /// <summary>
        /// New samples start as Manual, hourly and Unknown status, and Unknown maps to the Unknown
        /// state codes.
        /// </summary>
        public SPSampleTemperature()
        {
            TimeFrame = ETaskTimeFrame.Hourly;
            SampleSourceType = ESampleSourceType.Manual;            
            SampleStatus = ESampleStatus.Unknown;
        }

        /// <summary>
        /// Builds a new SPointState from this sample. Time, value and SPointPkey are copied,
        /// defrost is Unknown and AlertIsProcessed is true, and the three state bytes come from
        /// GetSPStateFromSampleState. Example: a CriticalLowTemp sample gives Critical for
        /// AlertState and LastTemperatureState, and LowTemp for the detail.
        /// </summary>
        public SPointState CalculateSampleTemperatureSPState()
        {
            var sptRetval = new SPointState()
            {
                AlertIsProcessed = true,
                LastDefrostState = (byte) SPointState.EDefrostState.Unknown,
                LastTempDate = SampleTime,
                LastTempValue = Temperature,
                SPPkey = SPointPkey
            };
            byte spsAlert;
            byte spsTempState;
            byte spsTempStateDetail;
            GetSPStateFromSampleState(SampleStatus, out spsAlert, out spsTempState, out spsTempStateDetail);
            sptRetval.AlertState = spsAlert;
            sptRetval.LastTemperatureState = spsTempState;
            sptRetval.LastTempStateDetail = spsTempStateDetail;

            return sptRetval;
        }

        /// <summary>
        /// Only four results are possible: OK, CriticalHighTemp or CriticalLowTemp from the
        /// matching thermal state, and Unknown for any other state. The Warn statuses are never
        /// produced here.
        /// </summary>
        public static SPSampleTemperature.ESampleStatus CalcSampleStatus(double temperature, double? minTemperature, double? maxTemperature)
        {
            SPSampleTemperature.ESampleStatus sampleStatus = SPSampleTemperature.ESampleStatus.Unknown;

            // The inputs are narrowed from double to float before the check, so precision beyond
            // float is lost near the bounds.
            TemperatureUtils.EThermalState retTempState = TemperatureUtils.CheckTemperaturePass((float)temperature, (float?)minTemperature, (float?)maxTemperature);
            switch (retTempState)
            {
                case TemperatureUtils.EThermalState.OK:
                    sampleStatus = SPSampleTemperature.ESampleStatus.OK;
                    break;

                case TemperatureUtils.EThermalState.TooHot:
                    sampleStatus = SPSampleTemperature.ESampleStatus.CriticalHighTemp;
                    break;

                case TemperatureUtils.EThermalState.TooCold:
                    sampleStatus = SPSampleTemperature.ESampleStatus.CriticalLowTemp;
                    break;

            }
            return sampleStatus;
        }

        /// <summary>
        /// Maps one sample status to three SPointState byte codes. alertState is filled with
        /// ETempState values and mirrors lastTemperatureState in every case, while the detail byte
        /// records high or low. Every path sets all three out values.
        /// </summary>
        public static void GetSPStateFromSampleState(ESampleStatus sampleStatus, 
            out byte alertState, out byte lastTemperatureState, out byte lastTempStateDetail)
        {
            //according to sampleStatus, set properties on return alert
            switch (sampleStatus)
            {
                case ESampleStatus.CriticalHighTemp:
                    alertState = (byte)SPointState.ETempState.Critical;
                    lastTemperatureState = (byte)SPointState.ETempState.Critical;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.HighTemp;
                    break;

                case ESampleStatus.CriticalLowTemp:
                    alertState = (byte)SPointState.ETempState.Critical;
                    lastTemperatureState = (byte)SPointState.ETempState.Critical;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.LowTemp;
                    break;

                case ESampleStatus.WarnHighTemp:
                    alertState = (byte)SPointState.ETempState.Warning;
                    lastTemperatureState = (byte)SPointState.ETempState.Warning;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.HighTemp;
                    break;

                case ESampleStatus.WarnLowTemp:
                    alertState = (byte)SPointState.ETempState.Warning;
                    lastTemperatureState = (byte)SPointState.ETempState.Warning;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.LowTemp;
                    break;

                case ESampleStatus.OK:
                    alertState = (byte)SPointState.ETempState.OK;
                    lastTemperatureState = (byte)SPointState.ETempState.OK;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.OK;
                    break;

                case ESampleStatus.Unknown:
                    alertState = (byte)SPointState.ETempState.Unknown;
                    lastTemperatureState = (byte)SPointState.ETempState.Unknown;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.Unknown;
                    break;

                // An integer cast to ESampleStatus that matches no member lands here and gets the
                // Unknown codes.
                default:
                    //should never happen
                    alertState = (byte)SPointState.ETempState.Unknown;
                    lastTemperatureState = (byte)SPointState.ETempState.Unknown;
                    lastTempStateDetail = (byte)SPointState.ETempStateDetail.Unknown;
                    break;
            }
        }
    }

    /// <summary>
    /// Creation payload that holds a single sample or a list. The constructor fills the single
    /// sample with defaults and leaves the list null, so a batch is present only once
    /// SPSampleTemperatures is assigned.
    /// </summary>
    public class SPSampleTemperatureCreateRequest
    {
        public SPSampleTemperature SPSampleTemperature { get; set; }

        public System.Collections.Generic.List<SPSampleTemperature> SPSampleTemperatures { get;set;}

        public SPSampleTemperatureCreateRequest()
        {
            SPSampleTemperature = new SPSampleTemperature();
            SPSampleTemperatures = null;
        }
    }
}
