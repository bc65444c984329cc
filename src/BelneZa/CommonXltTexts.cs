using EldeLio.Utils;

namespace BelneZa
{
    // common things that go stale if localization is not yet initialized
    public static class CommonXltTexts
    {
        // ReSharper disable UnusedAutoPropertyAccessor.Global
        public static string Empty { get; private set; }

        /// <summary>
        /// Every label is read once in the static constructor. It stays as it is until Initialize
        /// is called again after the language changes.
        /// </summary>
        public static string Missed { get; private set; }

        public static string Yes { get; private set; }

        public static string No { get; private set; }

        public static string Na { get; private set; }

       // ReSharper restore UnusedAutoPropertyAccessor.Global

        // static stuff always initialized at class first use
        static CommonXltTexts()
        {
            // This runs on first use, which may come before translations load; Initialize must
            // then be called again.
            Initialize();
        }

        public static void Initialize()
        {
            Empty = Xlt.M("QUICKTEMP_EMPTY", "Empty");
            Missed = Xlt.M("WORD_MISSED", "Missed");
            Yes = Xlt.M("WORD_YES", "Yes");
            No = Xlt.M("WORD_NO", "No");
            Na = Xlt.M("WORD_NA", "N/A");
        }

        public static string GetTemperatureLabel(float? temp, bool isCelsius)
        {
            // Empty and Missed are the translated texts used for an empty or missed reading.
            return TemperatureUtils.GetTemperatureLabel(temp, isCelsius, false, CommonXltTexts.Empty, CommonXltTexts.Missed);
        }
    }
}
