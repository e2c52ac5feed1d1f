namespace WelreMex.UI
{
    partial class FormLogView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelFilter;
        private System.Windows.Forms.Panel panelPredefinedFilters;
        private System.Windows.Forms.StatusStrip statusStripMain;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCount;
        private System.Windows.Forms.Timer timerStatus;
        private WelreMex.UI.TimeFilter timeFilterMain;
        private System.Windows.Forms.CheckBox checkBoxObserve;
        private System.Windows.Forms.Button buttonClearFilter;
        private System.Windows.Forms.Label labelFilter;
        private System.Windows.Forms.ToolTip toolTips;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripActions;
        private System.Windows.Forms.ComboBox comboBoxFilter;
        private System.Windows.Forms.SplitContainer splitContainerAnalysis;
        private System.Windows.Forms.TabControl tabControlAnalysis;
        private System.Windows.Forms.TabPage tabPageAnalysis;
        private WelreMex.UI.ObjectAnalyzer objectAnalyzer;
        private System.Windows.Forms.TabPage tabPageText;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelVersion;
        private System.Windows.Forms.Panel panelFullText;
        private System.Windows.Forms.Label labelFullText;
        private WelreMex.UI.LogView logView;
        private System.Windows.Forms.CheckBox checkBoxPinFilter;
        private System.Windows.Forms.Button buttonCsvExport;
        private System.Windows.Forms.Panel panelOptions;
        private System.Windows.Forms.Button buttonReload;
        private System.Windows.Forms.Button buttonShowOptions;
        private System.Windows.Forms.Button buttonSaveSession;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCds;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.WriteSettings();
                components.Dispose();

                System.Windows.Forms.Application.RemoveMessageFilter(this);

                if (Parser != null)
                {
                    Parser.Dispose();
                }

                m_LogSync.LogUpdated -= m_LogSync_LogUpdated;
                m_LogSync.TimeStampChanged -= m_LogSync_TimeStampChanged;
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormLogView));
            this.panelFilter = new System.Windows.Forms.Panel();
            this.buttonSaveSession = new System.Windows.Forms.Button();
            this.buttonShowOptions = new System.Windows.Forms.Button();
            this.buttonCsvExport = new System.Windows.Forms.Button();
            this.checkBoxPinFilter = new System.Windows.Forms.CheckBox();
            this.comboBoxFilter = new System.Windows.Forms.ComboBox();
            this.buttonClearFilter = new System.Windows.Forms.Button();
            this.labelFilter = new System.Windows.Forms.Label();
            this.checkBoxObserve = new System.Windows.Forms.CheckBox();
            this.timeFilterMain = new WelreMex.UI.TimeFilter();
            this.panelPredefinedFilters = new System.Windows.Forms.Panel();
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.timerStatus = new System.Windows.Forms.Timer(this.components);
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStripActions = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.splitContainerAnalysis = new System.Windows.Forms.SplitContainer();
            this.logView = new WelreMex.UI.LogView();
            this.tabControlAnalysis = new System.Windows.Forms.TabControl();
            this.tabPageText = new System.Windows.Forms.TabPage();
            this.panelFullText = new System.Windows.Forms.Panel();
            this.labelFullText = new System.Windows.Forms.Label();
            this.tabPageAnalysis = new System.Windows.Forms.TabPage();
            this.objectAnalyzer = new WelreMex.UI.ObjectAnalyzer();
            this.panelOptions = new System.Windows.Forms.Panel();
            this.buttonReload = new System.Windows.Forms.Button();
            this.toolStripStatusLabelCds = new System.Windows.Forms.ToolStripStatusLabel();
            this.panelFilter.SuspendLayout();
            this.statusStripMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAnalysis)).BeginInit();
            this.splitContainerAnalysis.Panel1.SuspendLayout();
            this.splitContainerAnalysis.Panel2.SuspendLayout();
            this.splitContainerAnalysis.SuspendLayout();
            this.tabControlAnalysis.SuspendLayout();
            this.tabPageText.SuspendLayout();
            this.panelFullText.SuspendLayout();
            this.tabPageAnalysis.SuspendLayout();
            this.panelOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFilter
            // 
            this.panelFilter.Controls.Add(this.buttonSaveSession);
            this.panelFilter.Controls.Add(this.buttonShowOptions);
            this.panelFilter.Controls.Add(this.buttonCsvExport);
            this.panelFilter.Controls.Add(this.checkBoxPinFilter);
            this.panelFilter.Controls.Add(this.comboBoxFilter);
            this.panelFilter.Controls.Add(this.buttonClearFilter);
            this.panelFilter.Controls.Add(this.labelFilter);
            this.panelFilter.Controls.Add(this.checkBoxObserve);
            this.panelFilter.Controls.Add(this.timeFilterMain);
            this.panelFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFilter.Location = new System.Drawing.Point(0, 0);
            this.panelFilter.Name = "panelFilter";
            this.panelFilter.Size = new System.Drawing.Size(784, 57);
            this.panelFilter.TabIndex = 0;
            // 
            // buttonSaveSession
            // 
            this.buttonSaveSession.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSaveSession.Enabled = false;
            this.buttonSaveSession.Image = global::WelreMex.Properties.Resources.disk_blue;
            this.buttonSaveSession.Location = new System.Drawing.Point(572, 10);
            this.buttonSaveSession.Name = "buttonSaveSession";
            this.buttonSaveSession.Size = new System.Drawing.Size(22, 22);
            this.buttonSaveSession.TabIndex = 9;
            this.toolTips.SetToolTip(this.buttonSaveSession, "Save log file session");
            this.buttonSaveSession.UseVisualStyleBackColor = true;
            this.buttonSaveSession.Click += new System.EventHandler(this.buttonSaveSettings_Click);
            // 
            // buttonShowOptions
            // 
            this.buttonShowOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonShowOptions.FlatAppearance.BorderSize = 0;
            this.buttonShowOptions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonShowOptions.Image = global::WelreMex.Properties.Resources.navigate_down;
            this.buttonShowOptions.Location = new System.Drawing.Point(548, 32);
            this.buttonShowOptions.Name = "buttonShowOptions";
            this.buttonShowOptions.Size = new System.Drawing.Size(18, 18);
            this.buttonShowOptions.TabIndex = 6;
            this.buttonShowOptions.UseVisualStyleBackColor = true;
            this.buttonShowOptions.Click += new System.EventHandler(this.buttonShowOptions_Click);
            // 
            // buttonCsvExport
            // 
            this.buttonCsvExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCsvExport.Image = global::WelreMex.Properties.Resources.document_out;
            this.buttonCsvExport.Location = new System.Drawing.Point(600, 10);
            this.buttonCsvExport.Name = "buttonCsvExport";
            this.buttonCsvExport.Size = new System.Drawing.Size(22, 22);
            this.buttonCsvExport.TabIndex = 4;
            this.toolTips.SetToolTip(this.buttonCsvExport, "Export log file");
            this.buttonCsvExport.UseVisualStyleBackColor = true;
            this.buttonCsvExport.Click += new System.EventHandler(this.buttonCsvExport_Click);
            // 
            // checkBoxPinFilter
            // 
            this.checkBoxPinFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxPinFilter.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxPinFilter.AutoSize = true;
            this.checkBoxPinFilter.Enabled = false;
            this.checkBoxPinFilter.Image = global::WelreMex.Properties.Resources.pin_grey;
            this.checkBoxPinFilter.Location = new System.Drawing.Point(544, 10);
            this.checkBoxPinFilter.Name = "checkBoxPinFilter";
            this.checkBoxPinFilter.Size = new System.Drawing.Size(22, 22);
            this.checkBoxPinFilter.TabIndex = 3;
            this.toolTips.SetToolTip(this.checkBoxPinFilter, "Keep filter entry");
            this.checkBoxPinFilter.UseVisualStyleBackColor = true;
            this.checkBoxPinFilter.Click += new System.EventHandler(this.buttonPinFilter_Click);
            // 
            // comboBoxFilter
            // 
            this.comboBoxFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxFilter.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxFilter.FormattingEnabled = true;
            this.comboBoxFilter.Location = new System.Drawing.Point(106, 11);
            this.comboBoxFilter.Name = "comboBoxFilter";
            this.comboBoxFilter.Size = new System.Drawing.Size(432, 21);
            this.comboBoxFilter.TabIndex = 1;
            this.comboBoxFilter.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.comboBoxFilter_DrawItem);
            this.comboBoxFilter.DropDown += new System.EventHandler(this.comboBoxFilter_DropDown);
            this.comboBoxFilter.SelectedValueChanged += new System.EventHandler(this.comboBoxFilter_SelectedValueChanged);
            this.comboBoxFilter.TextChanged += new System.EventHandler(this.comboBoxFilter_TextChanged);
            this.comboBoxFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBoxFilter_KeyDown);
            this.comboBoxFilter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxFilter_KeyPress);
            // 
            // buttonClearFilter
            // 
            this.buttonClearFilter.Image = global::WelreMex.Properties.Resources.garbage_empty;
            this.buttonClearFilter.Location = new System.Drawing.Point(40, 10);
            this.buttonClearFilter.Name = "buttonClearFilter";
            this.buttonClearFilter.Size = new System.Drawing.Size(22, 22);
            this.buttonClearFilter.TabIndex = 8;
            this.toolTips.SetToolTip(this.buttonClearFilter, "Clear filter");
            this.buttonClearFilter.UseVisualStyleBackColor = true;
            this.buttonClearFilter.Click += new System.EventHandler(this.buttonClearFilter_Click);
            // 
            // labelFilter
            // 
            this.labelFilter.AutoSize = true;
            this.labelFilter.Location = new System.Drawing.Point(68, 14);
            this.labelFilter.Name = "labelFilter";
            this.labelFilter.Size = new System.Drawing.Size(32, 13);
            this.labelFilter.TabIndex = 0;
            this.labelFilter.Text = "&Filter:";
            // 
            // checkBoxObserve
            // 
            this.checkBoxObserve.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkBoxObserve.AutoSize = true;
            this.checkBoxObserve.Image = global::WelreMex.Properties.Resources.refresh;
            this.checkBoxObserve.Location = new System.Drawing.Point(12, 10);
            this.checkBoxObserve.Name = "checkBoxObserve";
            this.checkBoxObserve.Size = new System.Drawing.Size(22, 22);
            this.checkBoxObserve.TabIndex = 7;
            this.toolTips.SetToolTip(this.checkBoxObserve, "Update view when file changes");
            this.checkBoxObserve.UseVisualStyleBackColor = true;
            this.checkBoxObserve.Click += new System.EventHandler(this.buttonObserve_Click);
            // 
            // timeFilterMain
            // 
            this.timeFilterMain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timeFilterMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.timeFilterMain.End = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.timeFilterMain.Location = new System.Drawing.Point(628, 8);
            this.timeFilterMain.Maximum = new System.DateTime(9999, 12, 31, 23, 59, 59, 999);
            this.timeFilterMain.Minimum = new System.DateTime(0L);
            this.timeFilterMain.Name = "timeFilterMain";
            this.timeFilterMain.Size = new System.Drawing.Size(144, 43);
            this.timeFilterMain.Start = new System.DateTime(0L);
            this.timeFilterMain.TabIndex = 5;
            this.timeFilterMain.TailMode = false;
            this.timeFilterMain.Changed += new System.EventHandler(this.timeFilterMain_Changed);
            // 
            // panelPredefinedFilters
            // 
            this.panelPredefinedFilters.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelPredefinedFilters.Location = new System.Drawing.Point(689, 96);
            this.panelPredefinedFilters.Name = "panelPredefinedFilters";
            this.panelPredefinedFilters.Size = new System.Drawing.Size(95, 484);
            this.panelPredefinedFilters.TabIndex = 2;
            this.panelPredefinedFilters.Visible = false;
            // 
            // statusStripMain
            // 
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelCount,
            this.toolStripStatusLabelCds,
            this.toolStripStatusLabelVersion});
            this.statusStripMain.Location = new System.Drawing.Point(0, 580);
            this.statusStripMain.Name = "statusStripMain";
            this.statusStripMain.ShowItemToolTips = true;
            this.statusStripMain.Size = new System.Drawing.Size(784, 22);
            this.statusStripMain.TabIndex = 3;
            this.statusStripMain.Text = "statusStripMain";
            this.toolTips.SetToolTip(this.statusStripMain, "Double click to stop loading");
            this.statusStripMain.DoubleClick += new System.EventHandler(this.statusStripMain_DoubleClick);
            // 
            // toolStripStatusLabelCount
            // 
            this.toolStripStatusLabelCount.Name = "toolStripStatusLabelCount";
            this.toolStripStatusLabelCount.Size = new System.Drawing.Size(665, 17);
            this.toolStripStatusLabelCount.Spring = true;
            this.toolStripStatusLabelCount.Text = "-";
            this.toolStripStatusLabelCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // toolStripStatusLabelVersion
            // 
            this.toolStripStatusLabelVersion.Name = "toolStripStatusLabelVersion";
            this.toolStripStatusLabelVersion.Size = new System.Drawing.Size(12, 17);
            this.toolStripStatusLabelVersion.Text = "-";
            this.toolStripStatusLabelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // timerStatus
            // 
            this.timerStatus.Enabled = true;
            this.timerStatus.Interval = 500;
            this.timerStatus.Tick += new System.EventHandler(this.timerStatus_Tick);
            // 
            // contextMenuStripActions
            // 
            this.contextMenuStripActions.Name = "contextMenuStripActions";
            this.contextMenuStripActions.Size = new System.Drawing.Size(61, 4);
            // 
            // splitContainerAnalysis
            // 
            this.splitContainerAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAnalysis.Location = new System.Drawing.Point(0, 96);
            this.splitContainerAnalysis.Name = "splitContainerAnalysis";
            this.splitContainerAnalysis.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainerAnalysis.Panel1
            // 
            this.splitContainerAnalysis.Panel1.Controls.Add(this.logView);
            this.splitContainerAnalysis.Panel2.Controls.Add(this.tabControlAnalysis);
            this.splitContainerAnalysis.Size = new System.Drawing.Size(689, 484);
            this.splitContainerAnalysis.SplitterDistance = 211;
            this.splitContainerAnalysis.TabIndex = 1;
            // 
            // logView
            // 
            this.logView.AllowDrop = true;
            this.logView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logView.FilterMatches = null;
            this.logView.Highlighted = ((System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<int>>)(resources.GetObject("logView.Highlighted")));
            this.logView.Location = new System.Drawing.Point(0, 0);
            this.logView.Message = "Loading file - please wait...";
            this.logView.MultipleDays = false;
            this.logView.Name = "logView";
            this.logView.SelectedIndex = int.MaxValue;
            this.logView.Size = new System.Drawing.Size(689, 211);
            this.logView.TabIndex = 0;
            this.logView.OpenContextMenu += new WelreMex.UI.LogView.ContextMenuEvent(this.logView_OpenContextMenu);
            this.logView.SelectionChanged += new WelreMex.UI.LogView.SelectionChangedEvent(this.logView_SelectionChanged);
            this.logView.DragDrop += new System.Windows.Forms.DragEventHandler(this.logView_DragDrop);
            this.logView.DragEnter += new System.Windows.Forms.DragEventHandler(this.logView_DragEnter);
            this.logView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.logView_MouseDoubleClick);
            // 
            // tabControlAnalysis
            // 
            this.tabControlAnalysis.Controls.Add(this.tabPageText);
            this.tabControlAnalysis.Controls.Add(this.tabPageAnalysis);
            this.tabControlAnalysis.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlAnalysis.Location = new System.Drawing.Point(0, 0);
            this.tabControlAnalysis.Name = "tabControlAnalysis";
            this.tabControlAnalysis.SelectedIndex = 0;
            this.tabControlAnalysis.Size = new System.Drawing.Size(689, 269);
            this.tabControlAnalysis.TabIndex = 0;
            this.tabControlAnalysis.SelectedIndexChanged += new System.EventHandler(this.tabControlAnalysis_SelectedIndexChanged);
            // 
            // tabPageText
            // 
            this.tabPageText.Controls.Add(this.panelFullText);
            this.tabPageText.Location = new System.Drawing.Point(4, 22);
            this.tabPageText.Name = "tabPageText";
            this.tabPageText.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageText.Size = new System.Drawing.Size(681, 243);
            this.tabPageText.TabIndex = 1;
            this.tabPageText.Text = "Message";
            this.tabPageText.UseVisualStyleBackColor = true;
            // 
            // panelFullText
            // 
            this.panelFullText.Controls.Add(this.labelFullText);
            this.panelFullText.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFullText.Location = new System.Drawing.Point(3, 216);
            this.panelFullText.Name = "panelFullText";
            this.panelFullText.Size = new System.Drawing.Size(675, 24);
            this.panelFullText.TabIndex = 0;
            this.panelFullText.Visible = false;
            // 
            // labelFullText
            // 
            this.labelFullText.BackColor = System.Drawing.SystemColors.Highlight;
            this.labelFullText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelFullText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFullText.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.labelFullText.Location = new System.Drawing.Point(0, 0);
            this.labelFullText.Name = "labelFullText";
            this.labelFullText.Size = new System.Drawing.Size(675, 24);
            this.labelFullText.TabIndex = 0;
            this.labelFullText.Text = "You only see a part of the message, since it is very large. Click here to show th" +
    "e complete message.";
            this.labelFullText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelFullText.Click += new System.EventHandler(this.labelFullText_Click);
            // 
            // tabPageAnalysis
            // 
            this.tabPageAnalysis.Controls.Add(this.objectAnalyzer);
            this.tabPageAnalysis.Location = new System.Drawing.Point(4, 22);
            this.tabPageAnalysis.Name = "tabPageAnalysis";
            this.tabPageAnalysis.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageAnalysis.Size = new System.Drawing.Size(681, 243);
            this.tabPageAnalysis.TabIndex = 0;
            this.tabPageAnalysis.Text = "Analysis";
            this.tabPageAnalysis.UseVisualStyleBackColor = true;
            // 
            // objectAnalyzer
            // 
            this.objectAnalyzer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectAnalyzer.Location = new System.Drawing.Point(3, 3);
            this.objectAnalyzer.Name = "objectAnalyzer";
            this.objectAnalyzer.Size = new System.Drawing.Size(675, 237);
            this.objectAnalyzer.Subject = null;
            this.objectAnalyzer.TabIndex = 0;
            // 
            // panelOptions
            // 
            this.panelOptions.BackColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.panelOptions.Controls.Add(this.buttonReload);
            this.panelOptions.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelOptions.Location = new System.Drawing.Point(0, 57);
            this.panelOptions.Name = "panelOptions";
            this.panelOptions.Size = new System.Drawing.Size(784, 39);
            this.panelOptions.TabIndex = 1;
            this.panelOptions.Visible = false;
            // 
            // buttonReload
            // 
            this.buttonReload.Location = new System.Drawing.Point(12, 8);
            this.buttonReload.Name = "buttonReload";
            this.buttonReload.Size = new System.Drawing.Size(125, 23);
            this.buttonReload.TabIndex = 0;
            this.buttonReload.Text = "Reload and apply filter";
            this.buttonReload.UseVisualStyleBackColor = true;
            this.buttonReload.Click += new System.EventHandler(this.buttonReload_Click);
            // 
            // toolStripStatusLabelCds
            // 
            this.toolStripStatusLabelCds.AutoToolTip = true;
            this.toolStripStatusLabelCds.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.toolStripStatusLabelCds.Name = "toolStripStatusLabelCds";
            this.toolStripStatusLabelCds.Size = new System.Drawing.Size(79, 17);
            this.toolStripStatusLabelCds.Text = "Fenriria CDS";
            this.toolStripStatusLabelCds.ToolTipText = "Click here to open the Fenriria LogViewer manual";
            this.toolStripStatusLabelCds.Click += new System.EventHandler(this.toolStripStatusLabelCds_Click);
            // 
            // FormLogView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 602);
            this.Controls.Add(this.splitContainerAnalysis);
            this.Controls.Add(this.panelPredefinedFilters);
            this.Controls.Add(this.panelOptions);
            this.Controls.Add(this.panelFilter);
            this.Controls.Add(this.statusStripMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Name = "FormLogView";
            this.Text = "WelreMex";
            this.VisibleChanged += new System.EventHandler(this.FormLogView_VisibleChanged);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormLogView_KeyDown);
            this.panelFilter.ResumeLayout(false);
            this.panelFilter.PerformLayout();
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.splitContainerAnalysis.Panel1.ResumeLayout(false);
            this.splitContainerAnalysis.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAnalysis)).EndInit();
            this.splitContainerAnalysis.ResumeLayout(false);
            this.tabControlAnalysis.ResumeLayout(false);
            this.tabPageText.ResumeLayout(false);
            this.panelFullText.ResumeLayout(false);
            this.tabPageAnalysis.ResumeLayout(false);
            this.panelOptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
