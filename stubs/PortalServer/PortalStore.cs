// Stand-in for the portal's database: what portal-data.json holds, loaded at start, plus what
// clients create or change while the stand-in runs (kept in memory only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.SrcObjects;
using EldeLio.Models.Tdl;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PortalServer
{
    public class PortalUser
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public HBUser User { get; set; }
    }

    /// <summary>Readings of one storage point, one every StepMinutes, the last one at End.</summary>
    public class TempSeries
    {
        public long SPointPkey { get; set; }
        public DateTime End { get; set; }
        public int StepMinutes { get; set; }
        public List<decimal> Values { get; set; }
    }

    /// <summary>A temperature-log location of the outside log service, as the portal relays it.</summary>
    public class TdlLocation
    {
        public string LocationCd { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public TdlLogReadData Data { get; set; }
    }

    public class Upload
    {
        public SourceDataDetails Details;
        public byte[] Bytes;
    }

    public class Session
    {
        public Guid Token;
        public HBUser User;
        public int Minutes;
        public DateTime Expiry;
    }

    public class PortalStore
    {
        /// <summary>Dates in the data file count from this moment, which is mapped to the time the store loads.</summary>
        public static readonly DateTime DataEpoch = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public List<PortalUser> Users { get; set; }
        public List<HBTimeZone> TimeZones { get; set; }
        public List<HBContainer> Containers { get; set; }
        public List<SPDetails> SPoints { get; set; }
        public List<GPDetails> GPoints { get; set; }
        public List<Alert> Alerts { get; set; }
        public List<TempSeries> TempSeries { get; set; }
        public List<SPSampleTemperature> SampleTemperatures { get; set; }
        public List<Smi> Smis { get; set; }
        public List<SmiNote> SmiNotes { get; set; }
        public List<TdlLocation> TdlLocations { get; set; }
        public HBSystemState SystemState { get; set; }
        /// <summary>Rows of the plain lookup and log tables, as the routes answer them, by table name.</summary>
        public Dictionary<string, List<JObject>> Tables { get; set; }

        [JsonIgnore] public List<SPTemperature> Temperatures = new List<SPTemperature>();
        [JsonIgnore] public List<Upload> Uploads = new List<Upload>();
        [JsonIgnore] public Dictionary<Guid, Session> Sessions = new Dictionary<Guid, Session>();
        private long m_nextKey = 900000;

        public static readonly JsonSerializerSettings JsonIn = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };

        public static PortalStore Load(string path)
        {
            JToken root;
            using (var reader = new JsonTextReader(File.OpenText(path)) { DateTimeZoneHandling = DateTimeZoneHandling.Utc })
            {
                root = JToken.ReadFrom(reader);
            }
            var now = DateTime.UtcNow;
            ShiftDates(root, new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0, DateTimeKind.Utc) - DataEpoch);

            var store = root.ToObject<PortalStore>(JsonSerializer.Create(JsonIn));
            foreach (var s in store.TempSeries)
            {
                for (int i = 0; i < s.Values.Count; i++)
                {
                    store.Temperatures.Add(new SPTemperature
                    {
                        Pkey = store.NextKey(),
                        SPointPkey = s.SPointPkey,
                        Timestamp = s.End.AddMinutes(-s.StepMinutes * (s.Values.Count - 1 - i)),
                        Temperature = s.Values[i],
                        Code = (byte)SPTemperature.CodeReason.Interval
                    });
                }
            }
            return store;
        }

        private static void ShiftDates(JToken token, TimeSpan shift)
        {
            if (token is JValue v && v.Type == JTokenType.Date)
            {
                v.Value = ((DateTime)v.Value).Add(shift);
                return;
            }
            foreach (var child in token.Children())
            {
                ShiftDates(child, shift);
            }
        }

        public long NextKey()
        {
            return ++m_nextKey;
        }

        public List<JObject> Table(string name)
        {
            List<JObject> rows;
            if (!Tables.TryGetValue(name, out rows))
            {
                rows = new List<JObject>();
                Tables[name] = rows;
            }
            return rows;
        }

        public HBContainer Container(long pkey)
        {
            return Containers.Find(c => c.Pkey == pkey);
        }

        /// <summary>The organisation that holds the container (or the container itself when none does).</summary>
        public long OrgOf(long pkey)
        {
            for (var c = Container(pkey); c != null && c.ParentContainerPkey != c.Pkey; c = Container(c.ParentContainerPkey ?? -1))
            {
                if (c.Type == (byte)HBContainerType.Org)
                    return c.Pkey;
            }
            return pkey;
        }

        /// <summary>The container and every container below it.</summary>
        public List<HBContainer> Subtree(long pkey)
        {
            var res = new List<HBContainer>();
            var top = Container(pkey);
            if (top != null)
            {
                res.Add(top);
                for (int i = 0; i < res.Count; i++)
                {
                    res.AddRange(Containers.Where(c => c.ParentContainerPkey == res[i].Pkey));
                }
            }
            return res;
        }

        public SPDetails SPoint(long pkey)
        {
            return SPoints.Find(s => s.SPointPkey == pkey);
        }

        public PortalUser User(long pkey)
        {
            return Users.Find(u => u.User.PKey == pkey);
        }

        /// <summary>The account's offset from UTC now, from its time zone (TzID is an IANA name).</summary>
        public TimeZoneOffsetResponseData TzOffset(HBContainer c)
        {
            var res = new TimeZoneOffsetResponseData { UTCOffset = TimeSpan.Zero, TzAbbrev = "UTC" };
            var tz = TimeZones.Find(t => t.PKey == c.AdministrativeProperties.TimeZonePkey);
            try
            {
                var info = TimeZoneInfo.FindSystemTimeZoneById(tz.TzID);
                res.UTCOffset = info.GetUtcOffset(DateTime.UtcNow);
                res.TzAbbrev = info.IsDaylightSavingTime(DateTime.UtcNow) ? tz.TzDayAbbrev : tz.TzStdAbbrev;
                res.TzFound = true;
            }
            catch (Exception)
            {
                res.TzFound = false;
            }
            return res;
        }

        /// <summary>Automatic readings and sample temperatures of a point in [from, to], oldest first.</summary>
        public List<KeyValuePair<DateTime, decimal>> Readings(long spPkey, DateTime from, DateTime to)
        {
            return Temperatures.Where(t => t.SPointPkey == spPkey && t.Timestamp != null)
                .Select(t => new KeyValuePair<DateTime, decimal>(t.Timestamp.Value, t.Temperature))
                .Concat(SampleTemperatures.Where(t => t.SPointPkey == spPkey)
                    .Select(t => new KeyValuePair<DateTime, decimal>(t.SampleTime, t.Temperature)))
                .Where(r => r.Key >= from && r.Key <= to)
                .OrderBy(r => r.Key).ToList();
        }
    }
}
