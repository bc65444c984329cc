/*
 * Defines one temperature test inside a profile, plus a small factory for building tests.
 * BuildTemperatureTest fills a threshold test with a temperature, direction, calculation mode and
 * minutes. BuildTemperatureStatisticsTest sets only a description and the Statistics mode.
 * GetCheckShortDesc joins the direction symbol from GetCheckSymbol with a label from
 * TemperatureUtils.
 */
using System.Runtime.CompilerServices;

using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    public static class SmiTestFactory
    {
        public static SmiTestTemperature BuildTemperatureTest(string description, decimal temperature, SmiTestTemperature.ECheckMethod check, SmiTestTemperature.ECalcMethod calc, int minutes)
        {
            return new SmiTestTemperature
            {
                Description = description,
                Temperature = temperature,
                CheckMethod = check,
                CalcMethod = calc,
                Minutes = minutes
            };
        }

        public static SmiTestTemperature BuildTemperatureStatisticsTest(string description)
        {
            // Temperature, Minutes and CheckMethod keep their defaults of 0, 0 and Above, because
            // Above is enum value 0.
            return new SmiTestTemperature
            {
                Description = description,
                CalcMethod = SmiTestTemperature.ECalcMethod.Statistics
            };
        }
    }

    public class SmiTestTemperature
    {
        /// <summary>
        /// Both enums fix their values explicitly. Newtonsoft writes enums as numbers by default,
        /// so renumbering would change how stored test lists are read back.
        /// </summary>
        public enum ECheckMethod
        {
            Above = 0,
            Below = 1,
            Equal = 2
        }

        public enum ECalcMethod
        {
            Cumulative = 0,
            Consecutive = 1,
            Statistics = 2  // Calculate min, max, avg temperatures
        }

        private string _description { get; set; }
        public string Description
        {
            get {return _description;}
            // Same 50 limit as SmiProfile.Description, and it also applies when JSON is loaded.
            set { _description = StrUtils.Left(value, 50); }
        }
        public decimal Temperature { get; set; }
        public int Minutes { get; set; }
        public ECheckMethod CheckMethod { get; set; }
        public ECalcMethod CalcMethod { get; set; }

        public string GetCheckShortDesc(bool isCelsius)
        {
            var checkStrng = GetCheckSymbol(CheckMethod);
            var temp = TemperatureUtils.GetTemperatureLabel(Temperature, isCelsius, false, "empty", "missed");
            // For example, Below gives "<", then a space, then the label.
            return string.Format("{0} {1}", checkStrng, temp);
        }

        /// <summary>
        /// Converts a ECheckMethod to a string.
        /// </summary>
        /// <param name="checkMethod">The check method to convert.</param>
        /// <returns>A string version of the specified ECheckMethod value.</returns>
        public static string GetCheckSymbol(ECheckMethod checkMethod)
        {
            switch (checkMethod)
            {
                case ECheckMethod.Above:
                    return ">";
                case ECheckMethod.Below:
                    return "<";
                case ECheckMethod.Equal:
                    return "=";
                // Any value outside the three named members, such as a cast integer, yields an
                // empty symbol.
                default:
                    return "";
            }
        }
    }
}
