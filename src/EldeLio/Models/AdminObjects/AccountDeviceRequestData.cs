namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Filter for listing an account's devices.
    /// </summary>
    public class AccountDeviceRequestData
    {
        public AccountDeviceRequestData()
        {
            ContainerPkey = 0;     //  Account container
            ReturnAll = false;
            UnassignedOnly = false;
        }

        /// <summary>
        /// Zero, the default, means no container has been chosen.
        /// </summary>
        public long ContainerPkey { get; set; }  // Pkey of the HBContainer that we are reffering to
        public bool ReturnAll { get; set; }		    // True=all devices, False=only active devices
        public bool UnassignedOnly { get; set; }	// True=only return devices in the accounts "Unassigned Devices" container

    }
}
