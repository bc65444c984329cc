/*
 * Status and timeline-entry codes for grid views, each with Unknown at 0 as its default.
 */
namespace EldeLio.Models.GridObjects
{
    public enum EEquipmentStatus
    {
        Unknown = 0,
        Ok = 1,
        Warning = 2,
        Alert = 3,
    }

    public enum ETimeLineType
    {
        Unknown = 0,
        ReeferRunOn = 1,
        ReeferRunOff = 2,
        BoundaryStayFrom = 3,
        BoundaryStayTo = 4,
        ReportStart = 5,
        ReportEnd = 6,
    }
}
