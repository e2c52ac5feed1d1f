/*
 * Drives the viewer's main form and its controls end to end from xUnit, with the test thread
 * acting as the UI thread. Each test writes its log files into a temporary folder of its own with
 * WriteLog, opens them through FormMain or a single control, and finds the controls to inspect
 * with FindControls. Entries appear only after loading, so results are awaited with PumpUntil,
 * which keeps messages flowing. User input is simulated by invoking the protected On* handlers
 * through Raise, and modal dialogs are answered from Application.Idle handlers, which run inside
 * the dialog's own message loop. Some tests reset shared settings first, because filters and
 * history persist between openings.
 */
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
        /// <summary>
        /// Every call creates a new folder named by a GUID under the temp path, so logs with the
        /// same name never collide. Callers put sibling files next to the log through
        /// Path.GetDirectoryName of the returned path.
        /// </summary>
        internal static string WriteLog(string name, string text)
        {
            var dir = Path.Combine(Path.GetTempPath(), "fenriria-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Walks the control tree depth first, yielding each child before its own descendants, so
        /// First and Single see controls in that order. The walk is lazy and sees the tree as it is
        /// when enumerated.
        /// </summary>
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
            // The deadline uses wall-clock time. DoEvents lets work queued for the UI thread run,
            // and the 20 ms sleep keeps the loop from spinning.
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            // Returns the condition's own state rather than the timeout, so a condition that
            // becomes true at the deadline still counts.
            return condition();
        }

        [Fact]
        public void StartWithLogFileOpensTabWithItsEntries()
        {
            // Two lines in the semicolon-separated format used throughout: time with milliseconds,
            // level, module, three numbers and the text.
            var path = WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\r\n10:15:31,000;ERROR;Main;1;0;42;Something failed\r\n");
            using (var form = new FormMain(new[] { path }))
            {
                form.Show();
                // The tab title is checked right after Show, while the entry count is polled,
                // since entries may arrive later.
                var tabs = FindControls<TabControl>(form).First(t => t.TabCount > 0);
                Assert.Equal("20240501_Trace.log", tabs.TabPages[0].Text);
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Any(v => v.Count == 2)));
            }
        }
    
        /// <summary>
        /// Opens path in a new form and returns the text of every status strip item, joined by "|".
        /// It waits for the expected fragment but returns the text even after the timeout, so the
        /// caller's Assert.Contains reports what was actually shown.
        /// </summary>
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
            // An empty log, and a file whose name and lines don't follow the usual log format,
            // each report their own reason in the status strip.
            Assert.Contains("Log file is empty.", StatusAfterOpening(WriteLog("20240501_Trace.log", ""), "Log file is empty."));
            Assert.Contains("Could not find a suitable log file parser.", StatusAfterOpening(WriteLog("20240501.log", "plain words\nmore words\n"), "Could not find"));
        }

        /// <summary>
        /// Answers the next file dialog as the user would: types the path and presses Save.
        /// </summary>
        private static void SaveAs(string path, Action openDialog)
        {
            // Declared before it is assigned so the lambda can unsubscribe itself.
            EventHandler answer = null;
            answer = (s, e) =>
            {
                // Idle also fires before the dialog is shown. Until a form whose type name
                // contains DialogForm is open, the handler does nothing and stays subscribed.
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName.Contains("DialogForm"));
                if (dialog == null)
                    return;
                // Unsubscribing first means the dialog is answered only once, even though clicking
                // Save raises more Idle events.
                Application.Idle -= answer;
                // The editable combo box, the one with DropDown style, is taken as the file name
                // field.
                FindControls<ComboBox>(dialog).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                FindControls<Button>(dialog).Single(b => b.Text == "Save").PerformClick();
            };
            Application.Idle += answer;
            // openDialog blocks until the dialog closes. The finally removes the handler if no
            // dialog appeared, so it cannot answer a later dialog.
            try { openDialog(); }
            finally { Application.Idle -= answer; }
        }

        [Fact]
        public void SessionAndCsvExportAreSavedAndTheSessionOpensWithItsFilter()
        {
            // Clears stored per-log settings, so a filter saved for a log of the same name by
            // another test does not change the counts below.
            WelreMex.Config.Settings.Default.LogSettings?.Clear();
            // The third line, step2, has no fields and joins the ERROR entry as a second text
            // line, so three lines give two entries.
            var log = WriteLog("20240501_Trace.log", "13:00:00,000;INFO;Main;1;0;42;session started\r\n13:00:01,000;ERROR;Main;1;0;42;failed\r\nstep2\r\n");
            var session = Path.Combine(Path.GetDirectoryName(log), "view.lvs");
            var csv = Path.Combine(Path.GetDirectoryName(log), "shown.csv");
            using (var form = new FormMain(new[] { log }))
            {
                form.Show();
                var view = FindControls<LogView>(form).Single();
                Assert.True(PumpUntil(() => view.Count == 2));
                var combo = FindControls<ComboBox>(form).Single(c => c.Name == "comboBoxFilter");
                combo.Text = "failed";
                // Enter in the filter box applies the typed filter; "failed" leaves one entry.
                Raise(combo, "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.True(PumpUntil(() => view.Count == 1));

                SaveAs(session, () => FindControls<Button>(form).Single(b => b.Name == "buttonSaveSession").PerformClick());
                // This key press in the filter box makes the form export the shown entries through
                // a save dialog, which is answered with the csv path.
                SaveAs(csv, () => Raise(combo, "OnKeyPress", new KeyPressEventArgs('\x13')));
            }
            // The export holds only the filtered entry: a header, then semicolon-separated fields.
            // The time and the multi-line text are quoted, and the line break inside the text is
            // kept as is.
            Assert.Equal("Time;LogLevel;Module;ThreadID;ParentID;Id;Text\n\"13:00:01,000\";ERROR;Main;1;0;42;\"failed\r\nstep2\"\n", File.ReadAllText(csv));

            // Moving the log away leaves the saved session pointing at a missing file, and opening
            // the session reports the load error.
            File.Move(log, Path.Combine(Path.GetDirectoryName(log), "moved.log"));
            Assert.Contains("Could not load log file.", StatusAfterOpening(session, "Could not load"));
            // The view without a log takes a typed filter and a dropped log file.
            using (var form = new FormMain(new[] { session }))
            {
                form.Show();
                var view = FindControls<LogView>(form).Single();
                FindControls<ComboBox>(form).Single(c => c.Name == "comboBoxFilter").Text = "started";
                // The drop carries a list with the single moved path, as a file dragged from the
                // shell would.
                Raise(view, "OnDragDrop", new DragEventArgs(new DataObject(new List<string> { Path.Combine(Path.GetDirectoryName(log), "moved.log") }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                Assert.True(PumpUntil(() => view.Count > 0));
            }
            // With the log back at its saved path, the session reopens it with the "failed" filter
            // it was saved with, leaving one entry.
            File.Move(Path.Combine(Path.GetDirectoryName(log), "moved.log"), log);
            using (var form = new FormMain(new[] { session }))
            {
                form.Show();
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Any(v => v.Count == 1)));
            }
        }

        [Fact]
        public void FolderArgumentListsItsLogsAndSubfolders()
        {
            var log = WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\r\n");
            var dir = Path.GetDirectoryName(log);
            Directory.CreateDirectory(Path.Combine(dir, "archive"));
            File.WriteAllText(Path.Combine(dir, "notes.txt"), "not a log");
            // The trailing separator makes the argument a folder, so the form lists the folder's
            // contents.
            using (var form = new FormMain(new[] { dir + Path.DirectorySeparatorChar }))
            {
                form.Show();
                var list = FindControls<ListView>(form).Single();
                Assert.True(PumpUntil(() => list.Items.Count == 2));
                // The subfolder comes before the log, notes.txt is not listed, and the subfolder's
                // item uses image index 1.
                Assert.Equal(new[] { "archive", "20240501_Trace.log" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal(1, list.Items[0].ImageIndex);

                var filter = FindControls<TextBox>(form).Single(t => t.Name == "textBoxFilter");
                // Lower-case "trace" still matches the file name, so matching ignores case.
                filter.Text = "trace";
                Raise(filter, "OnKeyPress", new KeyPressEventArgs('\r'));
                Assert.Equal(new[] { "20240501_Trace.log" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                FindControls<Button>(form).Single(b => b.Name == "buttonClearFilter").PerformClick();
                // After the filter is cleared, a log written into the folder appears in the list
                // without further action.
                File.WriteAllText(Path.Combine(dir, "20240502_Trace.log"), "10:15:30,123;INFO;Main;1;0;42;next day\r\n");
                Assert.True(PumpUntil(() => list.Items.Count == 3));

                // Going up lists the parent folder, which contains the test's own GUID folder.
                FindControls<Button>(form).Single(b => b.Name == "buttonFolderUp").PerformClick();
                Assert.True(PumpUntil(() => list.Items.Cast<ListViewItem>().Any(i => i.Text == Path.GetFileName(dir))));
            }
        }

        [Fact]
        public void HighlightedEntriesAreCountedPerColour()
        {
            // LogFormatTests.Load yields parsed entries without a form, so the view is fed
            // directly.
            var entries = LogFormatTests.Load("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;a\n10:15:31,000;INFO;Main;1;0;42;b\n");
            using (var view = new LogView())
            {
                view.SetEntries(entries);
                view.SelectedIndex = 0;
                // Highlighting the selected entry with brush 3 records its Id under key 3. Setting
                // null removes it and leaves no key at all.
                view.SetSelectedEntryBrush(LogView.HighlightBrushes[3]);
                Assert.Equal(new[] { entries[0].Id }, view.Highlighted[3]);
                view.SetSelectedEntryBrush(null);
                Assert.Empty(view.Highlighted);
            }
        }
    
        [Fact]
        public void KeysOnAViewWithoutEntriesDoNothing()
        {
            using (var view = new LogView())
            {
                // With no entries set, Count is -1. The key press and the command keys must
                // neither throw nor change that.
                Raise(view, "OnKeyDown", new KeyEventArgs(Keys.ControlKey));
                // ProcessCmdKey is protected, so it is called through reflection; each key must be
                // reported as handled.
                var processCmdKey = typeof(LogView).GetMethod("ProcessCmdKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                foreach (var key in new[] { Keys.End, Keys.Control | Keys.End, Keys.Control | Keys.C })
                    Assert.True((bool)processCmdKey.Invoke(view, new object[] { new Message(), key }));
                Assert.Equal(-1, view.Count);
            }
        }

        [Fact]
        public void TimeFilterFollowsARangeThatMovedAndScrollsOnlyWithinOne()
        {
            var day = new DateTime(2024, 5, 1);
            // The range covers one whole day, ending one millisecond before midnight.
            var filter = new TimeFilter { Minimum = day, Maximum = day.AddDays(1).AddMilliseconds(-1) };
            filter.Start = day.AddHours(1);
            filter.End = day.AddHours(2);
            // Moving Minimum and Maximum two days later leaves the old Start and End outside the
            // range. The test expects them to stay ordered, with End moved to the new Maximum.
            filter.Minimum = day.AddDays(2);
            filter.Maximum = day.AddDays(3).AddMilliseconds(-1);
            Assert.True(filter.Start <= filter.End);
            Assert.Equal(day.AddDays(3).AddMilliseconds(-1), filter.End);

            // A filter with no range keeps End at DateTime.MaxValue when scrolled in either
            // direction.
            var empty = new TimeFilter();
            empty.ScrollTime(false, -1);
            empty.ScrollTime(true, 1);
            Assert.Equal(DateTime.MaxValue, empty.End);
        }

        [Fact]
        public void AnalysisShowsObjectsWithIndexersAndClearsTheAttributesOfTheLastEntry()
        {
            using (var form = new Form())
            {
                var analyzer = new ObjectAnalyzer { Parent = form, Dock = DockStyle.Fill };
                form.Show();
                // An ArrayList has an indexer; its root node must still list properties such as
                // SyncRoot.
                analyzer.Subject = new System.Collections.ArrayList { "x" };
                Assert.Contains("SyncRoot", FindControls<TreeView>(analyzer).Single().Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));

                var grid = FindControls<DataGridView>(analyzer).Single();
                var first = new System.Xml.XmlDocument();
                first.LoadXml("<a x=\"1\" y=\"2\"/>");
                analyzer.Subject = first;
                // The grid shows one row per attribute of the first document's element, x and y.
                // IsNewRow excludes the empty editing row.
                Assert.Equal(2, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
                var second = new System.Xml.XmlDocument();
                second.LoadXml("<?xml version=\"1.0\"?><b/>");
                analyzer.Subject = second;
                // The second document's element has no attributes, so no row from the first
                // document may remain.
                Assert.Equal(0, grid.Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            }
        }

        [Fact]
        public void JsonFoldsEveryTopLevelObject()
        {
            // Marshalling to the main thread is replaced by a direct call, so folding updates run
            // without a form's message loop.
            Fenriria.Lib.Common.CommonThread.OnInvokeOnMainThread = d => d.DynamicInvoke();
            var manager = ICSharpCode.AvalonEdit.Folding.FoldingManager.Install(null);
            new JsonFoldingStrategy().UpdateFoldings(manager, new ICSharpCode.AvalonEdit.Document.TextDocument { Text = "[{\"a\":1},{\"b\":{\"c\":2}}]" });
            // For this text the test expects three foldings.
            Assert.True(PumpUntil(() => manager.Foldings.Count == 3));
        }

        [Fact]
        public void LargeFileDialogCancelStopsLoading()
        {
            // Created empty, then filled by the StreamWriter with 760000 identical lines, enough
            // that opening it shows the large-file dialog.
            var path = WriteLog("20240502_Trace.log", "");
            using (var writer = new StreamWriter(path))
                for (int i = 0; i < 760000; i++)
                    writer.Write("10:15:30,123;INFO;Main;1;0;42;xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx\n");
            FormLargeFile dialog = null;
            // Whenever the large-file dialog is open on idle, its cancel button is pressed and the
            // dialog is kept for the assertion.
            EventHandler cancel = (s, e) => { var shown = Application.OpenForms.OfType<FormLargeFile>().FirstOrDefault(); if (shown != null) { dialog = shown; shown.CancelButton.PerformClick(); } };
            Application.Idle += cancel;
            try
            {
                using (var form = new FormMain(new[] { Path.GetDirectoryName(path) + Path.DirectorySeparatorChar }))
                using (var logView = new FormLogView(path, form))
                {
                    // The dialog was already shown and cancelled while FormLogView was being
                    // constructed, before the main form is shown.
                    Assert.NotNull(dialog);
                    form.Show();
                    var view = FindControls<LogView>(logView).Single();
                    Assert.True(PumpUntil(() => view.Count > 0));
                    // Cancelling keeps what was read so far: at least one entry, but fewer than
                    // all 760000 lines.
                    Assert.InRange(view.Count, 1, 759999);
                }
            }
            finally { Application.Idle -= cancel; }
        }
    
        /// <summary>
        /// Writes a Trace and a Robot log of one day into one folder, starts the form with the first
        /// and opens the second from the file list; returns the form and its tabs, once both logs
        /// are shown.
        /// </summary>
        private static (FormMain form, TabControl tabs) ShowTraceAndRobotLogs()
        {
            // Each Robot entry is one second after a Trace entry, so both logs cover the same few
            // seconds.
            var first = WriteLog("20240501_Trace.log", "10:00:00,000;INFO;A;1;0;1;a1\r\n10:00:05,000;INFO;A;1;0;1;a2\r\n");
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(first), "20240501_Robot.log"), "10:00:01,000;INFO;B;1;0;1;b1\r\n10:00:06,000;INFO;B;1;0;1;b2\r\n");
            var form = new FormMain(new[] { first });
            form.Show();
            var tabs = FindControls<TabControl>(form).Single(t => t.Name == "tabControlLogViews");
            var files = FindControls<ListView>(form).Single();
            // Only these two logs are in the folder, so the list holds two items.
            Assert.True(PumpUntil(() => files.Items.Count == 2));
            // Selecting the Robot item and double-clicking it opens that log as a second tab.
            files.Items.Cast<ListViewItem>().Single(i => i.Text == "20240501_Robot.log").Selected = true;
            Raise(files, "OnDoubleClick", EventArgs.Empty);
            Assert.True(PumpUntil(() => tabs.TabCount == 2 && FindControls<LogView>(form).All(v => v.Count == 2)));
            return (form, tabs);
        }

        [Fact]
        public void TabsOfAFolderAreSyncedCombinedDetachedAndClosed()
        {
            var (form, tabs) = ShowTraceAndRobotLogs();
            using (form)
            {

                // Sync needs the check box on. Syncing from the Trace view to 10:00:02 makes the
                // Robot view select index 1, b2 at 10:00:06, the first Robot entry after that
                // time.
                FindControls<CheckBox>(form).Single(c => c.Name == "checkBoxSyncTimeStamps").Checked = true;
                var views = FindControls<FormLogView>(form).ToList();
                ((ILogSync)form).Sync(views[0], new DateTime(2024, 5, 1, 10, 0, 2));
                Assert.Equal(1, FindControls<LogView>(views[1]).Single().SelectedIndex);

                // Ctrl+M adds a third tab combining both logs, 2 + 2 = 4 entries.
                Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.M));
                Assert.True(PumpUntil(() => tabs.TabCount == 3 && FindControls<LogView>(tabs.TabPages[2]).Single().Count == 4));

                var combined = FindControls<FormLogView>(tabs.TabPages[2]).Single();
                var handleInTab = combined.Handle;
                // Ctrl+D detaches the combined view: its tab goes away, and the view becomes a
                // visible top-level form with a new window handle.
                Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.D));
                Assert.Equal(2, tabs.TabCount);
                Assert.True(PumpUntil(() => combined.TopLevel && combined.Visible));
                Assert.NotEqual(handleInTab, combined.Handle);
                ((ILogSync)form).Close(combined);
                ((ILogSync)form).Close(views[0]);
                // Closing the detached combined view and the Trace view through ILogSync leaves
                // one tab and disposes the combined view.
                Assert.Equal(1, tabs.TabCount);
                Assert.True(combined.IsDisposed);

                // A log tab's Tag holds its file path. After Ctrl+Q, the recent files list holds
                // only the remaining log.
                var remaining = (string)tabs.TabPages[0].Tag;
                Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.Q));
                Assert.Equal(new[] { remaining }, WelreMex.Config.Settings.Default.RecentFiles);
            }
        }

        [Fact]
        public void RightClickOnALogTabClosesItAndItsCombinedViewWhereverThatTabIs()
        {
            var (form, tabs) = ShowTraceAndRobotLogs();
            using (form)
            {
                Raise(form, "OnKeyDown", new KeyEventArgs(Keys.Control | Keys.M));
                Assert.True(PumpUntil(() => tabs.TabCount == 3));

                // SwapTabPages is private. Swapping puts the Trace tab last and the combined tab
                // first.
                typeof(FormMain).GetMethod("SwapTabPages", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { tabs.TabPages[2], tabs.TabPages[0] });
                Assert.Equal("20240501_Trace.log", tabs.TabPages[2].Text);
                var rect = tabs.GetTabRect(2);
                // A right click inside the Trace tab's rectangle closes that tab and the combined
                // view built from it, even though the combined tab now sits first.
                Raise(tabs, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, rect.X + 2, rect.Y + 2, 0));
                Assert.Equal(new[] { "20240501_Robot.log" }, tabs.TabPages.Cast<TabPage>().Select(t => t.Text));
            }
        }

        [Fact]
        public void PrecedingVideosAreLookedUpInTheParentFolderOfTheLog()
        {
            // cam1.avi lies directly in the parent folder and cam2.avi in a subfolder named cam2,
            // while the log goes into a further subfolder named logs; cam3.avi exists nowhere.
            var parent = Path.GetDirectoryName(WriteLog("cam1.avi", ""));
            Directory.CreateDirectory(Path.Combine(parent, "cam2"));
            File.WriteAllText(Path.Combine(parent, "cam2", "cam2.avi"), "");
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(parent, "logs")).FullName, "20240501_Trace.log");
            // The capture lines name the videos by paths in another folder, with cam2's path
            // quoted.
            File.WriteAllText(path, "08:00:01,000;INFO;Video;2;0;2;Starting video capture C:\\Videos\\cam1.avi\r\n08:00:02,000;INFO;Video;2;0;3;Starting video capture \"C:\\Videos\\cam2.avi\"\r\n"
                + "08:00:03,000;INFO;Video;2;0;4;Starting video capture C:\\Videos\\cam3.avi\r\n08:00:04,000;ERROR;Robot;4;1;5;Gripper error at slot 12\r\n");
            using (var form = new FormMain(new[] { path }))
            {
                form.Show();
                var view = FindControls<LogView>(form).Single();
                Assert.True(PumpUntil(() => view.Count == 4));
                view.SelectedIndex = 3;
                // Right-clicking with the error entry selected fills the actions menu. Its
                // Preceding videos submenu lists the earlier capture entries, newest first.
                Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 10, view.Height - 5, 0));
                var menu = (ContextMenuStrip)typeof(FormLogView).GetField("contextMenuStripActions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(FindControls<FormLogView>(form).Single());
                var videos = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Preceding videos").DropDownItems.Cast<ToolStripItem>().ToList();
                // The menu is closed again so it does not stay open after the test.
                menu.Close();
                Assert.Equal(new[] { "cam3.avi", "cam2.avi", "cam1.avi" }, videos.Select(i => i.Text));
                // Each video gets its own colour: cam3, which has no file, is gray, cam2 is green
                // and cam1 is red.
                Assert.Equal(new[] { System.Drawing.Color.Gray, System.Drawing.Color.Green, System.Drawing.Color.Red }, videos.Select(i => i.ForeColor));
            }
        }

        [Fact]
        public void TailModeAndTimeFilterLimitTheShownEntries()
        {
            // 150 entries one second apart from 10:00:00: entry i gets minute i / 60 and second i
            // % 60, so entry 149 is at 10:02:29.
            var lines = string.Concat(Enumerable.Range(0, 150).Select(i => $"10:{i / 60:00}:{i % 60:00},000;INFO;Main;1;0;1;entry {i}\r\n"));
            using (var form = new FormMain(new[] { WriteLog("20240501_Trace.log", lines) }))
            {
                form.Show();
                var view = FindControls<LogView>(form).Single();
                var timeFilter = FindControls<TimeFilter>(form).Single();
                Assert.True(PumpUntil(() => view.Count == 150));
                // Tail mode shows only the last TimeFilter.TailCount entries.
                timeFilter.TailMode = true;
                Assert.True(PumpUntil(() => view.Count == TimeFilter.TailCount));
                timeFilter.TailMode = false;
                // Starting at 10:02:20 keeps entries 140 to 149, which is ten.
                timeFilter.Start = new DateTime(2024, 5, 1, 10, 2, 20);
                Assert.True(PumpUntil(() => view.Count == 10));
            }
        }
    
        [Fact]
        public void FilterOfALogIsKeptForTheNextOpening()
        {
            var text = "11:11:11,111;INFO;Main;1;0;42;kept started\r\n11:11:12,222;ERROR;Main;1;0;42;kept failed\r\n";
            // Clearing stored log settings first means the only filter on the second opening is
            // the one set here.
            WelreMex.Config.Settings.Default.LogSettings?.Clear();
            using (var form = new FormMain(new[] { WriteLog("20240501_Trace.log", text) }))
            {
                form.Show();
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Single().Count == 2));
                FindControls<FormLogView>(form).Single().Parser.Filter.Text = "failed";
            }
            // The second log is a new file in another folder, but with the same name and text. It
            // still opens showing only the failed entry.
            using (var form = new FormMain(new[] { WriteLog("20240501_Trace.log", text) }))
            {
                form.Show();
                Assert.True(PumpUntil(() => FindControls<LogView>(form).Single().Count == 1));
            }
        }
    
        /// <summary>
        /// Raises a control's input event as the user's key press or click would.
        /// </summary>
        private static void Raise(Control control, string onEvent, EventArgs e) =>
            control.GetType().GetMethod(onEvent, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });

        [Fact]
        public void EnteredFiltersGoToTheHistoryWherePinnedOnesStay()
        {
            // History is reset so that its count below comes only from this test.
            WelreMex.Config.Settings.Default.FilterHistory = null;
            using (var form = new FormMain(new[] { WriteLog("20240501_Trace.log", "12:00:00,000;INFO;Main;1;0;42;pinned start\r\n12:00:01,000;ERROR;Main;1;0;42;pinned failed\r\n") }))
            {
                form.Show();
                var view = FindControls<LogView>(form).Single();
                Assert.True(PumpUntil(() => view.Count == 2));
                var combo = FindControls<ComboBox>(form).Single(c => c.Name == "comboBoxFilter");
                // Types the text and presses Enter, as the user applies a filter.
                void Enter(string text) { combo.Text = text; Raise(combo, "OnKeyPress", new KeyPressEventArgs('\r')); }

                Enter("failed");
                Assert.True(PumpUntil(() => view.Count == 1));
                // Clicking the pin check box pins the current filter, "failed", before twenty more
                // filters are entered.
                Raise(FindControls<CheckBox>(form).Single(c => c.Name == "checkBoxPinFilter"), "OnClick", EventArgs.Empty);
                for (int i = 0; i < 20; i++)
                    Enter("filter " + i);
                var history = WelreMex.Config.Settings.Default.FilterHistory;
                // Newest first: after the twenty entries, the history holds 18 filters, with the
                // pinned "failed" still among them.
                Assert.Equal(18, history.Count);
                Assert.Equal("filter 19", history[0].Text);
                Assert.True(history.Single(f => f.Text == "failed").Pinned);
            }
        }
    
        [Fact]
        public void RemoteShareThatCannotBeReachedSaysSo()
        {
            var messages = new List<string>();
            EventHandler answer = (s, e) =>
            {
                // ToList copies the modal forms first, because clicking OK closes them. A dialog
                // with a text box is the host prompt and gets localhost; any other modal form is
                // read as a message box through its private msgbox_text field.
                foreach (var dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    var host = FindControls<TextBox>(dialog).FirstOrDefault();
                    if (host != null)
                        host.Text = "localhost";
                    else
                        messages.Add((string)dialog.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(dialog));
                    FindControls<Button>(dialog).First(b => b.Text == "OK").PerformClick();
                }
            };
            Application.Idle += answer;
            try
            {
                var log = WriteLog("20240501_Trace.log", "10:15:30,123;INFO;Main;1;0;42;Application started\r\n");
                using (var form = new FormMain(new[] { Path.GetDirectoryName(log) + Path.DirectorySeparatorChar }))
                {
                    form.Show();
                    // The answered host prompt must lead to exactly one message, the remote folder
                    // error.
                    FindControls<Button>(form).Single(b => b.Name == "buttonSelectShare").PerformClick();
                }
            }
            finally { Application.Idle -= answer; }
            Assert.Equal(new[] { "Could not open remote folder." }, messages);
        }
    }
}
