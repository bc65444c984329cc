/*
 * Filters for reading source data by gateway: gateway IDs, optional date bounds, and flags for the
 * last record only and for returning upload arrays.
 */
using System;
using System.Collections.Generic;

namespace EldeLio.Models
{
  public class SourceDataByGatewaysRequestData
  {
    public List<long> GatewayIDList { get; set; }
    public DateTime? GreaterThanDate { get; set; }
    public DateTime? LessThanDate { get; set; }
    public bool LastRecordOnly { get; set; }
    public bool ReturnUploadArray { get; set; }

    /// <summary>
    /// ReturnUploadArray is not set here, so it keeps the bool default of false, the same as
    /// LastRecordOnly.
    /// </summary>
    public SourceDataByGatewaysRequestData()
    {
      GatewayIDList = new List<long>();
      GreaterThanDate = null;
      LessThanDate = null;
      LastRecordOnly = false;
    }
  }
}
