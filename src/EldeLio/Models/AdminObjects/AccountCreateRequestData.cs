using EldeLio.Utils;
using System;
using System.Linq;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Request to create an account container and copy data ranges from the top-level container.
    /// </summary>
    public class AccountCreateRequestData
    {
        public HBContainer AccountContainer { get; set; }
        public Byte ProfileSet { get; set; }	// Bit set of flags to indicate what DRange sets to copy from the TopLevel container.
    }
}
