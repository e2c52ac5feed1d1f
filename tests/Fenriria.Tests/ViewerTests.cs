using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelreMex.UI;
using Xunit;

namespace Fenriria.Tests
{
    public class ViewerTests
    {
        internal static string WriteLog(string name, string text)
        {
            var dir = Path.Combine(Path.GetTempPath(), "fenriria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        internal static IEnumerable<T> FindControls<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    yield return t;
                foreach (var sub in FindControls<T>(c))
                    yield return sub;
            }
        }

        /// <summary>
        /// Pumps the UI thread's messages until the condition holds or 10 s have passed.
        /// </summary>
        internal static bool PumpUntil(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void StartWithLogFileOpensTabWithItsEntries()
        {
            var path = WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\r\n10:15:31,000;ERROR;Main;1;0;42;Something failed\r\n");
            using (var form = new FormMain(new[] { path }))
            {
                form.Show();
                var tabs = FindControls<TabControl>(form).First(t => t.TabCount > 0);
                Assert.Equal("20240501_Trace.log", tabs.TabPages[0].Text);
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Any(v => v.Count == 2)));
            }
        }
    
        private static string StatusAfterOpening(string path, string expected)
        {
            using (var form = new FormMain(new[] { path }))
            {
                form.Show();
                string Status() => string.Join("|", FindControls<StatusStrip>(form).SelectMany(s => s.Items.Cast<ToolStripItem>()).Select(i => i.Text));
                PumpUntil(() => Status().Contains(expected));
                return Status();
            }
        }

        [Fact]
        public void FilesThatCannotBeShownSayWhy()
        {
            Assert.Contains("Log file is empty.", StatusAfterOpening(WriteLog("20240501_Trace.log", ""), "Log file is empty."));
            Assert.Contains("Could not find a suitable log file parser.", StatusAfterOpening(WriteLog("20240501.log", "plain words\nmore words\n"), "Could not find"));
            Assert.Contains("Could not load log file.", StatusAfterOpening(WriteLog("missing.lvs", "{\"LogFile\":\"gone.log\"}"), "Could not load"));
        }

        [Fact]
        public void SessionOpensItsLogRelativeToItselfWithItsFilter()
        {
            var log = WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\r\n10:15:31,000;ERROR;Main;1;0;42;Something failed\r\n");
            var session = Path.Combine(Path.GetDirectoryName(log), "view.lvs");
            File.WriteAllText(session, "{\"LogFile\":\"20240501_Trace.log\",\"Settings\":{\"Filter\":{\"Text\":\"failed\"},\"Highlighted\":{}}}");
            using (var form = new FormMain(new[] { session }))
            {
                form.Show();
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Any(v => v.Count == 1)));
            }
        }
    }
}
