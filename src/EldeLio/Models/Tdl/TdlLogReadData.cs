/*
 * Holds one temperature log being read and filled in: header fields, the locations to choose from,
 * and storage units whose items each hold up to two readings. Units are found with FindUnit by
 * case-insensitive name, which the item queries, MarkUnitsAsSaved and the demo builders all use.
 * UpdateLogProperties stamps the header before saving. AddDemoProducts followed by
 * SimulateTemperatures builds a full sample log with random readings and default actions.
 */
using System;
using System.Collections.Generic;
using EldeLio.Tdl;
using EldeLio.Utils;

namespace EldeLio.Models.Tdl
{
    public class TdlLogReadData
    {
        /// <summary>
        /// Nullable. The constructor starts it as null, sets StatusCd to "C", sets the other header
        /// numbers to 0 and leaves the header strings empty.
        /// </summary>
        public long?  LogId              { get; set; }
        public long   ScheduleDate       { get; set; }
        public string StatusCd           { get; set; }
        public long   StartDateTime      { get; set; }
        public long   CompletedDateTime  { get; set; }
        public string CompletedUserId    { get; set; }
        public string Comments           { get; set; }
        public string ActionCd           { get; set; }
        public int    ScheduleTime       { get; set; }
        public int    TzOffset           { get; set; }

        public List<string>           AvailableLocations { get; set; }
        public string                 SelectedLocation   { get; set; }
        public List<TdlLogReadStorageUnit> Units         { get; set; }

        public TdlLogReadData()
        {
            LogId             = null;
            ScheduleDate      = 0;
            StatusCd          = "C";
            StartDateTime     = 0;
            CompletedDateTime = 0;
            CompletedUserId   = String.Empty;
            Comments          = String.Empty;
            ActionCd          = String.Empty;
            ScheduleTime      = 0;
            TzOffset          = 0;

            AvailableLocations = new List<string>();
            SelectedLocation = String.Empty;
            Units = new List<TdlLogReadStorageUnit>();
        }

        /// <summary>
        /// Empties only Units and AvailableLocations; the header fields and SelectedLocation keep
        /// their values.
        /// </summary>
        public void Clear()
        {
            Units.Clear();
            AvailableLocations.Clear();
        }

        /// <summary>
        /// Lists only the names of units that hold at least one item, in Units order, so a unit
        /// with no items never appears.
        /// </summary>
        public List<string> GetNamesOfUnits()
        {
            var retList = new List<string>();
            foreach( var unit in Units )
            {
                if(unit.GetAllLogItems().Count > 0)
                    retList.Add( unit.Name );
            }

            return retList;
        }

        /// <summary>
        /// Returns the unit's own LogItems list, so changes to it affect the unit. An unknown name
        /// gets a new empty list rather than null.
        /// </summary>
        public List<TdlLogReadUnitItem> GetUnitItems( string unitName )
        {
            var unit = FindUnit( unitName );
            if( unit != null )
                return unit.GetAllLogItems();

            return new List<TdlLogReadUnitItem>();
        }

        /// <summary>
        /// Flattens all units' items into a new list, first in unit order and then in item order.
        /// The list is new, but the item objects are shared.
        /// </summary>
        public List<TdlLogReadUnitItem> GetAllItems()
        {
            var retList = new List<TdlLogReadUnitItem>();
            foreach(var unit in Units)
                retList.AddRange( unit.LogItems );

            return retList;
        }

        /// <summary>
        /// Matches names case-insensitively and returns the first unit found, so "chu" finds "CHU".
        /// Returns null when no unit matches.
        /// </summary>
        public TdlLogReadStorageUnit FindUnit( string unitName )
        {
            foreach( var unit in Units )
            {
                if( unit.Name.Equals( unitName, StringComparison.InvariantCultureIgnoreCase ) )
                    return unit;
            }

            return null;
        }

        /// <summary>
        /// Stamps the header from one moment. ScheduleDate uses only the date part of dt.
        /// StartDateTime uses dt itself, moved one day later when the hour from GetLogHour is above
        /// 24. Both are converted with tzOffset. The completion time equals the start time, the
        /// status is "C", and comments and action are cleared.
        /// </summary>
        public void UpdateLogProperties(DateTime dt, string userId, int tzOffset)
        {
            int    logHour = TdlUtils.GetLogHour( dt );

            ScheduleDate      = TdlUtils.GetDateTimeEpochMs( dt.Date, tzOffset );
            StatusCd          = "C";
            StartDateTime     = TdlUtils.GetDateTimeEpochMs( dt.AddDays( logHour > 24 ? 1 : 0 ), tzOffset );
            CompletedDateTime = StartDateTime;
            CompletedUserId   = userId;
            Comments          = String.Empty;
            ActionCd          = String.Empty;
            ScheduleTime      = logHour;
        }

        /// <summary>
        /// A null or empty list does nothing, and names that match no unit are skipped.
        /// </summary>
        public void MarkUnitsAsSaved(List<string> list)
        {
            if( list == null || list.Count == 0 )
                return;

            foreach( var unitName in list )
            {
                var unit = FindUnit( unitName );
                if( unit != null )
                    unit.IsSaved = true;
            }
        }

        /// <summary>
        /// Each unit drops the items that have no measurement at insert 0.
        /// </summary>
        public void RemoveItemsWithNoTemperature()
        {
            foreach( var unit in Units )
                unit.RemoveItemsWithNoTemperature();
        }

        /// <summary>
        /// Replaces Units with a fixed sample set. Units are created in order of first use, so they
        /// come out as CHU, HHU, BOH, HHC, FOH. Limits are passed as min, max, danger min and
        /// danger max.
        /// </summary>
        public void AddDemoProducts()
        {
            if(Units == null)
                Units = new List<TdlLogReadStorageUnit>();

            // Clear the list.
            Units.Clear();

            // chiller
            AddDemoLogItem( "CHU", "Mozzarella Cheese", "Tranches de fromage Mozzarella", "CHEESE_MOZZARELLA", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Plain Cream Cheese", "Fromage à la crème - nature", "CREAM_CHEESE_PLAIN", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Extreme Italian Deli Meats", "Viande de charcuterie Extrême Italienne", "ITALIAN_DELI", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Four Cheese Blend", "Mélange de quatre fromages", "CHEESE_BLEND", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Herb & Garlic Cream Cheese", "Fromage à la crème - fines herbes et ail", "CREAM_CHEESE_HERB_GARLIC", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Plain Light Cream Cheese", "Fromage à la crème - nature léger", "CREAM_CHEESE_PLAIN_LT", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Cheddar Cheese", "Tranches de fromage cheddar", "CHEESE_CHEDDAR", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Strawberry Light Cream Cheese", "Fromage à la crème - fraises léger", "CREAM_CHEESE_STRAWBERRY", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Swiss Cheese", "Tranches de fromage suisse", "CHEESE_SWISS", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Garden Vegetable Cream Cheese", "Fromage à la crème aux légumes du jardin", "CREAM_CHEESE_GARDEN", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Processed/American Cheese", "Tranches de fromage fondu", "CHEESE_AMERICAN", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Shredded Cheddar Cheese", "Fromage cheddar râpé", "CHEESE_CHEDDAR_SHRED", -999, 39.9, 40, -999 );
            AddDemoLogItem( "CHU", "Chicken Salad", "Salade de poulet", "CHICKEN_SALAD", -999, 39.9, 40, -999 );

            // hot holding
            AddDemoLogItem( "HHU", "Chili", "Chili", "CHILI_12", 165, 175, -999, 140 );
            AddDemoLogItem( "HHU", "Chicken Noodle Soup", "Poulet et nouilles", "SOUP_CHICKEN_NOODLE_12", 165, 175, -999, 140 );
            AddDemoLogItem( "HHU", "French Onion Soup", "Soupe à l'oignon", "SOUP_FRENCH_ONION_12", 165, 175, -999, 140 );
            AddDemoLogItem( "HHU", "Cream of Broccoli Soup", "Crème de brocoli", "SOUP_CREAM_BROCCOLI_12", 165, 175, -999, 140 );

            // bOH
            AddDemoLogItem( "BOH", "Freezer #1 (Exterior/Reach-in)", "Congélateur no 1 (extérieur/armoire)", "FREEZER_E_REACHIN_1", -999, 0, 0, -999 );
            AddDemoLogItem( "BOH", "Fridge #1 (Exterior/Walk-in)", "Réfrigérateur no 1 (extérieur/chambre)", "FRIDGE_E_WALKIN_1", -999, 39.9, 40, -999 );
            AddDemoLogItem( "BOH", "Dishwasher (Wash Cycle)", "Lave-vaisselle (cycle de lavage)","DISHWASHER_W", 150, -999, 0, 150 );
            AddDemoLogItem( "BOH", "Dishwasher (Rinse Cycle)", "Lave-vaisselle (cycle de rinçage)", "DISHWASHER_R", 180, -999, 0, 180 );

            // hot Cooking
            AddDemoLogItem( "HHC", "Chicken Strips", "Poulet (lanières)", "CHICKEN_STRIPS", 165, 175, -999, 165 );
            AddDemoLogItem( "HHC", "Sauteed Mushrooms", "Champignons sautés", "SAUTEED_MUSHROOM", 165, 175, -999, 165 );
            AddDemoLogItem( "HHC", "Sausage", "Saucisse", "SAUSAGE", 165, 175, -999, 165 );
            AddDemoLogItem( "HHC", "Egg Patties", "Galettes d'oeuf", "EGG_PATTY", 165, 175, -999, 165 );
            AddDemoLogItem( "HHC", "Onions & Pepper Mix", "Onions & Pepper Mix", "ONION_PEPPER_MIX", 165, 175, -999, 165 );
            AddDemoLogItem( "HHC", "Steak", "Steak", "STEAK", 165, 175, -999, 165 );

            // fOH
            AddDemoLogItem( "FOH", "Iced Cappuccino Machine", "Machine à cappuccino glacé", "ICED_CAPP", -999, 39.9, 40, -999 );
            AddDemoLogItem( "FOH", "Sandwich Unit", "Comptoir à sandwiches", "SANDWICH_UNIT", -999, 39.9, 40, -999 );
            AddDemoLogItem( "FOH", "Neutral Base Machine", "Machine à base neutre", "NEUTRAL_BASE", -999, 39.9, 40, -999 );
        }

        /// <summary>
        /// Finds or creates the named unit, then appends an item whose four limits are each cast to
        /// float and passed through TemperatureUtils.ToCelsius.
        /// </summary>
        private void AddDemoLogItem(string unitName, string nameEn, string nameFr, string itemCd, double minTemp, double maxTemp, double dangerMin, double dangerMax  )
        {
            var unit = FindUnit( unitName );

            // Unit name has not been found i.e. this is a new unit. Create one.
            if( unit == null )
            {
                unit = new TdlLogReadStorageUnit { Name = unitName };
                Units.Add( unit );
            }

            // Add to the unit.
            var item = new TdlLogReadUnitItem
            {
                ItemName = new TdlConfigItemNames( nameEn, nameFr ),
                MinTemperatureReq = TemperatureUtils.ToCelsius( (float) minTemp ),
                MaxTemperatureReq = TemperatureUtils.ToCelsius( (float) maxTemp ),
                DangerTemperatureMin = TemperatureUtils.ToCelsius( (float) dangerMin ),
                DangerTemperatureMax = TemperatureUtils.ToCelsius( (float) dangerMax )
            };

            item.SetItemCode( itemCd );

            unit.AddItem( item );
        }

        /// <summary>
        /// Gives every insert of every item in each non-empty unit a random reading. It then sets
        /// that insert's action from the resulting thermal state, overwriting any earlier action.
        /// </summary>
        public void SimulateTemperatures()
        {
            var unitList = GetNamesOfUnits();
            var rand = new Random();
            foreach(var unitName in unitList)
            {
                var unit = FindUnit( unitName );
                if( unit != null )
                {
                    foreach( var item in unit.GetAllLogItems() )
                    {
                        for( int insert = 0; insert < TdlLogReadUnitItem.MaxInserts; insert++ )
                        {
                            // The offset NextDouble()*8-6 lies in [-6, 2). Holding items subtract
                            // it from the minimum, so a minimum of 74 gives a reading from just
                            // over 72 up to 80. Chilling items add it to the maximum.
                            float temp;

                            // Only inserts after the first can be left empty. Next(10) returns 0
                            // to 9, so 8 or 9, two chances in ten, give -999.
                            if( insert > 0 && rand.Next( 10 ) > 7 )
                            {
                                // no temp
                                temp = -999f;

                            }
                            else if( TemperatureUtils.IsTempValid( item.MinTemperatureReq ) ) // holding
                            {
                                // random between 2 degrees below and 6 degrees above min temp requested.
                                temp = item.MinTemperatureReq - (float) (rand.NextDouble() * 8 - 6);
                            }
                            else if( TemperatureUtils.IsTempValid( item.MaxTemperatureReq ) ) // chilling
                            {
                                // random between 6 degrees below and 2 degrees above max temp requested
                                temp = item.MaxTemperatureReq + (float) (rand.NextDouble() * 8 - 6);
                            }
                            else
                            {
                                // no temp requirement
                                // make it between -5 and 5
                                temp = (float) (rand.NextDouble() * 10 - 5);
                            }

                            item.SetMeasuredTemp( insert, temp, true );

                            // The state comes from comparing this reading with the item's min and
                            // max requirements. GetThermalStateDefaultAction turns that state into
                            // the action code, which replaces the default "E" on insert 1.
                            var state = item.CheckTemperaturePass( insert );
                            item.ActionCd[insert] = TdlUtils.GetThermalStateDefaultAction( state );
                        }
                    }
                }
            }
        }
    }
}
