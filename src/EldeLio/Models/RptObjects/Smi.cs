/*
 * Defines the Smi record and the request and response shapes that carry it, its notes and its
 * reads, starts, ends, graphs and master lookups. Smi and SmiCreateRequestData set the same
 * defaults when constructed. Text setters pass values through StrUtils.Left before storing them,
 * so the limit applies on every assignment, including copies made by UpdateFrom. Test results move
 * as a JSON string: SerializeTestResults writes the list and DeserializeTestResults rebuilds it,
 * and empty or failing input ends as null. SmiTemperaturePoint keeps a list of flags per key and
 * creates that storage on first use.
 */
using System;
using System.Collections.Generic;
using EldeLio.Utils;
using EldeLio.Models.TrObjects;
using Newtonsoft.Json;

namespace EldeLio.Models.RptObjects
{
    public class Smi
    {
        #region Constant

        /// <summary>
        /// Default for MinimumTripMins in both Smi and SmiCreateRequestData; this int constant can
        /// be assigned to a short property because 45 fits in a short.
        /// </summary>
        public const int DftMinimumTripDurationMins = 45;

        #endregion

        #region Enums

        public enum ESmiVerdict { NotCalculated, Pass, Fail, PassPartial, FailPartial, FailNoData };
        /// <summary>
        /// Numbering starts at 1, so 0 has no named member; an Smi built by the copy constructor
        /// keeps 0 here because UpdateFrom does not copy StartMethod.
        /// </summary>
        public enum EStartMethod : byte { UserSpecifiedDateTime = 1, AutoDeparture };
        public enum ESmiCertLevel { Unknown, EndedAndNotCertified, EndedAndCertified };
        public enum EReleaseState { InProgress, AutoReleased, AutoRejected, ManuallyReleased, ManuallyRejected };

        #endregion

        #region Local Properties

        public int Pkey { get; set; }
        public long AccountContainerPkey { get; set; }
        public DateTime CreationDate { get; set; }
        public EStartMethod StartMethod { get; set; }  // 1 User specified dates-times entered by client (smi filter by date and time)
                                                       //2 Auto detect device moving & stationary (smi filter by serial number)

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public long? SPointPkey { get; set; }
        private string _tripIDF { get; set; }
        public string TripIDF
        {
            get
            {
                return _tripIDF;
            }
            set
            {
                // Every assignment, including the one in UpdateFrom, stores what
                // StrUtils.Left(value, 50) returns rather than the raw input.
                _tripIDF = StrUtils.Left(value, 50);
            }
        }
        private string _driverIDF { get; set; }



        /// <summary>
        /// Reads and writes _driverIDF; no other property exposes that field, so Origin is the only
        /// way in.
        /// </summary>
        public string Origin
        {  //2021-08-24 Shipment model uses Origin instead of driver IDF
            get
            {
                return _driverIDF;
            }
            set
            {
                _driverIDF = StrUtils.Left(value, 50);
            }
        }
        private string _manifestIDF { get; set; }
        public string ManifestIDF
        {
            get
            {
                return _manifestIDF;
            }
            set
            {
                _manifestIDF = StrUtils.Left(value, 50);
            }
        }
        public bool IsDeleted { get; set; }
        public long DeviceID { get; set; }
        public int SmiProfilePkey { get; set; }

        public short CalcOffsetMins { get; set; } // Offset in minutes  -- from UTC

        public List<SmiTestResult> TestResults { get; set; }  // Local, loaded after the smi record

        /// <summary>
        /// The initializer runs for both constructors, so a copied Smi also starts as NotCalculated
        /// even though UpdateFrom does not copy Verdict.
        /// </summary>
        public ESmiVerdict Verdict { get; set; } = ESmiVerdict.NotCalculated;

        public EReleaseState ReleaseState { get; set; }  // 2021-08-24 Shipment model uses ReleaseState

        /// <summary>
        /// Null and empty lists both give null rather than "[]", so a round trip through
        /// DeserializeTestResults turns an empty list into null.
        /// </summary>
        public string SerializeTestResults()
        {
            if (TestResults != null && TestResults.Count > 0)
                return JsonConvert.SerializeObject(TestResults);

            return null;
        }
        public void DeserializeTestResults(string jsonlist)
        {
            // Clearing first means that empty input or a parse failure leaves TestResults null
            // instead of keeping the previous list.
            TestResults = null;
            if (!string.IsNullOrEmpty(jsonlist))
            {
                try
                {
                    // Json.NET returns null for the text "null", so that input also leaves
                    // TestResults null.
                    TestResults = JsonConvert.DeserializeObject<List<SmiTestResult>>(jsonlist);
                }
                catch (Exception e)
                {
                    // The exception is not rethrown; after its message is printed, TestResults
                    // stays null, the same state as for empty input.
                    System.Console.WriteLine(e.Message);
                }
            }
        }

        /// <summary>
        /// Neither constructor nor UpdateFrom touches this list, so it stays null until a caller
        /// sets it.
        /// </summary>
        public List<SmiTemperaturePoint> TemperaturePoints { get; set; }
        public ESmiCertLevel CertLevel { get; set; }
        public DateTime? CertDate { get; set; }
        public long? CertUserPkey { get; set; }
        public long DestinationContainerPkey { get; set; }
        /// <summary>
        /// Unlike SmiCreateRequestData.Destination, this property has no setter logic and stores
        /// the value unchanged.
        /// </summary>
        public string Destination { get; set; }
        /// <summary>
        /// Nullable here and in the area key below, while SmiCreateRequestData declares both as
        /// plain int.
        /// </summary>
        public int? DestinationLocationPKey { get; set; }
        public int? DestinationLocationAreaPKey { get; set; }
        public int? SmiMasterPKey { get; set; }
        public EShipmentLeg ShipmentLeg { get; set; }
        public short MinimumTripMins { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// StartMethod, MinimumTripMins, ReleaseState and ShipmentLeg match the defaults in
        /// SmiCreateRequestData's constructor; IsDeleted, Verdict, CertLevel and
        /// DestinationContainerPkey restate their type or initializer defaults.
        /// </summary>
        public Smi()
        {
            IsDeleted = false;
            StartMethod = EStartMethod.UserSpecifiedDateTime;
            Verdict = ESmiVerdict.NotCalculated;
            CertLevel = ESmiCertLevel.Unknown;
            DestinationContainerPkey = 0;

            MinimumTripMins = DftMinimumTripDurationMins;
            ReleaseState = EReleaseState.InProgress;
            ShipmentLeg = EShipmentLeg.Single;
        }
        /// <summary>
        /// Only what UpdateFrom copies is set; every other member keeps its type default instead of
        /// the values the parameterless constructor assigns, so StartMethod stays 0.
        /// </summary>
        public Smi(Smi smi)
        {
            UpdateFrom(smi);
        }
        /// <summary>
        /// Copies identity, dates, leg and master key, trip text, device, destination container and
        /// minimum trip length; verdict, certification, release state, profile, offset, destination
        /// text and location keys, test results and temperature points keep their current values. A
        /// null smi throws NullReferenceException on the first copy, and the three text values pass
        /// through their setters again.
        /// </summary>
        public void UpdateFrom(Smi smi)
        {
            Pkey = smi.Pkey;
            AccountContainerPkey = smi.AccountContainerPkey;
            CreationDate = smi.CreationDate;
            StartDate = smi.StartDate;
            EndDate = smi.EndDate;
            ShipmentLeg = smi.ShipmentLeg;
            SmiMasterPKey = smi.SmiMasterPKey;
            SPointPkey = smi.SPointPkey;
            TripIDF = smi.TripIDF;
            Origin = smi.Origin;
            ManifestIDF = smi.ManifestIDF;
            IsDeleted = smi.IsDeleted;
            DeviceID = smi.DeviceID;
            DestinationContainerPkey = smi.DestinationContainerPkey;
            MinimumTripMins = smi.MinimumTripMins;
        }

        #endregion
    }

    /// <summary>
    /// Input for creating an Smi; the constructor applies the same StartMethod, ShipmentLeg,
    /// MinimumTripMins and ReleaseState defaults as Smi, so an untouched request matches a new Smi
    /// on those members.
    /// </summary>
    public class SmiCreateRequestData
    {
        public Smi.EStartMethod StartMethod { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public int? SmiMasterPKey { get; set; }
        public EShipmentLeg ShipmentLeg { get; set; }  // 1=Single, 2=Segment, 3=EndPoint

        private string _tripIDF { get; set; }
        public string TripIDF
        {
            get
            {
                return _tripIDF;
            }
            set
            {
                _tripIDF = StrUtils.Left(value, 50);
            }
        }
        public long AccountContainerPkey { get; set; }  //the account context
        public long DeviceID { get; set; }
        public short StartOffsetMins { get; set; }  // Minutes
        private string _origin { get; set; }
        public string Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                _origin = StrUtils.Left(value, 50);
            }
        }
        private string _manifestIDF { get; set; }
        public string ManifestIDF
        {
            get
            {
                return _manifestIDF;
            }
            set
            {
                _manifestIDF = StrUtils.Left(value, 50);
            }
        }

        public int SmiProfilePkey { get; set; }
        public long DestinationContainerPkey { get; set; }
        private string m_destination;
        public string Destination
        {
            get
            {
                return m_destination;
            }
            set
            {
                // Passes through StrUtils.Left with 50, whereas Smi.Destination stores its value
                // as given.
                m_destination = StrUtils.Left(value, 50);
            }
        }
        /// <summary>
        /// Non-nullable here while the matching Smi properties are int?, so a value that is never
        /// set arrives as 0.
        /// </summary>
        public int DestinationLocationPKey { get; set; }
        public int DestinationLocationAreaPKey { get; set; }
        public short MinimumTripMins { get; set; }

        public Smi.EReleaseState ReleaseState { get; set; }
        public SmiCreateRequestData()
        {
            StartMethod = Smi.EStartMethod.UserSpecifiedDateTime;
            ShipmentLeg = EShipmentLeg.Single;
            MinimumTripMins = Smi.DftMinimumTripDurationMins;
            ReleaseState = Smi.EReleaseState.InProgress;
        }
    }
    public class SmiCreateResponseData
    {
        public SmiCreateResult Result { get; set; }
        public Smi CSmi { get; set; }  // CreatedSmi
    }
    public class SmiDeleteRequestData
    {
        public int SmiPkey { get; set; }
    }
    public class SmiDeleteResponseData
    {
        public SmiDeleteResult Result { get; set; }
    }
    public class SmiEndRequestData
    {
        public int SmiPkey { get; set; }
        public DateTime EndDate { get; set; }
        public bool CertOnly { get; set; } // Extra cert
        private string _certnote;
        public string CertNote
        {
            get
            {
                return _certnote;
            }
            set
            {
                // Note text here and in the note classes goes through a limit of 200, not the 50
                // used for the identifier fields.
                _certnote = StrUtils.Left(value, 200);
            }
        }
        public Smi.ESmiCertLevel CertLevel { get; set; }

        public DateTime? CertDate { get; set; }
        public long? CertUserPkey { get; set; }
        /// <summary>
        /// Nullable, unlike Smi.ReleaseState, so a request can carry no release state at all.
        /// </summary>
        public Smi.EReleaseState? ReleaseState { get; set; }

        public bool TriggerAlerts { get; set; }
        public SmiEndRequestData()
        {
            // Restates the bool default; alerts stay off unless the caller sets this.
            TriggerAlerts = false;
        }
    }
    public class SmiEndResponseData
    {
        public ESmiEndResult Result { get; set; }
        public Smi ESmi { get; set; }  // EndedSmi
    }
    public class SmiGraphRequestData
    {
        public int SmiPKey { get; set; }
        /// <summary>
        /// Public fields rather than properties; Height and Width are 0 unless set.
        /// </summary>
        public int Height;
        public int Width;
        /// <summary>
        /// All four plot options start as true, so a request that sets none of them has every one
        /// enabled.
        /// </summary>
        public bool PlotLimitTemperatures = true;
        public bool PlotDates = true;
        public bool PlotDayNames = true;
        public bool IsCelsius = true;   // True for celcius, false for farenheit
    }
    public class SmiGraphResponseData
    {
        public byte[] ImageBytes;
    }

    public class SmiMasterReadRequest
    {
        public int SmiMasterPKey { get; set; }
        public bool ReturnSegments { get; set; }
    }

    public class SmiMasterReadResponse
    {
        public Smi SmiMaster { get; set; }
        public List<Smi> SmiMasterSegments { get; set; }  // Might be null when not requested
        public string ExceptionMessage { get; set; }  // Generally it is better to throw an exception when an error occurs, 
                                                      //  ... but a Xamarin-hosted webservice doesn't return the exception message.
                                                      // So we return both a nullable error message as well as the result code... yuk!
    }

    public class SmiNote
    {
        public int Pkey { get; set; }
        public int SmiPkey { get; set; }
        public DateTime NoteDate { get; set; }
        private string _note { get; set; }
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = StrUtils.Left(value, 200);
            }
        }
        public ENoteType NoteType { get; set; }
        public bool IsDeleted { get; set; }
        public long UserPkey { get; set; }
        public string Name { get; set; }  // Display only
    }

    public class SmiNoteCreateRequestData
    {
        public int SmiPkey { get; set; }
        public DateTime NoteDate { get; set; }
        private string _note { get; set; }
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = StrUtils.Left(value, 200);
            }
        }
        public ENoteType NoteType { get; set; }
        public long UserPkey { get; set; }
    }

    public class SmiNoteCreateResponseData
    {
        public SmiNoteCreateResult Result { get; set; }
        public SmiNote CSmiNote { get; set; }  // CreatedSmiNote
    }

    public class SmiNoteDeleteRequestData
    {
        public int SmiNotePkey { get; set; }
    }

    public class SmiNoteDeleteResponseData
    {
        public SmiNoteDeleteResult Result { get; set; }
    }

    public class SmiNotesReadRequestData
    {
        public int SmiPkey { get; set; }
    }

    public class SmiNotesReadResponseData
    {
        public List<SmiNote> SmiNotes { get; set; }
        public SmiNotesReadResult Result { get; set; }

        public SmiNotesReadResponseData()
        {
            // Starting with an empty list lets readers iterate without a null check when no notes
            // are added.
            SmiNotes = new List<SmiNote>();
        }
    }

    public class SmiNoteUpdateRequestData
    {
        public int NotePkey { get; set; }
        /// <summary>
        /// NoteDate and NoteType are nullable so they can be left null, while Note is a plain
        /// string that is null by default.
        /// </summary>
        public DateTime? NoteDate { get; set; }
        private string _note { get; set; }
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                _note = StrUtils.Left(value, 200);
            }
        }
        public ENoteType? NoteType { get; set; }
    }

    public class SmiNoteUpdateResponseData
    {
        public SmiNoteUpdateResult Result { get; set; }
        public SmiNote USmiNote { get; set; }  // UpdatedSmiNote
    }

    public class SmiReadRequestData
    {
        public int SmiPkey { get; set; }
        public bool ReturnTempDataPoints { get; set; }
        public bool ReturnTests { get; set; }
        public bool RecalcAllowed { get; set; }
        public bool ForceRecalc { get; set; }
        public bool ReturnResults { get; set; }  // i.e. tolerances & reqts
        /// <summary>
        /// RecalcAllowed and ReturnTests start as true; ReturnTempDataPoints, ForceRecalc and
        /// ReturnResults stay false.
        /// </summary>
        public SmiReadRequestData() { RecalcAllowed = true; ReturnTests = true; }
    }

    public class SmiReadResponseData
    {
        public Smi Smi { get; set; }
        public ESmiReadResult Result { get; set; }
    }
    public class SmisReadRequestData
    {
        public SmisReadRequestData()
        {
            // Restates the bool default; the other filters likewise start at 0, false or null.
            IsShipmentsReceiver = false;
        }
        public int MaximumAgeMins { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public long AccountContainerPkey { get; set; }
        public int SmiPkey { get; set; }
        public long DeviceID { get; set; }
        public bool ReturnRelease { get; set; }
        private string _tripIDF { get; set; }
        public string TripIDF
        {
            get
            {
                return _tripIDF;
            }
            set
            {
                _tripIDF = StrUtils.Left(value, 50);
            }
        }
        private string _driverIDF { get; set; }
        public string Origin
        {
            get
            {
                return _driverIDF;
            }
            set
            {
                _driverIDF = StrUtils.Left(value, 50);
            }
        }
        private string _manifestIDF { get; set; }
        public string ManifestIDF
        {
            get
            {
                return _manifestIDF;
            }
            set
            {
                _manifestIDF = StrUtils.Left(value, 50);
            }
        }
        /// <summary>
        /// Nullable, unlike Smi.DestinationContainerPkey, so null can be sent as a value separate
        /// from 0.
        /// </summary>
        public long? DestinationContainerPkey { get; set; }
        public bool NotEndedSmisOnly { get; set; }
        public bool MostRecentSmiOnly { get; set; }  // i.e. don't return any other results
        public bool IsDeleted { get; set; }
        public bool IsShipmentsReceiver { get; set; }
        public bool UseShipmentStartDate { get; set; }
        public bool UseShipmentEndDate { get; set; }
    }
    public class SmisReadResponseData
    {
        /// <summary>
        /// Smis starts as an empty list, so a response with no matches still holds a non-null
        /// collection.
        /// </summary>
        public SmisReadResponseData() { Smis = new List<Smi>(); }
        public List<Smi> Smis { get; set; }
        public ESmisReadResult Result { get; set; }
        public string ExceptionMessage { get; set; }  // Generally it is better to throw an exception when an error occurs, but a Xamarin-hosted webservice doesn't return the exception message
                                                      //So we return both a nullable error message as well as the resutle code... yuk!
    }

    public class SmiStartRequestData
    {
        public int SmiPkey { get; set; }
        public DateTime StartDate { get; set; }

        private string _driverIDF { get; set; }  
        public string Origin
        {
            get
            {
                return _driverIDF;
            }
            set
            {
                _driverIDF = StrUtils.Left(value, 50);
            }
        }
        private string _manifestIDF { get; set; }
        public string ManifestIDF
        {
            get
            {
                return _manifestIDF;
            }
            set
            {
                _manifestIDF = StrUtils.Left(value, 50);
            }
        }

    }
    public class SmiStartResponseData
    {
        public SmiStartResult Result { get; set; }
        public Smi SSmi { get; set; }  // The started SMI
    }

    public class SmiTemperaturePoint
    {
        public enum EFlag { MinTemp, MaxTemp, OutofLimit, AlarmPoint };
        /// <summary>
        /// Null until the first AddFlag; each key maps to a list, so one key can hold several
        /// flags, and a key that has no flags is absent.
        /// </summary>
        public Dictionary<int, List<EFlag>> Flags;  // Dictionary of List: Allows multiple flags

        public int HBRecordNum { get; set; }
        public int DpID { get; set; }
        public DateTime TimeStamp { get; set; }
        public decimal Temperature { get; set; }

        public SmiTemperaturePoint() { Flags = null; }
        /// <summary>
        /// Creates the dictionary on first use, then appends to that key's list or starts a new
        /// one, keeping duplicates; AddFlag(3, MinTemp) followed by AddFlag(3, AlarmPoint) leaves
        /// Flags[3] as [MinTemp, AlarmPoint].
        /// </summary>
        public void AddFlag(int dictkey, EFlag val)
        {
            if (Flags == null)
                Flags = new Dictionary<int, List<EFlag>>();
            if (Flags.ContainsKey(dictkey))
                Flags[dictkey].Add(val);
            else
                Flags.Add(dictkey, new List<SmiTemperaturePoint.EFlag>() { val });
        }
        /// <summary>
        /// Returns the stored list itself, so changing the result changes Flags; returns null when
        /// Flags is null or the key is missing, for example GetFlag(5) when only key 3 was added.
        /// </summary>
        public List<EFlag> GetFlag(int dictkey)
        {
            if (Flags != null && Flags.ContainsKey(dictkey))
                return Flags[dictkey];
            else
                return null;
        }
    }
}
