/*
 * Holds one scanned shipment row and its create and read request and response shapes.
 * SourceShipMidland maps the raw Scan text to an EScanType and builds a destination label. It
 * falls back to DefaultSmiProfilePKey whenever its profile key is zero or negative. The create
 * response starts as FailUnknownError, so a handler must set a success result explicitly.
 */
using EldeLio.Utils;
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.TrObjects
{
	/// <summary>
	/// Table MidlandShipmentsProc stores src CSV input.
	/// </summary>
	public class SourceShipMidland
	{
		/// <summary>
		/// Default Origin terminal.
		/// </summary>
		public const int DefaultSmiProfilePKey = 374;

		/// <summary>
		/// Scan codes compared by GetScanType. ScanManPu is not among them, so "MAN/PU" classifies
		/// as Other.
		/// </summary>
		public const string ScanHhdim = "HHDIM";
		public const string ScanLdg = "LDG";
		public const string ScanDel = "DEL";
		public const string ScanManPu = "MAN/PU";
		public const string ScanPu = "PU";

		/// <summary>
		/// GetScanType can return each of these six values: None for blank input and Other for any
		/// unmatched code.
		/// </summary>
		public enum EScanType
		{
			None = 0,
			Start = 1,
			Leg = 2,
			End = 3,
			StartOrLeg = 4,
			Other = 5,
		};

		/// <summary>
		/// Backing field for SmiProfilePKey. It stays 0 until set, but the getter never exposes a
		/// value of 0 or below.
		/// </summary>
		private int m_smiProfilePKey;

		public SourceShipMidland()
		{
			SmiProfilePKey = DefaultSmiProfilePKey;
		}

		public long PKey { get; set; }
		public long RptUserSourceUploadPKey { get; set; }
		public string BillNo { get; set; }
		public string PieceID { get; set; }
		public string Scan { get; set; }
		public string Term { get; set; }
		public string Route { get; set; }
		public DateTime ScanTimestamp { get; set; }
		public string DestTerm { get; set; }
		public string ConsCust { get; set; }
		public string ConsName { get; set; }
		public string ConsAddr { get; set; }
		public string ConsCity { get; set; }
		public string ConsState { get; set; }
		public string ConsZip { get; set; }
		public int SmiProfilePKey 
		{ 
			get
			{
				// Zero or negative counts as unset. For example, after setting -1 the getter
				// returns 374, while 12 is returned as is.
				if (m_smiProfilePKey <= 0)
				{
					return DefaultSmiProfilePKey;
				}
				else
				{
					return m_smiProfilePKey;
				}
			}
			set
			{
				m_smiProfilePKey = value; 
			} 
		}
		public EMidlandShipmentsProcStatus ProcStatus { get; set; }

        /// <summary>
        /// Joins DestTerm and ConsName with one space, treating a null part as empty. For example,
        /// "ABC" and a null ConsName give "ABC ".
        /// </summary>
        public string GetDestinationLabel()
        {
			return DestTerm + " " + ConsName;
		}

		public EScanType GetScanType()
		{
			return GetScanType(Scan);
		}

		/// <summary>
		/// Trims before each exact, case-sensitive comparison, so " LDG " is Leg but "ldg" is
		/// Other. Null, empty or whitespace-only input gives None.
		/// </summary>
		public static EScanType GetScanType(string scan)
		{
			if (string.IsNullOrWhiteSpace(scan))
			{
				return EScanType.None;
			}
			else
			{
				if (scan.Trim().Equals(ScanPu))
				{
					return EScanType.Start;
				}

				if (scan.Trim().Equals(ScanHhdim))
				{
					return EScanType.StartOrLeg;
				}

				if (scan.Trim().Equals(ScanLdg))
				{
					return EScanType.Leg;
				}

				if (scan.Trim().Equals(ScanDel))
				{
					return EScanType.End;
				}

				return EScanType.Other;
			}
		}
	}

	public class SourceShipMidlandCreateRequest
    {
		public SourceShipMidland SourceShipMidland { get; set; }
	}

	public class SourceShipMidlandCreateResponse
	{
		public SourceShipMidlandCreateResponse()
		{
			// Defaults to a failure, so a response left untouched never reads as a success.
			Result = CreateObjectResult.FailUnknownError;
		}

		public CreateObjectResult Result { get; set; }
		public long CreatedPKey { get; set; }
		public string ExceptionMessage { get; set; }

	}

	public class SourceShipsMidlandReadRequest 
	{
		public string BillNo { get; set; }
		public string Scan { get; set; }
		public DateTime FromScanTimestamp { get; set; }
		public DateTime ToScanTimestamp { get; set; }
	}

	public class SourceShipsMidlandReadResponse
	{
		public List<SourceShipMidland> SourceShipsMidland { get; set; }
	}
}
