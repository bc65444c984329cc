/*
 * Holds translation entries keyed by language ID and translation code. The read request carries
 * the same fields without PKey, and the response lists the entries.
 */
using System.Collections.Generic;


namespace EldeLio.Models.AdminObjects
{
    public class Languages
    {
        public int PKey
        {
            get;
            set;
        }

        public byte LanguageID
        {
            get;
            set;
        }

        public string TranslationCode
        {
            get;
            set;
        }
        public string TranslationText
        {
            get;
            set;
        }
    }

    public class LanguagesReadRequest
    {
        public byte LanguageID
        {
            get;
            set;
        }

        public string TranslationCode
        {
            get;
            set;
        }

        public string TranslationText
        {
            get;
            set;
        }

    }

    public class LanguagesReadResponse
    {
        public LanguagesReadResponse()
        {
            // The list starts empty, so code reading an unfilled response iterates nothing instead
            // of meeting null.
            this.Languages = new List<Models.AdminObjects.Languages>();
        }
        public List<Models.AdminObjects.Languages> Languages
        {
            get;
            set;
        }
    }
}
