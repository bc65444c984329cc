/*
 * Grid row that extends SPointProfile with a byte array for its 32-size image.
 */
using System;
using EldeLio.Models.AdminObjects;

namespace EldeLio.Models.GridObjects
{
    public class ManageSPProfilesGridItem : SPointProfile
    {
        public Byte[] ImageBytes32 { get; set; }
    }
}
