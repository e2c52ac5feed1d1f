/*
 * Runs the main window of a log viewer, with a folder file list on the left and one tab per open
 * log on the right, each tab holding an embedded FormLogView. Choosing a folder goes through
 * ReadFileList, which lists the folder on a worker thread and then, on the main thread, stores
 * m_Folders and m_Files and redraws them with ShowFileList; the FileSystemWatcher keeps those
 * lists current afterwards. LoadFile opens a file, reusing any tab whose Tag equals the path, and
 * MergeFiles adds one combined view per log date. Through ILogSync the form relays close, update
 * and timestamp calls from the views to its two events, and it saves the settings each time they
 * change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using System.Reflection;

using Fenriria.Lib.TIOMessage;
using Microsoft.VisualBasic;
using ICSharpCode.AvalonEdit;
using WelreMex.Common;
using Fenriria.Lib.Common;

namespace WelreMex.UI
{
	/// <summary>
	/// Each FormLogView is created with this form as its ILogSync, so every view's close, update
	/// and sync calls come back here.
	/// </summary>
	public class FormMain : Form, ILogSync
	{
		/// <summary>
		/// Mouse-down point in the file list; a drag starts only after the mouse moves more than 2
		/// pixels from it, and the point is cleared once the drag starts.
		/// </summary>
		private Point? m_Drag;
		/// <summary>
		/// Tab grabbed by a left mouse-down on its header, cleared by a left mouse-up; while it is
		/// set, each left-button move starts a tab drag.
		/// </summary>
		private TabPage m_DraggedTabPage;
		/// <summary>
		/// Its Path also serves as the current folder: ReadFileList sets it, and folder-up, the
		/// folder dialog and the open-folder item read it back.
		/// </summary>
		private readonly FileSystemWatcher m_FileWatcher;
		/// <summary>
		/// Full paths of the listed files in descending order; null until the first scan is
		/// applied, and replaced only on the main thread.
		/// </summary>
		private System.Collections.Generic.List<string> m_Files;
		/// <summary>
		/// Subfolder paths in ascending order, always replaced together with m_Files.
		/// </summary>
		private System.Collections.Generic.List<string> m_Folders;
		/// <summary>
		/// Incremented by each ReadFileList; a scan's result is applied only if its number is still
		/// the latest.
		/// </summary>
		private int m_FileListScan;
		/// <summary>
		/// Share path templates in which {0} takes the host name or IP; they are tried in order and
		/// the first one that exists is opened.
		/// </summary>
		private readonly string[] CRemoteFolders = {
			@"\\{0}\C\ProgramData\Fenriria\Protocol\",
			@"\\{0}\C\Program Files (x86)\Fenriria\Protokoll\",
			@"\\{0}\C\Program Files\Fenriria\Protokoll\"};

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListFileTypes;
		private System.Windows.Forms.SplitContainer splitContainerMain;
		private System.Windows.Forms.TabControl tabControlLogViews;
		private System.Windows.Forms.Button buttonSelectFolder;
		private System.Windows.Forms.ListView listViewFiles;
		private System.Windows.Forms.Button buttonFolderHistory;
		private System.Windows.Forms.Button buttonSelectShare;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripFolderHistory;
		private System.Windows.Forms.Label labelFilter;
		private System.Windows.Forms.TextBox textBoxFilter;
		private System.Windows.Forms.Button buttonClearFilter;
		private System.Windows.Forms.ContextMenuStrip contextMenuStripFiles;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpen;
		private System.Windows.Forms.ColumnHeader columnHeaderFiles;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItemFiles;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpenExplorer;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOpenWithNotepadpp;
		private System.Windows.Forms.Button buttonHideFiles;
		private System.Windows.Forms.Button buttonShowFiles;
		private System.Windows.Forms.ToolTip toolTips;
		private System.Windows.Forms.CheckBox checkBoxSyncTimeStamps;
		private System.Windows.Forms.Button buttonFolderUp;
		private System.Windows.Forms.Button buttonCombinedView;

		/// <summary>
		/// Private backing event for ILogSync.LogUpdated, so that only this form can raise it.
		/// </summary>
		private event LogUpdatedEvent LogUpdated;

		private event TimeStampSyncEvent TimeStampChanged;


		/// <summary>
		/// InitializeComponent must run first, because the settings below are written into the
		/// controls it creates.
		/// </summary>
		public FormMain(string[] args)
		{
			this.InitializeComponent();
			this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);

			// From another thread the delegate is marshalled with Invoke, which waits until it has
			// run on the UI thread; on the UI thread it runs directly.
			CommonThread.OnInvokeOnMainThread = (method) =>
													{
														if (this.InvokeRequired)
														{
															this.Invoke(method);
														}
														else
														{
															method.DynamicInvoke();
														}
													};

			checkBoxSyncTimeStamps.Checked = Config.Settings.Default.SyncTimeStamps;
			splitContainerMain.Panel1Collapsed = !Config.Settings.Default.ShowFileList;
			UpdateBtnShowFiles();
			WindowState = Config.Settings.Default.Maximized ? FormWindowState.Maximized : FormWindowState.Normal;

			// The watcher starts at the file system root so it has a valid path before any folder
			// is chosen; SynchronizingObject raises its events on the UI thread, so the handlers
			// can touch m_Files and the list view directly.
			m_FileWatcher = new FileSystemWatcher
			{
				Path = Environment.OSVersion.Platform == PlatformID.Unix
						? "/"
						: @"C:\",
				NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess,
				Filter = "*.*",
				EnableRaisingEvents = true,
				SynchronizingObject = this
			};
			// Changed, Created and Deleted share one handler; renames need the old path, so they
			// get a handler of their own.
			m_FileWatcher.Changed += this.m_FileWatcher_Changed;
			m_FileWatcher.Created += this.m_FileWatcher_Changed;
			m_FileWatcher.Deleted += this.m_FileWatcher_Changed;
			m_FileWatcher.Renamed += this.m_FileWatcher_Renamed;

			// An existing file argument such as "C:\logs\a.log" opens that file and lists
			// "C:\logs"; any other argument lists its parent folder if that folder exists.
			if (args.Length > 0)
			{
				string path = Path.GetDirectoryName(args[0]);
				if (File.Exists(args[0]))
				{
					this.LoadFile(args[0]);
					this.ReadFileList(path);
				}
				else if (Directory.Exists(path))
				{
					this.ReadFileList(path);
				}
			}
			else if (Config.Settings.Default.RecentFiles != null)
			{
				// The question is asked once, at the first recent file that still exists; "No"
				// ends the loop before any file is opened, and missing files are skipped without
				// notice.
				bool openRecentFiles = true;
				string path = null;

				foreach (string fileName in Config.Settings.Default.RecentFiles)
				{
					if (File.Exists(fileName))
					{
						if (openRecentFiles)
						{
							if (System.Windows.Forms.MessageBox.Show(
								"Do you want to open the recently viewed files?",
								"Fenriria LogViewer",
								MessageBoxButtons.YesNo,
								MessageBoxIcon.Question) == DialogResult.No)
							{
								break;
							}

							openRecentFiles = false;
						}

						this.LoadFile(fileName);
						path = Path.GetDirectoryName(fileName);
					}
				}

				// The file list shows the folder of the last recent file opened.
				if (!string.IsNullOrEmpty(path))
				{
					this.ReadFileList(path);
				}
			}
		}

		/// <summary>
		/// Keeps the history most recent first and at most 8 entries long; a path already present
		/// moves to the front instead of being added twice, so [A, B] plus B gives [B, A]. Matching
		/// is exact, so "C:\logs" and "C:\logs\" count as two entries.
		/// </summary>
		private void AddToFolderHistory(string path)
		{
			if (Config.Settings.Default.FolderHistory == null)
			{
				Config.Settings.Default.FolderHistory = new System.Collections.Generic.List<string> { path };
			}
			else
			{
				Config.Settings.Default.FolderHistory.Remove(path);
				Config.Settings.Default.FolderHistory.Insert(0, path);
				while (Config.Settings.Default.FolderHistory.Count > 8)
				{
					Config.Settings.Default.FolderHistory.RemoveAt(8);
				}
			}

			Config.Settings.Default.Save();
		}

		/// <summary>
		/// For a plain log, every merged view whose sources include it is closed too, and that
		/// view's tab is removed here; removing the tab of the form passed in is left to the
		/// caller.
		/// </summary>
		private void CloseLog(FormLogView form)
		{
			// If this is not a merged log, close all merged logs containing it as well.
			if (!(form.Parser is MergedLogParser))
			{
				foreach (TabPage tab in tabControlLogViews.TabPages)
				{
					foreach (Control control in tab.Controls)
					{
						FormLogView p = control as FormLogView;
						if (p?.Parser is MergedLogParser && (p.Parser as MergedLogParser).KnowsSource(form.Parser))
						{
							this.CloseLog(p);
							tabControlLogViews.TabPages.Remove(tab);
						}
					}
				}
			}

			form.Dispose();
			GC.Collect();
		}

		/// <summary>
		/// Detaches the first FormLogView in the selected tab and removes the tab it leaves empty;
		/// with no tab selected nothing happens.
		/// </summary>
		private void DetachCurrentLog()
		{
			TabPage selectedTab = tabControlLogViews.SelectedTab;
			if (selectedTab != null)
			{
				foreach (Control control in selectedTab.Controls)
				{
					if (control is FormLogView)
					{
						DetachLog(control as FormLogView);
						tabControlLogViews.TabPages.Remove(selectedTab);
						break;
					}
				}
			}
		}

		private static void DetachLog(FormLogView form)
		{
			// HACK: Toggle form visibility to remove FormLogView from TabControl, and toggle
			//       ShowInTaskbar, whose setter gives the form a new handle, so that Mono shows
			//       it as a window of its own.
			//       Might crash if user closes the FormLogView in the meantime!
			form.Parent = null;
			form.TopLevel = true;
			form.Dock = DockStyle.None;
			form.FormBorderStyle = FormBorderStyle.Sizable;
			form.Visible = false;
			form.ShowInTaskbar = false;
			form.ShowInTaskbar = true;

			// Visible is set back to true on the main thread about 100 ms later, after the steps
			// above have run.
			CommonThread.Run(() =>
								{
									CommonThread.Sleep(100);
									CommonThread.Synchronize(() =>
																{
																	form.Visible = true;
																});
								});
		}

		/// <summary>
		/// Finds the tab whose direct child controls include form by reference; returns -1 if there
		/// is none, as for a detached view.
		/// </summary>
		private int GetLogViewTabIndex(object form)
		{
			for (int tabIndex = 0; tabIndex < tabControlLogViews.TabPages.Count; tabIndex++)
			{
				foreach (Control control in tabControlLogViews.TabPages[tabIndex].Controls)
				{
					if (control == form)
					{
						return tabIndex;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Uses the current cursor position converted to tab-control coordinates, not the event's
		/// position, and returns -1 when the cursor is not over a tab header.
		/// </summary>
		private int GetPointedTabIndex()
		{
			Point p = tabControlLogViews.PointToClient(System.Windows.Forms.Cursor.Position);
			for (int i = 0; i < tabControlLogViews.TabPages.Count; i++)
			{
				if (tabControlLogViews.GetTabRect(i).Contains(p))
				{
					return i;
				}
			}

			return -1;
		}

		/// <summary>
		/// Tabs are keyed by Tag, so loading a path that is already open only selects its tab,
		/// without reading the file again; the match is exact string equality.
		/// </summary>
		private void LoadFile(string fileName)
		{
			TabPage tab = null;
			for (int i = 0; i < tabControlLogViews.TabCount; i++)
			{
				if (Equals(fileName, tabControlLogViews.TabPages[i].Tag))
				{
					tab = tabControlLogViews.TabPages[i];
					break;
				}
			}

			if (tab == null)
			{
				string name = Path.GetFileName(fileName);
				tabControlLogViews.TabPages.Add(name);
				// TabPages.Add appends, so the new page is the last one.
				tab = tabControlLogViews.TabPages[tabControlLogViews.TabPages.Count - 1];
				tab.Tag = fileName;
				tab.ToolTipText = fileName;

				// Setting Parent is what embeds the view in the tab as a filling child, so the
				// local variable is not used again.
				FormLogView logView = new FormLogView(fileName, this)
										{
											Icon = this.Icon,
											Text = $"{this.Title()} [{name}]",
											TopLevel = false,
											Parent = tab,
											Visible = true,
											Dock = DockStyle.Fill
										};

				this.UpdateBtnShowFiles();
				// A combined view needs at least two open tabs.
				buttonCombinedView.Visible = tabControlLogViews.TabCount > 1;
				checkBoxSyncTimeStamps.Visible = true;
			}

			tabControlLogViews.SelectTab(tab);
		}

		/// <summary>
		/// Groups the open single-day, non-merged sources by their log date and adds a new merged
		/// tab for each date, even for a date with only one source; logs from dates X, X and Y give
		/// two tabs. Existing merged tabs are not reused.
		/// </summary>
		private void MergeFiles()
		{
			Dictionary<int, List<ILogEntrySource>> lst = new Dictionary<int, List<ILogEntrySource>>();

			foreach (TabPage tab in tabControlLogViews.TabPages)
			{
				foreach (Control control in tab.Controls)
				{
					if (control is FormLogView logView)
					{
						ILogEntrySource source = logView.Parser;
						if (source != null)
						{
							// Sources with the same date key share one merged view.
							int date = DateTools.DateToInt(source.LogDate);
							if (!source.MultipleDays && !(source is MergedLogParser))
							{
								if (lst.ContainsKey(date))
								{
									lst[date].Add(source);
								}
								else
								{
									lst.Add(date, new List<ILogEntrySource> { source });
								}
							}
						}
					}
				}
			}

			foreach (KeyValuePair<int, List<ILogEntrySource>> logList in lst)
			{
				ILogEntrySource merger = new MergedLogParser(logList.Value);

				tabControlLogViews.TabPages.Add(merger.SourceName);
				TabPage tab = tabControlLogViews.TabPages[tabControlLogViews.TabPages.Count - 1];
				tab.Tag = merger.SourceName;
				tab.ToolTipText = merger.SourceName;
				FormLogView logView = new FormLogView(merger, this) {
					Icon = this.Icon,
					Text = $"{this.Title()} [{merger.SourceName}]",
					TopLevel = false,
					Parent = tab,
					Visible = true,
					Dock = DockStyle.Fill
				};
				// Every new merged tab is selected in turn, so the last one created remains
				// selected.
				tabControlLogViews.SelectTab(tab);
			}
		}

		/// <summary>
		/// Does nothing for a folder that does not exist. The watcher path, history and title
		/// change at once, and the listing runs in the background with its scan number taken
		/// beforehand.
		/// </summary>
		private void ReadFileList(string path)
		{
			if (Directory.Exists(path))
			{
				m_FileWatcher.Path = path;
				this.AddToFolderHistory(path);
				this.Text = $"{this.Title()} [{path}]";
				int scan = ++m_FileListScan;

				CommonThread.Run(() =>
									{
										// Folders are sorted ascending and files descending by
										// full path. A file is kept if it ends with the session
										// extension (case-insensitive) or if FileSource recognises
										// it.
										var folders = Directory.GetDirectories(path).OrderBy(s => s).ToList();
										var files = Directory.GetFiles(path).Where(f => f.EndsWith(Const.SessionFileExt, StringComparison.CurrentCultureIgnoreCase) || FileSource.GetFileSource(f) != null).OrderByDescending(s => s).ToList();

										// Did it change? Checked and taken on the main thread, which alone changes the
										// lists, and only from the latest scan, so an older one finishing last is dropped.
										CommonThread.Synchronize(() =>
										{
											// The first result always applies because the lists
											// are still null; an unchanged listing leaves the view
											// untouched, keeping its selection.
											if (scan == m_FileListScan && (m_Folders == null || !folders.SequenceEqual(m_Folders) || m_Files == null || !files.SequenceEqual(m_Files)))
											{
												m_Folders = folders;
												m_Files = files;
												this.ShowFileList(this.textBoxFilter.Text);
											}
										});
									});
			}
		}

		/// <summary>
		/// The dialog opens at the current folder; cancelling changes nothing.
		/// </summary>
		private void SelectFolder()
		{
			FolderBrowserDialog dlg = new FolderBrowserDialog
			{
				Description = "Folder with log files:",
				SelectedPath = m_FileWatcher.Path,
				ShowNewFolderButton = false
			};

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				this.ReadFileList(dlg.SelectedPath);
			}
		}

		/// <summary>
		/// Rebuilds the list with folders first (image 1) and then files (image 0); the
		/// double-click handler uses that image index to tell them apart. The filter is a
		/// case-insensitive substring of the full path, so "logs" matches every entry under
		/// "C:\logs"; a null or empty filter shows all entries, and nothing happens before the
		/// first scan.
		/// </summary>
		private void ShowFileList(string filter)
		{
			if (m_Files != null)
			{
				listViewFiles.BeginUpdate();
				try
				{
					listViewFiles.Items.Clear();
					foreach (string f in m_Folders)
					{
						if (string.IsNullOrEmpty(filter) || f.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) > -1)
						{
							listViewFiles.Items.Add(new ListViewItem(Path.GetFileName(f), 1) { Tag = f });
						}
					}
					foreach (string f in m_Files)
					{
						if (string.IsNullOrEmpty(filter) || f.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) > -1)
						{
							listViewFiles.Items.Add(new ListViewItem(Path.GetFileName(f), 0) { Tag = f });
						}
					}
				}
				finally
				{
					listViewFiles.EndUpdate();
				}
			}
		}

		/// <summary>
		/// Example: in [A,B,C,D,E], swapping B (1) with D (3) removes both to get [A,C,E], inserts
		/// D at 1 and B at 3, and gives [A,D,C,B,E]; selecting dstIndex then keeps the dragged page
		/// selected.
		/// </summary>
		private void SwapTabPages(TabPage src, TabPage dst)
		{
			int srcIndex = tabControlLogViews.TabPages.IndexOf(src);
			int dstIndex = tabControlLogViews.TabPages.IndexOf(dst);
			// Both pages are taken out and put back in each other's place, lower index first, as
			// Mono cannot set a page at an index while the control still holds that page.
			tabControlLogViews.TabPages.Remove(src);
			tabControlLogViews.TabPages.Remove(dst);
			tabControlLogViews.TabPages.Insert(Math.Min(srcIndex, dstIndex), srcIndex < dstIndex ? dst : src);
			tabControlLogViews.TabPages.Insert(Math.Max(srcIndex, dstIndex), srcIndex < dstIndex ? src : dst);
			tabControlLogViews.SelectedIndex = dstIndex;
		}

		/// <summary>
		/// Requires the executing assembly to carry an AssemblyTitle attribute.
		/// </summary>
		private string Title()
		{
			return (Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false)[0] as AssemblyTitleAttribute).Title;
		}

		/// <summary>
		/// The show button appears only while the list panel is collapsed, at (1, 3) with no tabs
		/// and at (4, 58) otherwise.
		/// </summary>
		private void UpdateBtnShowFiles()
		{
			buttonShowFiles.Top = tabControlLogViews.TabPages.Count == 0 ? 3 : 58;
			buttonShowFiles.Left = tabControlLogViews.TabPages.Count == 0 ? 1 : 4;
			buttonShowFiles.Visible = splitContainerMain.Panel1Collapsed;
		}


		/// <summary>
		/// The tab index is read before CloseLog runs; a sender that is in no tab, such as a
		/// detached view, is only closed.
		/// </summary>
		void ILogSync.Close(Object sender)
		{
			int tabIndex = this.GetLogViewTabIndex(sender);

			if (sender is FormLogView)
			{
				this.CloseLog(sender as FormLogView);
			}

			if (tabIndex >= 0)
			{
				tabControlLogViews.TabPages.RemoveAt(tabIndex);
			}
		}

		/// <summary>
		/// Timestamps are passed on only while the sync toggle is checked, with the original sender
		/// included.
		/// </summary>
		void ILogSync.Sync(Object sender, DateTime timeStamp)
		{
			if (checkBoxSyncTimeStamps.Checked)
			{
				// The event is copied to a local first, so a handler removed between the null
				// check and the call cannot cause a null call.
				var changed = TimeStampChanged;
				changed?.Invoke(sender, timeStamp);
			}
		}

		void ILogSync.Update(Object sender, ILogEntrySource source)
		{
			var updated = LogUpdated;
			updated?.Invoke(sender, source);
		}

		/// <summary>
		/// The explicit accessors route interface subscriptions to the private events, so
		/// subscribers can attach but only this form raises them.
		/// </summary>
		event LogUpdatedEvent ILogSync.LogUpdated
		{
			add
			{
				LogUpdated += value;
			}
			remove
			{
				LogUpdated -= value;
			}
		}

		event TimeStampSyncEvent ILogSync.TimeStampChanged
		{
			add
			{
				TimeStampChanged += value;
			}
			remove
			{
				TimeStampChanged -= value;
			}
		}


		/// <summary>
		/// Clears the filter and redraws the full list.
		/// </summary>
		private void buttonClearFilter_Click(object sender, EventArgs e)
		{
			textBoxFilter.Clear();
			this.ShowFileList(null);
		}


		/// <summary>
		/// The hide and show buttons both use this handler. It toggles the panel, moves the show
		/// button and saves the new state.
		/// </summary>
		private void buttonHideFiles_Click(object sender, EventArgs e)
		{
			bool collapsed = !splitContainerMain.Panel1Collapsed;
			splitContainerMain.Panel1Collapsed = collapsed;
			UpdateBtnShowFiles();
			Config.Settings.Default.ShowFileList = !collapsed;
			Config.Settings.Default.Save();
		}

		/// <summary>
		/// The menu is rebuilt from the saved history each time it opens and appears below the
		/// select-folder button.
		/// </summary>
		private void buttonFolderHistory_Click(object sender, EventArgs e)
		{
			contextMenuStripFolderHistory.Items.Clear();
			if (Config.Settings.Default.FolderHistory != null)
			{
				foreach (string s in Config.Settings.Default.FolderHistory)
				{
					contextMenuStripFolderHistory.Items.Add(s);
				}
			}

			contextMenuStripFolderHistory.Show(splitContainerMain.Panel1.PointToScreen(new Point(
				buttonSelectFolder.Left, buttonSelectFolder.Top + buttonSelectFolder.Height)));
		}

		private void buttonFolderUp_Click(object sender, EventArgs e)
		{
			if (!string.IsNullOrEmpty(m_FileWatcher.Path))
			{
				// Going up cuts the path at its last directory separator, for example "C:\logs\a" to
				// "C:\logs"; a separator that ends the path, as in "C:\", does not count. Nothing
				// happens if the path has no other separator.
				int last = m_FileWatcher.Path.LastIndexOf(Path.DirectorySeparatorChar, Math.Max(0, m_FileWatcher.Path.Length - 2));
				if (last > -1)
				{
					this.ReadFileList(m_FileWatcher.Path.Substring(0, last));
				}
			}
		}

		private void buttonMerge_Click(object sender, EventArgs e)
		{
			this.MergeFiles();
		}

		private void buttonSelectFolder_Click(object sender, EventArgs e)
		{
			this.SelectFolder();
		}

		/// <summary>
		/// An empty entry, including the empty string InputBox returns on cancel, does nothing;
		/// otherwise an error is shown if no template gives a folder that exists.
		/// </summary>
		private void buttonSelectShare_Click(object sender, EventArgs e)
		{
			string ipOrHostname = Interaction.InputBox("Enter remote hostname or IP address:", "Open remote protocol folder");
			if (!string.IsNullOrEmpty(ipOrHostname))
			{
				foreach (var remote in this.CRemoteFolders)
				{
					var path = string.Format(remote, ipOrHostname);
					if (Directory.Exists(path))
					{
						this.ReadFileList(path);
						return;
					}
				}
				
				System.Windows.Forms.MessageBox.Show("Could not open remote folder.", System.Windows.Forms.Application.ProductName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			return;
		}

		private void checkBoxSyncTimeStamps_CheckedChanged(object sender, EventArgs e)
		{
			Config.Settings.Default.SyncTimeStamps = checkBoxSyncTimeStamps.Checked;
			Config.Settings.Default.Save();
		}

		/// <summary>
		/// Both open items need at least one selected entry.
		/// </summary>
		private void contextMenuStripFiles_Opening(object sender, CancelEventArgs e)
		{
			toolStripMenuItemOpen.Enabled = listViewFiles.SelectedItems.Count > 0;
			toolStripMenuItemOpenWithNotepadpp.Enabled = listViewFiles.SelectedItems.Count > 0
				&& Path.GetFullPath("nodepad++.exe") != null;
		}

		/// <summary>
		/// Each menu item's text is a folder path taken from the history.
		/// </summary>
		private void contextMenuStripFolderHistory_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			this.ReadFileList(e.ClickedItem.Text);
		}

		/// <summary>
		/// Saves the Tag of each tab in tab order as the recent files, so detached views are not
		/// saved.
		/// </summary>
		private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
		{
			System.Collections.Generic.List<string> recent = new System.Collections.Generic.List<string>();
			foreach (TabPage tab in tabControlLogViews.TabPages)
			{
				recent.Add(tab.Tag.ToString());
			}

			Config.Settings.Default.RecentFiles = recent;
			Config.Settings.Default.Save();
		}

		/// <summary>
		/// KeyPreview sends these keys here whatever control has focus; only Ctrl+M marks the key
		/// as handled.
		/// </summary>
		private void FormMain_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyData)
			{
				case Keys.M | Keys.Control:
					this.MergeFiles();
					e.Handled = true;
					break;

				case Keys.D | Keys.Control: // Detach
					this.DetachCurrentLog();
					break;

				case Keys.Q | Keys.Control: // Quit application
					this.Close();
					break;
			}
		}

		/// <summary>
		/// Saves the maximized state on every resize.
		/// </summary>
		private void FormMain_Resize(object sender, EventArgs e)
		{
			Config.Settings.Default.Maximized = (WindowState == FormWindowState.Maximized);
			Config.Settings.Default.Save();
		}

		/// <summary>
		/// The "Open file(s)" menu item uses this handler too. Each selected entry is handled in
		/// turn: a folder (image 1) is listed and a file is loaded, so a mixed selection does both.
		/// </summary>
		private void listViewFiles_DoubleClick(object sender, EventArgs e)
		{
			foreach (ListViewItem item in listViewFiles.SelectedItems)
			{
				if (item.ImageIndex == 1)
				{
					this.ReadFileList(item.Tag.ToString());
				}
				else
				{
					this.LoadFile(item.Tag.ToString());
				}
			}
		}

		/// <summary>
		/// An event for a path that is not in m_Files, such as any folder or a new file, triggers a
		/// full rescan; the deletion of a listed file removes it in place, and changes to listed
		/// files are ignored.
		/// </summary>
		private void m_FileWatcher_Changed(object sender, FileSystemEventArgs e)
		{
			if (m_Files != null)
			{
				int index = m_Files.IndexOf(e.FullPath);
				if (index < 0)
				{
					this.ReadFileList(m_FileWatcher.Path);
				}
				else if (e.ChangeType == WatcherChangeTypes.Deleted)
				{
					m_Files.RemoveAt(index);
					this.ShowFileList(this.textBoxFilter.Text);
				}
			}
		}

		/// <summary>
		/// A listed file keeps its position under its new name, so the list may no longer be
		/// sorted; renames of unlisted paths are ignored until the next scan.
		/// </summary>
		private void m_FileWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			if (m_Files != null)
			{
				int index = m_Files.IndexOf(e.OldFullPath);
				if (index >= 0)
				{
					m_Files[index] = e.FullPath;
					this.ShowFileList(this.textBoxFilter.Text);
				}
			}
		}


		/// <summary>
		/// A left release ends a tab drag; a middle click on a header detaches that tab's log and a
		/// right click closes it, and in both cases the tab is removed.
		/// </summary>
		private void tabControlLogViews_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				m_DraggedTabPage = null;
			}

			if (e.Button == MouseButtons.Middle
				|| e.Button == MouseButtons.Right)
			{
				for (int i = 0; i < tabControlLogViews.TabCount; i++)
				{
					if (tabControlLogViews.GetTabRect(i).Contains(e.Location))
					{
						// Closing a log may remove its combined views' tabs first, so the tab is kept by
						// reference rather than by index.
						TabPage page = tabControlLogViews.TabPages[i];
						foreach (Control control in page.Controls)
						{
							if (control is FormLogView)
							{
								if (e.Button == MouseButtons.Middle)
								{
									DetachLog(control as FormLogView);
								}

								if (e.Button == MouseButtons.Right)
								{
									this.CloseLog(control as FormLogView);
								}
							}
						}

						tabControlLogViews.TabPages.Remove(page);

						// The buttons are refreshed from the new tab count.
						this.UpdateBtnShowFiles();
						buttonCombinedView.Visible = tabControlLogViews.TabCount > 1;
						checkBoxSyncTimeStamps.Visible = tabControlLogViews.TabCount > 0;
						break;
					}
				}
			}
		}

		/// <summary>
		/// The filter applies only when Enter is pressed, not while typing; Handled stops the Enter
		/// key from reaching the text box.
		/// </summary>
		private void textBoxFilter_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				e.Handled = true;
				this.ShowFileList(textBoxFilter.Text);
			}
		}

		/// <summary>
		/// Opens the current folder through the shell.
		/// </summary>
		private void toolStripMenuItemOpenExplorer_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(m_FileWatcher.Path);
		}

		/// <summary>
		/// Starts one editor process per selected entry with the path in quotes so spaces survive;
		/// the first failure stops the rest and shows its message.
		/// </summary>
		private void toolStripMenuItemOpenWithNotepadpp_Click(object sender, EventArgs e)
		{
			try
			{
				foreach (ListViewItem item in listViewFiles.SelectedItems)
				{
					System.Diagnostics.Process.Start("notepad++.exe", "\"" + item.Tag.ToString() + "\"");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Opening with Notepad++ failed:\n" + ex.Message);
			}
		}

		// Folder drag & drop
		private string FolderNameFromDragEvents(DragEventArgs e, bool dirFromFile)
		{
			try
			{
				string[] draggedObjects = (string[])e.Data.GetData(DataFormats.FileDrop);
				if (draggedObjects.Length == 1)
				{
					if (Directory.Exists(draggedObjects[0]))
					{
						return draggedObjects[0];
					}
					else if (dirFromFile)
					{
						string dir = System.IO.Path.GetDirectoryName(draggedObjects[0]);
						if (Directory.Exists(dir))
						{
							return dir;
						}
					}
				}
			}
			catch
			{
				// Ignore
			}

			return "";
		}

		/// <summary>
		/// Accepts the drop only if it resolves to a folder.
		/// </summary>
		private void buttonSelectFolder_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop)
					&& !string.IsNullOrEmpty(this.FolderNameFromDragEvents(e, true)))
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
			catch
			{
				// Ignore
			}
		}

		private void buttonSelectFolder_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				string dir = this.FolderNameFromDragEvents(e, true);
				if (!string.IsNullOrEmpty(dir))
				{
					this.ReadFileList(dir);
				}
			}
			catch
			{
				// Ignore
			}
		}

		private void listViewFiles_MouseDown(object sender, MouseEventArgs e)
		{
			// Remembers where the press happened, to measure the drag threshold.
			m_Drag = new Point(e.X, e.Y);
		}

		private void listViewFiles_MouseMove(object sender, MouseEventArgs e)
		{
			// Starts a drag only after the mouse moves more than 2 pixels on either axis from the
			// press point.
			if (e.Button == MouseButtons.Left
				&& listViewFiles.SelectedItems != null
				&& m_Drag.HasValue
				&& !(Math.Abs(e.X - m_Drag.Value.X) <= 2 && Math.Abs(e.Y - m_Drag.Value.Y) <= 2))
			{
				m_Drag = null;
				var items = new System.Collections.Generic.List<string>();
				foreach(ListViewItem item in listViewFiles.SelectedItems)
				{
					// Only paths with an extension are dragged, which leaves out folders whose
					// names have no dot.
					if (!string.IsNullOrEmpty(Path.GetExtension(item.Tag.ToString())))
					{
						items.Add(item.Tag.ToString());
					}
				}
				if (items.Count > 0)
				{
					listViewFiles.DoDragDrop(items, DragDropEffects.Copy);
				}
			}
		}

		// Log tabs drag & drop
		private void tabControlLogViews_DragEnter(object sender, DragEventArgs e)
		{
			try
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop)
					&& string.IsNullOrEmpty(FolderNameFromDragEvents(e, false)))
				{
					e.Effect = DragDropEffects.Copy;
				}
			}
			catch
			{
				// Ignore
			}
		}

		/// <summary>
		/// Loads each dropped path in order; an exception stops the remaining ones.
		/// </summary>
		private void tabControlLogViews_DragDrop(object sender, DragEventArgs e)
		{
			try
			{
				string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
				if (files != null)
				{
					foreach (string file in files)
					{
						this.LoadFile(file);
					}
				}
			}
			catch
			{
				// Ignore
			}
		}

		/// <summary>
		/// Handles only tab drags; when the cursor is off every header the effect becomes None.
		/// </summary>
		private void tabControlLogViews_DragOver(object sender, DragEventArgs e)
		{
			TabPage src = (TabPage)e.Data.GetData(typeof(TabPage));
			if (src == null)
			{
				return;
			}

			int index = this.GetPointedTabIndex();
			if (index < 0)
			{
				e.Effect = DragDropEffects.None;
				return;
			}

			var dst = tabControlLogViews.TabPages[index];
			e.Effect = DragDropEffects.Move;

			if (src == dst)
			{
				return;
			}

			int srcIndex = tabControlLogViews.TabPages.IndexOf(src);
			Rectangle srcRect = tabControlLogViews.GetTabRect(srcIndex);
			var dstRect = tabControlLogViews.GetTabRect(index);

			// Sizable tabs
			// If the source tab is smaller than the destination tab, move only if the cursor is over
			// the destination tab thinner margin.
			if (srcRect.Width < dstRect.Width)
			{
				var d = tabControlLogViews.PointToScreen(tabControlLogViews.Location);
				if (srcIndex < index)
				{
					// Example: a destination at X=100 and 120 wide, with an 80-wide source, swaps
					// on a rightward drag only when the shifted X exceeds 140, and on a leftward
					// drag only below 180, so right after a swap the cursor does not trigger
					// another one.
					if ((e.X - d.X) > (dstRect.X + dstRect.Width - srcRect.Width))
					{
						this.SwapTabPages(src, dst);
					}
				}
				else if (srcIndex > index)
				{
					if ((e.X - d.X) < (dstRect.X + srcRect.Width))
					{
						this.SwapTabPages(src, dst);
					}
				}
			}
			else
			{
				this.SwapTabPages(src, dst);
			}
		}

		/// <summary>
		/// Records the tab under the cursor as a possible drag source.
		/// </summary>
		private void tabControlLogViews_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				int index = this.GetPointedTabIndex();
				if (index >= 0)
				{
					m_DraggedTabPage = tabControlLogViews.TabPages[index];
				}
			}
		}

		/// <summary>
		/// DoDragDrop blocks until the drop ends, and the drag moves the recorded TabPage itself.
		/// </summary>
		private void tabControlLogViews_MouseMove(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left
				&& m_DraggedTabPage != null)
			{
				tabControlLogViews.DoDragDrop(m_DraggedTabPage, DragDropEffects.Move);
			}
		}


		/// <summary>
		/// The list items are cleared before the designer components are disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				listViewFiles.Items.Clear();
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The image list's index 0 (file) and 1 (folder) match ShowFileList, the
		/// show and hide buttons share one click handler, and "Open file(s)" reuses the
		/// double-click handler.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.imageListFileTypes = new System.Windows.Forms.ImageList(this.components);
			this.splitContainerMain = new System.Windows.Forms.SplitContainer();
			this.buttonCombinedView = new System.Windows.Forms.Button();
			this.buttonFolderUp = new System.Windows.Forms.Button();
			this.checkBoxSyncTimeStamps = new System.Windows.Forms.CheckBox();
			this.buttonHideFiles = new System.Windows.Forms.Button();
			this.buttonClearFilter = new System.Windows.Forms.Button();
			this.labelFilter = new System.Windows.Forms.Label();
			this.textBoxFilter = new System.Windows.Forms.TextBox();
			this.buttonSelectShare = new System.Windows.Forms.Button();
			this.buttonFolderHistory = new System.Windows.Forms.Button();
			this.contextMenuStripFolderHistory = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.columnHeaderFiles = new System.Windows.Forms.ColumnHeader();
			this.contextMenuStripFiles = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemOpenWithNotepadpp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemFiles = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemOpenExplorer = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonSelectFolder = new System.Windows.Forms.Button();
			this.buttonShowFiles = new System.Windows.Forms.Button();
			this.tabControlLogViews = new System.Windows.Forms.TabControl();
			this.toolTips = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).BeginInit();
			this.splitContainerMain.Panel1.SuspendLayout();
			this.splitContainerMain.Panel2.SuspendLayout();
			this.splitContainerMain.SuspendLayout();
			this.contextMenuStripFiles.SuspendLayout();
			this.SuspendLayout();
			// 
			// imageListFileTypes
			// 
			this.imageListFileTypes.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListFileTypes.ImageStream")));
			this.imageListFileTypes.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListFileTypes.Images.SetKeyName(0, "document_dirty.png");
			this.imageListFileTypes.Images.SetKeyName(1, "folder.png");
			// 
			// splitContainerMain
			// 
			this.splitContainerMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerMain.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainerMain.Location = new System.Drawing.Point(0, 0);
			this.splitContainerMain.Name = "splitContainerMain";
			// 
			// splitContainerMain.Panel1
			// 
			this.splitContainerMain.Panel1.Controls.Add(this.buttonCombinedView);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonFolderUp);
			this.splitContainerMain.Panel1.Controls.Add(this.checkBoxSyncTimeStamps);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonHideFiles);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonClearFilter);
			this.splitContainerMain.Panel1.Controls.Add(this.labelFilter);
			this.splitContainerMain.Panel1.Controls.Add(this.textBoxFilter);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonSelectShare);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonFolderHistory);
			this.splitContainerMain.Panel1.Controls.Add(this.listViewFiles);
			this.splitContainerMain.Panel1.Controls.Add(this.buttonSelectFolder);
			// 
			// splitContainerMain.Panel2
			// 
			this.splitContainerMain.Panel2.Controls.Add(this.buttonShowFiles);
			this.splitContainerMain.Panel2.Controls.Add(this.tabControlLogViews);
			this.splitContainerMain.Size = new System.Drawing.Size(984, 602);
			this.splitContainerMain.SplitterDistance = 300;
			this.splitContainerMain.TabIndex = 2;
			// 
			// buttonCombinedView
			// 
			this.buttonCombinedView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCombinedView.Image = global::WelreMex.Properties.Resources.logic_or;
			this.buttonCombinedView.Location = new System.Drawing.Point(239, 22);
			this.buttonCombinedView.Name = "buttonCombinedView";
			this.buttonCombinedView.Size = new System.Drawing.Size(22, 22);
			this.buttonCombinedView.TabIndex = 10;
			this.toolTips.SetToolTip(this.buttonCombinedView, "Show combined view of all opened log files per day");
			this.buttonCombinedView.UseVisualStyleBackColor = true;
			this.buttonCombinedView.Visible = false;
			this.buttonCombinedView.Click += new System.EventHandler(this.buttonMerge_Click);
			// 
			// buttonFolderUp
			// 
			this.buttonFolderUp.Image = global::WelreMex.Properties.Resources.folder_up;
			this.buttonFolderUp.Location = new System.Drawing.Point(12, 53);
			this.buttonFolderUp.Name = "buttonFolderUp";
			this.buttonFolderUp.Size = new System.Drawing.Size(22, 22);
			this.buttonFolderUp.TabIndex = 9;
			this.buttonFolderUp.UseVisualStyleBackColor = true;
			this.buttonFolderUp.Click += new System.EventHandler(this.buttonFolderUp_Click);
			// 
			// checkBoxSyncTimeStamps
			// 
			this.checkBoxSyncTimeStamps.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.checkBoxSyncTimeStamps.Appearance = System.Windows.Forms.Appearance.Button;
			this.checkBoxSyncTimeStamps.AutoSize = true;
			this.checkBoxSyncTimeStamps.Image = global::WelreMex.Properties.Resources.lock_time;
			this.checkBoxSyncTimeStamps.Location = new System.Drawing.Point(267, 22);
			this.checkBoxSyncTimeStamps.Name = "checkBoxSyncTimeStamps";
			this.checkBoxSyncTimeStamps.Size = new System.Drawing.Size(22, 22);
			this.checkBoxSyncTimeStamps.TabIndex = 4;
			this.toolTips.SetToolTip(this.checkBoxSyncTimeStamps, "Keep log file timestamps in sync");
			this.checkBoxSyncTimeStamps.UseVisualStyleBackColor = true;
			this.checkBoxSyncTimeStamps.Visible = false;
			this.checkBoxSyncTimeStamps.CheckedChanged += new System.EventHandler(this.checkBoxSyncTimeStamps_CheckedChanged);
			// 
			// buttonHideFiles
			// 
			this.buttonHideFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonHideFiles.FlatAppearance.BorderSize = 0;
			this.buttonHideFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonHideFiles.Image = global::WelreMex.Properties.Resources.navigate_left;
			this.buttonHideFiles.Location = new System.Drawing.Point(281, 3);
			this.buttonHideFiles.Name = "buttonHideFiles";
			this.buttonHideFiles.Size = new System.Drawing.Size(18, 18);
			this.buttonHideFiles.TabIndex = 3;
			this.toolTips.SetToolTip(this.buttonHideFiles, "Hide file list");
			this.buttonHideFiles.UseVisualStyleBackColor = true;
			this.buttonHideFiles.Click += new System.EventHandler(this.buttonHideFiles_Click);
			// 
			// buttonClearFilter
			// 
			this.buttonClearFilter.Image = global::WelreMex.Properties.Resources.garbage_empty;
			this.buttonClearFilter.Location = new System.Drawing.Point(40, 53);
			this.buttonClearFilter.Name = "buttonClearFilter";
			this.buttonClearFilter.Size = new System.Drawing.Size(22, 22);
			this.buttonClearFilter.TabIndex = 5;
			this.buttonClearFilter.UseVisualStyleBackColor = true;
			this.buttonClearFilter.Click += new System.EventHandler(this.buttonClearFilter_Click);
			// 
			// labelFilter
			// 
			this.labelFilter.AutoSize = true;
			this.labelFilter.Location = new System.Drawing.Point(68, 58);
			this.labelFilter.Name = "labelFilter";
			this.labelFilter.Size = new System.Drawing.Size(32, 13);
			this.labelFilter.TabIndex = 6;
			this.labelFilter.Text = "Filter:";
			// 
			// textBoxFilter
			// 
			this.textBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxFilter.Location = new System.Drawing.Point(106, 55);
			this.textBoxFilter.Name = "textBoxFilter";
			this.textBoxFilter.Size = new System.Drawing.Size(183, 20);
			this.textBoxFilter.TabIndex = 7;
			this.textBoxFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFilter_KeyPress);
			// 
			// buttonSelectShare
			// 
			this.buttonSelectShare.Image = global::WelreMex.Properties.Resources.folder_network;
			this.buttonSelectShare.Location = new System.Drawing.Point(65, 12);
			this.buttonSelectShare.Name = "buttonSelectShare";
			this.buttonSelectShare.Size = new System.Drawing.Size(32, 32);
			this.buttonSelectShare.TabIndex = 2;
			this.buttonSelectShare.UseVisualStyleBackColor = true;
			this.buttonSelectShare.Click += new System.EventHandler(this.buttonSelectShare_Click);
			// 
			// buttonFolderHistory
			// 
			this.buttonFolderHistory.ContextMenuStrip = this.contextMenuStripFolderHistory;
			this.buttonFolderHistory.Image = global::WelreMex.Properties.Resources.navigate_close;
			this.buttonFolderHistory.Location = new System.Drawing.Point(43, 12);
			this.buttonFolderHistory.Name = "buttonFolderHistory";
			this.buttonFolderHistory.Size = new System.Drawing.Size(16, 32);
			this.buttonFolderHistory.TabIndex = 1;
			this.buttonFolderHistory.UseVisualStyleBackColor = true;
			this.buttonFolderHistory.Click += new System.EventHandler(this.buttonFolderHistory_Click);
			// 
			// contextMenuStripFolderHistory
			// 
			this.contextMenuStripFolderHistory.Name = "contextMenuStripFolderHistory";
			this.contextMenuStripFolderHistory.Size = new System.Drawing.Size(61, 4);
			this.contextMenuStripFolderHistory.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStripFolderHistory_ItemClicked);
			// 
			// listViewFiles
			// 
			this.listViewFiles.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFiles});
			this.listViewFiles.ContextMenuStrip = this.contextMenuStripFiles;
			this.listViewFiles.Location = new System.Drawing.Point(0, 81);
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.Size = new System.Drawing.Size(300, 519);
			this.listViewFiles.SmallImageList = this.imageListFileTypes;
			this.listViewFiles.TabIndex = 8;
			this.listViewFiles.UseCompatibleStateImageBehavior = false;
			this.listViewFiles.View = System.Windows.Forms.View.Details;
			this.listViewFiles.DoubleClick += new System.EventHandler(this.listViewFiles_DoubleClick);
			this.listViewFiles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listViewFiles_MouseDown);
			this.listViewFiles.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewFiles_MouseMove);
			// 
			// columnHeaderFiles
			// 
			this.columnHeaderFiles.Text = "Files";
			this.columnHeaderFiles.Width = 1000;
			// 
			// contextMenuStripFiles
			// 
			this.contextMenuStripFiles.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemOpen,
            this.toolStripMenuItemOpenWithNotepadpp,
            this.toolStripMenuItemFiles,
            this.toolStripMenuItemOpenExplorer});
			this.contextMenuStripFiles.Name = "contextMenuStripFiles";
			this.contextMenuStripFiles.Size = new System.Drawing.Size(227, 76);
			this.contextMenuStripFiles.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripFiles_Opening);
			// 
			// toolStripMenuItemOpen
			// 
			this.toolStripMenuItemOpen.Name = "toolStripMenuItemOpen";
			this.toolStripMenuItemOpen.Size = new System.Drawing.Size(226, 22);
			this.toolStripMenuItemOpen.Text = "Open file(s)";
			this.toolStripMenuItemOpen.Click += new System.EventHandler(this.listViewFiles_DoubleClick);
			// 
			// toolStripMenuItemOpenWithNotepadpp
			// 
			this.toolStripMenuItemOpenWithNotepadpp.Name = "toolStripMenuItemOpenWithNotepadpp";
			this.toolStripMenuItemOpenWithNotepadpp.Size = new System.Drawing.Size(226, 22);
			this.toolStripMenuItemOpenWithNotepadpp.Text = "Open file(s) with Notepad++";
			this.toolStripMenuItemOpenWithNotepadpp.Click += new System.EventHandler(this.toolStripMenuItemOpenWithNotepadpp_Click);
			// 
			// toolStripMenuItemFiles
			// 
			this.toolStripMenuItemFiles.Name = "toolStripMenuItemFiles";
			this.toolStripMenuItemFiles.Size = new System.Drawing.Size(223, 6);
			// 
			// toolStripMenuItemOpenExplorer
			// 
			this.toolStripMenuItemOpenExplorer.Name = "toolStripMenuItemOpenExplorer";
			this.toolStripMenuItemOpenExplorer.Size = new System.Drawing.Size(226, 22);
			this.toolStripMenuItemOpenExplorer.Text = "Open folder in Explorer";
			this.toolStripMenuItemOpenExplorer.Click += new System.EventHandler(this.toolStripMenuItemOpenExplorer_Click);
			// 
			// buttonSelectFolder
			// 
			this.buttonSelectFolder.AllowDrop = true;
			this.buttonSelectFolder.Image = global::WelreMex.Properties.Resources.folder_view;
			this.buttonSelectFolder.Location = new System.Drawing.Point(12, 12);
			this.buttonSelectFolder.Name = "buttonSelectFolder";
			this.buttonSelectFolder.Size = new System.Drawing.Size(32, 32);
			this.buttonSelectFolder.TabIndex = 0;
			this.buttonSelectFolder.UseVisualStyleBackColor = true;
			this.buttonSelectFolder.Click += new System.EventHandler(this.buttonSelectFolder_Click);
			this.buttonSelectFolder.DragDrop += new System.Windows.Forms.DragEventHandler(this.buttonSelectFolder_DragDrop);
			this.buttonSelectFolder.DragEnter += new System.Windows.Forms.DragEventHandler(this.buttonSelectFolder_DragEnter);
			// 
			// buttonShowFiles
			// 
			this.buttonShowFiles.FlatAppearance.BorderSize = 0;
			this.buttonShowFiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.buttonShowFiles.Image = global::WelreMex.Properties.Resources.navigate_right;
			this.buttonShowFiles.Location = new System.Drawing.Point(1, 3);
			this.buttonShowFiles.Name = "buttonShowFiles";
			this.buttonShowFiles.Size = new System.Drawing.Size(18, 18);
			this.buttonShowFiles.TabIndex = 10;
			this.toolTips.SetToolTip(this.buttonShowFiles, "Show file list");
			this.buttonShowFiles.UseVisualStyleBackColor = true;
			this.buttonShowFiles.Click += new System.EventHandler(this.buttonHideFiles_Click);
			// 
			// tabControlLogViews
			// 
			this.tabControlLogViews.AllowDrop = true;
			this.tabControlLogViews.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlLogViews.HotTrack = true;
			this.tabControlLogViews.Location = new System.Drawing.Point(0, 0);
			this.tabControlLogViews.Name = "tabControlLogViews";
			this.tabControlLogViews.SelectedIndex = 0;
			this.tabControlLogViews.ShowToolTips = true;
			this.tabControlLogViews.Size = new System.Drawing.Size(680, 602);
			this.tabControlLogViews.TabIndex = 2;
			this.tabControlLogViews.DragDrop += new System.Windows.Forms.DragEventHandler(this.tabControlLogViews_DragDrop);
			this.tabControlLogViews.DragEnter += new System.Windows.Forms.DragEventHandler(this.tabControlLogViews_DragEnter);
			this.tabControlLogViews.DragOver += new System.Windows.Forms.DragEventHandler(this.tabControlLogViews_DragOver);
			this.tabControlLogViews.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabControlLogViews_MouseDown);
			this.tabControlLogViews.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tabControlLogViews_MouseMove);
			this.tabControlLogViews.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tabControlLogViews_MouseUp);
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(984, 602);
			this.Controls.Add(this.splitContainerMain);
			this.KeyPreview = true;
			this.Name = "FormMain";
			this.Text = "Fenriria LogViewer";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormMain_KeyDown);
			this.Resize += new System.EventHandler(this.FormMain_Resize);
			this.splitContainerMain.Panel1.ResumeLayout(false);
			this.splitContainerMain.Panel1.PerformLayout();
			this.splitContainerMain.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerMain)).EndInit();
			this.splitContainerMain.ResumeLayout(false);
			this.contextMenuStripFiles.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
