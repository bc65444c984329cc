/*
 * Response holding accelerometer rows in two shapes plus an error message.
 */
using System.Collections.Generic;

namespace EldeLio.Models.TrObjects
{
  public class AccelDataReadResponseData
  {
    public List<AccelData> AccelDatas { get; set; }
    public string ErrorMessage { get; set; }
    public List<AccelData_Test> AccelDatas_Test { get; set; }
  }
}
