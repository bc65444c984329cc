/*
 * Keeps the list of on-hold tasks in memory and persists it as one line of JSON in OnHoldTasks.cfg
 * under the personal folder. The static constructor loads the file on first use of the class.
 * SaveOnHoldTasks overwrites the file with the current OnHoldTasks, and ClearOnHoldTasks empties
 * the list and deletes the file. Type names are written into the JSON, so load and save must both
 * use TypeNameHandling.All.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;

namespace ColdChain
{
    public static class AppStorage
    {
        #region On Hold Tasks

        private const string OnHoldTasksFile = "OnHoldTasks.cfg";

        public static OnHoldTasksCache OnHoldTasks;

        #endregion

        #region Constructor

        static AppStorage()
        {
            LoadOnHoldTasks();
        }

        #endregion

        #region Load and Save

        /// <summary>
        /// Loads on hold tasks.
        /// </summary>
        public static void LoadOnHoldTasks()
        {
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), OnHoldTasksFile);
            try
            {
                string serialized;
                // Only the first line is read, matching SaveOnHoldTasks, which writes the whole
                // cache as a single unindented JSON line.
                using (StreamReader sr = new StreamReader(filePath))
                {
                    serialized = sr.ReadLine();
                    sr.Close();
                }
                try
                {
                    JsonSerializerSettings jsonSettings = new JsonSerializerSettings
                    {
                        TypeNameHandling = TypeNameHandling.All
                    };
                    OnHoldTasks = JsonConvert.DeserializeObject<OnHoldTasksCache>(serialized, jsonSettings);
                }
                catch (Exception)
                {
                    // Unreadable JSON resets the cache to empty, while a missing or unreadable
                    // file leaves OnHoldTasks as it was.
                    OnHoldTasks = new OnHoldTasksCache();
                }
            }
            catch (Exception)
            {
            }
            // Guarantees a non-null cache, for example on first run when no file could be read, or
            // when the stored JSON is "null".
            if (OnHoldTasks == null)
            {
                OnHoldTasks = new OnHoldTasksCache();
            }
        }

        /// <summary>
        /// Saves on hold tasks in local app data.
        /// </summary>
        public static void SaveOnHoldTasks()
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.All,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), OnHoldTasksFile);
            try
            {
                string serialized = JsonConvert.SerializeObject(OnHoldTasks, jsonSettings);
                using (StreamWriter sw = new StreamWriter(filePath))
                {
                    sw.WriteLine(serialized);
                    sw.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears list of on hold tasks.
        /// </summary>
        public static void ClearOnHoldTasks()
        {
            string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), OnHoldTasksFile);
            if (OnHoldTasks != null && OnHoldTasks.TasksCache != null)
            {
                // Only the inner list is emptied; the OnHoldTasks object itself stays, so code
                // holding it sees zero tasks.
                OnHoldTasks.TasksCache.Clear();
            }
            try
            {
                File.Delete(filePath);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
