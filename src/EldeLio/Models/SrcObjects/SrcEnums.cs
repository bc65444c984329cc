/*
 * Processing states for shipment and source data. ErrorIgnore, Ignored and NotProcessed each sit
 * at 0, so an unset value lands on them.
 */
namespace EldeLio.Models.SrcObjects
{
    public enum EShipDataProcState
    {
        ErrorIgnore = 0,
        Processed = 1,
        NotProcessedYet = 2,
    }

    public enum EShipSmiState
    {
        Ignored = 0,
        Passed = 1,
        Failed = 2,
        InternalError = 3,
        WaspNotInstalled = 4,
        NoTripFound = 5,
        NoOpenTrip = 6,
        TripTooShort = 7,
        InvalidDestination = 8,
    }

    public enum ESourceDataProcStatus
    {
        NotProcessed = 0,
        InProcessing = 1,
        Processed = 2,
        Failed = 3,
        BadFile = 4,
    }
}
