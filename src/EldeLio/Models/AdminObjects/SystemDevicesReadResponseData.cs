/*
 * Returns system device grid rows and an ErrorMessage; both start null unless set.
 */
using System.Collections.Generic;

namespace EldeLio.Models.AdminObjects
{
    public class SystemDevicesReadResponseData
    {
        public List<SystemDeviceGridItem> SystemDeviceGridItems { get; set; }
        public string ErrorMessage { get; set; }
    }
}
