/*
 * Serializable row for a GPoint management grid, holding its key, an optional device number and
 * install date, description fields, the owning container key, a hex device ID and a parent name.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    [System.SerializableAttribute()]
    public class ManageGPointGridItem
    {
        public Int32 Pkey { get; set; }

        public Nullable<Int64> DeviceID { get; set; }

        public Nullable<DateTime> DeviceInstallDate { get; set; }

        public string DescriptionID { get; set; }

        public string Description { get; set; }

        public Int64 ContainerPkey { get; set; }

        public string DeviceHexID { get; set; }

        public string ParentIDName { get; set; }
    }
}
