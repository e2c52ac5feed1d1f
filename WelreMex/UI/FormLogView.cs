/*
 * Hosts one log view. A parser (ILogEntrySource) loads entries and reports back through the
 * ILogEntrySink members; the form filters them on a background thread and hands the result to the
 * LogView control. Filter text, predefined column filters and the time filter all end in
 * UpdateLog, which runs at most one filter pass at a time and reruns if a request arrived
 * meanwhile. Per-log state (filter, selection, highlights and predefined filter bits) is stored
 * under the parser's hash when the form is disposed, or written to a JSON session file, and is
 * restored when loading completes. An ILogSync shares time stamps and updates with other views,
 * and a message filter sends mouse-wheel input to the log view, the time filter or the highlight
 * counters under the cursor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Highlighting;
using Newtonsoft.Json;
using Properties = WelreMex.Properties;
using Fenriria.Lib.Common;
using WelreMex.Common;
using WelreMex.Config;
using Settings = WelreMex.Config.Settings;

namespace WelreMex.UI
{
    public partial class FormLogView: Form, ILogEntrySink, IMessageFilter
    {
        /// <summary>
        /// Mouse-wheel message ids caught in PreFilterMessage; MK_CONTROL is the Control-key flag
        /// in their WParam.
        /// </summary>
        private const Int32 WM_MOUSEWHEEL = 0x020A;
        private const Int32 WM_MOUSEHWHEEL = 0x020E;
        private const Int32 MK_CONTROL = 0x0008;

        private readonly ToolTip m_ErrortoolTip;
        private readonly ILogSync m_LogSync;
        /// <summary>
        /// One status-strip counter per highlight group of the log view, kept in step with
        /// logView.Highlighted by UpdateHighlightedList.
        /// </summary>
        private readonly List<HighlightToolStripItem> m_StatusHighlights = new List<HighlightToolStripItem>();
        /// <summary>
        /// Fore colour of context-action menu items by action type; AddActionsSubMenu looks up each
        /// action's type here.
        /// </summary>
        private static readonly Dictionary<LogContextActionType, Color> m_ContextTypeColorMapper = new Dictionary<LogContextActionType, Color>
        {
            { LogContextActionType.Neutral, SystemColors.WindowText },
            { LogContextActionType.Negative, Color.Red },
            { LogContextActionType.Positive, Color.Green },
            { LogContextActionType.Failed, Color.Gray }
        };

        private string m_FileName;
        /// <summary>
        /// Percentage of the current filter pass; the worker writes it and timerStatus_Tick reads
        /// it.
        /// </summary>
        private int m_FilterProgress;
        /// <summary>
        /// Set when UpdateLog is called while a pass runs, so the pass reruns once it finishes;
        /// several such calls collapse into one rerun.
        /// </summary>
        private bool m_FilterMarker;
        /// <summary>
        /// Non-null while a filter pass runs; it is cleared on the UI thread at the end of the
        /// pass.
        /// </summary>
        private CommonThread m_FilterThread;
        
        /// <summary>
        /// 0 until the form first becomes visible, 1 while the timer keeps pushing focus to the
        /// filter box, 2 once the box has it.
        /// </summary>
        private byte m_ForceFocus;
        /// <summary>
        /// Set only while the large-file dialog is open, so LoadingCompleted can close it.
        /// </summary>
        private FormLargeFile m_FormLargeFile;
        private LogAnalysis m_LogAnalysis;
        private CheckedListBox m_CheckListFilters;
        private ITextEditor m_TextEditor;
        /// <summary>
        /// Settings waiting to be applied, taken from a session file or from the stored per-log
        /// settings. LoadingCompleted applies their filter, the next finished filter pass applies
        /// their highlights and selection, and then the field is cleared.
        /// </summary>
        private LogSettings m_PendingSettings;
        /// <summary>
        /// Set during LoadingCompleted so that UpdateLog, called from SetFilter, does nothing; one
        /// pass then runs after all restored settings are in place.
        /// </summary>
        private Boolean m_PreventLogUpdate;
        /// <summary>
        /// Cleared when a session file is loaded, so WriteSettings then leaves the stored settings
        /// for that log unchanged.
        /// </summary>
        private Boolean m_SaveSettings = true;


        /// <summary>
        /// Setup shared by both internal constructors. It subscribes to the sync events (Dispose
        /// unsubscribes), registers the message filter, hides the analysis panel and shows the
        /// version.
        /// </summary>
        private FormLogView(ILogSync timeStampSync)
        {
            InitializeComponent();
            
            m_LogSync = timeStampSync;
            m_LogSync.LogUpdated += m_LogSync_LogUpdated;
            m_LogSync.TimeStampChanged += m_LogSync_TimeStampChanged;

            // Separate tooltip for filter errors: it appears after 1 s and stays up to 10 s.
            m_ErrortoolTip = new ToolTip
            {
                AutoPopDelay = 10000,
                InitialDelay = 1000,
                ReshowDelay = 500,
                ShowAlways = true
            };
            m_ErrortoolTip.SetToolTip(comboBoxFilter, "");

            // Needed for PreFilterMessage; Dispose removes the filter again.
            Application.AddMessageFilter(this);

            splitContainerAnalysis.Panel2Collapsed = true;

            // TargetFrameworkName has the form "name,Version=vX", so the part after '=' is
            // appended; a null name, or one without '=', adds nothing.
            var parts = (AppContext.TargetFrameworkName ?? "").Split('=');
            var fw = "";

            if (parts.Length > 1)
            {
                fw = " " + parts[1];
            }

            toolStripStatusLabelVersion.Text = $"Version {Const.Version} [{Const.Release}]" + fw;
        }

        /// <summary>
        /// Opens a file by name; a session file is first resolved to its log file and pending
        /// settings. If the session can't be resolved, LoadLogSession returns null and LoadFile
        /// does nothing, because File.Exists(null) is false.
        /// </summary>
        internal FormLogView(string fileName, ILogSync timeStampSync) : this(timeStampSync)
        {
            if (!String.IsNullOrEmpty(fileName))
            {
                if (fileName.EndsWith(Const.SessionFileExt, StringComparison.CurrentCultureIgnoreCase))
                {
                    fileName = this.LoadLogSession(fileName);
                }

                this.LoadFile(fileName);
                // Passing null still creates the text editor on non-Unix platforms.
                this.SetTextEditorText(null);
            }
        }

        /// <summary>
        /// Wraps a given entry source. Unlike the file constructor it sets no m_FileName, so
        /// session saving stays disabled.
        /// </summary>
        internal FormLogView(ILogEntrySource logEntrySource, ILogSync timeStampSync) : this(timeStampSync)
        {
            this.Parser = logEntrySource;
            this.ActivateParser();
            this.logView.MultipleDays = logEntrySource.MultipleDays;
        }

        /// <summary>
        /// Set by LoadFile or by the entry-source constructor; it stays null when no file could be
        /// loaded, which many handlers check for.
        /// </summary>
        internal ILogEntrySource Parser { get; private set; }

        /// <summary>
        /// Closes the source to stop loading and shows the options panel, where ShowOptions narrows
        /// the time filter to the current day for a later reload.
        /// </summary>
        private void AbortLoading()
        {
            Parser?.CloseSource();
            ShowOptions();
        }

        /// <summary>
        /// Requires Parser to be set. Makes this form the sink, starts the parser and, when the
        /// parser has predefined filters, builds the check list for them.
        /// </summary>
        private void ActivateParser()
        {
            Parser.Sink = this;
            Parser.Activate();

            if (Parser.PredefinedFilters.Count > 0)
            {
                m_CheckListFilters = new CheckedListBox
                {
                    Parent = panelPredefinedFilters,
                    Dock = DockStyle.Fill,
                    DataSource = Parser.PredefinedFilters
                };

                // Items already in the column filter are checked first; the ItemCheck handler is
                // attached afterwards, so these checks start no filter pass.
                foreach (LogFilterDefinition def in Parser.Filter.ColumnFilter)
                {
                    int idx = Parser.PredefinedFilters.IndexOf(def);

                    if (idx > -1)
                    {
                        m_CheckListFilters.SetItemChecked(idx, true);
                    }
                }

                m_CheckListFilters.ItemCheck += this.checkList_ItemCheck;
                m_CheckListFilters.CheckOnClick = true;

                // Widens the panel to the widest name plus 20 pixels and never narrows it; a name
                // measuring 110 pixels makes the 95-pixel panel 130 wide.
                var maxWidth = 0;
                var font = SystemFonts.DefaultFont;

                using (var g = CreateGraphics())
                {
                    foreach (LogFilterDefinition def in Parser.PredefinedFilters)
                    {
                        maxWidth = Math.Max(maxWidth, (Int32)g.MeasureString(def.Name, font).Width + 20);
                    }
                }

                if (panelPredefinedFilters.Width < maxWidth)
                {
                    panelPredefinedFilters.Width = maxWidth;
                }
            }


            // The panel is shown only when the check list was added, that is, when the parser has
            // predefined filters.
            panelPredefinedFilters.Visible = (panelPredefinedFilters.Controls.Count > 0);
        }

        /// <summary>
        /// Builds the menu tree recursively, because each action is itself a collection of child
        /// actions; an item with no Action delegate only opens its children.
        /// </summary>
        private static void AddActionsSubMenu(ToolStripMenuItem item, LogContextActions actions)
        {
            foreach (LogContextActions action in actions)
            {
                ToolStripMenuItem subItem = (ToolStripMenuItem)item.DropDownItems.Add(action.Name);
                subItem.ForeColor = m_ContextTypeColorMapper[action.Type];

                if (action.Action != null)
                {
                    subItem.Click += (snd, ea) => action.Action();
                }

                AddActionsSubMenu(subItem, action);
            }
        }

        /// <summary>
        /// Adds a menu item that sets the filter and applies it as Enter does. With replace the
        /// filter replaces the text; otherwise it is appended, so "A" plus " AND COL2:x" gives "A
        /// AND COL2:x".
        /// </summary>
        private void AddFilterAction(ToolStripMenuItem item, String text, String filter, Boolean replace = false)
        {
            ToolStripMenuItem toolStripItem = (ToolStripMenuItem)item.DropDownItems.Add(text);

            toolStripItem.Click += (snd, e) =>
            {
                // With replace, null + filter concatenates to the filter alone.
                comboBoxFilter.Text = (replace ? null : comboBoxFilter.Text) + filter;
                Parser.Filter.Text = comboBoxFilter.Text;
                this.logView.FilterMatches = Parser.Filter.ListMatches();
                this.AddToFilterHistory(comboBoxFilter.Text);
                this.UpdateLog();
            };
        }

        /// <summary>
        /// Moves the filter to the front of the saved history, or adds it there, and then trims
        /// unpinned entries; empty filters are ignored.
        /// </summary>
        private void AddToFilterHistory(String filter)
        {
            if (!String.IsNullOrEmpty(filter))
            {
                if (Settings.Default.FilterHistory == null)
                {
                    Settings.Default.FilterHistory = new List<Settings.Filter>
                    {
                        new Settings.Filter { Text = filter }
                    };
                }
                else
                {
                    Settings.Filter item = Settings.Default.FilterHistory.Find(f => String.Equals(f.Text, filter));

                    if (item != null)
                    {
                        Settings.Default.FilterHistory.Remove(item);
                    }
                    else
                    {
                        item = new Settings.Filter { Text = filter };
                    }

                    Settings.Default.FilterHistory.Insert(0, item);
                    // The pin toggle shows whether this filter was already pinned.
                    checkBoxPinFilter.Checked = item.Pinned;

                    // Pinned entries are always kept. Unpinned ones are counted in order, and each
                    // one after the 17th is removed: with 20 unpinned and 2 pinned, the last 3
                    // unpinned go and 19 entries remain.
                    Int32 j = 0, cnt = 0;

                    while (j < Settings.Default.FilterHistory.Count)
                    {
                        if (Settings.Default.FilterHistory[j].Pinned)
                        {
                            j++;
                            continue;
                        }

                        if (cnt > 16)
                        {
                            Settings.Default.FilterHistory.RemoveAt(j);
                            continue;
                        }

                        cnt++;
                        j++;
                    }
                }

                Settings.Default.Save();

                checkBoxPinFilter.Enabled = true;
            }
        }

        /// <summary>
        /// Clears the analyzer and shows a waiting text, then passes the entry and a callback to
        /// the parser. Only a result whose LogEntry is this same entry is stored in m_LogAnalysis
        /// and shown.
        /// </summary>
        private void AnalyzeLogEntry(LogEntry entry)
        {
            objectAnalyzer.Clear();

            try
            {
                this.SetTextEditorText("Analyzing log entry - please wait...");
            }
            catch (Exception e)
            {
                Console.Error.Write(e.ToString());
            }

            Parser.Analyze(entry, (analysis) =>
            {
                if (analysis.LogEntry == entry)
                {
                    m_LogAnalysis = analysis;
                    ShowAnalysis();
                }
            });
        }

        /// <summary>
        /// Captures the per-log state: the current time, the filter text, the selection, the
        /// highlights and one bit per checked predefined filter. For example, items 0 and 2 checked
        /// give 1 | 4 = 5.
        /// </summary>
        private LogSettings GetSettings()
        {
            LogSettings settings = new LogSettings
            {
                TimeStamp = DateTools.DateToInt(DateTime.Now),
                Filter = new Settings.Filter { Text = Parser.Filter.Text },
                SelectedIndex = this.logView.SelectedIndex,
                Highlighted = this.logView.Highlighted
            };

            if (m_CheckListFilters != null)
            {
                for (Int32 l = 0; l < m_CheckListFilters.Items.Count; l++)
                {
                    if (m_CheckListFilters.GetItemChecked(l))
                    {
                        settings.PredefFilters |= (Byte)(1 << l);
                    }
                }
            }

            return settings;
        }

        /// <summary>
        /// Used by the "Highlight log entry" menu, whose first item is created with a null brush.
        /// </summary>
        private void HighlightClick(Object sender, EventArgs e)
        {
            if (sender is ColoredToolStripItem item)
            {
                logView.SetSelectedEntryBrush(item.Brush);
            }
        }

        /// <summary>
        /// Missing files are ignored. The parser is chosen from the file source, and a successful
        /// load stores the file name and enables session saving.
        /// </summary>
        private void LoadFile(String fileName)
        {
            if (File.Exists(fileName))
            {
                FileSource logSrc = FileSource.CreateFromSource(fileName);

                if (logSrc != null)
                {
                    try
                    {
                        Parser = LogParser.CreateFromSource(logSrc);

                        if (Parser != null)
                        {
                            Parser.Sink = this;
                            ActivateParser();
                            m_FileName = fileName;
                            buttonSaveSession.Enabled = true;

                            // For large sources a modal dialog waits here. It closes when
                            // LoadingCompleted sets its result; if the user cancels, loading is
                            // aborted.
                            if (logSrc.Large)
                            {
                                try
                                {
                                    m_FormLargeFile = new FormLargeFile(logSrc.Name);

                                    if (m_FormLargeFile.ShowDialog() == DialogResult.Cancel)
                                    {
                                        AbortLoading();
                                    }
                                }
                                finally
                                {
                                    m_FormLargeFile = null;
                                }
                            }
                        }
                        else
                        {
                            toolStripStatusLabelCount.Text = "Could not find a suitable log file parser.";
                        }
                    }
                    catch (Exception e)
                    {
                        // FileFormatException is reported as an empty log; any other exception
                        // propagates.
                        if (e is FileFormatException)
                        {
                            toolStripStatusLabelCount.Text = "Log file is empty.";
                            logView.Message = "The log file is emtpy.";
                        }
                        else
                        {
                            throw;
                        }
                    }
                }
                else
                {
                    toolStripStatusLabelCount.Text = "Could not find a suitable file reader.";
                }
            }
        }

        /// <summary>
        /// Sorts the dropped names and creates a source for each name that has a reader; names
        /// without one are skipped.
        /// </summary>
        private void LoadFiles(List<string> list)
        {
            list.Sort();

            List<LogSource> srcList = new List<LogSource>();

            foreach (string fileName in list)
            {
                FileSource src = FileSource.CreateFromSource(fileName);

                if (src != null)
                {
                    srcList.Add(src);
                }
            }

            // A view without a log first opens the first dropped file, whose parser then takes them all.
            if (srcList.Count > 0 && Parser == null)
            {
                LoadFile(list[0]);
            }

            // Clears the view and restarts the parser over all sources together, then renames the
            // parent control.
            if (srcList.Count > 0 && Parser != null)
            {
                this.logView.Clear();
                timeFilterMain.Clear();
                Parser.InitiatePrefilterMode(srcList);
                Parser.Activate();
                Parent.Text = $"Merged {srcList.Count} log files";
            }
        }

        /// <summary>
        /// Reads the JSON session, resolves its log file relative to the session's folder and
        /// returns that path, with the session's settings pending and settings saving turned off.
        /// It shows a message and returns null when the log file is missing or reading or parsing
        /// fails, and returns null when the session file itself is missing.
        /// </summary>
        private String LoadLogSession(String fileName)
        {
            if (File.Exists(fileName))
            {
                try
                {
                    LogSession session = JsonConvert.DeserializeObject<LogSession>(File.ReadAllText(fileName));
                    String dir = Path.GetDirectoryName(fileName);
                    String file = Path.Combine(dir, session.LogFile);

                    if (File.Exists(file))
                    {
                        m_PendingSettings = session.Settings;
                        m_SaveSettings = false;

                        return file;
                    }

                    this.logView.Message = $"Could not load {session.LogFile}.\nPlease make sure it is located in the same directory.";
                    this.toolStripStatusLabelCount.Text = "Could not load log file.";
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    this.logView.Message = "LogViewer session could not be restored.";
                    this.toolStripStatusLabelCount.Text = "This shouldn't happen... ;-)";
                }
            }

            return null;
        }

        /// <summary>
        /// Walks up to the outermost control and reports whether anything inside it has focus;
        /// wheel input is redirected only in that case.
        /// </summary>
        private Boolean ParentFocused()
        {
            Control c = this;

            while (c.Parent != null)
            {
                c = c.Parent;
            }

            return c.ContainsFocus;
        }

        /// <summary>
        /// Only file-based views have m_FileName. The session stores the source name and the
        /// current settings as indented JSON, so LoadLogSession finds the log only in the session
        /// file's own folder.
        /// </summary>
        private void SaveLogSession()
        {
            if (!String.IsNullOrEmpty(m_FileName))
            {
                using (SaveFileDialog dlg = new SaveFileDialog
                {
                    DefaultExt = Const.SessionFileExt,
                    FileName = Parser.SourceName + Const.SessionFileExt,
                    Filter = "Fenriria LogViewer session|*.lvs",
                    InitialDirectory = Path.GetDirectoryName(m_FileName),
                    OverwritePrompt = true,
                    Title = "Save log file session"
                })
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            using (StreamWriter sw = File.CreateText(dlg.FileName))
                            {
                                sw.WriteLine(JsonConvert.SerializeObject(new LogSession
                                {
                                    LogFile = Parser.SourceName,
                                    Settings = GetSettings()
                                }, Formatting.Indented));
                            }
                        }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine(e.ToString());
                            MessageBox.Show("Saving log file session failed:\n" + e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a filter from the history and moves it back to the front of the history.
        /// </summary>
        private void SetFilter(Settings.Filter flt)
        {
            Parser.Filter.Text = flt.Text;
            this.logView.FilterMatches = Parser.Filter.ListMatches();
            this.AddToFilterHistory(flt.Text);
            this.UpdateLog();
        }

        /// <summary>
        /// On Unix platforms no editor is created and text calls do nothing.
        /// </summary>
        private void SetTextEditorText(String s)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                if (m_TextEditor == null)
                {
                    m_TextEditor = CreateTextEditor();
                }

                m_TextEditor.Text = s;
            }
        }

        /// <summary>
        /// Kept apart from SetTextEditorText, so the WPF types are loaded only where it is called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ITextEditor CreateTextEditor() => new TextEditor(tabPageText);

        /// <summary>
        /// Shows the stored analysis in the selected tab: the object tree on the analysis tab,
        /// otherwise the text.
        /// </summary>
        private void ShowAnalysis()
        {
            if (m_LogAnalysis != null)
            {
                if (tabControlAnalysis.SelectedTab == tabPageAnalysis)
                {
                    objectAnalyzer.Subject = m_LogAnalysis.Subject;
                }
                else
                {
                    try
                    {
                        // Texts over 1,048,576 characters are cut to that length plus "...", and
                        // the banner offers the full text; a 2,000,000-character text shows its
                        // first 1,048,576.
                        panelFullText.Visible = (m_LogAnalysis.Text.Length > (1024 * 1024));
                        this.SetTextEditorText((!panelFullText.Visible ? m_LogAnalysis.Text : m_LogAnalysis.Text.Substring(0, (1024 * 1024)) + "..."));
                    }
                    catch (Exception e)
                    {
                        Console.Error.Write(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the context menu for the clicked entry and column each time it opens.
        /// </summary>
        private void ShowContextMenu(LogEntry entry, Int32 colIndex)
        {
            contextMenuStripActions.Items.Clear();

            ToolStripMenuItem item = (ToolStripMenuItem)contextMenuStripActions.Items.Add("Time filter");

            // These items use the entry selected when they are clicked, not the entry passed in.
            item.DropDownItems.Add("Hide preceding entries", null, (snd, e) => timeFilterMain.Start = this.logView.SelectedEntry.TimeStamp);
            item.DropDownItems.Add("Hide following entries", null, (snd, e) => timeFilterMain.End = this.logView.SelectedEntry.TimeStamp);

            // Column 0 has no value in Data, which holds column n at index n - 1; column 3 filters
            // on Data[2] with "COL3:value".
            if (colIndex > 0 && colIndex <= entry.Data.Count)
            {
                item = (ToolStripMenuItem)contextMenuStripActions.Items.Add("Filter by " + entry.Context.Columns[colIndex]);

                // Each word of the cell gets its own sub-menu; "-" and words of 250 characters or
                // more are skipped.
                foreach (String part in entry.Data[colIndex - 1].Split(new[] { '\n', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!"-".Equals(part) && (part.Length < 250))
                    {
                        ToolStripMenuItem subItem = (ToolStripMenuItem)item.DropDownItems.Add(part);
                        String filter = String.Format("COL{0}:{1}", colIndex, part);

                        AddFilterAction(subItem, "Include", filter, true);
                        AddFilterAction(subItem, "Exclude", "NOT " + filter, true);

                        // The combining variants append to the current text, so they appear only
                        // when the box has text.
                        if (!String.IsNullOrEmpty(comboBoxFilter.Text))
                        {
                            AddFilterAction(subItem, "Include (AND)", " AND " + filter);
                            AddFilterAction(subItem, "Exclude (AND)", " AND NOT " + filter);
                            AddFilterAction(subItem, "Include (OR)", " OR " + filter);
                            AddFilterAction(subItem, "Exclude (OR)", " OR NOT " + filter);
                        }

                        // Stops after 64 word sub-menus.
                        if (item.DropDownItems.Count >= 64)
                        {
                            break;  
                        }
                    }
                }
            }

            // Parser-specific actions follow as top-level menus of their own.
            foreach (LogContextActions action in Parser.GetContextActions(entry))
            {
                contextMenuStripActions.Items.Add(action.Name);
                item = contextMenuStripActions.Items[contextMenuStripActions.Items.Count - 1] as ToolStripMenuItem;

                AddActionsSubMenu(item, action);
            }

            _ = contextMenuStripActions.Items.Add("-");
            item = (ToolStripMenuItem)contextMenuStripActions.Items.Add("Highlight log entry");

            item.DropDownItems.Add(new ColoredToolStripItem(null, HighlightClick));

            foreach (Brush br in LogView.HighlightBrushes)
            {
                item.DropDownItems.Add(new ColoredToolStripItem(br, HighlightClick));
            }

            item = (ToolStripMenuItem)contextMenuStripActions.Items.Add("Show log entry details", null, (snd, e) => ToggleAnalysisView());
            item.Checked = !splitContainerAnalysis.Panel2Collapsed;

            contextMenuStripActions.Show(Control.MousePosition);
        }

        /// <summary>
        /// Swaps the options button for the panel and bounds the time filter to the day of the
        /// parser's current time stamp. For example, 14:30 gives 00:00:00.000 to 23:59:59.999 of
        /// that day.
        /// </summary>
        private void ShowOptions()
        {
            buttonShowOptions.Hide();
            panelOptions.Show();

            if (Parser != null)
            {
                this.timeFilterMain.Minimum = Parser.CurrentTimeStamp.Date;
                this.timeFilterMain.Maximum = Parser.CurrentTimeStamp.Date.AddDays(1).AddMilliseconds(-1);
            }
        }

        /// <summary>
        /// Refills the drop-down from the saved history in its stored order;
        /// comboBoxFilter_DrawItem relies on this order to look entries up by index. The typed text
        /// is kept and the caret moves to its end.
        /// </summary>
        private void SyncFilterHistory()
        {
            String txt = comboBoxFilter.Text;

            comboBoxFilter.Items.Clear();

            if (Settings.Default.FilterHistory != null)
            {
                foreach (Settings.Filter savedFilter in Settings.Default.FilterHistory)
                {
                    comboBoxFilter.Items.Add(savedFilter);
                }
            }

            comboBoxFilter.Text = txt;

            comboBoxFilter.Focus();
            comboBoxFilter.SelectionStart = comboBoxFilter.Text.Length;
            comboBoxFilter.SelectionLength = 0;
        }

        /// <summary>
        /// Opening the panel analyses the selected entry at once.
        /// </summary>
        private void ToggleAnalysisView()
        {
            splitContainerAnalysis.Panel2Collapsed = !splitContainerAnalysis.Panel2Collapsed;

            if (!splitContainerAnalysis.Panel2Collapsed)
            {
                this.AnalyzeLogEntry(this.logView.SelectedEntry);
            }
        }

        /// <summary>
        /// Filters on a worker thread and applies the result on the UI thread; it returns at once
        /// while restored settings are being applied.
        /// </summary>
        private void UpdateLog()
        {
            if (m_PreventLogUpdate)
            {
                return;
            }

            // Only one pass runs at a time; a request during a pass is remembered and runs when
            // that pass ends.
            if (m_FilterThread != null)
            {
                m_FilterMarker = true;
                return;
            }

            m_FilterMarker = false;

            m_FilterThread = CommonThread.Run(() =>
            {
                List<LogEntry> filteredEntries;

                m_FilterProgress = 0;

                try
                {
                    // Progress is the index as a percentage of the total; entry 250 of 1000 gives
                    // 25.
                    filteredEntries = Parser.GetFilteredEntries((idx, total) => m_FilterProgress = (Int32)(idx * 100L / total));
                    // In tail mode only the last TailCount entries are kept.
                    filteredEntries = new List<LogEntry>((this.timeFilterMain.TailMode && filteredEntries.Count > TimeFilter.TailCount) ? filteredEntries.GetRange(filteredEntries.Count - TimeFilter.TailCount, TimeFilter.TailCount) : filteredEntries);
                }
                catch (Exception e)
                {
                    // The view keeps its entries; the error goes where worker errors go.
                    filteredEntries = null;
                    // The view keeps its entries because filteredEntries stays null.
                    Log.HandleException(this, e);
                }

                CommonThread.Synchronize(() =>
                {
                    if (filteredEntries != null)
                    {
                        this.logView.MultipleDays = Parser.MultipleDays;
                        this.logView.SetEntries(filteredEntries);

                        // Highlights and selection from restored settings are applied once, to the
                        // first filtered result.
                        if (m_PendingSettings != null)
                        {
                            this.logView.Highlighted = m_PendingSettings.Highlighted;
                            this.logView.SelectedIndex = m_PendingSettings.SelectedIndex;
                            m_PendingSettings = null;
                        }

                        // A filter with error text turns the box red and shows the error as its
                        // tooltip.
                        comboBoxFilter.BackColor = String.IsNullOrEmpty(Parser.Filter.ErrorText) ? SystemColors.Window : Color.Red;
                        m_ErrortoolTip.SetToolTip(comboBoxFilter, Parser.Filter.ErrorText);
                        m_LogSync.Update(this, Parser);
                    }

                    // Cleared before the rerun check, so the rerun starts a new pass instead of
                    // only setting the marker again.
                    m_FilterThread = null;

                    if (m_FilterMarker)
                    {
                        this.UpdateLog();
                    }
                });
            });
        }

        /// <summary>
        /// Keeps one status counter per highlight group; new counters go in at index 1, right after
        /// the line-count label.
        /// </summary>
        private void UpdateHighlightedList()
        {
            while (m_StatusHighlights.Count < this.logView.Highlighted.Count)
            {
                HighlightToolStripItem item = new HighlightToolStripItem();

                item.Click += (snd, e) => this.logView.SetSelectedEntryBrush(((HighlightToolStripItem)snd).Brush);
                item.MouseDown += (snd, e) =>
                {
                    if (e.Button.HasFlag(MouseButtons.Right))
                    {
                        this.logView.ClearEntriesBrush(((HighlightToolStripItem)snd).Brush);
                    }
                };

                m_StatusHighlights.Add(item);
                statusStripMain.Items.Insert(1, item);
            }

            // Surplus counters are removed from the front of the list.
            while (m_StatusHighlights.Count > this.logView.Highlighted.Count)
            {
                statusStripMain.Items.Remove(m_StatusHighlights[0]);
                m_StatusHighlights.RemoveAt(0);
            }

            // Fills the counters from the end of the list. Because each new counter went in at
            // index 1, the dictionary's first group lands leftmost: with three groups the first
            // gets m_StatusHighlights[2]. Each counter shows its group's colour and entry count.
            Int32 i = m_StatusHighlights.Count;

            foreach (KeyValuePair<Int32, List<Int32>> kvp in this.logView.Highlighted)
            {
                Color c = ((SolidBrush)LogView.HighlightBrushes[kvp.Key]).Color;

                m_StatusHighlights[--i].Brush = LogView.HighlightBrushes[kvp.Key];
                m_StatusHighlights[i].BackColor = c;
                m_StatusHighlights[i].Text = kvp.Value.Count.ToString();
            }
        }

        /// <summary>
        /// Called from Dispose. Does nothing on OS major versions below 6 or when there is no
        /// parser.
        /// </summary>
        private void WriteSettings()
        {
            if ((Environment.OSVersion.Version.Major < 6) || (this.Parser == null))
            {
                return;
            }

            if (Settings.Default.LogSettings == null)
            {
                Settings.Default.LogSettings = new Dictionary<String, LogSettings>();
            }

            // Drops stored settings older than six months, then all but the 64 newest.
            foreach (String path in Settings.Default.LogSettings.Where(kvp => (kvp.Value.TimeStamp < DateTools.DateToInt(DateTime.Now.AddMonths(-6)))).Select(kvp => kvp.Key).ToList())
            {
                Settings.Default.LogSettings.Remove(path);
            }

            foreach (String path in Settings.Default.LogSettings.OrderByDescending(kvp => kvp.Value.TimeStamp).Skip(64).Select(kvp => kvp.Key).ToList())
            {
                Settings.Default.LogSettings.Remove(path);
            }

            // The current state is stored under the parser's hash, the key LoadingCompleted uses
            // to look it up.
            if (m_SaveSettings)
            {
                LogSettings settings = this.GetSettings();

                Settings.Default.LogSettings[this.Parser.CalcHash()] = settings;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Hides Form.Focus, so focusing the view puts the caret in the filter box.
        /// </summary>
        public new void Focus()
        {
            base.Focus();
            comboBoxFilter.Focus();
        }

        private void buttonClearFilter_Click(Object sender, EventArgs e)
        {
            // Acts only while a filter is active, and needs a parser.
            if (!String.IsNullOrEmpty(Parser.Filter.Text))
            {
                comboBoxFilter.Text = null;
                Parser.Filter.Text = null;
                this.logView.FilterMatches = Parser.Filter.ListMatches();
                this.UpdateLog();
            }
        }

        private void buttonCsvExport_Click(Object sender, EventArgs e)
        {
            this.logView.ExportLog();
        }

        /// <summary>
        /// Turning observation on also switches to tail mode and restarts the parser.
        /// </summary>
        private void buttonObserve_Click(Object sender, EventArgs e)
        {
            if (Parser != null)
            {
                Parser.ObserveSource = checkBoxObserve.Checked;

                if (Parser.ObserveSource)
                {
                    this.timeFilterMain.TailMode = true;
                    this.Parser.Activate();
                }
            }
        }

        /// <summary>
        /// The pin applies to the first history entry, which AddToFilterHistory makes the last
        /// applied filter.
        /// </summary>
        private void buttonPinFilter_Click(Object sender, EventArgs e)
        {
            if ((Settings.Default.FilterHistory != null) && (Settings.Default.FilterHistory.Count > 0))
            {
                Settings.Default.FilterHistory[0].Pinned = checkBoxPinFilter.Checked;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Reloads a copy of the source and passes only time bounds narrower than the filter's
        /// limits; an end that was not narrowed becomes DateTime.MinValue or MaxValue.
        /// </summary>
        private void buttonReload_Click(Object sender, EventArgs e)
        {
            LogSource src = Parser?.DuplicateSource();

            if (src != null)
            {
                this.logView.Clear();

                DateTime startTime = (timeFilterMain.Start > timeFilterMain.Minimum) ? timeFilterMain.Start : DateTime.MinValue;
                DateTime endTime = (timeFilterMain.End < timeFilterMain.Maximum) ? timeFilterMain.End : DateTime.MaxValue;
                timeFilterMain.Clear();

                Parser.InitiatePrefilterMode(src, startTime, endTime);
                Parser.Activate();
            }

            this.panelOptions.Hide();
            this.buttonShowOptions.Show();
        }

        private void buttonSaveSettings_Click(Object sender, EventArgs e)
        {
            this.SaveLogSession();
        }

        private void buttonShowOptions_Click(Object sender, EventArgs e)
        {
            ShowOptions();
        }

        /// <summary>
        /// ItemCheck fires before the check changes, so CheckedItems still holds the old state. The
        /// column filter is rebuilt from it, and the pending change from e.NewValue is then
        /// applied.
        /// </summary>
        private void checkList_ItemCheck(Object sender, ItemCheckEventArgs e)
        {
            if (sender is CheckedListBox checkedLB)
            {
                Parser.Filter.ColumnFilter.Clear();

                foreach (Object def in checkedLB.CheckedItems)
                {
                    if (def is LogFilterDefinition)
                    {
                        Parser.Filter.ColumnFilter.Add(def as LogFilterDefinition);
                    }
                }

                if (checkedLB.Items[e.Index] is LogFilterDefinition)
                {
                    if (e.NewValue == CheckState.Checked)
                    {
                        Parser.Filter.ColumnFilter.Add(checkedLB.Items[e.Index] as LogFilterDefinition);
                    }
                    else
                    {
                        Parser.Filter.ColumnFilter.Remove(checkedLB.Items[e.Index] as LogFilterDefinition);
                    }
                }

                this.UpdateLog();
            }
        }

        /// <summary>
        /// Owner-draws history entries, putting a pin icon before pinned ones; the icon is as wide
        /// as the row is high. It indexes FilterHistory directly, and errors go to the error
        /// stream.
        /// </summary>
        private void comboBoxFilter_DrawItem(Object sender, DrawItemEventArgs e)
        {
            e.DrawBackground();
            e.DrawFocusRectangle();

            if (e.Index >= 0)
            {
                try
                {
                    Int32 l = e.Bounds.Left;

                    if (Settings.Default.FilterHistory[e.Index].Pinned)
                    {
                        e.Graphics.DrawImage(Properties.Resources.pin_grey, l, e.Bounds.Top, e.Bounds.Height, e.Bounds.Height);
                        l += e.Bounds.Height;
                    }

                    e.Graphics.DrawString(Settings.Default.FilterHistory[e.Index].Text, e.Font, SystemBrushes.WindowText, l, e.Bounds.Top);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
            }
        }

        private void comboBoxFilter_DropDown(Object sender, EventArgs e)
        {
            this.SyncFilterHistory();
        }

        private void comboBoxFilter_KeyDown(Object sender, KeyEventArgs e)
        {
            // Keys typed in the filter box are also passed to the log view.
            this.logView.ProcessKeyData(e.KeyData);
        }

        /// <summary>
        /// Enter applies the text as the filter, character 0x13 exports the log, and any other key
        /// clears the error colour.
        /// </summary>
        private void comboBoxFilter_KeyPress(Object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                e.Handled = true;

                Parser.Filter.Text = comboBoxFilter.Text;
                this.logView.FilterMatches = Parser.Filter.ListMatches();
                this.AddToFilterHistory(comboBoxFilter.Text);
                this.UpdateLog();
            }
            else if (e.KeyChar == '\x0013')
            {
                this.logView.ExportLog();
            }
            else
            {
                comboBoxFilter.BackColor = SystemColors.Window;
                m_ErrortoolTip.SetToolTip(comboBoxFilter, Parser?.Filter != null ? Parser.Filter.ErrorText : "");
            }
        }

        /// <summary>
        /// Picking a history entry applies it unless it is already the active filter.
        /// </summary>
        private void comboBoxFilter_SelectedValueChanged(Object sender, EventArgs e)
        {
            if (this.Parser != null && comboBoxFilter.SelectedItem is Settings.Filter filter)
            {
                if (!String.Equals(this.Parser.Filter.Text, filter.Text))
                {
                    this.SetFilter(filter);
                }
            }
        }

        private void comboBoxFilter_TextChanged(Object sender, EventArgs e)
        {
            // Editing the text away from the active filter disables pinning until the text is
            // applied again. A view without a log has no filter yet.
            if (this.Parser != null && !String.Equals(this.Parser.Filter.Text, comboBoxFilter.Text))
            {
                checkBoxPinFilter.Enabled = false;
                checkBoxPinFilter.Checked = false;
            }
        }

        /// <summary>
        /// KeyPreview is set, so Ctrl+W from any child control reaches this handler and asks the
        /// sync to close this view.
        /// </summary>
        private void FormLogView_KeyDown(Object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Control | Keys.W))
            {
                m_LogSync.Close(this);
            }
        }

        /// <summary>
        /// Starts the focus push only the first time the form becomes visible.
        /// </summary>
        private void FormLogView_VisibleChanged(Object sender, EventArgs e)
        {
            if ((this.Visible) && (m_ForceFocus == 0))
            {
                m_ForceFocus = 1;
            }
        }

        /// <summary>
        /// Replaces the cut text with the full analysis text.
        /// </summary>
        private void labelFullText_Click(Object sender, EventArgs e)
        {
            if (m_LogAnalysis != null)
            {
                panelFullText.Hide();
                this.SetTextEditorText(m_LogAnalysis.Text);
            }
        }

        /// <summary>
        /// Accepts only drops whose first data format holds a List&lt;String&gt; of file names.
        /// </summary>
        private void logView_DragDrop(Object sender, DragEventArgs e)
        {
            String[] formats = e.Data.GetFormats();

            if ((formats != null) && (formats.Length > 0))
            {
                Object data = e.Data.GetData(formats[0]);

                if (data is List<String>)
                {
                    e.Effect = DragDropEffects.Copy;
                    LoadFiles(data as List<String>);
                }
            }
        }

        private void logView_DragEnter(Object sender, DragEventArgs e)
        {
            String[] formats = e.Data.GetFormats();

            if ((formats != null) && (formats.Length > 0))
            {
                if (e.Data.GetData(formats[0]) is List<String>)
                {
                    e.Effect = DragDropEffects.Copy;
                }
            }
        }

        private void logView_MouseDoubleClick(Object sender, MouseEventArgs e)
        {
            ToggleAnalysisView();
        }

        private void logView_OpenContextMenu(LogEntry selectedEntry, Int32 colIndex)
        {
            if (selectedEntry != null)
            {
                ShowContextMenu(selectedEntry, colIndex);
            }
        }

        private void logView_SelectionChanged(LogEntry selectedEntry)
        {
            if (!splitContainerAnalysis.Panel2Collapsed)
            {
                try
                {
                    this.AnalyzeLogEntry(selectedEntry);
                }
                catch (Exception e)
                {
                    m_TextEditor.Text = e.ToString();
                }
            }

            // Only selection changes made while the log view has focus are sent to the other
            // views.
            if ((m_LogSync != null) && this.logView.Focused)
            {
                m_LogSync.Sync(this, selectedEntry.TimeStamp);
            }
        }

        /// <summary>
        /// Double-clicking the status bar while the view is still empty aborts loading.
        /// </summary>
        private void statusStripMain_DoubleClick(Object sender, EventArgs e)
        {
            if (this.logView.Empty)
            {
                AbortLoading();
            }
        }

        private void tabControlAnalysis_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.ShowAnalysis();
        }

        private void timeFilterMain_Changed(Object sender, EventArgs e)
        {
            if (Parser != null)
            {
                Parser.Filter.StartTimeStamp = timeFilterMain.Start;
                // In tail mode the end of the range is unbounded.
                Parser.Filter.EndTimeStamp = timeFilterMain.TailMode ? DateTime.MaxValue : timeFilterMain.End;
                this.UpdateLog();
            }
        }

        private void toolStripStatusLabelCds_Click(Object sender, EventArgs e)
        {
            Process.Start("https://docs.fenriria.example/cds/go/sw_tool_logviewer");
        }

        #region events..
        /// <summary>
        /// An update from another view refilters this one only if this view's parser is merged and
        /// knows that source.
        /// </summary>
        private void m_LogSync_LogUpdated(Object sender, ILogEntrySource source)
        {
            if ((sender != this) && (Parser is MergedLogParser) && (Parser as MergedLogParser).KnowsSource(source))
            {
                this.UpdateLog();
            }
        }

        /// <summary>
        /// A time stamp from another view moves this view only when it falls on this log's date.
        /// </summary>
        private void m_LogSync_TimeStampChanged(Object sender, DateTime timeStamp)
        {
            if ((sender != this) && (Parser != null) && (timeStamp.Date == Parser.LogDate))
            {
                this.logView.SetTimeStamp(timeStamp);
            }
        }

        /// <summary>
        /// Runs every 500 ms.
        /// </summary>
        private void timerStatus_Tick(Object sender, EventArgs e)
        {
            if (Parser != null)
            {
                // Status text by priority: filter progress during a pass, load progress while the
                // view is empty, a usage hint while the cursor is over a highlight counter, and
                // otherwise the shown lines against the total.
                toolStripStatusLabelCount.Text = (m_FilterThread != null) ? $"{Parser.SourceName}: Applying filters {m_FilterProgress}%" : (
                    this.logView.Empty ? $"{Parser.SourceName}: Loaded {Parser.EntryCount} lines{(Parser.DroppedEntries > 0 ? $", dropped {Parser.DroppedEntries} lines" : null)} (current time stamp {DateTools.DateTimeToDINDateTime(Parser.CurrentTimeStamp)})" : (
                    statusStripMain.GetItemAt(statusStripMain.PointToClient(MousePosition)) is HighlightToolStripItem ? "Use left click to highlight the selected entry - scroll wheel to select the next/previous highlighted entry - right click to clear highlighting" : $"{Parser.SourceName}: Showing {this.logView.Count} of {Parser.EntryCount} lines")
                    );
            }

            this.UpdateHighlightedList();

            // Pushes focus to the filter box on each tick until the box has it, then stops.
            if (m_ForceFocus == 1)
            {
                if (comboBoxFilter.Focused)
                {
                    m_ForceFocus = 2;
                }
                else
                {
                    comboBoxFilter.Focus();
                }
            }
        }

        #region ILogEntrySink..
        /// <summary>
        /// Called by the parser when loading ends. It closes the large-file dialog, sets the time
        /// bounds and restores settings from the session or from the stored per-log settings, then
        /// runs one filter pass.
        /// </summary>
        void ILogEntrySink.LoadingCompleted()
        {
            if (m_FormLargeFile != null)
            {
                m_FormLargeFile.DialogResult = DialogResult.Abort;
            }

            m_PreventLogUpdate = true;

            try
            {
                // With the options panel open, the day bounds set by ShowOptions are kept.
                if (!panelOptions.Visible)
                {
                    this.timeFilterMain.Minimum = Parser.OldestTimeStamp;
                    this.timeFilterMain.Maximum = Parser.NewestTimeStamp;
                }

                this.toolTips.SetToolTip(statusStripMain, null);

                if (m_PendingSettings == null)
                {
                    if (Settings.Default.LogSettings != null)
                    {
                        Settings.Default.LogSettings.TryGetValue((this.Parser.CalcHash()), out m_PendingSettings);
                    }
                }

                // Each highlight group's entry list goes to Parser.IgnoreFilter before the filter
                // is set. Check states come back from the bit mask: 5 checks items 0 and 2.
                if (m_PendingSettings != null)
                {
                    foreach (KeyValuePair<Int32, List<Int32>> highlight in m_PendingSettings.Highlighted)
                    {
                        Parser.IgnoreFilter(highlight.Value);
                    }

                    comboBoxFilter.Text = m_PendingSettings.Filter.Text;

                    if (m_CheckListFilters != null)
                    {
                        for (Int32 l = 0; l < m_CheckListFilters.Items.Count; l++)
                        {
                            m_CheckListFilters.SetItemChecked(l, (m_PendingSettings.PredefFilters & (1 << l)) > 0);
                        }
                    }

                    SetFilter(m_PendingSettings.Filter);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
            finally
            {
                m_PreventLogUpdate = false;
            }

            UpdateLog();

            // A previously shown analysis is run again for its entry.
            if (m_LogAnalysis != null)
            {
                this.AnalyzeLogEntry(m_LogAnalysis.LogEntry);
            }
        }

        /// <summary>
        /// Ignored while logView.Empty is true. When entries are shown, the new ones are appended
        /// (and cut to TailCount in tail mode) and the time filter's maximum moves forward; with a
        /// count of zero a full filter pass runs instead.
        /// </summary>
        void ILogEntrySink.NewLogEntries(List<LogEntry> entries)
        {
            if (!this.logView.Empty)
            {
                if (this.logView.Count > 0)
                {
                    this.logView.MultipleDays = Parser.MultipleDays;
                    this.logView.AddEntries(entries, this.timeFilterMain.TailMode);

                    if (this.timeFilterMain.TailMode)
                    {
                        this.logView.CutEntriesTo(TimeFilter.TailCount);
                    }

                    if (this.timeFilterMain.Maximum < Parser.NewestTimeStamp)
                    {
                        this.timeFilterMain.Maximum = Parser.NewestTimeStamp;
                    }
                }
                else
                {
                    this.UpdateLog();
                }
            }
        }
        #endregion
        #region IMessageFilter..
        Boolean IMessageFilter.PreFilterMessage(ref Message m)
        {
            // Returning true swallows the wheel message.
            if ((this.Visible) && (m.Msg).In(WM_MOUSEWHEEL, WM_MOUSEHWHEEL))
            {
                // A wheel turn over an unfocused log view in the active window only focuses the
                // view, and that notch is consumed.
                if (!this.logView.Focused)
                {
                    if (this.logView.ClientRectangle.Contains(this.logView.PointToClient(MousePosition)) && ParentFocused())
                    {
                        this.logView.Focus();
                        return true;
                    }
                }

                if (this.timeFilterMain.ClientRectangle.Contains(this.timeFilterMain.PointToClient(MousePosition)))
                {
                    // WParam packs key flags in the low word and the signed wheel delta in the
                    // high word; dividing by 65536 and then by 120 turns one wheel notch into a
                    // step of 1 or -1, for example 0x00780008 gives +1 with Control held. The flags are
                    // read through Int64, as a downward delta does not fit a 64-bit WParam into Int32.
                    this.timeFilterMain.ScrollTime(((Int64)m.WParam & MK_CONTROL) > 0, (Int32)((Int64)m.WParam & 0xFFFF0000) / 65536 / 120);
                    return true;
                }

                // A wheel turn over a highlight counter selects the next or previous entry of that
                // group, one step per notch as for the time filter.
                if (statusStripMain.ClientRectangle.Contains(statusStripMain.PointToClient(MousePosition)))
                {
                    HighlightToolStripItem hli = statusStripMain.GetItemAt(statusStripMain.PointToClient(MousePosition)) as HighlightToolStripItem;

                    if ((hli != null) && m_StatusHighlights.Contains(hli))
                    {
                        this.logView.SelectHighlightedEntry(hli.Brush, (Int32)((Int64)m.WParam & 0xFFFF0000) / 65536 / 120);
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
        #endregion
    }
}
