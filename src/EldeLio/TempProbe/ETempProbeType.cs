/*
 * Temperature probe kinds, with Other at 0 and three K-type variants.
 */
namespace EldeLio.TempProbe
{
    public enum ETempProbeType
    {
        Other = 0,
        SafeTempsKTypeAdvert = 1,
        SmartKType = 2,
        CooperAtkinsKType = 3,
    }
}
