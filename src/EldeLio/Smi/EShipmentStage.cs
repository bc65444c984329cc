/*
 * Byte-sized shipment stages numbered 0, 1, 2, 5, 20 and 99.
 */
namespace EldeLio.Smi
{
    public enum EShipmentStage : byte
    {
        Created = 0,
        WaitingForArrivalToShipper = 1,
        SeenAtShipper = 2,
        Started = 5,
        Ended = 20,
        Cancelled = 99,
    }
}
