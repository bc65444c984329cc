/*
 * Row for an image management grid: an image type and subtype with their display names, and three
 * byte arrays named for sizes 32, 48 and 64.
 */
using System;

namespace EldeLio.Models.GridObjects
{
    public class ManageImagesGridItem
    {
        public Byte ImgType { get; set; }

        public Int16 ImgSubType { get; set; }

        public Byte[] Img32 { get; set; }

        public Byte[] Img48 { get; set; }

        public Byte[] Img64 { get; set; }

        public string ImgTypeName { get; set; }

        public string ImgSubTypeName { get; set; }

    }
}
