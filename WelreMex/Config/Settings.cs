/*
 * Persists application preferences as indented JSON in the local application data folder. Default
 * loads the file on first access and then keeps that one instance. Save writes the instance back,
 * creating the folder first if needed. Read and write errors are swallowed. A missing, unreadable
 * or null-deserializing file yields new settings with the file list shown and the window
 * maximized.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace WelreMex.Config
{
    internal class Settings
    {
        private static Settings m_Instance;


        /// <summary>
        /// A loaded file keeps its own values, and its lists may be null when they are absent from
        /// the JSON.
        /// </summary>
        private static Settings Load()
        {
            try
            {
                if (File.Exists(FilePath))
                {
                    var settings = JsonConvert.DeserializeObject<Settings>(File.ReadAllText(FilePath));
                    if (settings != null)
                        return settings;
                }
            }
            catch (Exception)
            {
            }
            return new Settings()
            {
                ShowFileList = true,
                Maximized = true,
            };
        }


        /// <summary>
        /// A failed write is silent, so the caller cannot tell whether the file changed.
        /// </summary>
        public void Save()
        {
            try
            {
                var directory = Path.GetDirectoryName(FilePath);

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
            catch (Exception)
            {
            }
        }


        public List<string> RecentFiles { get; set; }


        public List<string> FolderHistory { get; set; }


        public class Filter
        {
            public override string ToString() => Text;

            public string Text {  get; set; }

            public bool Pinned { get; set; }
        }

        public List<Filter> FilterHistory { get; set; }


        public bool Maximized { get; set; }


        public bool ShowFileList { get; set; }


        public bool SyncTimeStamps { get; set; }


        /// <summary>
        /// Keyed by log file path.
        /// </summary>
        public Dictionary<string /* log path */ , LogSettings> LogSettings { get; set; }


        public bool DetailsAutoDetectionJsonOrXml { get; set; }


        private static string FilePath => Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "WelreMex\\settings.config");


        /// <summary>
        /// The first access reads the file; later accesses return the same object without rereading
        /// it.
        /// </summary>
        public static Settings Default => m_Instance ?? (m_Instance = Load());
    }
}
