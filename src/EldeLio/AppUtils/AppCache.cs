/*
 * Holds the client's shared in-memory state in static fields: the signed-in user, system state,
 * settings, location data such as units, SPoint items and gateways, and the alerts reached through
 * them, plus profiles, data ranges and planner lists. Other code fills the lists by assigning the
 * fields or calling the setters, and the lookup methods here search them one by one, returning
 * null, an empty list or a placeholder when nothing matches. Settings and images are kept as
 * one-line JSON files in the user's personal folder. LoadSettings replaces the default Settings
 * built by the static constructor, and SaveHbImages and PersistProbeState write the settings file
 * again through SaveSettings.
 */
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;
using EldeLio.Models.FsmObjects;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;

namespace EldeLio.AppUtils
{
    public static class AppCache
    {
        /// <summary>
        /// Both file names are joined to the Personal special folder by the load and save methods,
        /// so the files sit side by side and each holds one line of JSON.
        /// </summary>
        private const string SettingsFile = "EvteVikClient.cfg";
        private const string HBImagesFile = "EvteVikImages.cfg";

        public static HBUser HbUser { get; set; }
        public static HBSystemState HBSystemState;

        public static AppSettings Settings { get; private set; }

        /// <summary>
        /// Must be assigned before GetEntityFlatTreeSelectedContainer is called, because that
        /// method reads OrgID and ListHBContainers from it without a null check.
        /// </summary>
        public static EntityFlatTreeData EntityFlatTree;
        /// <summary>
        /// A value of zero or below means nothing is selected; GetEntityFlatTreeSelectedContainer
        /// then stores the tree's OrgID here, so the organisation becomes the selection from then
        /// on.
        /// </summary>
        public static long EntityFlatTreeSelectedId;
        public static HBContainer TopContainer = null;

        public static EntityDetailsResponseData EntityDetails = null;
        public static List<HBContainer> AllUnits;
        public static List<SPointListItem> AllSPoints;
        public static List<GatewaysListItem> AllGPoints;
        public static OrgStatusResponseData OrgStatus = null;
        public static List<HBImage> HbImages = null;
        public static List<SelListItem> CommonSelList = null;
        public static List<CannedNote> CannedNotes = null;
        public static List<DataRange> DataRanges = null;
        /// <summary>
        /// Set only through SetSpProfiles; the single-profile getters treat null as not loaded and
        /// return null or a default value.
        /// </summary>
        private static List<SPointProfile> m_spProfiles = null;
        private static List<SmiProfile> m_smiProfiles = null;
        // FSM Planner
        public static List<FsmAdminActionable> MasterOrgActionables = null;
        public static List<FsmAdminCorrectiveAction> CorrectiveActions = null;
        public static List<FsmAdminUserGroup> UserGroups = null;

        public static HBContainerTree LocationContainersTree = null;

        /// <summary>
        /// The three point and unit lists start empty, so the loops in the alert and lookup methods
        /// run without a null check before data arrives. The fields set to null here mean "not
        /// loaded", which is why HasCannedNotes, FindDataRange, GetActionable and FindUserGroup
        /// check for null first.
        /// </summary>
        static AppCache()
        {
            HbUser = new HBUser();
            HBSystemState = new HBSystemState();

            TopContainer = null;

            EntityDetails = null;
            OrgStatus = null;
            CommonSelList = null;
            CannedNotes = null;
            DataRanges = null;
            MasterOrgActionables = null;
            CorrectiveActions = null;
            UserGroups = null;
            LocationContainersTree = null;

            AllUnits = new List<HBContainer>();
            AllSPoints = new List<SPointListItem>();
            AllGPoints = new List<GatewaysListItem>();
            HbImages = new List<HBImage>();

            // Gives callers a usable Settings object even before LoadSettings runs; LoadSettings
            // replaces it.
            Settings = new AppSettings();
        }

        // Utility methods

        public static bool HasCannedNotes()
        {
            // A null list and an empty list both count as having no notes.
            return (CannedNotes != null && CannedNotes.Count > 0);
        }

        public static HBContainer GetUnit(string descriptionId)
        {
            HBContainer unit = null;
            if (AllUnits != null && !string.IsNullOrWhiteSpace(descriptionId))
            {
                // Both the input and each stored DescriptionID are trimmed and compared ignoring
                // case, so " u12 " matches a unit whose DescriptionID is "U12". The first match in
                // list order wins.
                descriptionId = descriptionId.Trim();
                foreach (HBContainer aUnit in AllUnits)
                {
                    if (aUnit.DescriptionID.Trim().Equals(descriptionId,
                                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        unit = aUnit;
                        break;
                    }
                }
            }
            return unit;
        }

        public static string GetUnitDescription(string descriptionId)
        {
            HBContainer unit = GetUnit(descriptionId);
            if (unit != null)
            {
                return unit.Description;
            }
            // Fallback label when no unit matches: an input of "7" gives "Unit 7".
            return "Unit " + descriptionId;
        }

        public static SPointListItem FindSPoint(long pKey)
        {
            // Linear search on SPDetails.SPointPkey; the first match is returned, and null if none
            // matches.
            foreach (SPointListItem SPItem in AllSPoints)
            {
                if (SPItem.SPDetails.SPointPkey == pKey)
                {
                    return SPItem;
                }
            }
            return null;
        }

        /// <summary>
        /// AllSPoints is reset to an empty list here, so FindSPoint, the alert methods and
        /// FindAlert find nothing until it is assigned again.
        /// </summary>
        public static void ClearLocationData()
        {
            EntityDetails = null;
            LocationContainersTree = null;
            AllSPoints = new List<SPointListItem>();
            OrgStatus = null;
        }

        public static HBContainer GetEntityFlatTreeSelectedContainer()
        {
            if (EntityFlatTreeSelectedId <= 0)
            {
                EntityFlatTreeSelectedId = EntityFlatTree.OrgID;
            }
            // Returns null when no container in the flat list has the selected Pkey.
            return EntityFlatTree.ListHBContainers.Find(a => (a.Pkey == EntityFlatTreeSelectedId));
        }

        ///////////////////// SPPRofiles
        public static List<SPointProfile> GetSpProfiles(bool selectableOnly)
        {
            if (selectableOnly)
            {
                // With selectableOnly set, FindAll builds a new list. Otherwise the cached list
                // itself is returned, so a caller that edits it changes the cache.
                return m_spProfiles.FindAll(p => (p.Selectable == true));
            }
            return m_spProfiles;
        }

        public static void SetSpProfiles(List<SPointProfile> profiles)
        {
            m_spProfiles = profiles;
        }

        // Find SP Profile from reading.speedProfileMode
        public static SPointProfile GetSpProfile(long? profilePKey)
        {
            // A null key or profiles that were never set both give null, the same as a key that
            // matches nothing.
            if (profilePKey == null || m_spProfiles == null)
            {
                return null;
            }
            return m_spProfiles.Find(a => (a.PKey == profilePKey));
        }

        // get the SPProfileSubtype as suggested by the speedprofile.image key
        public static int GetSpProfileSubtype(long? profilePKey)
        {
            // Defaults to subtype 1 when profiles are not loaded, the key is null or no profile
            // matches; otherwise the matching profile's ImageLink is cast to int.
            int subType = 1;
            if (m_spProfiles != null && profilePKey != null)
            {
                SPointProfile profile = m_spProfiles.Find(a => (a.PKey == profilePKey));
                if (profile != null)
                    subType = (int)profile.ImageLink;
            }
            return subType;
        }

        public static string GetSpProfileName(long? profilePKey)
        {
            // The "???" placeholder is returned for a null key, unloaded profiles or no match.
            string name = "???";
            if (m_spProfiles != null && profilePKey != null)
            {
                SPointProfile profile = m_spProfiles.Find(a => (a.PKey == profilePKey));
                if (profile != null)
                    name = profile.Description;
            }
            return name;
        }

        /////////////////// SMIProfiles
        public static void SetSmiProfiles(List<SmiProfile> smiProfiles)
        {
            m_smiProfiles = smiProfiles;
        }

        public static List<SmiProfile> GetSmiProfiles(bool selectableOnly)
        {
            if (selectableOnly)
            {
                // As with the SPoint profiles, FindAll returns a new list, while the unfiltered
                // call hands back the cached list itself.
                return m_smiProfiles.FindAll(p => (p.Selectable == true));
            }
            return m_smiProfiles;
        }

        public static int GetSmiProfilesCount()
        {
            return m_smiProfiles.Count;
        }

        public static SmiProfile GetSmiProfile(int smiProfilePkey)
        {
            // First profile whose PKey equals the int key is returned; null when none matches.
            foreach (SmiProfile p in m_smiProfiles)
            {
                if (p.PKey == smiProfilePkey)
                    return p;
            }
            return null;
        }

        //////////////////////////////

        public static void LoadSettings()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(folder, SettingsFile);

            // Stays empty if the file is missing or cannot be read, because read errors are
            // swallowed below and control moves on to deserialising.
            string jSon = string.Empty;
            // Read the file
            try
            {
                using (var streamReader = new StreamReader(filePath))
                {
                    // Only the first line is read, which matches SaveSettings writing the whole
                    // JSON with a single WriteLine.
                    jSon = streamReader.ReadLine();
                    streamReader.Close();
                }
            }
            catch (Exception)
            {
            }
            // Deserialise the file
            try
            {
                // A missing file, an unreadable file or bad JSON all end in the catch below, which
                // falls back to default settings. Newtonsoft returns null for empty input, so
                // reading Password then throws and is caught there too.
                Settings = Newtonsoft.Json.JsonConvert.DeserializeObject<AppSettings>(jSon);
                if (!string.IsNullOrEmpty(Settings.Password))
                {
                    // The password is stored encrypted on disk and held decrypted in memory;
                    // SaveSettings encrypts it again when it writes.
                    Settings.Password = Utils.CryptUtils.DecryptString(Settings.Password);
                }
            }
            catch (Exception)
            {
                Settings = new AppSettings();
            }

            // Runs on both loaded and default settings, so later code sees validated values either
            // way.
            Settings.Validate();
            // Add Simulated, randomly generated LocalAddress. Only do this once
            if (Settings.LocalAddress == 0 || Settings.LocalAddress == 2199023255552)
            {
                Settings.LocalAddress = Utils.AddressUtils.GetSimulatedMacAddress();
                SaveSettings();
            }
        }

        public static void SaveSettings()
        {
            // Settings is serialised while Password holds the encrypted text, and the plain value
            // is put back straight after. The in-memory settings therefore stay decrypted, while
            // the file gets the encrypted form.
            string password = Settings.Password;
            Settings.Password = Utils.CryptUtils.EncryptString(password);
            string jSon = Newtonsoft.Json.JsonConvert.SerializeObject(Settings);
            Settings.Password = password;

            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(folder, SettingsFile);
            try
            {
                // StreamWriter replaces the file's contents. Write errors are swallowed, so
                // callers cannot tell whether the save worked.
                using (var streamWriter = new StreamWriter(filePath))
                {
                    streamWriter.WriteLine(jSon);
                    streamWriter.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public static void LoadHbImages()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(folder, HBImagesFile);

            string jSon = string.Empty;
            // Read the file
            try
            {
                using (var streamReader = new StreamReader(filePath))
                {
                    jSon = streamReader.ReadLine();
                    streamReader.Close();
                }
            }
            catch (Exception)
            {
            }
            // Deserialise the file
            try
            {
                // A missing file, bad JSON or an empty list all leave HbImages null and reset
                // HbImagesDate to the zero-tick DateTime. That date change is held in memory only;
                // it is written out by the next SaveSettings.
                HbImages = Newtonsoft.Json.JsonConvert.DeserializeObject<List<HBImage>>(jSon);
                if (HbImages == null || HbImages.Count <= 0)
                {
                    HbImages = null;
                    Settings.HbImagesDate = new DateTime(0);
                }
            }
            catch (Exception)
            {
                HbImages = null;
                Settings.HbImagesDate = new DateTime(0);
            }
        }

        public static void SaveHbImages(List<HBImage> images, DateTime imagesDate)
        {
            // The in-memory list is replaced before the write, so it holds the new images even if
            // writing the file fails.
            HbImages = images;
            string jSon = Newtonsoft.Json.JsonConvert.SerializeObject(HbImages);

            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string filePath = Path.Combine(folder, HBImagesFile);
            try
            {
                using (var streamWriter = new StreamWriter(filePath))
                {
                    streamWriter.WriteLine(jSon);
                    streamWriter.Close();
                    // Reached only after WriteLine succeeds, so the stored images date and the
                    // settings file move forward only when the images file was written. Saving
                    // images therefore also rewrites the settings file.
                    Settings.HbImagesDate = imagesDate;
                    SaveSettings();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds one item per alert, all SPoint alerts first and then gateway alerts, each with
        /// key 0 and the alert in Data. With unit DescriptionID "3" and SP DescriptionID "7" the
        /// label is "SP3-7"; a gateway with DescriptionID "12" gives "GP12". Points whose
        /// AlertsList is null add nothing.
        /// </summary>
        public static List<SelListItem> GetListOfAllAlerts()
        {
            List<SelListItem> alertItems = new List<SelListItem>();

            foreach (SPointListItem SPItem in AllSPoints)
            {
                SPDetails details = SPItem.SPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        HBContainer container = SPItem.Container;
                        string displayString = string.Format("SP{0}-{1}", container.DescriptionID,
                                                    details.SP.DescriptionID);
                        SelListItem alertItem = new SelListItem(0, displayString);
                        alertItem.Data = anAlert;
                        alertItems.Add(alertItem);
                    }
                }
            }

            foreach (GatewaysListItem GPItem in AllGPoints)
            {
                GPDetails details = GPItem.GPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        string displayString = string.Format("GP{0}", details.GP.DescriptionID);
                        SelListItem alertItem = new SelListItem(0, displayString) { Data = anAlert };
                        alertItems.Add(alertItem);
                    }
                }
            }

            return alertItems;
        }

        /// <summary>
        /// Walks the points in the same order as GetListOfAllAlerts, so if the lists don't change
        /// between the two calls, the keys line up index for index with that list's items.
        /// Duplicate keys are kept.
        /// </summary>
        public static List<long> GetAllAlertsPKeys()
        {
            List<long> alertsPKeys = new List<long>();

            foreach (SPointListItem SPItem in AllSPoints)
            {
                SPDetails details = SPItem.SPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        alertsPKeys.Add(anAlert.PKey);
                    }
                }
            }

            foreach (GatewaysListItem GPItem in AllGPoints)
            {
                GPDetails details = GPItem.GPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        alertsPKeys.Add(anAlert.PKey);
                    }
                }
            }

            return alertsPKeys;
        }

        /// <summary>
        /// Update our local copy of alert info gleaned from an outside source
        /// </summary>
        public static void UpdateAlertData(long pKey, Alert newAlert)
        {
            // An unknown key is ignored. Only the message and acknowledgement fields are copied
            // onto the cached alert; its other fields stay as they were.
            Alert alert = FindAlert(pKey);
            if (alert != null)
            {
                alert.AlertShortMessage = newAlert.AlertShortMessage;
                alert.AlertMessage = newAlert.AlertMessage;
                alert.AckTime = newAlert.AckTime;
                alert.AckExpiryTime = newAlert.AckExpiryTime;
                alert.AckUserPKey = newAlert.AckUserPKey;
                alert.AckNotes = newAlert.AckNotes;
            }
        }

        public static Alert FindAlert(long pKey)
        {
            // fallback for setting asset when there is no crossref
            foreach (SPointListItem SPItem in AllSPoints)
            {
                SPDetails details = SPItem.SPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        if (anAlert.PKey == pKey)
                        {
                            if (string.IsNullOrEmpty(anAlert.Asset))
                            {
                                HBContainer container = SPItem.Container;
                                anAlert.Asset = string.Format("SP{0}-{1}", container.DescriptionID,
                                                                details.SP.DescriptionID);
                            }
                            return anAlert;
                        }
                    }
                }
            }

            // fallback for setting asset when there is no crossref
            foreach (GatewaysListItem GPItem in AllGPoints)
            {
                GPDetails details = GPItem.GPDetails;
                if (details.AlertsList != null)
                {
                    foreach (Alert anAlert in details.AlertsList)
                    {
                        if (anAlert.PKey == pKey)
                        {
                            if (string.IsNullOrEmpty(anAlert.Asset))
                            {
                                anAlert.Asset = string.Format("GP{0}", details.GP.DescriptionID);
                            }
                            return anAlert;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// A save happens only when something changed. For example, with LastUsedProbe 5 and
        /// battery 80, a call with probe 9 and battery 60 first stores 9 with level 0; the second
        /// check then matches probe 9 and stores 60. A probe address of 0 skips the first block,
        /// and it updates the level only if LastUsedProbe is also 0.
        /// </summary>
        public static void PersistProbeState(long probeAddress, int batteryLevel, bool viewCelsius)
        {
            bool settingsChanged = false;
            // if a probe has been used, then clear down it's battery level to avoid
            // false positives of a "known" battery level when there has been none "seen"
            if (probeAddress > 0 && probeAddress != Settings.LastUsedProbe)
            {
                Settings.LastUsedProbe = probeAddress;
                Settings.LastUsedProbeBatteryLevel = 0;
                settingsChanged = true;
            }
            if (probeAddress == Settings.LastUsedProbe &&
                Settings.LastUsedProbeBatteryLevel != batteryLevel)
            {
                Settings.LastUsedProbeBatteryLevel = batteryLevel;
                settingsChanged = true;
            }
            if (viewCelsius != Settings.UseCelsius)
            {
                Settings.UseCelsius = viewCelsius;
                settingsChanged = true;
            }
            if (settingsChanged)
            {
                SaveSettings();
            }
        }

        /// <summary>
        /// Unlike the overload above, this one leaves LastUsedProbeBatteryLevel unchanged, even
        /// when the probe changes.
        /// </summary>
        public static void PersistProbeState(long probeAddress, bool viewCelsius)
        {
            bool settingsChanged = false;
            if (probeAddress > 0 && probeAddress != Settings.LastUsedProbe)
            {
                Settings.LastUsedProbe = probeAddress;
                settingsChanged = true;
            }
            if (viewCelsius != Settings.UseCelsius)
            {
                Settings.UseCelsius = viewCelsius;
                settingsChanged = true;
            }
            if (settingsChanged)
            {
                SaveSettings();
            }
        }

        public static DataRange FindDataRange(int? pKey)
        {
            // A null key or unloaded ranges give null; otherwise the first range with the same
            // PKey is returned.
            if (pKey == null || DataRanges == null)
            {
                return null;
            }
            DataRange range = null;
            foreach (DataRange dr in DataRanges)
            {
                if (dr.PKey == (int)pKey)
                {
                    range = dr;
                    break;
                }
            }
            return range;
        }

        /// <summary>
        /// Return the matching Actionabale for the action provided. Or NULL if not found
        /// </summary>
        public static FsmAdminActionable GetActionable(string descriptionId)
        {
            FsmAdminActionable actionable = null;
            // Uses the same trimmed, case-insensitive DescriptionID match as GetUnit, and the
            // first match wins.
            if (MasterOrgActionables != null && !string.IsNullOrWhiteSpace(descriptionId))
            {
                descriptionId = descriptionId.Trim();
                foreach (FsmAdminActionable anActionable in MasterOrgActionables)
                {
                    if (anActionable.DescriptionID.Trim().Equals(descriptionId,
                                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        actionable = anActionable;
                        break;
                    }
                }
            }
            return actionable;
        }

        // Currently the numbers are low (~20) so we just search in memory
        public static List<FsmAdminCorrectiveAction> GetCorrectiveActions(string categoryId)
        {
            // Always returns a list, which is empty when nothing is loaded or the category is
            // blank. Only the input is trimmed; CategoryDescriptionID is compared as stored, so
            // stored surrounding spaces prevent a match.
            List<FsmAdminCorrectiveAction> actions = new List<FsmAdminCorrectiveAction>();
            if (CorrectiveActions != null && CorrectiveActions.Count > 0
                && !string.IsNullOrWhiteSpace(categoryId))
            {
                categoryId = categoryId.Trim();
                foreach (FsmAdminCorrectiveAction anAction in CorrectiveActions)
                {
                    if (categoryId.Equals(anAction.CategoryDescriptionID,
                                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        actions.Add(anAction);
                    }
                }
            }

            return actions;
        }


        public static FsmAdminUserGroup FindUserGroup(long pKey)
        {
            // Stays null when UserGroups is not loaded or no group has the key; otherwise it holds
            // the first match.
            FsmAdminUserGroup group = null;
            if (UserGroups != null)
            {
                foreach (FsmAdminUserGroup aGroup in UserGroups)
                {
                    if (aGroup.PKey == pKey)
                    {
                        group = aGroup;
                        break;
                    }
                }
            }
            return group;
        }
    }
}
