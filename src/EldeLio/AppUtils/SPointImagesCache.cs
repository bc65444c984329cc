/*
 * Keeps downloaded S-Point images as files in the "SpImages" local storage folder, one file per
 * image PKEY, encoding PKEY, version and title in each name as spi_{pkey}_{version}_{title}.spimg.
 * StoreImages writes new downloads after deleting older files of the same PKEY. GetImageBytes
 * reads an image back by PKEY, and GetCachedVersionsList reports which version of each requested
 * image is on disk. BuildFileName, BuildFileNamePattern and ParseFileName share this name format,
 * so a change to one must be matched in the others.
 */
using System;
using System.Collections.Generic;
using EldeLio.Models.AdminObjects;
using EldeLio.Models.RptObjects;

namespace EldeLio.AppUtils
{
    /// <summary>
    /// Loads local storages images for s points.
    /// </summary>
    public static class SPointImagesCache
    {
        #region Cache Folder

        /// <summary>
        /// Subfolder where images are stored.
        /// </summary>
        private const string Subdir = "SpImages";

        /// <summary>
        /// SP image file extension.
        /// </summary>
        private const string SPImageFileExt = "spimg";

        #endregion

        #region Public

        /// <summary>
        /// Builds list or cached images versions pairs.
        /// </summary>
        /// <param name="reqImagePKeys">Requested images PKEYs list.</param>
        /// <returns>
        /// Pair collection, with key as requested image identifier
        /// and value as verison id stored in local cache.
        /// Note that value will be -1 if not found in cache.
        /// </returns>
        public static List<KeyValuePair<int, short>> GetCachedVersionsList(List<int> reqImagePKeys)
        {
            LocalStorage cache = new LocalStorage(Subdir);
            List<string> dirList = cache.ListFiles("*." + SPImageFileExt);
            Dictionary<int, short> dictDir = new Dictionary<int, short>();
            foreach (string dirItem in dirList)
            {
                int pKey;
                short version;
                string title;
                // Files whose names do not parse are ignored. Add needs one file per PKEY, which
                // StoreImages keeps by deleting older files first; a second file with the same
                // PKEY would make Add throw.
                if (ParseFileName(dirItem, out pKey, out version, out title))
                {
                    dictDir.Add(pKey, version);
                }
            }
            // The result keeps the order and count of reqImagePKeys. For example, requesting 12
            // and 40 with only spi_12_3_... cached gives (12, 3) and (40, -1).
            List<KeyValuePair<int, short>> dictVersions = new List<KeyValuePair<int, short>>(reqImagePKeys.Count);
            foreach (int reqImagePKey in reqImagePKeys)
            {
                short version = -1;
                if (dictDir.ContainsKey(reqImagePKey))
                {
                    version = dictDir[reqImagePKey];
                }
                dictVersions.Add(new KeyValuePair<int, short>(reqImagePKey, version));
            }
            return dictVersions;
        }

        /// <summary>
        /// Used to delete S-Point image in cache.
        /// </summary>
        /// <param name="storage">Local storage holding the images.</param>
        /// <param name="pkey">S-Point image PKEY.</param>
        public static void DeleteImage(LocalStorage storage, int pkey)
        {
            string pattern = BuildFileNamePattern(pkey);
            List<string> existingFiles = storage.ListFiles(pattern);
            foreach (string existingFile in existingFiles)
            {
                storage.DeleteFile(existingFile);
            }
        }

        /// <summary>
        /// Used to store i cache bunch of images which are just loaded from server.
        /// </summary>
        /// <param name="sPointImages">Images list.</param>
        public static void StoreImages(List<SPointImage> sPointImages)
        {
            LocalStorage cache = new LocalStorage(Subdir);
            foreach (SPointImage image in sPointImages)
            {
                // Null entries and entries without image data are skipped, and a failure on one
                // image is swallowed so the rest are still stored.
                if (image != null && image.Image != null)
                {
                    // Store only data
                    try
                    {
                        // Deleting every file of this PKEY first makes the new version replace the
                        // old one instead of sitting beside it.
                        DeleteImage(cache, image.Pkey);
                        string fileName = BuildFileName(image.Pkey, image.Version, image.Description);
                        cache.SaveBinaryFile(fileName, image.Image);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        #endregion

        #region Public Static

        public static byte[] GetImageBytes(int pKey, out string title)
        {
            LocalStorage cache = new LocalStorage(Subdir);
            title = string.Empty;
            string pattern = BuildFileNamePattern(pKey);
            List<string> existingFiles = cache.ListFiles(pattern);
            short version;
            // Only the first matching file is used, and pKey is reused as an out target. Null
            // comes back when no file matches, its name does not parse, or its bytes are empty.
            if (existingFiles != null && existingFiles.Count > 0 && ParseFileName(existingFiles[0], out pKey, out version, out title))
            {
                byte[] imgBytes = cache.LoadBinaryFile(existingFiles[0]);
                if (imgBytes != null && imgBytes.Length > 0)
                {
                    return imgBytes;
                }
            }
            return null;
        }

        #endregion

        #region Private

        private static string BuildFileName(int pKey, short version, string title)
        {
            System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
            // Only letters, digits and spaces of the title are kept, so the title adds no
            // underscore. For example, PKEY 12, version 3 and title "Cooler 1/A" give
            // "spi_12_3_Cooler 1A.spimg".
            foreach (char c in title)
            {
                char c2 = c;
                if (c2 == '_')
                {
                    c2 = '-';
                }
                if (char.IsLetterOrDigit(c2) || c2 == ' ')
                {
                    strBuilder.Append(c2);
                }
            }
            return string.Format("spi_{0}_{1}_{2}.{3}", pKey, version, strBuilder, SPImageFileExt);
        }

        private static string BuildFileNamePattern(int pKey)
        {
            // For PKEY 12 this gives "spi_12_*.spimg", which matches every version and title of
            // that key but not PKEY 120, since an underscore must follow the key.
            return string.Format("spi_{0}_*.{1}", pKey, SPImageFileExt);
        }

        private static bool ParseFileName(string filePath, out int pKey, out short version, out string title)
        {
            bool isGood = false;
            pKey = 0;
            version = -1;
            title = string.Empty;

            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            string[] parts = fileName.Split(new string[] { "_" }, StringSplitOptions.None);
            if (parts.Length == 0)
                return isGood;

            string firstPart = parts[0];
            
            // The name must start with "spi" in any letter case.
            if (!firstPart.Equals("spi", StringComparison.InvariantCultureIgnoreCase))
                return isGood;

            if (parts.Length >= 3)
            {
                pKey = Utils.StrUtils.CvtStrToInt(parts[1], 0);
                version = (short)Utils.StrUtils.CvtStrToInt(parts[2], -1);
                // A name counts only with a positive PKEY and a non-negative version. For example,
                // "spi_12_3_Cooler 1A" yields PKEY 12, version 3 and title "Cooler 1A", and
                // returns true.
                isGood = pKey > 0 && version >= 0;
                if (parts.Length >= 4)
                {
                    title = parts[3];
                }
            }

            return isGood;
        }

        #endregion
    }
}
