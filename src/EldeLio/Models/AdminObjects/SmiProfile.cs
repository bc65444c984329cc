/*
 * Describes a per-account profile that groups temperature tests, and builds a fixed set of default
 * profiles for a new account. The tests live in SmiTests and are stored as one JSON string:
 * SerializeSmiList turns the list into text, and DeserializeSmiList rebuilds it and replaces
 * whatever list was there. CreateDefaultSmiProfiles calls seven private builders in a set order.
 * Each builder returns a new profile holding a Statistics test followed by threshold tests made
 * through SmiTestFactory. The isCelsius flag picks between a Celsius and a Fahrenheit label and
 * threshold, but in both modes the stored Temperature is a Celsius figure.
 */
using System;
using System.Collections.Generic;
using EldeLio.Utils;
using Newtonsoft.Json;

namespace EldeLio.Models.AdminObjects
{
    public class SmiProfile
    {
        /// <summary>
        /// Every default builder in this class leaves this at 0, and AdminOrgMasterPKey too.
        /// </summary>
        public long PKey { get; set; }
        public int AdminOrgMasterPKey { get; set; }
        /// <summary>
        /// This is the only key the default builders fill, copied from the CreateDefaultSmiProfiles
        /// argument.
        /// </summary>
        public long AccountID { get; set; } 
        /// <summary>
        /// A byte, so values run from 0 to 255; the seven profiles returned by
        /// CreateDefaultSmiProfiles use 1 through 7.
        /// </summary>
        public byte DisplayOrder { get; set; }
        public bool Selectable { get; set; }

        /// <summary>
        /// Backing store for Description, declared as a private auto-property; Newtonsoft
        /// serializes only public members by default, so it is not written out alongside
        /// Description.
        /// </summary>
        private string _description { get; set; }
        public string Description
        {
            get {return _description;}
            // Every assignment goes through StrUtils.Left with a length of 50 before it is stored,
            // including the assignment Newtonsoft makes while deserializing.
            set { _description = StrUtils.Left(value, 50); }
        }

        public short ImageLink { get; set; }

        /// <summary>
        /// The default builders always set this to a new list; after DeserializeSmiList it is null
        /// for empty or unparseable input.
        /// </summary>
        public List<SmiTestTemperature> SmiTests { get; set; }

        /// <summary>
        /// Returns null rather than "[]" for a null or empty list, so an empty list comes back as
        /// null. SerializeSmiList gives null, and DeserializeSmiList(null) then leaves SmiTests
        /// null.
        /// </summary>
        public string SerializeSmiList()
        {
            if (SmiTests != null && SmiTests.Count > 0)
                return JsonConvert.SerializeObject(this.SmiTests);

            return null;
        }

        public void DeserializeSmiList(string jsonlist)
        {
            // Cleared first so that empty input or a failed parse leaves null instead of the
            // previous list.
            SmiTests = null;
            if (!String.IsNullOrEmpty(jsonlist))
            {
                try
                {
                    // Assignment happens only after a full parse. On malformed JSON the message
                    // goes to the console and the exception is swallowed, so the caller sees no
                    // error and SmiTests stays null.
                    SmiTests = JsonConvert.DeserializeObject<List<SmiTestTemperature>>(jsonlist);
                }
                catch (Exception e) { System.Console.WriteLine(e.Message); }
            }
        }

        /// <summary>
        /// Builds seven new profile objects for one account on each call, so changing one result
        /// does not affect lists returned to other callers.
        /// </summary>
        public static List<SmiProfile> CreateDefaultSmiProfiles(long AccountID, bool isCelsius)
        {
            var list = new List<SmiProfile>();

            list.Add(SmiProfile.DefaultSmiProfileFreshBeef(AccountID, isCelsius));
            list.Add(SmiProfile.DefaultSmiProfileFreshPoultry(AccountID, isCelsius));
            list.Add(SmiProfile.DefaultSmiProfileProduce(AccountID, isCelsius));
            list.Add(SmiProfile.DefaultSmiProfileBananas(AccountID, isCelsius));
            list.Add(SmiProfile.DefaultSmiProfilePineapples(AccountID, isCelsius));
            // Frozen (DisplayOrder 7) is added before Cooler (DisplayOrder 6), so list position
            // and DisplayOrder disagree for these two.
            list.Add(SmiProfile.DefaultSmiProfileFrozen(AccountID, isCelsius));
            list.Add(SmiProfile.DefaultSmiProfileCooler(AccountID, isCelsius));

            return list;
        }

        private static SmiProfile DefaultSmiProfileSeafood(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 1;
            sp.Selectable = true;
            sp.Description = "HACCP Seafood";
            sp.ImageLink = 8;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "4 hrs above 5C" : "4 hrs cumulative above 40F",   IsCelsius ? 5 : 4.44444M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Cumulative,   240));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr above 20C" : "1 hrs cumulative above 70F", IsCelsius ? 20 : 21.1111M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Cumulative,   60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileTomatoes(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 1;
            sp.Selectable = true;
            sp.Description = "Tomatoes";
            sp.ImageLink = 5;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "4 hrs cumulative above 15C" : "4 hrs cumulative above 60F", IsCelsius ? 15 : 15.556M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Cumulative, 240));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr cumulative below 0C" : "1 hr cumulative below 32F",   IsCelsius ? 0 : 0, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Cumulative, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileIceCream(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 1;
            sp.Selectable = true;
            sp.Description = "Ice Cream";
            sp.ImageLink = 13;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "4 hrs cumulative above -18C" : "4 hrs cumulative above 0F",  IsCelsius ? -18 : -17.7778M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Cumulative, 240));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr cumulative above 0C" : "1 hr cumulative above 32F",    IsCelsius ? 0 : 0, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Cumulative, 60));

            return sp;
        }

        /// <summary>
        /// Like the other builders, it puts the Statistics test first, then an upper and a lower
        /// limit, both Consecutive over 60 minutes.
        /// </summary>
        private static SmiProfile DefaultSmiProfileFreshBeef(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 1;
            sp.Selectable = true;
            sp.Description = "Beef";
            sp.ImageLink = 11;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // In Fahrenheit mode the threshold is the label's Fahrenheit figure converted to
            // Celsius: (39 - 32) x 5 / 9 = 3.88889. The two modes therefore differ slightly, 4 in
            // Celsius mode and 3.88889 in Fahrenheit.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 4C" : "1 hr consecutive above 39F", IsCelsius ? 4 : 3.88889M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            // 31F gives (31 - 32) x 5 / 9 = -0.555556, while Celsius mode uses 0.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below 0C" : "1 hr consecutive below 31F",   IsCelsius ? 0 : -0.555556M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileFreshPoultry(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 2;
            sp.Selectable = true;
            sp.Description = "Poultry";
            sp.ImageLink = 6;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 2C" : "1 hr consecutive above 36F", IsCelsius ? 2 : 2.22222M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below -4C" : "1 hr consecutive below 24F",  IsCelsius ? -4 : -4.44444M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileProduce(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 3;
            sp.Selectable = true;
            sp.Description = "Produce";
            sp.ImageLink = 5;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // 41F is exactly 5C, so both modes store the same threshold of 5.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 5C" : "1 hr consecutive above 41F", IsCelsius ? 5 : 5M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below 0C" : "1 hr consecutive below 31F",  IsCelsius ? 0 : -0.555556M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileBananas(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 4;
            sp.Selectable = true;
            sp.Description = "Bananas";
            sp.ImageLink = 13;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // The upper and lower limits bracket 13C to 17C. In Fahrenheit mode 63F and 55F
            // convert to 17.2222 and 12.7778.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 17C" : "1 hr consecutive above 63F", IsCelsius ? 17 : 17.2222M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below 13C" : "1 hr consecutive below 55F",  IsCelsius ? 13 : 12.7778M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfilePineapples(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 5;
            sp.Selectable = true;
            sp.Description = "Pineapples";
            sp.ImageLink = 1;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // 51F converts to 10.5556, so the Fahrenheit-mode upper limit sits about 0.44 below
            // the Celsius 11.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 11C" : "1 hr consecutive above 51F", IsCelsius ? 11 : 10.5556M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below 4C" : "1 hr consecutive below 39F",   IsCelsius ? 4 : 3.88889M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        private static SmiProfile DefaultSmiProfileCooler(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 6;
            sp.Selectable = true;
            sp.Description = "Cooler";
            sp.ImageLink = 2;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // Same two tests and thresholds as the Beef profile; only DisplayOrder, Description
            // and ImageLink differ.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above 4C" : "1 hr consecutive above 39F", IsCelsius ? 4 : 3.88889M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive below 0C" : "1 hr consecutive below 31F",   IsCelsius ? 0 : -0.555556M, SmiTestTemperature.ECheckMethod.Below, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

        /// <summary>
        /// The only profile returned by CreateDefaultSmiProfiles that has a single threshold test
        /// and no lower limit.
        /// </summary>
        private static SmiProfile DefaultSmiProfileFrozen(long AccountID, bool IsCelsius)
        {
            var sp = new SmiProfile();
            sp.AccountID = AccountID;
            sp.DisplayOrder = 7;
            sp.Selectable = true;
            sp.Description = "Frozen";
            sp.ImageLink = 1;
            sp.SmiTests = new List<SmiTestTemperature>();

            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureStatisticsTest("Statistics"));
            // 14F is exactly -10C, so both modes store -10.
            sp.SmiTests.Add(SmiTestFactory.BuildTemperatureTest(IsCelsius ? "1 hr consecutive above -10C" : "1 hr consecutive above 14F",  IsCelsius ? -10 : -10M, SmiTestTemperature.ECheckMethod.Above, SmiTestTemperature.ECalcMethod.Consecutive, 60));

            return sp;
        }

    }
}
