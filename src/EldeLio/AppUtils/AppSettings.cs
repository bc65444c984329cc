/*
 * Holds the user's login, display, task and device preferences, with every default set in the
 * constructor. AppDataAgent reads TempUnitsChanged and HbImagesDate and may overwrite UseCelsius.
 * Free-form values go in CustomSettings through SetCustomSetting and GetCustomSettings.
 */
using EldeLio.GarveTo;
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Smi;
using EldeLio.TempProbe;
using EldeLio.Utils;

namespace EldeLio.AppUtils
{
    public class AppSettings
    {
        public bool FirstRun { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Plain text in memory; AppCache.SaveSettings writes it encrypted.
        /// </summary>
        public string Password { get; set; }

        public bool RememberMe { get; set; }

        public long LocalAddress { get; set; }

        public bool UseCelsius { get; set; }

        public ELanguage LanguageCode { get; set; }

        /// <summary>
        /// When true, AppDataAgent leaves UseCelsius as the user set it instead of taking the
        /// account's flag.
        /// </summary>
        public bool TempUnitsChanged { get; set; }

        /// <summary>
        /// Compared with the server's image change date; the MinValue default makes the first
        /// comparison differ.
        /// </summary>
        public DateTime HbImagesDate { get; set; }

        public double UiScale { get; set; }

        public bool BubblingUp { get; set; }

        public bool PermaTempCorrActions { get; set; }

        public bool NoTriggersCorrActions { get; set; }

        public bool AllowSkipCorrActions { get; set; }

        public int TasksDeadlineWarningMins { get; set; }

        public SensorFilterSettings BtSensorFilterSettings { get; set; }

        public HBTempSettings BtSensorSettings { get; set; }

        public WaspPassiveSettings BtWaspSettings { get; set; }

        public WaspFullSettings BtWaspFullSettings { get; set; }

        public WaspShipSettings BtWaspShipSettings { get; set; }

        public RepeaterSettings BtRepeaterSettings { get; set; }

        public RepeaterPlusSettings BtRepeaterPlusSettings { get; set; }

        public WiFiGatewaySettings BtWiFiGatewaySettings { get; set; }

        public bool SensorDownloadForced { get; set; }

        /// <summary>
        /// Defaults to 14 days and is shown by BuildDownloadPrompt.
        /// </summary>
        public int SensorDownloadDays { get; set; } = 14;

        public SmiSettings SmiSettings { get; set; }



        public ETempProbeType ProbeType { get; set; } = ETempProbeType.SmartKType;

        public long LastUsedProbe { get; set; }

        public int LastUsedProbeBatteryLevel { get; set; }

        public bool AskForInitials { get; set; }

        public string UserInitials { get; set; }

        public FsmTasksHistory FsmTasksHistory;

        public Dictionary<string, string> CustomSettings { get; set; }

        /// <summary>
        /// The nested device settings, Smi settings and task history are created here, so none of
        /// them is null after construction.
        /// </summary>
        public AppSettings()
        {
            FirstRun = true;
            UserName = "";
            Password = "";
            RememberMe = true;

            LocalAddress = 0;
            UseCelsius = true;
            LanguageCode = ELanguage.English;
            TempUnitsChanged = false;

            HbImagesDate = DateTime.MinValue;

            UiScale = 1.0;

            BubblingUp = false;

            PermaTempCorrActions = false;
            NoTriggersCorrActions = true;
            AllowSkipCorrActions = false;

            TasksDeadlineWarningMins = 20;

            BtSensorFilterSettings = new SensorFilterSettings();
            BtSensorSettings = new HBTempSettings();
            BtWaspSettings = new WaspPassiveSettings();
            BtWaspFullSettings = new WaspFullSettings();
            BtWaspShipSettings = new WaspShipSettings();
            BtRepeaterSettings = new RepeaterSettings();
            BtRepeaterPlusSettings = new RepeaterPlusSettings();
            BtWiFiGatewaySettings = new WiFiGatewaySettings();
            SmiSettings = new SmiSettings();

            LastUsedProbe = 0;
            LastUsedProbeBatteryLevel = 0;

            FsmTasksHistory = new FsmTasksHistory();

            AskForInitials = true;
            UserInitials = string.Empty;

            CustomSettings = new Dictionary<string, string>();
        }
        
        public void Validate()
        {
        }
        
        /// <summary>
        /// Compares using the current culture and ignores case, so "Demo" matches. UserName must
        /// not be null, which the constructor's empty default ensures.
        /// </summary>
        public bool IsDemo()
        {
            return UserName.Equals("demo", StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Adds the key or overwrites its value, so repeated calls keep one entry per key.
        /// </summary>
        public void SetCustomSetting(string key, string value)
        {
            if (CustomSettings.ContainsKey(key))
            {
                CustomSettings[key] = value;
            }
            else
            {
                CustomSettings.Add(key, value);
            }
        }

        /// <summary>
        /// Returns defaultValue, which is null unless given, when the key is absent.
        /// </summary>
        public string GetCustomSettings(string key, string defaultValue=null)
        {
            var value = defaultValue;
            if (CustomSettings.ContainsKey(key))
            {
                value = CustomSettings[key];
            }
            return value;
        }

        /// <summary>
        /// With SensorDownloadForced false and 14 days this gives "Download up to 14 days"; forced
        /// with 7 days gives "Download 7 days (forced)".
        /// </summary>
        public string BuildDownloadPrompt()
        {
            var daysstr = $"{(SensorDownloadForced ? "" : "up to ")}{SensorDownloadDays}";
            return "Download " + daysstr + " days" + (SensorDownloadForced ? " (forced)" : "");
        }
    }
}
