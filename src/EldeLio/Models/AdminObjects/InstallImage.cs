/*
 * Models installation images tied to a container, SPoint or GPoint record, with the create, update
 * and delete messages around them. InstallImageBase holds the key, file name and change time.
 * InstallImage adds the referenced object and the image bytes. The create request repeats those
 * fields but has no Pkey or LastChangeDate.
 */
using EldeLio.Utils;
using System;

namespace EldeLio.Models.AdminObjects
{
    public class InstallImageBase
    {
        public int Pkey { get; set; }

        /// <summary>
        /// A private auto-property serves as the backing store, so StrUtils.Left(value, 50) applies
        /// only through the public FileName setter.
        /// </summary>
        private string _fileName { get; set; }
        public string FileName { get
            {
                return _fileName;
            }
            set
            {
                _fileName = StrUtils.Left(value, 50);
            }
        }
        
        private DateTime _lastChangeDate { get; set; }
        public DateTime LastChangeDate
        {
            get
            {
                // DateTimeTools.ClearMilliseconds runs on each read, not on assignment, so
                // _lastChangeDate keeps whatever precision was assigned.
                return DateTimeTools.ClearMilliseconds(_lastChangeDate);
            }
            set
            {
                _lastChangeDate = value;
            }
        }

        public InstallImageBase()
        {
            Pkey = 0;
            // This goes through the setter, so StrUtils.Left also runs on the empty default.
            FileName = string.Empty;
            LastChangeDate = DateTime.MinValue;
        }
    }

    public class InstallImage : InstallImageBase
    {
        public long ReferenceObjectPkey { get; set; }      
        public RefObjectType ReferenceObjectType { get; set; }
        public enum RefObjectType
        {
            Unknown = 0,
            HBContainer = 1,
            SPoint = 2,
            GPoint = 3
        }
        /// <summary>
        /// Image stays null until the caller sets it.
        /// </summary>
        public byte[] Image { get; set; }

        public InstallImage()
        {
            ReferenceObjectPkey = 0;
            ReferenceObjectType = RefObjectType.Unknown;
            Image = null;
        }
    }

    public class InstallImageCreateRequest 
    {
        public long ReferenceObjectPkey { get; set; }
        public InstallImage.RefObjectType ReferenceObjectType { get; set; }
        public byte[] Image { get; set; }
        private string _fileName { get; set; }
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = StrUtils.Left(value, 50);
            }
        }
    }


    public class InstallImageDeleteRequest
    {
        public long Pkey { get; set; }
    }

    public class InstallImageDeleteResponse
    {
        public DeleteObjectResult result;
    }

    public class InstallImageUpdateRequest
    {
        public InstallImage InstallImage { get; set; }
    }

    public class InstallImageUpdateResponse
    {
        public UpdateObjectResult Result { get; set; }        
    }

}
