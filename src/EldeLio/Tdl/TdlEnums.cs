/*
 * Log request origin codes and temperature measurement method codes, both numbered from 0.
 */
namespace EldeLio.Tdl
{
    public enum ETdlLogRequestType
    {
        Client = 0,
        Server = 1,
    }

    public enum ETdlTempMeasureMethod
    {
        Other = 0,
        Probe = 1,
        Sensor = 2,
        Manual = 3,
    }
}
