/*
 * Reads or writes a sensor's temperature configuration through a sequence of commands sent over
 * the IBTCentralInterface. Read and Write subscribe to the interface's response event, start the
 * watchdog with 3000 and send the first command. From then on, each reply is handled by
 * BNTagResponseUpdated, which stores or acknowledges that step and sends the next command, so the
 * steps run strictly one after another: applications, features, functionality, hi-res settings,
 * then the temperature configuration. The temperature reply, or a watchdog timeout, ends the run
 * in SignalProcessFinished, which raises Completed carrying the settings object shared by every
 * step.
 */
using System;
using EldeLio.Events;
using EldeLio.GarveTo;
using EldeLio.Utils;
using EldeLio;
using EldeLio.AppUtils;
using EldeLio.Models;
using EldeLio.Models.AdminObjects;
using EldeLio.Providers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelneZa
{
    public class HbConfigAgent
    {
        /// <summary>
        /// Carries the success flag and m_cfg; the empty default delegate lets it be raised without
        /// a null check.
        /// </summary>
        public event EventHandler<ConfigReadEventArgs> Completed = (a, b) => { };

        /// <summary>
        /// Debug-level progress text, one message per step and per received reply.
        /// </summary>
        public event EventHandler<FeedbackEventArgs> Feedback = (a, b) => { };

        private readonly IBTCentralInterface m_ble;

        private readonly MWatchdog m_watchdog;

        /// <summary>
        /// Settings shared by every step: Read fills it from parsed replies, Write serialises it
        /// into buffers, and Completed hands out this same instance.
        /// </summary>
        private HBTempSettings m_cfg;

        /// <summary>
        /// When set, the last write step also records a config log once the device acknowledges it.
        /// </summary>
        private bool m_writeConfigLog;

        #region constructor + destructor

        /// <summary>
        /// The watchdog is created once and reused by every Read and Write; a timeout ends the
        /// current run as a failure.
        /// </summary>
        public HbConfigAgent(IBTCentralInterface ble)
        {
            m_ble = ble;
            m_watchdog = new MWatchdog();
            m_watchdog.TimeoutDetected += (a, b) =>
            {
                ShowFeedback("ConfigAgent watchdog timeout!");
                SignalProcessFinished(false);
            };
        }

        ~HbConfigAgent()
        {
            if (m_ble != null)
            {
                m_ble.BTResponse -= BTResponseHandler;
            }
        }

        #endregion

        /// <summary>
        /// A fresh settings object keeps a previous run's values out of this read. The handler is
        /// subscribed before the first request is sent so its reply cannot be missed. Without an
        /// interface the run fails at once with Completed(false).
        /// </summary>
        public void Read()
        {
            m_cfg = new HBTempSettings();
            if (m_ble != null)
            {
                m_ble.BTResponse += BTResponseHandler;
                m_watchdog?.StartWatchdog(3000);
                RequestApplications();
            }
            else
            {
                SignalProcessFinished(false);
            }
        }

        /// <summary>
        /// A null cfg is replaced by a newly constructed HBTempSettings, so the write chain always
        /// has buffers to build.
        /// </summary>
        public void Write(HBTempSettings cfg, bool writeLog)
        {
            m_writeConfigLog = writeLog;
            m_cfg = cfg;
            if (m_cfg == null)
            {
                m_cfg = new HBTempSettings();
            }

            if (m_ble != null)
            {
                m_ble.BTResponse += BTResponseHandler;
                m_watchdog?.StartWatchdog(3000);
                WriteApplications();
            }
            else
            {
                SignalProcessFinished(false);
            }
        }

        /// <summary>
        /// Reply layout is byte 0 command group, byte 1 command code, byte 2 index; the index is
        /// only logged. Each handled reply sends the next command. For example, a system-group
        /// reply with CMD_SYS_GET_FEATURES parses the features and then requests the functionality.
        /// Replies with any other group or code are ignored, and the run keeps waiting until a
        /// matching reply or a timeout arrives.
        /// </summary>
        private void BNTagResponseUpdated(byte[] respData)
        {
            // Tells the watchdog a reply arrived.
            m_watchdog?.StillAlive();
            int cmdGroup = respData[0];
            int cmdCode = respData[1];
            int index = respData[2];
            ShowFeedback(String.Format("### {0}.{1}.{2}", cmdGroup, cmdCode, index));

            if (cmdGroup == BNTagDefines.CMDCLASS_SYSTEM)
            {
                switch (cmdCode)
                {
                    case BNTagDefines.CMD_SYS_GET_APPLICATIONS:
                        m_cfg.ParseApplications(respData);
                        RequestDeviceFeatures();
                        break;

                    case BNTagDefines.CMD_SYS_GET_FEATURES:
                        m_cfg.ParseDeviceFeatures(respData);
                        RequestFunctionality();
                        break;

                    case BNTagDefines.CMD_SYS_GET_FUNCTIONALITY:
                        m_cfg.ParseFunctionality(respData);
                        RequestHiResSettings();
                        break;

                    case BNTagDefines.CMD_SYS_GET_HIRES_SETTINGS:
                        m_cfg.ParseHiResSettings(respData);
                        RequestTempConfiguration();
                        break;

                    case BNTagDefines.CMD_SYS_SET_APPLICATIONS:
                        WriteFeatures();
                        break;

                    case BNTagDefines.CMD_SYS_SET_FEATURES:
                        WriteFunctionality();
                        break;

                    case BNTagDefines.CMD_SYS_SET_FUNCTIONALITY:
                        WriteHiResSettings();
                        break;

                    case BNTagDefines.CMD_SYS_SET_HIRES_SETTINGS:
                        WriteTempConfiguration();
                        break;
                }
            } else if (cmdGroup == BNTagDefines.CMDCLASS_APP_TEMPERATURE)
            {
                switch (cmdCode)
                {
                    // Temperature
                    case BNTagDefines.CMD_APP_TEMP_GET_BASIC_CFG:
                        // Last read step: the configuration is complete, so the run ends
                        // successfully.
                        m_cfg.ParseTemperatureCfg(respData);
                        SignalProcessFinished(true);
                        break;

                    // Temperature write
                    case BNTagDefines.CMD_APP_TEMP_SET_BASIC_CFG:
                        // The log is written only after the device has acknowledged the final
                        // write.
                        if (m_writeConfigLog)
                        {
                            WriteConfigLog();
                        }
                        SignalProcessFinished(true);
                        break;
                }
            }
        }

        #region read commands

        /// <summary>
        /// If BnSensor is null nothing is sent, and only the watchdog can end the run.
        /// </summary>
        private void RequestApplications()
        {
            m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_APPLICATIONS);
        }

        private void RequestDeviceFeatures()
        {
            m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_FEATURES);
        }

        private void RequestTempConfiguration()
        {
            m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_APP_TEMPERATURE, BNTagDefines.CMD_APP_TEMP_GET_BASIC_CFG);
        }

        private void RequestFunctionality()
        {
            m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_FUNCTIONALITY);
        }

        private void RequestHiResSettings()
        {
            m_ble.BnSensor?.SendComplexCommand(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_GET_HIRES_SETTINGS);
        }

        #endregion

        #region write commands

        /// <summary>
        /// Each write step serialises one part of m_cfg and sends it; the following step is
        /// triggered only by the device's acknowledgement in BNTagResponseUpdated.
        /// </summary>
        private void WriteApplications()
        {
            ShowFeedback("WriteApplications");
            var buf = m_cfg.BuildApplicationsBuffer();
            m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_SET_APPLICATIONS, buf);
        }

        private void WriteFeatures()
        {
            ShowFeedback("WriteFeatures");
            var buf = m_cfg.BuildDeviceFeaturesBuffer();
            m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_SET_FEATURES, buf);
        }

        private void WriteFunctionality()
        {
            ShowFeedback("WriteFunctionality");
            var buf = m_cfg.BuildFunctionalityBuffer();
            m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_SET_FUNCTIONALITY, buf);
        }

        private void WriteHiResSettings()
        {
            ShowFeedback("WriteHiResSettings");
            var buf = m_cfg.BuildHiResSettingsBuffer();
            m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_SYSTEM, BNTagDefines.CMD_SYS_SET_HIRES_SETTINGS, buf);
        }

        private void WriteTempConfiguration()
        {
            ShowFeedback("WriteTempConfiguration");
            var buf = m_cfg.BuildTemperatureCfgBuffer();
            m_ble.BnSensor?.SendComplexCommandByteBuffer(BNTagDefines.CMDCLASS_APP_TEMPERATURE, BNTagDefines.CMD_APP_TEMP_SET_BASIC_CFG, buf);
        }

        /// <summary>
        /// Builds a log record from the JSON of m_cfg, the current UTC time, the connected device
        /// address, the local address and the current user's keys and names held in AppCache.
        /// </summary>
        private void WriteConfigLog()
        {
            DeviceConfigLogCreateRequestData dataIn = new DeviceConfigLogCreateRequestData();
            dataIn.DeviceConfigLog.ConfigData = JsonConvert.SerializeObject(m_cfg);
            dataIn.DeviceConfigLog.ConfigDate = DateTime.UtcNow;
            dataIn.DeviceConfigLog.DeviceID = m_ble.ConnectedDevice.Address;
            dataIn.DeviceConfigLog.DeviceType = Device.DevType.HBTemp;
            dataIn.DeviceConfigLog.MasterDeviceID = AppCache.Settings.LocalAddress;
            dataIn.DeviceConfigLog.UserID = AppCache.HbUser.PKey;
            dataIn.DeviceConfigLog.UserContainerID = AppCache.HbUser.ContainerPKey;
            dataIn.DeviceConfigLog.UserFirstName = AppCache.HbUser.FirstName;
            dataIn.DeviceConfigLog.UserLastName = AppCache.HbUser.LastName;

            // Exceptions thrown while starting the provider are discarded, so the run still
            // finishes with Completed(true).
            try
            {
                DeviceConfigLogCreateProvider dicp = new DeviceConfigLogCreateProvider();
                dicp.RunAsync(dataIn);
            }
            catch (Exception)
            {

            }

        }

        #endregion

        /// <summary>
        /// Passes the raw reply bytes to the step dispatcher.
        /// </summary>
        private void BTResponseHandler(object sender, BTResponseEventArgs e)
        {
            BNTagResponseUpdated(e.Bytes);
        }

        private void ShowFeedback(string text)
        {
            Feedback(this, new FeedbackEventArgs(FeedbackEventType.Dbg, text));
        }

        /// <summary>
        /// The handler is removed and the watchdog disarmed before Completed is raised, so a
        /// Completed handler that starts a new Read or Write begins with a single subscription.
        /// </summary>
        private void SignalProcessFinished(bool success)
        {
            if (m_ble != null) m_ble.BTResponse -= BTResponseHandler;
            m_watchdog?.Disarm();
            Completed(this, new ConfigReadEventArgs(success, m_cfg));
        }

        #region event args

        /// <summary>
        /// Config is the agent's m_cfg itself; after a failed read it holds only the parts parsed
        /// before the failure.
        /// </summary>
        public class ConfigReadEventArgs: EventArgs
        {
            public HBTempSettings Config;
            public bool Success;

            public ConfigReadEventArgs(bool success, HBTempSettings cfg)
            {
                Success = success;
                Config = cfg;
            }
        }

        #endregion
    }
}
