/*
 * Grid row that extends SPointProfileMasters with a 32-size image byte array and a description of
 * its default set.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class ManageSPointProfileMasterGridItem : SPointProfileMasters
    {
        public Byte[] ImageBytes32 { get; set; }

        public string DefaultSetDescription { get; set; }
    }
}
