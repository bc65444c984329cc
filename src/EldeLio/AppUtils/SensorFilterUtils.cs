/*
 * Decides whether a device passes a SensorFilterSettings filter by checking, in order, the name
 * format and class letter, a required text among three strings, and an inclusive serial-number
 * range taken from the device address. The first failing check returns false.
 */
using EldeLio.GarveTo;
using EldeLio.Utils;
using System;

namespace EldeLio.AppUtils
{
    public static class SensorFilterUtils
    {
        public static bool CheckDeviceFilterPass(SensorFilterSettings filter, long deviceAddress, string deviceName,
            string text1, string text2, string text3)
        {
            if (deviceName == null)
            {
                deviceName = string.Empty;
            }

            // Padding makes indexes 0 and 1 exist even for short names. A null name becomes three
            // spaces and fails the '#' check, while "B#1" passes it.
            deviceName += "   ";
            if (deviceName[1] != '#')
            {
                return false;
            }

            // Upper-casing makes the class letter case-insensitive, so "b#..." counts as HCTemp
            // ('B') and "d#..." as HCship ('D').
            deviceName = deviceName.ToUpper();

            //CHECK SENSTOR CLASS:
            var pass = (filter.SensorClass == SensorFilterSettings.ESensorClass.Any);
            if (!pass)
            {
                var c = deviceName[0];
                if (filter.SensorClass == SensorFilterSettings.ESensorClass.HCTemp && c == 'B')
                {
                    pass = true;
                }
                else if (filter.SensorClass == SensorFilterSettings.ESensorClass.HCship && c == 'D')
                {
                    pass = true;
                }
            }
            if (!pass) return false;

            //REQUIRED TEXT
            var passtext = true;
            // Uses a case-insensitive substring search; a match in any one of the three texts is
            // enough, and null or blank texts are skipped.
            if (IsTextFilterSet(filter.RequiredText))
            {
                passtext = false;
                var reqstr = filter.RequiredText.Trim().ToUpper();
                if (!string.IsNullOrWhiteSpace(text1) && text1.ToUpper().Contains(reqstr))
                {
                    passtext = true;
                }
                else if (!string.IsNullOrWhiteSpace(text2) && text2.ToUpper().Contains(reqstr))
                {
                    passtext = true;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(text3) && text3.ToUpper().Contains(reqstr))
                    {
                        passtext = true;
                    }
                }
            }
            if (!passtext)
            {
                return false;
            }

            //serial # filter:
            var passserial = true;
            // The address, as hex text, is compared as a string with each bound, inclusive at both
            // ends; an unset bound does not limit the range.
            var td = AddressUtils.LongToHex(deviceAddress, AddressUtils.HexAddressSyntax.Smart);
            if (IsTextFilterSet(filter.SerialNumberFrom))
            {
                var s = filter.SerialNumberFrom.Trim().ToUpper();
                if (td.CompareTo(s) < 0)
                {
                    passserial = false;
                }
            }
            if (passserial && IsTextFilterSet(filter.SerialNumberTo))
            {
                var s = filter.SerialNumberTo.Trim().ToUpper();
                if (td.CompareTo(s) > 0)
                {
                    passserial = false;
                }
            }
            if (!passserial)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Null, blank and "*" (after trimming) all mean no filter, so " * " behaves like an empty
        /// field.
        /// </summary>
        private static bool IsTextFilterSet(string textFilter)
        {
            if (textFilter == null)
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(textFilter))
            {
                return false;
            }
            if (textFilter.Trim() == "*")
            {
                return false;
            }
            return true;
        }
    }
}
