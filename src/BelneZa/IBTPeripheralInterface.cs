/*
 * Peripheral-role advertising contract with a power check, a length limit, start and stop.
 */
namespace BelneZa
{
    public interface IBTPeripheralInterface
    {
        int MaxBroadcastLength { get; }
        bool IsBluetoothPoweredOn();
        bool StartAdvertising(string text, out string error);
        void StopAdvertising();
    }
}
