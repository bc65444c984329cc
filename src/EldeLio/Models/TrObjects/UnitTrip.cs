/*
 * Describes one trip of a unit under an admin container: creation date, optional start and end
 * dates, an optional gateway device ID, and deleted and auto-trip flags.
 */
using System;


namespace EldeLio.Models.TrObjects
{
    public class UnitTrip 
    {
        public long PKey { get; set; }

        public long AdminContainerPKey { get; set; }

        public long? AdminGatewayDeviceID { get; set; }

        public string Description { get; set; }

        public string CustomLink { get; set; }

        public DateTime CreationDate { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        public bool IsDeleted { get; set; }

        public bool AutoTrip { get; set; }
    }
}
