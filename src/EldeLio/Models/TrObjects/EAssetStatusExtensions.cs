/*
 * Maps an asset status to a display label through a switch.
 */
using System;

namespace EldeLio.Models.TrObjects
{
    public static class EAssetStatusExtensions
    {
        public static String ToFriendlyString(this EAssetStatus me)
        {
            switch (me)
            {
                case EAssetStatus.StoppedPowered:
                    // Powered and unpowered stops differ only by the (P) suffix.
                    return "Stopped(P)";  
                case EAssetStatus.StoppedNotPowered:
                    return "Stopped"; 
                case EAssetStatus.Motion:
                    return "Motion"; 
                case EAssetStatus.Unknown:
                    return "Unknown"; 
                default:
                    // Values outside the four listed cases fall back to the enum member name, or
                    // to the number if the value is undefined.
                    return me.ToString(); 


            }
        }
    }
}
