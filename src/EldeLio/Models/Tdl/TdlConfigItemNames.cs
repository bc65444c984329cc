/*
 * Holds an item's English and French names and picks one by language code. Both constructors keep
 * the names non-empty: French falls back to English, and English falls back to "noname".
 */
using System;
using Newtonsoft.Json;

namespace EldeLio.Models.Tdl
{
    public class TdlConfigItemNames
    {
        [JsonProperty("fr")]
        public string Fr { get; set; }

        [JsonProperty("en")]
        public string En { get; set; }

        /// <summary>
        /// Gives both En and Fr the value "noname". Newtonsoft uses this constructor, so names
        /// missing from the JSON keep that value.
        /// </summary>
        public TdlConfigItemNames()
            : this( "" )
        {
        }

        public TdlConfigItemNames( string en, string fr = null )
        {
            if(string.IsNullOrEmpty( en ) )
                en = "noname";

            if( string.IsNullOrEmpty( fr ) )
                fr = en;

            En = en;
            Fr = fr;
        }

        /// <summary>
        /// languageCode must not be null, because Equals is called on it.
        /// </summary>
        public string GetName( string languageCode = "en" )
        {
            if( languageCode.Equals( "fr", StringComparison.InvariantCultureIgnoreCase ) )
                return Fr;

            return En;
        }
    }
}
