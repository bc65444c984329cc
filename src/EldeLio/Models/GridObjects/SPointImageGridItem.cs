/*
 * Row for an SPoint image grid: key, owning container and account name, description, version
 * number, raw image bytes, and an image URL.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class SPointImageGridItem
    {
        public Int32 Pkey { get; set; }

        public Int64 ContainerPkey { get; set; }

        public string Description { get; set; }

        public Int16 Version { get; set; }

        public string AccountName { get; set; }

        public byte[] Image { get; set; }

        public string ImageURL { get; set; }
    }
}
