/*
 * Identifies the kind of BLE device, with None at 0 and Unknown at 1.
 */
namespace BelneZa
{
    public enum EBleDevClass
    {
        None = 0,
        Unknown = 1,
        HBSensor = 2,
        TempProbe = 3,
        FtSmartProbe = 4,
        MsIrTempGun = 5,
        HCgateway = 6,
        HCIIgateway = 7,
        TAProbe = 8,
    }
}
