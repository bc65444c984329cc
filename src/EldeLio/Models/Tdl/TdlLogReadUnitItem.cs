/*
 * Models one item in a storage unit with up to MaxInserts readings. Each reading has a
 * temperature, an action code, and display text and image slots, all kept in parallel arrays. The
 * constructor sizes the arrays and SetDefaults marks every reading empty. The temperature checks
 * validate the insert index before delegating to TemperatureUtils. The properties ending in 0 and
 * 1 are UI shortcuts into these arrays and are left out of JSON.
 */
using System;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlLogReadUnitItem
    {
        /// <summary>
        /// Sets the length of all four per-insert arrays. The shortcut properties for inserts 0 and
        /// 1 need it to stay at least 2.
        /// </summary>
        public const int MaxInserts = 2;

        public TdlConfigItemNames ItemName { get; set; }
        public string ItemCode { get; set; }
        public int Seq { get; set; }

        public float    MinTemperatureReq    { get; set; }
        public float    MaxTemperatureReq    { get; set; }
        public float    DangerTemperatureMin { get; set; }
        public float    DangerTemperatureMax { get; set; }

        public float[]  MeasuredTemp         { get; set; }
        public String[] ActionCd             { get; set; }
        public bool     ReadOnly             { get; set; }

        public TdlSamplingGroup SamplingGroup { get; set; }
        public int SamplingOrder { get; set; }
        public bool DispIsVisible { get; set; }

        // These items are displayed by the UI.

        [JsonIgnore]
        public bool   DispTwoTemps       { get; set; }

        [JsonIgnore]
        public string DispItemName       { get; set; }

        [JsonIgnore]
        public string DispItemImageSource { get; set; }

        [JsonIgnore]
        public String[] DispMeasuredTemp { get; set; }

        [JsonIgnore]
        public String[] DispTempImageSource { get; set; }

        /// <summary>
        /// Shortcut to MeasuredTemp[0]. These indexed properties throw if their array is unset or
        /// shorter than the index.
        /// </summary>
        [JsonIgnore]
        public float MeasuredTemp0
        {
            get { return MeasuredTemp[0]; }
            set { MeasuredTemp[0] = value; }
        }

        [JsonIgnore]
        public String ActionCd0
        {
            get { return ActionCd[0]; }
            set { ActionCd[0] = value; }
        }

        [JsonIgnore]
        public string DispMeasuredTemp0
        {
            get { return DispMeasuredTemp[0]; }
            set { DispMeasuredTemp[0] = value; }
        }

        [JsonIgnore]
        public string DispTempImageSource0
        {
            get { return DispTempImageSource[0]; }
            set { DispTempImageSource[0] = value; }
        }

        [JsonIgnore]
        public float MeasuredTemp1
        {
            get { return MeasuredTemp[1]; }
            set { MeasuredTemp[1] = value; }
        }

        [JsonIgnore]
        public String ActionCd1
        {
            get { return ActionCd[1]; }
            set { ActionCd[1] = value; }
        }

        [JsonIgnore]
        public string DispMeasuredTemp1
        {
            get { return DispMeasuredTemp[1]; }
            set { DispMeasuredTemp[1] = value; }
        }

        [JsonIgnore]
        public string DispTempImageSource1
        {
            get { return DispTempImageSource[1]; }
            set { DispTempImageSource[1] = value; }
        }

        public TdlLogReadUnitItem()
        {
            MeasuredTemp = new float[MaxInserts];
            ActionCd = new String[MaxInserts];
            DispMeasuredTemp = new string[MaxInserts];
            DispTempImageSource = new string[MaxInserts];

            SetDefaults();
        }

        /// <summary>
        /// Resets the read-only and visibility flags and every reading, but leaves the two display
        /// arrays untouched.
        /// </summary>
        public void SetDefaults()
        {
            ReadOnly = false;
            DispIsVisible = false;

            // Set all temps to empty.
            for( int insert = 0; insert < MaxInserts; insert++ )
            {
                MeasuredTemp[insert] = -999f;
                // Insert 0 gets a null action while later inserts get "E", so HasMeasurement
                // treats insert 1 as already measured on a fresh item.
                ActionCd[insert] = insert > 0 ? "E" : null;
            }
        }

        public void SetItemCode(string itemCd )
        {
            ItemCode = itemCd;
        }

        public bool IsInsertIndexValid(int insert)
        {
            return insert >= 0 && insert < MaxInserts;
        }

        /// <summary>
        /// An index outside 0 to MaxInserts-1 is ignored without error.
        /// </summary>
        public void SetMeasuredTemp( int insert, float temp, bool showCelsius )
        {
            if(IsInsertIndexValid(insert))
                MeasuredTemp[insert] = temp;
        }

        public bool HasTemp(int insert)
        {
            return IsInsertIndexValid( insert ) && TemperatureUtils.IsTempValid( MeasuredTemp[insert] );
        }

        /// <summary>
        /// Unlike HasTemp, this counts an action code of "E" even with no valid temperature. A
        /// fresh item therefore gives false for insert 0 and true for insert 1.
        /// </summary>
        public bool HasMeasurement(int insert)
        {
            return IsInsertIndexValid( insert ) && (TemperatureUtils.IsTempValid( MeasuredTemp[insert] ) || ActionCd[insert] == "E");
        }

        /// <summary>
        /// An out-of-range insert gives NA instead of throwing.
        /// </summary>
        public TemperatureUtils.EThermalState CheckTemperaturePass(int insert)
        {
            if( IsInsertIndexValid( insert ) )
                return TemperatureUtils.CheckTemperaturePass( MeasuredTemp[insert], MinTemperatureReq, MaxTemperatureReq );

            return TemperatureUtils.EThermalState.NA;
        }
    }
}
