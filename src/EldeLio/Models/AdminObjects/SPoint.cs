using System;
using System.Collections.Generic;
using EldeLio.Models.BaseObjects;
using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// model to handle the binding from the data layer
    /// </summary>
    public class SPoint
    {
        /// <summary>
        /// Fallback trigger time for non-reporting monitoring; the constructor assigns it to
        /// NonReportingTriggerMinutes.
        /// </summary>
        public const int DefaultNonReportingTriggerMinutes = 180;

        public long Pkey
        {
            get;
            set;
        }

        public long? DeviceID
        {
            get;
            set;
        }

        public System.DateTime? DeviceInstallDate
        {
            get;
            set;
        }

        private string _description { get; set; }
        /// <summary>
        /// The setter keeps at most the first 50 characters, so a longer value is cut on
        /// assignment.
        /// </summary>
        public string Description { get {
            return _description;
        }
            set {
                _description = StrUtils.Left(value, 50);
            }
        }

        private string _descriptionID { get; set; }

        public string DescriptionID
        {
            get
            {
                return _descriptionID;
            }
            set
            {
                // The ID is cut to 8 characters on assignment; the same limit applies to the alert
                // corrective action category ID.
                _descriptionID = StrUtils.Left(value, 8);
            }
        }

        private string _secondaryDescription { get; set; }
        public string SecondaryDescription
        {
            get
            {
                return _secondaryDescription;
            }
            set
            {
                // Cut to 20 characters. GetDescriptionID returns this in place of DescriptionID
                // whenever it is non-empty.
                _secondaryDescription = StrUtils.Left(value, 20);
            }
        }

        /// <summary>
        /// Support services (one or more)
        /// </summary>
        public ESPointServices? Services
        {
            get;
            set;
        }

        public long? ContainerPkey
        {
            get;
            set;
        }

        public short? SensorType
        {
            get;
            set;
        }

        /// <summary>
        /// set to 1 to turn on broadcasting
        /// </summary>
        public byte? BroadcastType
        {
            get;
            set;
        }

        /// <summary>
        /// Advertisement frequency in ms
        /// </summary>
        public short? AdvertiseFreq
        {
            get;
            set;
        }

        public int? DownloadRestrictionID
        {
            get;
            set;
        }

        public bool IsActiveStatus { get; set; }

        public int? Sequence
        {
            get;
            set;
        }

        public List<DefrostCycle> DefrostCycles
        {
            get;
            set;
        }

        public float TempNormalFrom
        {
            get;
            set;
        }

        public float TempNormalTo
        {
            get;
            set;
        }

        public float TempWarningFrom
        {
            get;
            set;
        }

        public float TempWarningTo
        {
            get;
            set;
        }

        public int TriggerMinutes
        {
            get;
            set;
        }

        public int TriggerDataPoints
        {
            get;
            set;
        }

        /// <summary>
        /// Coded by sign: null means system default, negative means disabled, 0 means instant and
        /// positive means that many minutes. See ValueToAlertsTriggerMode.
        /// </summary>
        public int? AlertTriggerMinutes
        {
            get;
            set;
        }

        /// <summary>
        /// Uses the same sign coding as AlertTriggerMinutes.
        /// </summary>
        public int? CautionTriggerMinutes
        {
            get;
            set;
        }
        public float? TempNormFromCustom
        {
            get;
            set;
        }

        public float? TempNormToCustom
        {
            get;
            set;
        }

        public float? TempWarnFromCustom
        {
            get;
            set;
        }

        public float? TempWarnToCustom
        {
            get;
            set;
        }

        public bool UseCustomTrigger
        {
            get;
            set;
        }


        public int TriggerMinutesCustom
        {
            get;
            set;
        }

        public int TriggerDataPointsCustom
        {
            get;
            set;
        }

        public short RequestedCfgID
        {
            get;
            set;
        }

        public long SPointProfilePKey
        {
            get;
            set;
        }

        public int? AdminDataRangePKey
        {
            get;
            set;
        }

        public int? AdminSPointControlListPKey
        {
            get;
            set;
        }

        public DataRange DataRange
        {
            get;
            set;
        }

        private string _alertCorrectiveActionCategoryID { get; set; }

        public string AlertCorrectiveActionCategoryID
        {
            get
            {
                return _alertCorrectiveActionCategoryID;
            }
            set
            {
                _alertCorrectiveActionCategoryID = StrUtils.Left(value, 8);
            }
        }        

        public byte WebDefrostCycleCount
        {
            get;
            set;
        }

        public string WebParentIDName
        {
            get;
            set;
        }

        public string WebHexDeviceID
        {
            get;
            set;
        }

        public string SPointProfileDescription
        {
            get;
            set;
        }

        public AlertingHoursSetting AlertingHoursSetting
        {
            get;
            set;
        }

        public OverrideHoursSetting OverrideHoursSetting
        {
            get;
            set;
        }

        /// <summary>
        /// For custom hours no alert definition spans midnight so the end time will always be after or equal to the from time.
        /// From time stored in military time no colons
        /// </summary>
        public short? CustomHoursFrom
        {
            get;
            set;
        }

        /// <summary>
        /// For custom hours no alert definition spans midnight so the end time will always be after or equal to the from time.
        /// To time stored in military time no colons
        /// </summary>
        public short? CustomHoursTo
        {
            get;
            set;
        }

        public bool IsDeleted
        {
            get;
            set;
        }

        /// <summary>
        /// Bit flags of EUsageType. Change them through SetUsageType and ClearUsageType so that
        /// other bits are kept.
        /// </summary>
        public byte UsageType
        {
            get;
            set;
        }

        public int ImagePkey
        {
            get;
            set;
        }

        public ESmoothing Smoothing
        {
            get;
            set;
        }

        public string CustomLink
        {
            get;set;
        }

        public EReeferType? ReeferType
        {
            get;
            set;
        }

        
        public bool NonReportingMonitoringEnabled
        {
            get;
            set;
        }

        public int NonReportingTriggerMinutes
        {
            get;
            set;
        }



        #region constructors

        /// <summary>
        /// Defaults give a trigger of 60 minutes and 2 data points, both standard and custom, and
        /// always alert, never override.
        /// </summary>
        public SPoint()
        {
            this.Services = null;
            this.ReeferType = null;
            this.IsActiveStatus = true;
            this.UseCustomTrigger = false;
            this.BroadcastType = null;
            this.AdvertiseFreq = null;
            this.DownloadRestrictionID = null;
            this.TriggerMinutes = 60;
            this.TriggerDataPoints = 2;
            this.TriggerMinutesCustom = 60;
            this.TriggerDataPointsCustom = 2;
            this.IsDeleted = false;
            this.AlertingHoursSetting = AlertingHoursSetting.AlwaysAlert;
            this.OverrideHoursSetting = OverrideHoursSetting.NeverOride;
            // Must be cleared before SetUsageType so the Automatic bit is ORed onto an empty mask,
            // not onto leftover bits.
            this.UsageType = 0x00;
            this.SetUsageType(EUsageType.Automatic);
            this.Smoothing = ESmoothing.Unknown;
            this.CustomLink = string.Empty;
            this.NonReportingMonitoringEnabled = false;
            this.NonReportingTriggerMinutes = DefaultNonReportingTriggerMinutes;
        }

        /// <summary>
        /// Determines if any of the custom settings are being used.
        /// </summary>
        public bool UseCustomRange
        {
            get
            {
                // Only OverrideHoursSetting decides this; the custom temperature fields are not
                // looked at.
                if (this.OverrideHoursSetting == OverrideHoursSetting.NeverOride)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Determines if the settings call for any use of custom hours.
        /// </summary>
        /// <returns>If true, CustomHoursFrom and CustomHoursTo need to have valid values.</returns>
        public bool AreCustomHoursUsed
        {
            get
            {
                // Either setting alone needs custom hours, so both From and To must then be set.
                if (this.OverrideHoursSetting == OverrideHoursSetting.OnlyCustomHrs
                    || this.AlertingHoursSetting == AlertingHoursSetting.OnlyCustomHrs)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public string GetDescriptionID()
        {
            if (string.IsNullOrEmpty(this.SecondaryDescription))
            {
                return this.DescriptionID;
            }
            else
            {
                return this.SecondaryDescription;
            }
        }

        /// <summary>
        /// Utc time of data to evaluate.  Device time.
        /// </summary>
        /// <param name="utcTime">The device time that should be evaluated</param>
        /// <param name="sp">The sensor point to evaluate against</param>
        /// <returns>True if time falls within the custom hours setting range, false otherwise</returns>
        public bool TimeIsInCustomHours(DateTime utcTime, SPoint sp)
        {
            bool inRange=false;
            // Encodes the time as HHMM to match the custom hours fields. For example, 14:35
            // becomes 1435.
            int devTimeVal=utcTime.Hour * 100 + utcTime.Minute;

            

            //check if between from time and 2400

            if (devTimeVal >= sp.CustomHoursFrom)
            {
                //if overnight, we need to boost the to time by 2400.  The time zone calc on the device
                //will have adjusted the device time by adding that much to convert device time to local time.
                var customHoursTo = sp.CustomHoursTo;
                if (sp.CustomHoursFrom > sp.CustomHoursTo)
                {
                    // Only the local copy is boosted, so sp keeps its window, e.g. 2200 to 0600.
                    customHoursTo += 2400;
                }
                //already determined that the device time is >= the from time.  Check that it is
                //also <= to time.
                if (devTimeVal <= customHoursTo)
                {
                    inRange = true;
                }
            }
            //check if between midnight and to time
            //rough utc to local adjustment may have pushed device time past 2400.  Just check it against from time.
            if (devTimeVal < sp.CustomHoursFrom )
            {
                // If either custom hour is null, the lifted comparison is false and the time
                // counts as out of range.
                if (sp.CustomHoursTo < sp.CustomHoursFrom && devTimeVal <= sp.CustomHoursTo )
                {
                    
                        inRange = true;
                    
                }
            }            
                        
          return inRange;
        }

        /// <summary>
        /// Compares this point with its earlier state spOld and returns true on the first change
        /// that affects alert state. spOld must not be null unless DeviceID is null.
        /// </summary>
        public bool AlertsShouldBeCleared(SPoint spOld)
        {
            //if the SP has never been downloaded, clear the current alerts.
            if (this.DeviceID == null)
            {
                return true;
            }
            //user has changed profiles
            if (this.SPointProfilePKey != spOld.SPointProfilePKey)
            {
                return true;
            }
            //user has changed if it is ok to alert always, alert only during custom
            //hours, or never alert.
            if (this.AlertingHoursSetting != spOld.AlertingHoursSetting)
            {
                return true;
            }
            //user has changed if this sensor point has a custom schedule that it follows
            if (this.AreCustomHoursUsed != spOld.AreCustomHoursUsed)
            {
                return true;
            }
            //user was using custom hours and the time window has changed and that change would
            //put the last temperature value outside of that new window.
            //don't currently handle case where it was previously outside of the window and the new
            //window encompasses the previous value's time.  Doing so would require the last temperature
            //value events to come in with the EAdminEvent object as we don't have device time available
            //specifically in the SPoint.
            if (this.CustomHoursFrom != spOld.CustomHoursFrom)
            {
                return true;
            }
            if (this.CustomHoursTo != spOld.CustomHoursTo)
            {
                return true;
            }


            //user has changed if it is ok to override at all, if it's ok to override at all
            //but only during custom hours, or never override.
            if (this.OverrideHoursSetting != spOld.OverrideHoursSetting)
            {
                return true;
            }

            // Custom ranges and triggers are compared while custom hours are in use or the point
            // overrides its ranges at all. Changes made while neither applies keep existing alerts.
            if (this.AreCustomHoursUsed == true || this.OverrideHoursSetting != OverrideHoursSetting.NeverOride)
            {
                //user has changed one or more of the settings that determine warning and normal ranges, plus
                //the trigger info.
                if (this.TempNormFromCustom != spOld.TempNormFromCustom)
                {
                    return true;
                }

                if (this.TempNormToCustom != spOld.TempNormToCustom)
                {
                    return true;
                }

                if (this.TempWarnFromCustom != spOld.TempWarnFromCustom)
                {
                    return true;
                }

                if (this.TempWarnToCustom != spOld.TempWarnToCustom)
                {
                    return true;
                }

                if (this.TriggerDataPointsCustom != spOld.TriggerDataPointsCustom)
                {
                    return true;
                }

                if (this.TriggerMinutesCustom != spOld.TriggerMinutesCustom)
                {
                    return true;
                }
            }


            //nonreporting
            //user has turned nonreporting monitoring on or off
            if (this.NonReportingMonitoringEnabled != spOld.NonReportingMonitoringEnabled)
            {
                return true;
            }

            if (this.NonReportingTriggerMinutes != spOld.NonReportingTriggerMinutes)
            {
                return true;
            }

            //nothing that clears current alarms has been changed, return false.
            return false;

        }

        public bool IsUsageTypeSet(EUsageType usagetype)
        {
            // True when every bit of usagetype is set in the mask.
            return NumUtils.IsBitValueSet((uint)this.UsageType, (uint)usagetype);
        }

        public void SetUsageType(EUsageType usageType)
        {
            this.UsageType = (byte)NumUtils.SetBitValue((uint)this.UsageType, (uint)usageType);
        }

        public void ClearUsageType(EUsageType usageType)
        {
            this.UsageType = (byte)NumUtils.ResetBitValue((uint)this.UsageType, (uint)usageType);
        }


        public ESPointServices GetServices()
        {
            // A null Services value is treated as temperature only.
            if (this.Services == null)
            {
                return ESPointServices.Temperature;
            }
            else
            {
                return this.Services.GetValueOrDefault();
            }
        }

        public bool IsServiceSupported(ESPointServices service)
        {
            ESPointServices services = this.GetServices();
            // Services is used as a flag mask, so a request with several bits is true if any one
            // of them is supported.
            return ((service & services) != 0);
        }

        public EReeferType GetReeferType()
        {
            // With no stored value, the reefer type reads as Alternator.
            if (!this.ReeferType.HasValue)
            {
                return EReeferType.Alternator;
            }
            else
            {
                return this.ReeferType.Value;
            }
        }

        /// <summary>
        /// This is the reverse of AlertsTriggerModeToValue. For example, null gives SystemDefault,
        /// -5 gives Disabled, 0 gives Instant and 30 gives TimeRequired.
        /// </summary>
        public static EAlertTriggerMode ValueToAlertsTriggerMode(int? minutes)
        {
            if (minutes == null)
            {
                return EAlertTriggerMode.SystemDefault;
            }
            else if (minutes < 0)
            {
                return EAlertTriggerMode.Disabled;
            }
            else if (minutes > 0)
            {
                return EAlertTriggerMode.TimeRequired;
            }            
            return EAlertTriggerMode.Instant;
            
        }

        public static int? AlertsTriggerModeToValue(EAlertTriggerMode mode, int defaultTime)
        {
            switch (mode)
            {
                case EAlertTriggerMode.Disabled:
                    return (int?)-1;

                case EAlertTriggerMode.Instant:
                    return (int?)0;

                case EAlertTriggerMode.TimeRequired:
                    // defaultTime is returned unchecked. A value of 0 or below would read back as
                    // Instant or Disabled.
                    return defaultTime;

                default:
                    //for EAlertTriggerMode.SystemDefault and any other unknown enum values
                    return null;                    

            }            
        }    
        


        #endregion constructors
    }
}
