/*
 * Reads, writes, lists and deletes files in the user's personal folder, or in a subfolder of it
 * chosen through SetSubdir. Reading, writing and deleting report failures with a console message
 * and a null or false result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace EldeLio.AppUtils
{
    public class LocalStorage
    {
        private string m_documentsPath;

        public LocalStorage(string subdir)
        {
            SetSubdir(subdir);
        }

        /// <summary>
        /// Starts again from the personal folder each time, so a new subdir replaces the old one
        /// instead of nesting under it. A blank subdir selects the personal folder itself.
        /// </summary>
        public void SetSubdir(string subdir)
        {
            m_documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            if (!string.IsNullOrWhiteSpace(subdir))
            {
                var subdirpath = Path.Combine(m_documentsPath, subdir);
                // Creation errors are ignored. The subfolder is used only if it exists afterwards;
                // otherwise the personal folder stays in use.
                try
                {
                    if (!Directory.Exists(subdirpath))
                    {
                        Directory.CreateDirectory(subdirpath);
                    }
                }
                catch (Exception)
                {
                }

                if (Directory.Exists(subdirpath))
                {
                    m_documentsPath = subdirpath;
                }
            }
                        
        }

        /// <summary>
        /// Returns bare file names matching pattern; errors from Directory.GetFiles are not caught
        /// here.
        /// </summary>
        public List<string> ListFiles(string pattern)
        {
            var res = new List<string>();
            var files = Directory.GetFiles(m_documentsPath, pattern);
            if (files != null && files.Length > 0)
            {
                foreach (var fname in files)
                {
                    res.Add(Path.GetFileName(fname));
                }
            }
            return res;
        }

        public void DeleteFile(string fileName)
        {
            try
            {
                var filePath = Path.Combine(m_documentsPath, fileName);
                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("DeleteFile: " + ex.Message);
            }
        }

        /// <summary>
        /// Overwrites any existing file and returns false when writing throws.
        /// </summary>
        public bool SaveBinaryFile(string fileName, byte[] bytes)
        {
            var succ = false;
            try
            {
                var filePath = Path.Combine(m_documentsPath, fileName);
                File.WriteAllBytes(filePath, bytes);
                succ = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("SaveBinaryFile: " + ex.Message);
            }
            return succ;
        }

        /// <summary>
        /// Returns null both when the file is missing and when reading fails.
        /// </summary>
        public byte[] LoadBinaryFile(string fileName)
        {
            byte[] bytes = null;
            try
            {
                var filePath = Path.Combine(m_documentsPath, fileName);
                if (File.Exists(filePath))
                {
                    bytes = File.ReadAllBytes(filePath);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("LoadBinaryFile: " + ex.Message);
            }
            return bytes;
        }
    }
}
