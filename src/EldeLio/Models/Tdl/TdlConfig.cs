/*
 * Holds the TDL configuration read from JSON through Newtonsoft.Json and builds the list of
 * pending temperature log items for one location. GetPendingLog resolves the location, groups its
 * products by the storage unit of their matching item, and derives the store's local day and hour.
 * It then keeps a product only when the product fits the request type, the equipment hour table,
 * its daily schedule and a handling profile with a temperature check. FindItem, FindProfile and
 * GetLocation are the lookups it relies on, and it modifies the request object it receives in
 * place. TdlConfigDailySchedule holds one day's schedule and can render it as a short label.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    using Utils;
    using EldeLio.Tdl;

    /// <summary>
    /// TDL configuration
    /// </summary>
    public class TdlConfig
    {
        /// <summary>
        /// The attribute strings, not the C# names, must match the JSON keys; changing one stops
        /// that field from being filled on deserialization.
        /// </summary>
        [JsonProperty("handlingProfiles")]
        public TdlConfigHandlingProfile[] HandlingProfiles { get; set; }

        [JsonProperty("lastUpdates")]
        public object[] LastUpdates { get; set; }

        [JsonProperty("locations")]
        public TdlConfigLocation[] Locations { get; set; }

        [JsonProperty("items")]
        public TdlConfigItem[] Items { get; set; }

        [JsonProperty("defaultSchedules")]
        public TdlConfigDefaultSchedule[] DefaultSchedules { get; set; }

        [JsonProperty("UTC")]
        public long UTC { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }


        // HOUSE EQUIPMENT CHECK INFO
        private static readonly int[] ScheduledHoursFood = new int[] { 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 25, 27 };
        /// <summary>
        /// Hour tables are matched by exact value against the hour from TdlUtils.GetLogHour; this
        /// one is the default for equipment items in GetEquipmentScheduledHours.
        /// </summary>
        private static readonly int[] ScheduledHoursEquipment = new int[] { 7, 11, 15, 19, 23, 27 };
        private static readonly int[] ScheduledHoursDishwasher = new int[] { 11, 23 };
        /// <summary>
        /// Used for the two sandwich unit item codes; its values are the same as the food table
        /// above.
        /// </summary>
        private static readonly int[] ScheduledHoursSandwitchUnit = new int[] { 5, 7, 9, 11, 13, 15, 17, 19, 21, 23, 25, 27 };

        /// <summary>
        /// Find an item of the specified itemCode.
        /// </summary>
        public TdlConfigItem FindItem(string itemCd)
        {
            // A missing Items array and a code with no match both yield null.
            if (Items == null)
            {
                return null;
            }

            // The match ignores case and the first one wins: with codes "Walkin" and "WALKIN" both
            // present, FindItem("walkin") returns the earlier one.
            return Items.FirstOrDefault(item => item.ItemCd.Equals(itemCd, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Find a handling profile of the specified profileCd.
        /// </summary>
        public TdlConfigHandlingProfile FindProfile(string profileCd)
        {
            // Same rules as FindItem: a null array or no match gives null, and the earliest
            // ProfileCd match, ignoring case, is returned.
            if (HandlingProfiles == null)
            {
                return null;
            }
            
            return HandlingProfiles.FirstOrDefault(profile => profile.ProfileCd.Equals(profileCd, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Gets a location for the specified location code.
        /// If allowFirstWhenNoMatch is true, returns the first location when the location code is not found.
        /// </summary>
        public TdlConfigLocation GetLocation(string locationCode, bool allowFirstWhenNoMatch)
        {
            TdlConfigLocation configLocation = null;

            // An absent or empty Locations array returns null even when allowFirstWhenNoMatch is
            // true.
            if (Locations != null && Locations.Length > 0)
            {
                foreach (TdlConfigLocation location in Locations)
                {
                    // locationCode must be non-null, since Equals is called on it rather than on
                    // the stored code.
                    if (locationCode.Equals(location.LocationCd, StringComparison.InvariantCultureIgnoreCase))
                    {
                        configLocation = location;

                        break;
                    }
                }

                // The fallback applies only after the whole array was searched; code "9999" with
                // locations A and B returns A when allowed, otherwise null.
                if ((configLocation == null) && (allowFirstWhenNoMatch))
                {
                    configLocation = Locations[0];
                }
            }

            return configLocation;
        }


        /// <summary>
        /// Gets pending log data of the specified location code from the config.
        /// </summary>
        public TdlLogReadData GetPendingLog(PendingLogRequest req, bool recalcLocalTime, out TdlLogReadResponseData.TdlLogReadResult errorCode)
        {
            // logData is returned on every path, failures included, so callers must check
            // errorCode before trusting its contents.
            var logData = new TdlLogReadData();

            if ((Locations == null) || (Locations.Length == 0))
            {
                // The result here is an empty TdlLogReadData, without even the list of available
                // locations.
                errorCode = TdlLogReadResponseData.TdlLogReadResult.NoLocations;

                return logData;
            }

            // Runs before AutomatedSPoints is read below, replacing a null list with an empty one.
            req.Validate();

            // Get available locations
            GetAvailableLocations(logData.AvailableLocations);

            // Get the configLocation for the specified location code
            var configLocation = GetLocation(req.LocationCode, false);

            // An unknown code fails instead of falling back to the first location, but
            // AvailableLocations is already filled for the caller.
            if (configLocation == null)
            {
                errorCode = TdlLogReadResponseData.TdlLogReadResult.InvalidLocation;

                return logData;
            }
            
            logData.TzOffset = configLocation.Tzoffset;
            logData.SelectedLocation = configLocation.LocationCd;

            if ((configLocation.LogEntries != null) && (configLocation.LogEntries.Length != 0))
            {
                // Only the first log entry's LogId is reported, however many entries the location
                // has.
                logData.LogId = configLocation.LogEntries[0].LogId;
            }

            // An empty Products map does not count as NoProducts; it passes through and ends in
            // Success with no units.
            if (configLocation.Products == null)
            {
                errorCode = TdlLogReadResponseData.TdlLogReadResult.NoProducts;

                return logData;
            }

            // Group products by storage unit
            var productsOfStorageUnit = new Dictionary<string, List<TdlConfigProduct>>();

            // Products whose item code has no matching item are dropped here and never reach the
            // schedule checks.
            foreach (KeyValuePair<string, TdlConfigProduct> product in configLocation.Products)
            {
                var pro = product.Value;
                var item = FindItem(itemCd : pro.Item);

                if (item != null)
                {
                    // The grouping key is item.StorageUnit under the dictionary's default
                    // case-sensitive comparison, so "Cooler" and "cooler" form two separate units.
                    if (!productsOfStorageUnit.ContainsKey(item.StorageUnit))
                    {
                        productsOfStorageUnit.Add(item.StorageUnit, new List<TdlConfigProduct>());
                    }

                    productsOfStorageUnit[item.StorageUnit].Add(pro);
                }
            }

            // We shouldn't use local system time but its time zone converted time.
            // e.g. When the device time is 04:15 (0415) in JST, 
            // local system time also gives 04:15 while the store time is 09:15 (0915) in EST.

            if (recalcLocalTime)
            {
                // Tzoffset is added to UTC as milliseconds, so an offset of -18000000 turns 14:15
                // UTC into 09:15. The value is written back into req, and the caller's request
                // object sees it.
                req.LocalTime = DateTime.UtcNow.AddMilliseconds(configLocation.Tzoffset);
            }

            // Hours before 5 count toward the previous day: 03:30 on a Tuesday becomes 03:30 on
            // Monday, and this shifted value is also stored back into req.
            if (req.LocalTime.Hour < 5)
            {
                req.LocalTime = req.LocalTime.AddDays(-1D);
            }

            // dow and hour are computed once here and shared by every product check below.
            int dow = TdlUtils.GetLogDow(req.LocalTime);
            int hour = TdlUtils.GetLogHour(req.LocalTime);


            // Loop storage units
            foreach (var kvp in productsOfStorageUnit)
            {
                // Storage units named RCV, in any letter case, are never logged.
                if ("RCV".Equals(kvp.Key, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                var unit = new TdlLogReadStorageUnit { Name = kvp.Key };
                // In equipment units every product gets the hour table check, not only the
                // automated ones.
                var isEquipmentUnit = unit.IsEquipmentUnit();

                // find existing logEntry for this storage unit
                TdlLogWriteDataV3 storageUnitLog = null;

                // The first log entry whose StorageUnit equals the key exactly, with case
                // counting, supplies earlier readings; without one, SamplingOrder falls back to 0.
                if (configLocation.LogEntries != null)
                {
                    foreach (TdlLogWriteDataV3 logItem in configLocation.LogEntries)
                    {
                        if (logItem.StorageUnit == kvp.Key)
                        {
                            storageUnitLog = logItem;

                            break;
                        }
                    }
                }

                // Iterate products of the storage unit
                foreach (TdlConfigProduct product in kvp.Value)
                {
                    var isProductAutomated = product.IsTempReadingAutomated;
                    TdlLogWriteDataSingleReadingV3 loggedTempPointReading = null;
                    string key1 = product.Item + ".0";
                    string key2 = product.Item + ".1";

                    // Readings are keyed as the item code plus a point suffix; ".0" is tried
                    // first, and ".1" only when ".0" is absent. A failed TryGetValue leaves the
                    // reading null, and the fallback lookup relies on that.
                    if ((storageUnitLog != null) && !storageUnitLog.logEntryMap.TryGetValue(key1, out loggedTempPointReading))
                    {
                        // The first one doesn't exist. Try '.1'.
                        storageUnitLog.logEntryMap.TryGetValue(key2, out loggedTempPointReading);
                    }

                    // Restore temp info of the product.
                    var item = FindItem(product.Item);

                    // A product whose item is unknown is skipped; this lookup repeats the one made
                    // during grouping.
                    if (item != null)
                    {
                        var isAutomated = item.IsTempReadingAutomated;

                        // A product is automated if both product and item are automated and the request lists the item.
                        bool isAutomatedProduct = (isProductAutomated && isAutomated) && req.AutomatedSPoints.Contains(item.ItemCd);

                        // Client requests skip automated products.
                        if ((req.RequestType == ETdlLogRequestType.Client) && (isAutomatedProduct))
                        {
                            continue;
                        }

                        // Server requests take only automated products.
                        if ((req.RequestType == ETdlLogRequestType.Server) && (!isAutomatedProduct))
                        {
                            continue;
                        }

                        // Request types other than Client and Server filter out neither kind of
                        // product. The value starts true so that products outside equipment units
                        // that are not automated skip the hour table and go straight to the daily
                        // schedule.
                        bool passedScheduleCheck = true;

                        // Check the equipment schedule for equipment units and automated products.
                        if (isEquipmentUnit || isAutomatedProduct)
                        {
                            // Checks only whether hour is in the table for the item code; for
                            // example, a DISHWASHER_R product passes at hour 11 or 23 and at no
                            // other hour.
                            passedScheduleCheck = CheckHouseEquipmentForLog(product, hour);
                        }

                        // Both checks must pass, and the daily schedule is evaluated only when the
                        // equipment check has not already failed.
                        if (passedScheduleCheck)
                        {
                            // Lastly examine daily schedule.
                            passedScheduleCheck = CheckProductScheduleForLog(product, dow, hour);
                        }

                        if (passedScheduleCheck)
                        {
                            // We don't need to check temperature values for "Room Temp" products.
                            var profile = FindProfile(item.Handling);
                            // Items without a profile, or whose profile has no temperature check,
                            // are dropped entirely even when their schedule matched.
                            if ((profile != null) && (profile.HasTempCheck))
                            {
                                // Profile limits pass through TemperatureUtils.ToCelsius after a
                                // float cast. SamplingOrder comes from the earlier reading and
                                // falls back to 0 when there is no reading or its value is null.
                                var unitItem = new TdlLogReadUnitItem
                                {
                                    ItemName = item.ItemName,
                                    MinTemperatureReq = TemperatureUtils.ToCelsius((float)profile.HoldMin),
                                    MaxTemperatureReq = TemperatureUtils.ToCelsius((float)profile.HoldMax),
                                    DangerTemperatureMin = TemperatureUtils.ToCelsius((float)profile.DangerMin),
                                    DangerTemperatureMax = TemperatureUtils.ToCelsius((float)profile.DangerMax),
                                    Seq = item.Seq,
                                    SamplingGroup = item.SamplingGroup,
                                    SamplingOrder = (loggedTempPointReading != null) ? loggedTempPointReading.SamplingOrder ?? 0 : 0
                                };

                                unitItem.SetItemCode(item.ItemCd);
                                unit.AddItem(unitItem);
                            }
                        }
                    }
                }

                unit.SetItemsOrder();

                // Units whose products were all filtered out are left out of the result.
                if (unit.GetAllLogItems().Count > 0)
                {
                    logData.Units.Add(unit);
                }
            }

            // Success is reported even when no unit qualified, so an empty Units list is a valid
            // outcome.
            errorCode = TdlLogReadResponseData.TdlLogReadResult.Success;

            return logData;
        }



        /// <summary>
        /// Gets available locations
        /// </summary>
        private void GetAvailableLocations(List<string> availableLocations)
        {
            // The list is cleared first so that a reused list holds only this config's codes;
            // codes are added in array order, duplicates included.
            availableLocations.Clear();

            if (Locations != null)
            {
                foreach (TdlConfigLocation location in Locations)
                {
                    availableLocations.Add(location.LocationCd);
                }
            }
        }


        /// <summary>
        /// Checks a daily schedule of a product for auto logging.
        /// </summary>
        private bool CheckProductScheduleForLog(TdlConfigProduct product, int dow, int hour)
        {
            // A product or an item without a weekly schedule is never scheduled. Only the
            // product's schedule is read below; the item's schedule is just tested for null.
            if ((product == null) || (product.WeeklySchedule == null))
            {
                return false;
            }

            var item = FindItem(itemCd: product.Item);

            if ((item == null) || (item.WeeklySchedule == null))
            {
                return false;
            }

            bool shouldBeSelected = false;

            try
            {
                // Iterate daily schedules
                foreach (var kvp in product.WeeklySchedule.DailySchedule)
                {
                    // The dictionary key is converted with StrUtils.CvtStrToInt and must equal
                    // dow, and the entry's own DayOfWeek must match dow as well.
                    if (StrUtils.CvtStrToInt(kvp.Key, -1) != dow)
                    {
                        continue;
                    }

                    TdlConfigDailySchedule dailySchedule = kvp.Value;

                    // Pass if dayOfWeek values match
                    if (dailySchedule.DayOfWeek == dow)
                    {
                        // Schedule by hours
                        if ((dailySchedule.StartHours != null) && (dailySchedule.EndHours != null))
                        {
                            // The range is inclusive: with StartHours 8 and EndHours 17, hour 17
                            // passes and 18 does not. It applies only when both ends are set; a
                            // single end falls through to FixedHours.
                            shouldBeSelected = ((dailySchedule.StartHours.GetValueOrDefault() <= hour) && (hour <= dailySchedule.EndHours.GetValueOrDefault()));

                            break;
                        }

                        // Schedule by fixed hours
                        if (string.IsNullOrWhiteSpace(dailySchedule.FixedHours))
                        {
                            // A matching day with no range and no fixed hours selects nothing.
                            break;
                        }

                        // A comma-separated list with empty entries dropped: "7,,11" checks 7 and
                        // 11, so hour 11 passes.
                        foreach (string scheduledHour in dailySchedule.FixedHours.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            if (StrUtils.CvtStrToInt(scheduledHour, -1) == hour)
                            {
                                shouldBeSelected = true;

                                break;
                            }
                        }

                        // The first day entry that matches ends the search whether or not the hour
                        // matched, so later entries for the same day are ignored.
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }

            // Any exception in the loop leaves the result false, since every assignment of true is
            // followed directly by a break.
            return shouldBeSelected;
        }


        /// <summary>
        /// Checks house equipment schedule for auto logging.
        /// </summary>
        private bool CheckHouseEquipmentForLog(TdlConfigProduct product, int hour)
        {
            // product.Item must be non-null, since GetEquipmentScheduledHours calls
            // ToUpperInvariant on it.
            return GetEquipmentScheduledHours(product.Item).Contains(hour);
        }


        /// <summary>
        /// Gets equipment scheduled hours for the specified item code.
        /// </summary>
        private static IEnumerable<int> GetEquipmentScheduledHours(string itemCode)
        {
            // This is the default table for any code not listed below. Matching ignores case
            // through ToUpperInvariant, so "dishwasher_w" selects the dishwasher table.
            var hours = ScheduledHoursEquipment;

            switch (itemCode.ToUpperInvariant())
            {
                case "DISHWASHER_R":
                case "DISHWASHER_W":
                    hours = ScheduledHoursDishwasher;
                    break;

                case "SANDWICH_UNIT":
                case "SANDWICH_UNIT2":
                    hours = ScheduledHoursSandwitchUnit;
                    break;
            }

            return hours;
        }



        public class PendingLogRequest
        {
            /// <summary>
            /// LocalTime starts from the machine clock; GetPendingLog replaces it with UTC plus the
            /// location offset only when recalcLocalTime is true.
            /// </summary>
            public PendingLogRequest()
            {
                LocationCode = "0000";
                LocalTime = DateTime.Now;
                RequestType = ETdlLogRequestType.Client;
                AutomatedSPoints = new List<string>();
            }

            public string LocationCode { get; set; }

            public DateTime LocalTime { get; set; }

            public ETdlLogRequestType RequestType { get; set; }

            public List<string> AutomatedSPoints { get; set; }

            /// <summary>
            /// Replaces a null AutomatedSPoints list with an empty one so the membership check in
            /// GetPendingLog cannot fail on null.
            /// </summary>
            public void Validate()
            {
                if (AutomatedSPoints == null)
                {
                    AutomatedSPoints = new List<string>();
                }
            }
        }
    }

    /// <summary>
    /// Active item code
    /// </summary>
    public class TdlConfigActiveItemCode
    {
        /// <summary>
        /// Item code
        /// </summary>
        public string ItemCd { get; set; }
    }

    /// <summary>
    /// Daily schedule: configuration element
    /// </summary>
    public class TdlConfigDailySchedule
    {
        /// <summary>
        /// Daily schedule ID
        /// </summary>
        [JsonProperty("dayScheduleId")]
        public int DayScheduleId { get; set; }

        /// <summary>
        /// Day of week
        /// </summary>
        [JsonProperty("dayOfWeek")]
        public int DayOfWeek { get; set; }


        /// <summary>
        /// Schedule's start hour
        /// </summary>
        [JsonProperty("startHours")]
        public int? StartHours { get; set; }


        /// <summary>
        /// Schedule's end hour
        /// </summary>
        [JsonProperty("endHours")]
        public int? EndHours { get; set; }

        /// <summary>
        /// Daily schedule description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Schedule date
        /// </summary>
        [JsonProperty("scheduleDate")]
        public object ScheduleDate { get; set; }

        /// <summary>
        /// Hours in which the schedule applies
        /// </summary>
        [JsonProperty("fixedHours")]
        public string FixedHours { get; set; }

        /// <summary>
        /// Initial quantity
        /// </summary>
        [JsonProperty("initialQty")]
        public object InitialQty { get; set; }

        /// <summary>
        /// Builds a label such as "Mo: from 8 to 17" for DayOfWeek 2 with hours 8 and 17, or
        /// "Su:7,11" for fixed hours. Fixed hours take priority over the range and are appended
        /// without a space.
        /// </summary>
        public string GetScheduleLabel()
        {
            var label = new StringBuilder();

            label.Append(NameOfWeek(DayOfWeek)).Append(":");

            if (!string.IsNullOrWhiteSpace(FixedHours))
            {
                // Fixed hours
                label.Append(FixedHours);
            }
            else
            {
                // Schedule time by hours
                if (StartHours != null)
                {
                    // Each bound is added only when present, so a schedule with only EndHours 17
                    // on day 2 renders as "Mo: to 17".
                    label.Append(" from ").Append(StartHours);
                }

                if (EndHours != null)
                {
                    label.Append(" to ").Append(EndHours);
                }
            }

            return label.ToString();
        }

        /// <summary>
        /// Maps 1 through 7 to the abbreviations Sunday through Saturday; any other value yields
        /// "?".
        /// </summary>
        private string NameOfWeek(int dayOfWeek)
        {
            string name = "?";

            switch (dayOfWeek)
            {
                case 1:
                    name = "Su";
                    break;

                case 2:
                    name = "Mo";
                    break;

                case 3:
                    name = "Tu";
                    break;

                case 4:
                    name = "We";
                    break;

                case 5:
                    name = "Th";
                    break;

                case 6:
                    name = "Fr";
                    break;

                case 7:
                    name = "Sa";
                    break;
            }

            return name;
        }
    }
    



}
