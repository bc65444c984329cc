/*
 * Holds an editable copy of a gateway's configuration. It starts from fixed defaults and can be
 * loaded from a GatewayConfig and written back into one, property by property. The same eleven
 * properties are copied in both directions, so a property added here must also be added to
 * SetFromGatewayConfig and PutIntoGatewayConfig or it will not be carried over.
 */
using static EldeLio.Models.RptObjects.GatewayConfig;

namespace EldeLio.Gateways
{
    public class MegaConfigureGatewayConfig
    {
        public EGatewayOperationalMode OperationalMode { get; set; }
        public bool CollectAdvertisements { get; set; }
        public int AlarmLightFlashRate { get; set; }
        public int DataUploadInterval { get; set; }
        public bool ServiceDataLoggers { get; set; }
        public bool ServiceRegularSensorDownloads { get; set; }
        public int GpsUpdateInterval { get; set; }
        public int GpsStopInterval { get; set; }
        public bool CellularContinuous { get; set; }
        public short BleMinimumDataLogAge { get; set; }
        public byte BleMaxTripDuration { get; set; }

        /// <summary>
        /// Applies the defaults so that an instance is complete before any GatewayConfig is loaded.
        /// </summary>
        public MegaConfigureGatewayConfig() : base()
        {
            SetDefaults();
        }

        /// <summary>
        /// Restores every property to its fixed starting value, overwriting anything loaded
        /// earlier. It can be called again at any time to discard edits.
        /// </summary>
        public void SetDefaults()
        {
            OperationalMode = EGatewayOperationalMode.Normal_Cellular_Only;
            CollectAdvertisements = true;
            AlarmLightFlashRate = 0;
            DataUploadInterval = 300;
            ServiceDataLoggers = false;
            ServiceRegularSensorDownloads = false;
            GpsUpdateInterval = 600;
            GpsStopInterval = 10;
            CellularContinuous = true;
            BleMinimumDataLogAge = 240;
            BleMaxTripDuration = 4;
        }

        /// <summary>
        /// Replaces all eleven properties with the values from cfg. A null cfg throws
        /// NullReferenceException on the first assignment, before anything changes.
        /// </summary>
        public void SetFromGatewayConfig(Models.RptObjects.GatewayConfig cfg)
        {
            OperationalMode = cfg.OperationalMode;
            CollectAdvertisements = cfg.CollectAdvertisements;
            AlarmLightFlashRate = cfg.AlarmLightFlashRate;
            DataUploadInterval = cfg.DataUploadInterval;
            ServiceDataLoggers = cfg.ServiceDataLoggers;
            ServiceRegularSensorDownloads = cfg.ServiceRegularSensorDownloads;
            GpsUpdateInterval = cfg.GpsUpdateInterval;
            GpsStopInterval = cfg.GpsStopInterval;
            CellularContinuous = cfg.CellularContinuous;
            BleMinimumDataLogAge = cfg.BleMinimumDataLogAge;
            BleMaxTripDuration = cfg.BleMaxTripDuration;
        }

        /// <summary>
        /// Writes all eleven properties into the caller's cfg and leaves cfg's other members
        /// untouched.
        /// </summary>
        public void PutIntoGatewayConfig(Models.RptObjects.GatewayConfig cfg)
        {
            cfg.OperationalMode = OperationalMode;
            cfg.CollectAdvertisements = CollectAdvertisements;
            cfg.AlarmLightFlashRate = AlarmLightFlashRate;
            cfg.DataUploadInterval = DataUploadInterval;
            cfg.ServiceDataLoggers = ServiceDataLoggers;
            cfg.ServiceRegularSensorDownloads = ServiceRegularSensorDownloads;
            cfg.GpsUpdateInterval = GpsUpdateInterval;
            cfg.GpsStopInterval = GpsStopInterval;
            cfg.CellularContinuous = CellularContinuous;
            cfg.BleMinimumDataLogAge = BleMinimumDataLogAge;
            cfg.BleMaxTripDuration = BleMaxTripDuration;
        }
    }
}
