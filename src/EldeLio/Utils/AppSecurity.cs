/*
 * Derives a four-digit download PIN from a year and month and checks an entered PIN against a
 * small window of months.
 */
using System;

namespace EldeLio.Utils
{
    public static class AppSecurity
    {
        /// <summary>
        /// Accepts the PIN for dt's month, for the month before dt, or for the month of tomorrow by
        /// the local clock. The last check ignores dt, so at the end of a month next month's PIN
        /// also passes.
        /// </summary>
        public static bool CheckDownloadPinPass(int pin, DateTime dt)
        {
            if (GetBtsDownloadAppPin(dt) == pin)
            {
                return true;
            }

            dt = DateTimeTools.StartOfPrevMonth(dt);
            if (GetBtsDownloadAppPin(dt) == pin)
            {
                return true;
            }

            dt = DateTime.Now.AddDays(1);
            return (GetBtsDownloadAppPin(dt) == pin);
        }

        /// <summary>
        /// Example: March 2024 gives 2403, times 593 is 1424979, mod 10000 is 4979. Results range
        /// from 0 to 9999 and are compared as integers, so leading zeros do not matter.
        /// </summary>
        public static int GetBtsDownloadAppPin(DateTime dt)     // year and month are taken into account
        {
            int val = dt.Year % 100;   // skip century
            val *= 100;
            val += dt.Month;
            val *= 593;         // magic number
            val %= 10000;       // 4-digit
            return val;
        }
    }
}
