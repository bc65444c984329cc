using EldeLio.Utils;
using EldeLio.Models.GridObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EldeLio.Models.TrObjects
{
    /// <summary>
    /// Live data of a unit. Main use case is to display a unit on a map as a marker.
    /// Dev note: Keep this class as flat as possible to support fast transfer and far locations.
    /// </summary>
    public class UnitState
	{
        /// <summary>
        /// Motion, run and door states start as Unknown until data arrives. ReeferOnState and
        /// ReeferStandbyState keep the enum default.
        /// </summary>
        public UnitState()
        {
            MotionState = EMotionState.Unknown;
			ReeferRunState = EUnitReeferState.Unknown;
			RollDoorState= EUnitDoorState.Unknown;
			SwingDoor1State = EUnitDoorState.Unknown;
			SwingDoor2State= EUnitDoorState.Unknown;
			SwingDoor3State = EUnitDoorState.Unknown;
        }

		// Base Req 2: Expose identifier to customer.
        public long PKey { get; set; }
        public long AdminContainerPKey { get; set; }

	///////////////////////////
	// General values
        public EMotionState MotionState { get; set; }

		/// <summary>
		/// Odometer and LastOdometer are separate values. LastOdometer is null until a timestamped
		/// reading exists.
		/// </summary>
		public double Odometer { get; set; }

		public DateTime LastGpsTimestamp { get; set; }
        public double LastLatitude { get; set; }
        public double LastLongitude { get; set; }
		/// <summary>
		/// Speed and heading are from the last GPS fix at LastGpsTimestamp.
		/// </summary>
		public float LastSpeed { get; set; }
		public short LastHeading { get; set; }
		public Double? LastOdometer { get; set; }
		public DateTime? LastOdometerTimestamp { get; set; }

		public Nullable<short> FuelLevel { get; set; }

	///////////////////////////
	// Reefer Run attribute values
		// Mandatory.
		// Running/ Sprung / Off / No Data / Sensor not captured
        public EUnitReeferState ReeferRunState { get; set; }

        // Mandatory once run on. TimeSpan is not sendable by JSON. System will be fine with Seconds.
        public Double TotalReeferRunTime { get; set; }

        // The last update. Mandatory once run on.
        public Nullable<DateTime> LastReeferRunUpdate { get; set; }

	///////////////////////////
	// Reefer On attribute values

		// Mandatory.
		// Cooling On / Off / No Data / Sensor not captured
		public EUnitReeferState ReeferOnState { get; set; }

        // Mandatory once run on. TimeSpan is not sendable by JSON. System will be fine with Seconds.
        public Double TotalReeferOnTime { get; set; }

        // The last update. Mandatory once run on.
        public Nullable<DateTime> LastReeferOnUpdate { get; set; }

		// The timestamp the unit's on state changed from on_on to on_off and remains so for all subsequent updates 
		// or vice versa until No Data. 
		public Nullable<DateTime> LastReeferOnUniquePointTimestamp { get; set; }
		/// <summary>
		/// Paired with LastReeferOnUniquePointTimestamp and holds the state entered at that change.
		/// </summary>
		public EUnitReeferState LastReeferOnUniquePointState { get; set; }
		
		///////////////////////////
		// Reefer Standby attribute values

		// Mandatory.
		// On / Off / No Data 
		public EUnitReeferState ReeferStandbyState { get; set; }

		// Mandatory once run on. TimeSpan is not sendable by JSON. System will be fine with Seconds.
		public Double TotalReeferStandbyTime { get; set; }

		// The last update. Mandatory once run on.
		public Nullable<DateTime> LastReeferStandbyUpdate { get; set; }

		///////////////////////////
		// Door attribute values
		// Set once we got data from the unit.
		public EUnitDoorState RollDoorState { get; set; }
		public EUnitDoorState SwingDoor1State { get; set; }
		public EUnitDoorState SwingDoor2State { get; set; }
		public EUnitDoorState SwingDoor3State { get; set; }

		///////////////////////////
		// Location attribute values
		public Nullable<int> LocationPKey { get; set; }
		public Nullable<DateTime> LocationArrival { get; set; }
		public Nullable<double> LocationLatitude { get; set; }
		public Nullable<double> LocationLongitude { get; set; }
		public Nullable<short> LocationHeading { get; set; }


		///////////////////////////
		// LocationArea attribute values
		public Nullable<int> LocationAreaPKey { get; set; }
		public Nullable<DateTime> LocationAreaArrival { get; set; }
		public Nullable<double> LocationAreaLatitude { get; set; }
		public Nullable<double> LocationAreaLongitude { get; set; }
		public Nullable<short> LocationAreaHeading { get; set; }

		///////////////////////////
		// Outside attribute values
		public Nullable<DateTime> OutsideArrival { get; set; }
		public Nullable<double> OutsideLatitude { get; set; }
		public Nullable<double> OutsideLongitude { get; set; }
		public Nullable<short> OutsideHeading { get; set; }

        ///////////////////////////
        // BStayLocation attribute values
        public Nullable<int> BStayLocationPKey { get; set; }
        public Nullable<DateTime> BStayLocationArrival { get; set; }
        public Nullable<double> BStayLocationLatitude { get; set; }
        public Nullable<double> BStayLocationLongitude { get; set; }

        ///////////////////////////
        // BStayLocationArea attribute values
        public Nullable<int> BStayLocationAreaPKey { get; set; }
        public Nullable<DateTime> BStayLocationAreaArrival { get; set; }
        public Nullable<double> BStayLocationAreaLatitude { get; set; }
        public Nullable<double> BStayLocationAreaLongitude { get; set; }

		/// <summary>
		/// Est by client, TRE. See API TrServerMain.
		/// </summary>
		public bool IsInMotion()
		{
			// Only InMotion counts. Unknown and every other state return false.
			return MotionState == EMotionState.InMotion;
		}


        /// <summary>
        /// Required on Start because of dependent columns in DB.
        /// </summary>
        public void ClearBStayLocation()
        {
            // All four fields are cleared together, so no stale arrival or coordinate survives
            // without its location key.
            BStayLocationPKey = null;
            BStayLocationArrival = null;
            BStayLocationLatitude = null;
            BStayLocationLongitude = null;
        }


		/// <summary>
		/// Required on Start because of dependent columns in DB.
		/// </summary>
		public void ClearBStayLocationArea()
		{
			// Same rule as ClearBStayLocation, applied to the location area fields.
			BStayLocationAreaPKey = null;
			BStayLocationAreaArrival = null;
			BStayLocationAreaLatitude = null;
			BStayLocationAreaLongitude = null;
		}


		/// <summary>
		/// Door indexes are 1-based, from 1 to 3. Any other index returns Unknown.
		/// </summary>
		public EUnitDoorState GetSwingDoorState(int doorIdx)
		{
			EUnitDoorState swingDoorState = EUnitDoorState.Unknown;

			switch (doorIdx)
			{
				case 1:
					swingDoorState = SwingDoor1State;
					break;
				case 2:
					swingDoorState = SwingDoor2State;
					break;
				case 3:
					swingDoorState = SwingDoor3State;
					break;
				default:
					break;
			}

			return swingDoorState;
		}

		/// <summary>
		/// Door indexes are 1-based, from 1 to 3. Any other index is ignored without error.
		/// </summary>
		public void SetSwingDoorState(int doorIdx, EUnitDoorState newState)
		{
			switch (doorIdx)
			{
				case 1:
					SwingDoor1State = newState;
					break;
				case 2:
					SwingDoor2State = newState;
					break;
				case 3:
					SwingDoor3State = newState;
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// For SiteUnitStateCache.
	/// </summary>
    public class UnitStateCreateUpdateRequest
    {
	    /// <summary>
	    /// NewUnitState is created up front, so a new request is never sent with a null state.
	    /// </summary>
	    public UnitStateCreateUpdateRequest()
	    {
		    NewUnitState = new UnitState();
	    }

	    public UnitState NewUnitState { get; set; }
	}

	public class UnitStateCreateUpdateResponse
	{
		public AdminObjects.CreateUpdateObjectResult Result { get; set; }
	}

	/// <summary>
	/// Despite the singular name, this holds a list of gateway device IDs.
	/// </summary>
	public class UnitStateGpsByDevicesReadRequest
	{
		public List<long> AdminGatewayDeviceId { get; set; }
	}

	/// <summary>
	/// Extends UnitState with display strings prepared for a grid row or map marker.
	/// </summary>
	public class UnitStateGridItem : UnitState
	{
		public string MotionStateImgUrl { get; set; }
		/// <summary>
		/// Nullable here, because a unit may have no gateway device assigned.
		/// </summary>
		public long? AdminGatewayDeviceID { get; set; }
		public string UnitDescriptionID { get; set; }
		public string UnitDescription { get; set; }
		public string MotionStateLabel { get; set; }
		public string LastSpeedLabel { get; set; }
		public string LastGpsTimestampString { get; set; }
		public string LastGpsTimestampDisplay { get; set; }
		public string DurationDisplay { get; set; }
		// No live update of asset status. Corresponds to client time now
		public EAssetStatus AssetStatus { get; set; }
		/// <summary>
		/// foe ex.: 00h, 03:10h
		/// </summary>
		public string TotalDurationDisplay { get; set; }
		public string DurationTitle { get; set; }
		public string LastGpsTimestampTitle { get; set; }
		public string LocationLabel { get; set; }
		public string LocationDescription { get; set; }
		public string LocationAreaDescription { get; set; }
		public ELocationCategory LocationCategory { get; set; }
	}

	public class UnitStateGridItemReadRequest
	{
		public long AdminContainerPKey { get; set; }
		/// <summary>
		/// The arrival window is ToLocationArrival and FromLocationArrival. Note that To is
		/// declared before From.
		/// </summary>
		public DateTime ToLocationArrival { get; set; }
		public DateTime FromLocationArrival { get; set; }

	}

	/// <summary>
	/// Allows client update of trailers.
	/// </summary>
	public class UnitStateOdometerUpdateRequest
    {
		/// <summary>
		/// Sets the unit odometer from the client to UnitOdometer.
		/// </summary>
		public long AdminContainerPKey { get; set; }
		public double UnitOdometer { get; set; }

	}

	public class UnitStateReadRequest
	{
		public long AdminContainerPKey { get; set; }
	}

	public class UnitStateReadResponse
	{
		public UnitState UnitState { get; set; }
	}

	/// <summary>
	/// Totals are in seconds, the same as the UnitState totals.
	/// </summary>
	public class UnitStateReeferTotalGridItem
	{
		public long AdminContainerPKey { get; set; }
		public double TotalReeferRunTime { get; set; }
		public double TotalReeferOnTime { get; set; }
	}

	// Used by client e.x. Map panel for Tracking.aspx
	public class UnitStatesReadRequest
	{
		public long AccountContainerPKey { get; set; }
		public string Description {get; set; }

		/// <summary>
		/// From client to server: Tokenized DB identifier for labels.
		/// </summary>
		public List<string> LabelTokens { get; set; }

		/// <summary>
		/// Returns an empty list when no tokens are given. Each token is decrypted and parsed as an
		/// int, so any token that fails to decrypt or parse throws and no list is returned.
		/// </summary>
		public List<AdminObjects.HBLabel> LabelTokensToPKeys()
		{
			var adminHbLabel = new List<AdminObjects.HBLabel>();

			if (LabelTokens == null)
				return adminHbLabel;

			foreach(var tkn in LabelTokens)
			{
				adminHbLabel.Add(
					new AdminObjects.HBLabel
					{
						PKey = int.Parse(CryptUtils.DecryptString(tkn))
					});
			}

			return adminHbLabel;
		}

		// This is to avoid ambiguous target on LabelTokens conversion.
		public List<AdminObjects.HBLabel> Labels { get; set; }

        /// <summary>
        /// Performance protection. Admin target org max units is for example 500.
        /// </summary>
        public Nullable<int> RowLimit { get; set; }
    }

	public class UnitStatesReadResponse
	{
		public List<UnitState> UnitStates { get; set; }
	}
}
