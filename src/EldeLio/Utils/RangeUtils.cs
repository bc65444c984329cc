/*
 * Classifies a nullable value against optional bounds, and renders optional bounds as a short
 * readable range label. A null bound means that side is open.
 */
using System.Text;

namespace EldeLio.Utils
{
    public static class RangeUtils
    {
        public enum ERangeValidation
        {
            Pass,
            TooHigh,
            TooLow,
            NA
        }

        /// <summary>
        /// A null value returns NA before either bound is examined. The min check runs first, so if
        /// min is above max, a value that fails both checks is reported as TooLow.
        /// </summary>
        public static ERangeValidation CheckValueInRange(double? value, double? min, double? max) {
            if (value == null) return ERangeValidation.NA;
            if (min != null && NumUtils.IsLesser(value.Value, min.Value))
                return ERangeValidation.TooLow;
            if (max != null && NumUtils.IsGreater(value.Value, max.Value))
                return ERangeValidation.TooHigh;
            return ERangeValidation.Pass;
        }
        
        /// <summary>
        /// With units "°C": (2, 8) gives "2 °C to 8 °C", (null, 8) gives "&lt; 8 °C", (2, null)
        /// gives "&gt; 2 °C", and (null, null) gives "any value (°C)". A negative precision skips
        /// rounding, and whitespace-only units count as none. Numbers are appended through
        /// ToString, so their format follows the current culture.
        /// </summary>
        public static string GetRangeLabel(double? minValue, double? maxValue, string units = null, 
            int precision = -1, string textTo = "to", string textAny = "any value")
        {
            var sb = new StringBuilder();
            var hasMin = minValue != null;
            var hasMax = maxValue != null;
            if (hasMin && precision >= 0) minValue = NumUtils.RoundDouble(minValue.Value, precision);
            if (hasMax && precision >= 0) maxValue = NumUtils.RoundDouble(maxValue.Value, precision);

            units = units?.Trim();
            var hasUnits = !string.IsNullOrWhiteSpace(units);

            if (hasMin || hasMax)
            {
                if (!hasMin)
                {
                    sb.Append("< ").Append(maxValue);
                    if (hasUnits) sb.Append(" ").Append(units);
                }
                else if (!hasMax)
                {
                    sb.Append("> ").Append(minValue);
                    if (hasUnits) sb.Append(" ").Append(units);
                }
                else
                {
                    sb.Append(minValue);
                    if (hasUnits) sb.Append(" ").Append(units);
                    sb.Append(" ").Append(textTo).Append(" ");
                    sb.Append(maxValue);
                    if (hasUnits) sb.Append(" ").Append(units);
                }
            }
            else
            {
                sb.Append(textAny);
                if (hasUnits) sb.Append(" (").Append(units).Append(")");
            }

            return sb.ToString();
        }      
    }
}
