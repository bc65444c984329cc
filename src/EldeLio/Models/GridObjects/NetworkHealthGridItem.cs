/*
 * Row of the network health grid: one gateway or SPoint with its account, unit, device,
 * last-report times, support status, and the account-wide counts used for percentage labels. Its
 * methods derive display values from the row's own state: status and support-status text,
 * percentage labels against the account totals, and an encrypted token that pairs an object key
 * with ObjectType and that GetPKey reads back. Account totals must be filled before the percentage
 * methods run, since a zero total yields 0%.
 */
using System;
using EldeLio.Utils;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class NetworkHealthGridItem
    {
        public Nullable<Int64> SPointPKey { get; set; }

        public string ObjectToken { get; set; }

        public Int64 ContainerPKey { get; set; }

        public Nullable<Int64> AdminGatewayDeviceID { get; set; }

        public string Token { get; set; }

        public EEquipmentStatus Status { get; set; }

        public string StatusDisplay { get; set; }

        public string Account { get; set; }

        public Int64 AccountContainerPKey { get; set; }

        /// <summary>
        /// Denominator for GetSPointPercentLabel.
        /// </summary>
        public Int64 TotalAccountSPoints { get; set; }

        /// <summary>
        /// Denominator for GetGatewayPercentLabel.
        /// </summary>
        public Int64 TotalAccountGateways { get; set; }

        public Int64 TotalAccountSPointAlerts { get; set; }

        public Int64 TotalAccountGatewayAlerts { get; set; }

        public ESupportObjectType ObjectType { get; set; }

        public HBContainerType Type { get; set; }

        public string TypeDisplay { get; set; }

        public string UnitID { get; set; }

        public string UnitDescription { get; set; }

        public string SPointDescriptionID { get; set; }

        public string SPointDescription { get; set; }

        public Nullable<Int64> DeviceID { get; set; }

        public string DeviceIDDisplay { get; set; }

        public Nullable<DateTime> LastTempDate { get; set; }

        public Nullable<DateTime> LastHeatbeatDate { get; set; }

        public string LastTimestampDisplay { get; set; }

        public string DataAgeLabel { get; set; }

        public Int32 DataAgeMins { get; set; }

        public string SupportStatusTypeDisplay { get; set; }

        public ESupportStatusType SupportStatusType { get; set; }

        public string SupportEmail { get; set; }

        public string SupportComment { get; set; }

        public string OKSPCntPctLabel { get; set; }

        public string AlertSPPctLabel { get; set; }

        public string OKGatewayCntPctLabel { get; set; }

        public string AlertGatewayPctLabel { get; set; }

        /// <summary>
        /// Encrypts "key|type", with ObjectType written as its Int16 number; for key 42 and a type
        /// whose value is 3 the plain text is "42|3". GetPKey reverses this and keeps only the key.
        /// </summary>
        public string GetToken(Int64 objectPKey)
        {
            return CryptUtils.EncryptString(String.Format("{0}|{1}", objectPKey, (System.Int16)this.ObjectType));
        }

        /// <summary>
        /// Gives cnt as a percent of TotalAccountSPoints in the default double format, so 3 of 12
        /// gives "25%". A total of zero or less skips the division and gives "0%".
        /// </summary>
        public string GetSPointPercentLabel(Int32 cnt)
        {
            Int32 totalCnt = (Int32)this.TotalAccountSPoints;
            double pct = 0;
            if (totalCnt > 0)
            {
                pct =            ((double)cnt / (double)totalCnt) * 100;
            }
            return String.Format("{0}%", pct, 1);
        }

        /// <summary>
        /// Works like the SPoint label but against TotalAccountGateways: 1 of 4 gives "25%", and no
        /// gateways gives "0%".
        /// </summary>
        public string GetGatewayPercentLabel(Int32 cnt)
        {
            Int32 totalCnt = (Int32)this.TotalAccountGateways;
            double pct = 0;
            if (totalCnt > 0)
            {
                pct = ((double)cnt / (double)totalCnt) * 100;
            }
            return String.Format("{0}%", pct, 1);
        }

        /// <summary>
        /// Only the Alert status has text; every other status returns an empty string, so the grid
        /// cell stays blank.
        /// </summary>
        public string  GetStatusDisplay()
        {
            string statusDisplay = "";
            if (this.Status == EEquipmentStatus.Alert)
            {
                statusDisplay  = "Not Reporting";
            }
            return statusDisplay;
        }

        /// <summary>
        /// Maps Other to blank and ResolvedMissingDamaged to a spaced, slashed label; any other
        /// value shows its enum member name, or its number if the value has no name.
        /// </summary>
        public string GetSupportStatusTypeDisplay()
        {
            string supportStatus = "";
            switch (this.SupportStatusType)
            {
                case ESupportStatusType.Other:
                    supportStatus = "";
                    break;
                case ESupportStatusType.ResolvedMissingDamaged:
                    supportStatus = "Resolved Missing/Damaged";
                    break;
                default:
                    supportStatus = this.SupportStatusType.ToString();
                    break;
            }

            return supportStatus;
        }

        /// <summary>
        /// Reads the key back from a GetToken string: it decrypts, splits on '|' and parses the
        /// first part, so "42|3" gives 42. A null or empty token gives null; text that does not
        /// parse as Int64 throws FormatException.
        /// </summary>
        public Nullable<Int64> GetPKey(string token)
        {
            Nullable<Int64> PKey = null;
            if (!String.IsNullOrEmpty(token))
            {
                string compId = CryptUtils.DecryptString(token);
                string[] values = compId.Split('|');
                PKey = Int64.Parse(values[0]);
            }
            return PKey;
        }

        public bool HideSensor { get; set; }

        public bool IsWarehouse { get; set; }
    }
}
