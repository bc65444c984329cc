/*
 * Turns a set-point temperature state into a display label; SPointViewModel.DispTempState uses it,
 * and any state other than Critical, OK or Warning gets the "Other" label.
 */
using EldeLio.Models.RptObjects;
using EldeLio.Utils;
using System;

namespace ColdChain
{
    public static class EvteVikUtils
    {
        public static String GetSPointStateDesc(SPointState.ETempState spState)
        {
            switch (spState)
            {
                case SPointState.ETempState.Critical:
                    return Xlt.M("WORD_ALERT", "Alert");
                case SPointState.ETempState.OK:
                    return Xlt.M("WORD_NORMAL", "Normal");
                case SPointState.ETempState.Warning:
                    return Xlt.M("WORD_WARNING", "Warning");
                default:
                    return Xlt.M("WORD_OTHER", "Other");
            }
        }
    }
}
