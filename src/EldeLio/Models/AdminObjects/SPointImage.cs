using EldeLio.Utils;

namespace EldeLio.Models.AdminObjects
{
    /// <summary>
    /// Image info for sensor point.  exclusively for use in application project.  This is an auxiliary
    /// object used to hold the image data plus the pkey and container pkey.  The models.sPoint object contains
    /// an image link (int) to this image.
    /// </summary>
    public class SPointImage
    {
        /// <summary>
        /// image data
        /// </summary>
        public byte[] Image { get; set; }

        /// <summary>
        /// image pkey int is set in "spoint" table.
        /// </summary>
        public int Pkey { get; set; }

        /// <summary>
        /// Container that owns the image.
        /// </summary>
        public long ContainerPkey { get; set; }

        /// <summary>
        /// For internal software reference only.  File name will be used in application UI.
        /// User enters data in Bin.Core.Description
        /// </summary>
        private string _description { get; set; }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = StrUtils.Left(value, 50);
            }
        }

        /// <summary>
        /// this applies to "sensorpointimages" table, not the "sensorpoint" table
        /// </summary>
        public short Version { get; set; }

        /// <summary>
        /// default constructor initializes everything 
        /// </summary>
        public SPointImage()
        {
            // Description goes through its setter, so it starts empty rather than null.
            Image = null;
            Pkey = 0;
            Description = string.Empty;
            Version = 0;
        }
    }
}
