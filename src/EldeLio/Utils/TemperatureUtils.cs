using System;
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.Utils {
    public static class TemperatureUtils {

        /// <summary>
        /// InvalidTemp and EmptyTemp share the value -999, so a null temperature passed to
        /// GetTemperatureLabel is reported with the empty text.
        /// </summary>
        public const float InvalidTemp = -999;
        public const float EmptyTemp = -999;
        public const float MissedTemp = -998;

        public const float ValidTempMin = -200;
        public const float ValidTempMax = 499;

        public enum EThermalState {
            OK,
            TooHot,
            TooCold,
            NA
        };

        /// <summary>
        /// Maps TooCold to -1 and TooHot to 1; OK and NA both map to 0.
        /// </summary>
        public static int GetThermalStateCode(EThermalState state) {
            if(state == EThermalState.TooCold) {
                return -1;
            }
            if(state == EThermalState.TooHot) {
                return 1;
            }
            return 0;
        }

        public static string GetTemperatureLabel(decimal? temp, bool celsius, bool hideunits = false, string empty="empty", string missed="missed") {
            return GetTemperatureLabel((float?)temp ,celsius, hideunits, empty, missed);
        }

        public static string GetTemperatureLabel(double? temp, bool celsius, bool hideunits = false, string empty="empty", string missed="missed") {
            return GetTemperatureLabel((float?)temp, celsius, hideunits, empty, missed);
        }
                                
        public static float ToFahrenheit(float celsius) {
            return (celsius*9)/5 + 32;
        }

        public static decimal ToFahrenheit(decimal celsius) {
            return (celsius * 9) / 5 + 32;
        }

        public static float ToCelsius(float fahrenheit) {
            return ((fahrenheit - 32) * 5) / 9;
        }

        public static decimal ToCelsiusfromDecimal(decimal fahrenheit) {
            return ((fahrenheit - 32) * 5) / 9;
        }

        /// <summary>
        /// Treats the input as Celsius and converts it to Fahrenheit only for display. Values
        /// outside -200..499 give "N/A". The label has one decimal in the current culture, so 21.46
        /// gives "21.5°C" or "70.6°F".
        /// </summary>
        public static string GetTemperatureLabel(float? temp, bool isCelsius, bool hideUnits = false, string empty="empty", string missed="missed") {
            var v = temp == null? InvalidTemp : temp.GetValueOrDefault();
            if(IsTempEmpty(v)) {
                return empty;
            }
            if(IsTempMissed(v)) {
                return missed;
            }
            if (hideUnits) {
                if (! IsTempValid(v)) {
                    return "N/A";
                }
                return isCelsius ? string.Format("{0:0.0}", v) : 
                    string.Format("{0:0.0}", ToFahrenheit(v));
            } 
            if (! IsTempValid(v)) {
                return "N/A";
            }
            return isCelsius ? string.Format("{0:0.0}°C", v) : 
                string.Format("{0:0.0}°F", ToFahrenheit(v));
        }

        /// <summary>
        /// Math.Round on a decimal rounds halves to even, so 21.25 becomes 21.2.
        /// </summary>
        public static decimal GetTemperatureInUnits(decimal temp, bool celsius, bool roundTo1Decimal) {
            var v = celsius ? temp : ToFahrenheit(temp);
            if(roundTo1Decimal) {
                v = Math.Round(v, 1);
            }
            return v;
        }

        public static decimal? GetTemperatureInUnitsNullable(decimal? temp, bool celsius, bool roundTo1Decimal) {
            if (!temp.HasValue) {
                return null;
            }
            var v = celsius ? temp.Value : ToFahrenheit(temp.Value);
            if(roundTo1Decimal) {
                v = Math.Round(v, 1);
            }
            return v;
        }

        public static decimal GetTemperatureInCelsius(decimal temp, bool celsius) {
            return celsius ? temp : ToCelsiusfromDecimal(temp);
        }

        public static string GetUnitsLabel(bool celsius) {
            return string.Format(celsius? "°C" : "°F");
        }

        /// <summary>
        /// Exponential smoothing that starts from the first sample: each output moves the fraction
        /// response toward the next input. So [10, 20] with response 0.5 gives [10, 15]. A response
        /// of 1 copies the input, and null gives an empty array.
        /// </summary>
        public static float[] SmoothData(float[] input, float response) {
            if(input == null) {
                return new float[0];
            }
            var output = new float[input.Length];
            for(int i=0; i<input.Length; i++) {
                if(i == 0) {
                    output[i] = input[i];
                } else {
                    var delta = input[i] - output[i - 1];
                    output[i] = output[i - 1] + delta*response;
                }
            }
            return output;
        }

        /// <summary>
        /// Smooth the right hand end of the array, carrying on from the last smoothed temp (for on-screen display)
        /// </summary>
        public static float[] SmoothData(float[] input, float response, float lastSmoothTemp) {
            // Seeds the first step from lastSmoothTemp, so smoothing continues from an earlier
            // batch: input [20], last 10 and response 0.5 give [15].
            if(input == null) {
                return new float[0];
            }
            var output = new float[input.Length];
            for(int i=0; i<input.Length; i++) {
                if(i == 0) {
                    var delta = input[i] - lastSmoothTemp;
                    output[i] = lastSmoothTemp + delta*response;
                } else {
                    var delta = input[i] - output[i-1];
                    output[i] = output[i-1] + delta*response;
                }
            }
            return output;
        }

        /// <summary>
        /// Smooth one temp, using lastsmoothedtemp
        /// </summary>
        public static float SmoothData(float originaltemp, float lastsmoothedtemp, float response=0.12f) {
            // One smoothing step: with the default 0.12, moving from 10 toward 20 gives 11.2.
            var delta = originaltemp - lastsmoothedtemp;
            return lastsmoothedtemp + delta*response;
        }

        public static bool IsTempValid(double? temp) {
            if(!temp.HasValue) {
                return false;
            }
            // Both limits are inclusive, and float arguments are widened to double before the
            // check.
            return temp.Value >= ValidTempMin && temp.Value <= ValidTempMax;
        }

        /// <summary>
        /// An invalid reading gives NA. A limit that is null or outside the valid range is ignored,
        /// and the min limit is checked before the max, so a reading below the min reports TooCold
        /// even when the limits are inverted.
        /// </summary>
        public static EThermalState CheckTemperaturePass(float measuredTemp, float? minTemperatureReq, float? maxTemperatureReq) {
            if (!TemperatureUtils.IsTempValid(measuredTemp)) {
                return TemperatureUtils.EThermalState.NA;
            }
            if (TemperatureUtils.IsTempValid(minTemperatureReq) && (measuredTemp < minTemperatureReq)) {
                return TemperatureUtils.EThermalState.TooCold;
            }
            if (TemperatureUtils.IsTempValid(maxTemperatureReq) && (measuredTemp > maxTemperatureReq)) {
                return TemperatureUtils.EThermalState.TooHot;
            }
            return TemperatureUtils.EThermalState.OK;
        }

        public static bool CheckTemperatureInRange(float measuredTemp, float? minTemperatureReq, float? maxTemperatureReq) {

            var state = TemperatureUtils.CheckTemperaturePass(measuredTemp, minTemperatureReq, maxTemperatureReq);
            if (state == TemperatureUtils.EThermalState.OK) {
                return true;
            }
            return false;
        
        }

        /// <summary>
        /// If only the max is valid the label is "&lt; max", if only the min is valid it is "&gt;
        /// min", and with neither it is textAny. Each bound is formatted through
        /// GetTemperatureLabel, so with Celsius display only max 5 gives "&lt; 5.0°C".
        /// </summary>
        public static string GetTemperatureRangeLabel(float? minTemperature, float? maxTemperature, bool viewCelsius, string textTo="to", string textAny="any temperature") {
            bool minValid = TemperatureUtils.IsTempValid(minTemperature);
            bool maxValid = TemperatureUtils.IsTempValid(maxTemperature);
            string res;
            if (minValid || maxValid) {
                if (!minValid) {
                    res = "< " + TemperatureUtils.GetTemperatureLabel(maxTemperature, viewCelsius);
                } else if(!maxValid) {
                    res = "> " + TemperatureUtils.GetTemperatureLabel(minTemperature, viewCelsius);
                } else {
                    res = string.Format("{0} {1} {2}", TemperatureUtils.GetTemperatureLabel(minTemperature, viewCelsius),
                        textTo, TemperatureUtils.GetTemperatureLabel(maxTemperature, viewCelsius));
                }
            } else {
                res = textAny;
            }
            return res;
        }

        /// <summary>
        /// Matches within 0.001 through NumUtils.FloatsEqual. A null temperature is not counted as
        /// empty here.
        /// </summary>
        public static bool IsTempEmpty(float? temp) {
            if(!temp.HasValue) {
                return false;
            }
            return NumUtils.FloatsEqual(temp.Value, EmptyTemp, 0.001f);
        }

        public static bool IsTempMissed(float? temp) {
            if(!temp.HasValue) {
                return false;
            }
            return NumUtils.FloatsEqual(temp.Value, MissedTemp, 0.001f);
        }

        /// <summary>
        /// Convert a temperature range difference between celsius and fahrenheit.
        /// -30C...-10C, is a 20C range, and a 36F range.
        /// </summary>
        public static float GetTempDiff(float temp, bool isCelsius) {
            // Scales a difference with no 32-degree offset, because offsets cancel in a range. A
            // true isCelsius converts a Celsius difference to Fahrenheit, and false goes the other
            // way.
            return isCelsius ? temp * 9/5f : temp*5/9f;
        }


    }
}
