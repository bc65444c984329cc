/*
 * Collects temperature reading records and serializes them as a JSON array. Add builds each
 * TdlAutoItem, joining product and insert into one key, turning a valid Celsius reading into
 * Fahrenheit rounded to one decimal, and storing the thermal state as text. GetOutput serializes
 * whatever has been added so far.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

using EldeLio.Utils;
using EldeLio.Tdl;

namespace EldeLio.Models.Tdl
{
    public class TdlAutoItem
    {
        // field of TDL Item
        public string productTray { get; set; } // product.insert

        public float? userReading { get; set; } // 999.9 '0.1 value『F』名称: 校正前体温値　単位：　度Fahrenheit
        public float? stdReading { get; set; } // 999.9

        public string actionCd { get; set; }

        public string thermalState { get; set; }

        public TdlAutoItem()
        {
            Clear();
        }

        public void Clear()
        {
            productTray = string.Empty;

            userReading = null;
            stdReading = null;

            actionCd = null;

            // Clear sets the OK state text rather than null, so a new item reports OK until Add
            // replaces it.
            thermalState = TdlUtils.GetThermalStateText(TemperatureUtils.EThermalState.OK);
        }
    }

    public class TdlAutoItems
    {
        /// <summary>
        /// Readonly fixes only the reference, so callers can still add or remove items.
        /// </summary>
        public readonly List<TdlAutoItem> Items;

        public TdlAutoItems()
        {
            Items = new List<TdlAutoItem>();
        }

        public void Add(string product, int insert, float userReadingInCelsius, string actionCd, TemperatureUtils.EThermalState thermalState)
        {
            TdlAutoItem item = new TdlAutoItem();
            // Product "A" with insert 3 gives "A.3".
            item.productTray = product + "." + insert.ToString();

            item.actionCd = actionCd;

            item.thermalState = TdlUtils.GetThermalStateText(thermalState);

            // An invalid reading leaves both readings null, which serialize as JSON null.
            if(TemperatureUtils.IsTempValid(userReadingInCelsius))
            {
                item.userReading = NumUtils.RoundFloat(TemperatureUtils.ToFahrenheit(userReadingInCelsius), 1);
            }
            else
            {
                item.userReading = null;
            }
            // In this path stdReading is always the same as userReading.
            item.stdReading = item.userReading;

            Items.Add(item);
        }

        public string GetOutput()
        {
            return JsonConvert.SerializeObject(Items);
        }
    }
}
