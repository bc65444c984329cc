/*
 * Models a weekly schedule read from JSON, with an id, a description and a map of daily schedules,
 * and builds one display label from the daily entries.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigDefaultSchedule
    {
        [JsonProperty("weekScheduleId")]
        public int WeekScheduleId { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("dailySchedule")]
        public Dictionary<string, TdlConfigDailySchedule> DailySchedule { get; set; }

        /// <summary>
        /// Joins each daily schedule's label with ", " in the dictionary's key order, so labels "A"
        /// and "B" give "A, B". An empty map gives an empty string and a null map gives "N/A".
        /// </summary>
        public string GetSchedulesLabel()
        {
            if( DailySchedule != null )
            {
                var sb = new StringBuilder();
                foreach( var key in DailySchedule.Keys )
                {
                    if( sb.Length > 0 )
                        sb.Append( ", " );

                    sb.Append( DailySchedule[key].GetScheduleLabel() );
                }

                return sb.ToString();
            }

            return "N/A";
        }
    }
}
