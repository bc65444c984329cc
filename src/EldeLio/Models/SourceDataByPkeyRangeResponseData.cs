/*
 * One source-data row: a nullable key and raw upload bytes, both null until set.
 */
using System;
namespace EldeLio.Models
{
  public class SourceDataByPkeyRangeResponseData
  {
    public long? Pkey { get; set; }
    public Byte[] UploadArray { get; set; }

    public SourceDataByPkeyRangeResponseData()
    {
      Pkey = null;
      UploadArray = null;
    }
  }
}
