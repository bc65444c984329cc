/*
 * Loads the translation table for the chosen language from an embedded text resource and registers
 * each pair through Xlt.AddEntry after calling Xlt.Initialize. French selects the "fr" resource,
 * and every other language value selects "en".
 */
using EldeLio.Utils;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using StrUtils = EldeLio.Utils.StrUtils;

namespace ColdChain
{
    /// <summary>
    /// Application language cache and initializer.
    /// </summary>
    public static class AppLang
    {

        /// <summary>
        /// The resource name is built from a fixed prefix. For example, French gives
        /// "ColdChain.Droid.Lang_fr.txt", which is looked up in the assembly that holds LoginPage.
        /// </summary>
        public static void ApplyLanguage(EldeLio.Models.AdminObjects.ELanguage languageCode)
        {
            Xlt.Initialize();
            Assembly assembly = typeof(LoginPage).GetTypeInfo().Assembly;

            //Read from a text file resource containing the language translations
            string assemblyName = string.Empty;
            assemblyName = "ColdChain.Droid.";

            string fileName = string.Empty;
            if (languageCode == EldeLio.Models.AdminObjects.ELanguage.French)
            {
                fileName = "fr";
            }
            else
            {
                fileName = "en";
            }
            string resourceName = string.Format("{0}Lang_{1}.txt", assemblyName, fileName);
            string strLanguage = string.Empty;
            // A missing resource or a read failure leaves strLanguage empty, so no entries are
            // added after Xlt.Initialize.
            try
            {
                Stream st = assembly.GetManifestResourceStream(resourceName);
                if (st != null)
                {
                    using (StreamReader reader = new StreamReader(st, Encoding.GetEncoding("iso-8859-1")))
                    {
                        strLanguage = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception)
            {
            }
            if (!string.IsNullOrWhiteSpace(strLanguage))
            {
                foreach (string line in strLanguage.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each non-empty line is split around its first comma into a key and the text
                    // from pos + 1 on. pos > 0 skips lines with no comma or with a comma at the
                    // very start.
                    int pos = line.IndexOf(',');
                    if (pos > 0)
                    {
                        string en = StrUtils.Left(line, pos).Trim();
                        if (!string.IsNullOrEmpty(en))
                        {
                            string translated = StrUtils.From(line, pos + 1).Trim();
                            Xlt.AddEntry(en, translated);
                        }
                    }
                }
            }
        }
    }
}
