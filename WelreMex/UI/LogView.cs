/*
 * Draws a scrolling, multi-column list of log entries with a title row, per-context row colours,
 * user-assigned highlight brushes and coloured marks for filter matches. The selected index drives
 * the view: keys, the wheel, the scrollbar and mouse clicks move SelectedIndex, and OnPaint then
 * calls FindEntriesToDraw to pick the inclusive row window m_StartIndex..m_EndIndex that keeps the
 * selection visible. Each LogEntry gets a LogEntryView in its Tag on first use, which supplies row
 * height, column text, text widths and match positions. Each LogContext gets a shared Column array
 * in m_Contexts. Lists arrive through SetEntries or AddEntries, and Ctrl+S writes them out as
 * semicolon-separated text.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Fenriria.Lib.Common;
using WelreMex.Common;

#endregion

namespace WelreMex.UI
{
    internal class LogView : UserControl
    {
        /// <summary>
        /// Layout state for one column, shared by every entry of the same LogContext, so widening
        /// or collapsing it affects all of those rows and the title row together.
        /// </summary>
        private class Column
        {
            /// <summary>
            /// Keeps the real width while the column is collapsed, so expanding it again restores
            /// the earlier width.
            /// </summary>
            private int m_Width;

            public bool Collapsed { get; set; }

            public string Title { get; set; }

            public int Width
            {
                get
                {
                    // A collapsed column always reports 32 pixels, whatever width was stored.
                    return Collapsed ? 32 : m_Width;
                }
                set
                {
                    m_Width = value;
                }
            }
        }

        /// <summary>
        /// Raised on a right mouse release over the entry area, with the entry selected by the
        /// preceding mouse down and the index of the column under the pointer.
        /// </summary>
        public delegate void ContextMenuEvent(LogEntry selectedEntry, int colIndex);
        public delegate void SelectionChangedEvent(LogEntry selectedEntry);

        private const int BorderWidth = 1;
        private const int EntryHeight = 16;

        /// <summary>
        /// One pair of row colours per LogContext, chosen by the context's position in m_Contexts
        /// modulo 4; within a pair the two brushes alternate between odd and even rows.
        /// </summary>
        private static readonly List<Tuple<Brush, Brush>> m_BackgroundBrushes = new List<Tuple<Brush, Brush>>()
        {
            new Tuple<Brush, Brush>(Brushes.White, Brushes.AliceBlue),
            new Tuple<Brush, Brush>(new SolidBrush(Color.FromArgb(248, 255, 248)), new SolidBrush(Color.FromArgb(232, 255, 232))),
            new Tuple<Brush, Brush>(new SolidBrush(Color.FromArgb(255, 252, 240)), new SolidBrush(Color.FromArgb(255, 236, 224))),
            new Tuple<Brush, Brush>(new SolidBrush(Color.FromArgb(255, 255, 240)), new SolidBrush(Color.FromArgb(255, 255, 216))),
        };

        private static readonly Font m_Font = SystemFonts.DefaultFont;
        private static readonly Color m_FontColor = SystemColors.ControlText;
        private static readonly Pen m_FramePen = SystemPens.WindowFrame;

        /// <summary>
        /// Palette for user-marked entries; the position of a brush in this list is the key used by
        /// the Highlighted dictionary.
        /// </summary>
        public static readonly List<Brush> HighlightBrushes = new List<Brush>()
        {
            Brushes.LightBlue,
            Brushes.Green,
            Brushes.YellowGreen,
            Brushes.Yellow,
            Brushes.Orange,
            Brushes.OrangeRed,
            Brushes.HotPink,
            Brushes.Thistle,
            Brushes.Aquamarine,
            Brushes.Khaki,
        };

        /// <summary>
        /// Colours for filter matches, picked by the match index modulo 6, so the seventh filter
        /// term reuses the first colour.
        /// </summary>
        private static readonly List<SolidBrush> m_MatchBrushes = new List<SolidBrush>()
        {
            new SolidBrush(Color.FromArgb(155, 255, 227)),
            new SolidBrush(Color.FromArgb(204, 255, 136)),
            new SolidBrush(Color.FromArgb(255, 210, 149)),
            new SolidBrush(Color.FromArgb(226, 179, 255)),
            new SolidBrush(Color.FromArgb(174, 188, 255)),
            new SolidBrush(Color.FromArgb(255, 174, 176)),
        };

        private static readonly Brush m_SelectionBrush = SystemBrushes.Highlight;
        private static readonly Color m_SelectionFontColor = SystemColors.HighlightText;
        private static readonly Brush m_TitleBrush = SystemBrushes.ButtonFace;
        private static readonly Brush m_TitleCollapsedBrush = Brushes.LightGray;

        /// <summary>
        /// Each LogContext seen so far, paired with its Column array; entries are added by GetCols
        /// the first time a context is met and are never removed, so column widths outlive Clear
        /// and SetEntries.
        /// </summary>
        private readonly List<Tuple<LogContext, Column[]>> m_Contexts = new List<Tuple<LogContext, Column[]>>();

        private IContainer components;
        private Timer timerFixStupidScrollbar;

        public event ContextMenuEvent OpenContextMenu;

        public event SelectionChangedEvent SelectionChanged;

        /// <summary>
        /// Drawn in the top-left corner while no list is set.
        /// </summary>
        [Browsable(false)]
        public string Message { get; set; } = "Loading file - please wait...";

        /// <summary>
        /// Reading this has a side effect: when the selection sits on the first drawn row the view
        /// switches to top alignment, and on the last drawn row to bottom alignment. Otherwise the
        /// previous choice stays, so scrolling down keeps the selection pinned to the bottom edge
        /// until it reaches the top edge again.
        /// </summary>
        [Browsable(true)]
        private bool BottomAligned
        {
            get
            {
                if (SelectedIndex == m_StartIndex) m_BottomAligned = false;
                if (SelectedIndex == m_EndIndex) m_BottomAligned = true;

                return m_BottomAligned;
            }
        }

        private Brush m_CopyBrush;
        private bool m_CopyMode;
        /// <summary>
        /// Together with m_StartIndex this is the inclusive range of rows last drawn. It is kept
        /// between paints, so moving the selection inside it does not shift the rows on screen.
        /// </summary>
        private int m_EndIndex;

        /// <summary>
        /// Filter terms passed to each LogEntryView when match highlights are drawn.
        /// </summary>
        private IEnumerable<string> m_FilterMatches;

        /// <summary>
        /// Cache built lazily by the Highlighted getter; every change of an entry's CustomBrush
        /// sets it to null so the next read rebuilds it.
        /// </summary>
        private Dictionary<int, List<int>> m_Highlighted;
        private List<LogEntry> m_LogEntries;
        private bool m_MouseDown;
        private int m_StartIndex;
        /// <summary>
        /// Starts beyond any list index, so SelectedEntry stays null until a list is set.
        /// </summary>
        private int m_SelectedIndex = int.MaxValue;
        private bool m_BottomAligned;

        /// <summary>
        /// Pixel height left for rows under the border, the title row and the separator line; a
        /// control 200 pixels high gives 200 - 1 - 16 - 1 = 182.
        /// </summary>
        [Browsable(false)]
        private int EntriesHeight => Height - BorderWidth - EntryHeight - BorderWidth;

        [Browsable(false)]
        private int EntriesLeft => BorderWidth;

        [Browsable(false)]
        private int EntriesTop => BorderWidth + EntryHeight + BorderWidth;

        [Browsable(false)]
        private int EntriesWidth => Width - BorderWidth - BorderWidth;

        [Browsable(false)]
        private int TitlesLeft
        {
            get
            {
                return BorderWidth;
            }
        }

        [Browsable(false)]
        private int TitlesTop
        {
            get
            {
                return BorderWidth;
            }
        }

        /// <summary>
        /// Returns -1 when there is no list, which OnPaint tells apart from an empty list (0) to
        /// choose between the loading message and the "nothing to see" text.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return Empty ? -1 : m_LogEntries.Count;
            }
        }

        [Browsable(false)]
        public bool Empty
        {
            get
            {
                return m_LogEntries == null;
            }
        }

        public IEnumerable<string> FilterMatches
        {
            get
            {
                return m_FilterMatches;
            }
            set
            {
                // Only a different reference counts as a change; each view then drops its cached
                // match positions so they are recomputed for the new terms on the next paint.
                if (m_FilterMatches != value)
                {
                    m_FilterMatches = value;

                    if (m_LogEntries != null)
                    {
                        foreach (LogEntry entry in m_LogEntries)
                        {
                            if (entry.Tag is LogEntryView entryView) entryView.ClearMatchHighlights();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps an index in HighlightBrushes to the Ids of the entries painted with that brush. The
        /// getter rebuilds the map from the entry views after the cache was reset; the setter
        /// pushes a map back onto the views.
        /// </summary>
        [Browsable(false)]
        public Dictionary<int, List<int>> Highlighted
        {
            get
            {
                if (m_Highlighted == null)
                {
                    m_Highlighted = new Dictionary<int, List<int>>();

                    if (m_LogEntries != null)
                    {
                        for (int i = 0; i < m_LogEntries.Count; i++)
                        {
                            if (m_LogEntries[i].Tag is LogEntryView entryView && entryView.CustomBrush != null)
                            {
                                // A brush that is not in HighlightBrushes gives -1 here and is
                                // filed under that key.
                                int customBrushIdx = HighlightBrushes.IndexOf(entryView.CustomBrush);

                                if (m_Highlighted.ContainsKey(customBrushIdx))
                                {
                                    m_Highlighted[customBrushIdx].Add(m_LogEntries[i].Id);
                                }
                                else
                                {
                                    m_Highlighted.Add(customBrushIdx, new List<int>() { m_LogEntries[i].Id });
                                }
                            }
                        }
                    }
                }

                return m_Highlighted;
            }
            // Only entries named in the new map get a brush; entries not listed keep whatever
            // brush they already have. A non-null map needs a loaded list, because each Id is
            // looked up in m_LogEntries.
            set
            {
                if (m_Highlighted != value)
                {
                    m_Highlighted = value;

                    if (value != null)
                    {
                        using (Graphics g = CreateGraphics())
                        {
                            foreach (var pair in value)
                            {
                                foreach (int id in pair.Value)
                                {
                                    // Ids that no longer occur in the list are skipped.
                                    int index = m_LogEntries.FindIndex(le => le.Id == id);
                                    if (index > -1) GetEntryView(index).CustomBrush = HighlightBrushes[pair.Key];
                                }
                            }
                        }
                    }
                }
            }
        }

        [Browsable(false)]
        public bool MultipleDays { get; set; }

        /// <summary>
        /// Null while there is no list or the index lies outside it, which happens between a key
        /// press and the clamping in OnPaint.
        /// </summary>
        [Browsable(false)]
        public LogEntry SelectedEntry
        {
            get
            {
                if (m_LogEntries == null || SelectedIndex < 0 || SelectedIndex >= m_LogEntries.Count)
                {
                    return null;
                }

                return m_LogEntries[SelectedIndex];
            }
        }

        public int SelectedIndex
        {
            get
            {
                return m_SelectedIndex;
            }
            set
            {
                // No range check happens here. Pressing Up on row 0 stores -1, raises no
                // SelectionChanged because SelectedEntry is null, and OnPaint later clamps it back
                // to 0, which raises the event again.
                if (m_SelectedIndex != value)
                {
                    m_SelectedIndex = value;

                    LogEntry selected = SelectedEntry;
                    if (selected != null) SelectionChanged?.Invoke(selected);

                    Invalidate();
                }
            }
        }

        public LogView()
        {
            InitializeComponent();
            DoubleBuffered = true;

            VerticalScroll.Visible = true;
            // The scrollbar value mirrors SelectedIndex, so one scrollbar step equals one entry.
            VerticalScroll.LargeChange = 1;

            CreateControl();
            SetStyle(ControlStyles.Selectable, true);
        }

        /// <summary>
        /// Returns the Y position of the first drawn row. With bottom alignment and rows taller
        /// than the area, the first row moves up by the overflow so the last row ends at the bottom
        /// edge; for 190 pixels of rows in a 182 pixel area the top moves from 18 to 10. OnPaint
        /// draws the title row afterwards, which covers the overflowing part.
        /// </summary>
        private float CalcTopEntryPos(int height)
        {
            float topEntry = EntriesTop;
            if (BottomAligned && height > EntriesHeight)
            {
                topEntry -= height - EntriesHeight;
            }

            return topEntry;
        }

        /// <summary>
        /// Fills a pill shape: two circles with the rectangle's height as diameter at both ends and
        /// a rectangle between their centres. A rectangle no wider than it is tall becomes a single
        /// ellipse.
        /// </summary>
        private void DrawRoundedRect(Graphics g, Brush brush, RectangleF rect)
        {
            if (rect.Width <= rect.Height)
            {
                g.FillEllipse(brush, rect.Left, rect.Top, rect.Width, rect.Height);
            }
            else
            {
                g.FillEllipse(brush, rect.Left, rect.Top, rect.Height, rect.Height);
                g.FillEllipse(brush, rect.Left + rect.Width - rect.Height, rect.Top, rect.Height, rect.Height);
                g.FillRectangle(brush, rect.Left + rect.Height / 2f, rect.Top, rect.Width - rect.Height, rect.Height);
            }
        }

        /// <summary>
        /// A CSV field is quoted when it contains a space, a semicolon, a quote or a line break, and
        /// inner quotes are doubled. For example, a"b c becomes "a""b c".
        /// </summary>
        private static string EscapeString(string s)
        {
            return s.Contains(" ") || s.Contains(";") || s.Contains("\"") || s.Contains("\n") || s.Contains("\r") ? ("\"" + s.Replace("\"", "\"\"") + "\"") : s;
        }

        /// <summary>
        /// Moves m_StartIndex and m_EndIndex so the selected row is inside the window and the rows
        /// fill the entry area, and returns the pixel height of those rows through height. A
        /// selection above the window starts a new window at it and grows downward; a selection
        /// below ends the window at it and grows upward. Otherwise the current window is trimmed
        /// from the aligned side. Needs SelectedIndex inside the list. Returns false with height -1
        /// for an empty list.
        /// </summary>
        private bool FindEntriesToDraw(Graphics g, out int height)
        {
            // Clamps a window left over from a longer list before any row is read.
            m_StartIndex = Math.Max(m_StartIndex, 0);
            m_EndIndex = Math.Min(m_EndIndex, m_LogEntries.Count - 1);

            if (m_LogEntries.Count > 0)
            {
                height = GetEntryView(SelectedIndex).RowHeight;

                if (m_StartIndex > SelectedIndex)
                {
                    m_StartIndex = SelectedIndex;
                    m_EndIndex = IncludeEntriesToDraw(g, m_StartIndex, 1, ref height);
                }
                else if (m_EndIndex < SelectedIndex)
                {
                    m_EndIndex = SelectedIndex;
                    m_StartIndex = IncludeEntriesToDraw(g, m_EndIndex, -1, ref height);
                }
                else
                {
                    height = 0;

                    // Walks from the bottom row upward when bottom aligned, otherwise from the top
                    // row downward, summing row heights.
                    for (int i = BottomAligned ? m_EndIndex : m_StartIndex, dir = BottomAligned ? -1 : 1;
                     i >= m_StartIndex && i <= m_EndIndex;
                     i += dir)
                    {
                        height += GetEntryView(i).RowHeight;

                        // Once the sum exceeds the area, the window is cut at the far end from
                        // where the walk started. The last row of the window is allowed to
                        // overflow.
                        if (height > EntriesHeight && i < m_EndIndex)
                        {
                            if (BottomAligned)
                            {
                                m_StartIndex = i;
                            }
                            else
                            {
                                m_EndIndex = i;
                            }

                            // If the cut left the selection outside the window, height is set to 0
                            // so the block below rebuilds the window around the selection.
                            if (SelectedIndex >= m_StartIndex && SelectedIndex <= m_EndIndex) break;
                            height = 0;
                            break;
                        }
                    }
                }

                // Too few rows, for example after a trim, a resize or a jump: the window is
                // rebuilt from the selected row by adding one row above and one below in turn
                // until the area is full or both ends of the list are reached.
                if (height < EntriesHeight)
                {
                    m_StartIndex = SelectedIndex;
                    m_EndIndex = SelectedIndex;
                    height = GetEntryView(SelectedIndex).RowHeight;

                    while (height < EntriesHeight && (m_StartIndex > 0 || m_EndIndex < m_LogEntries.Count - 1))
                    {
                        if (m_StartIndex > 0)
                        {
                            --m_StartIndex;
                            height += GetEntryView(m_StartIndex).RowHeight;
                        }

                        if (height < EntriesHeight && m_EndIndex < m_LogEntries.Count - 1)
                        {
                            ++m_EndIndex;
                            height += GetEntryView(m_EndIndex).RowHeight;
                        }
                    }
                }

                return true;
            }
            else
            {
                height = -1;
                return false;
            }
        }

        /// <summary>
        /// Row background by context and row parity: an odd index takes the first brush of the
        /// context's pair and an even index the second. Rows whose context has no Column array yet
        /// fall back to white.
        /// </summary>
        private Brush GetBrush(int index)
        {
            if (index < m_LogEntries.Count)
            {
                int contextIndex = m_Contexts.FindIndex(c => c.Item1 == m_LogEntries[index].Context);

                if (contextIndex >= 0)
                {
                    Tuple<Brush, Brush> brushes = m_BackgroundBrushes[contextIndex % m_BackgroundBrushes.Count];

                    return (index % 2) == 1 ? brushes.Item1 : brushes.Item2;
                }
            }

            return Brushes.White;
        }

        /// <summary>
        /// Returns the shared Column array for the entry's context, creating one on first use with
        /// each width set to the measured width of its title. Returns null for an index past the
        /// end of the list or when there is no list.
        /// </summary>
        private Column[] GetCols(int index)
        {
            if (index < (m_LogEntries?.Count ?? 0))
            {
                LogEntry entry = m_LogEntries[index];
                Tuple<LogContext, Column[]> t = m_Contexts.Find(x => x.Item1 == entry.Context);

                if (t == null)
                {
                    Column[] columns = new Column[entry.Context.Columns.Length];
                    for (int i = 0; i < entry.Context.Columns.Length; ++i)
                    {
                        columns[i] = new Column()
                        {
                            Title = entry.Context.Columns[i],
                            Width = TextRenderer.MeasureText(entry.Context.Columns[i], m_Font).Width,
                        };
                    }

                    t = new Tuple<LogContext, Column[]>(entry.Context, columns);
                    m_Contexts.Add(t);
                }

                return t?.Item2;
            }

            return null;
        }

        /// <summary>
        /// Returns the entry's view, creating it and storing it in the entry's Tag on first use.
        /// The view reads MultipleDays through a delegate, so later changes of that property are
        /// seen. Returns null for indices at or past the end of the list and when there is no list.
        /// </summary>
        private LogEntryView GetEntryView(int index)
        {
            // Without a list there is no view.
            if (!Empty && index < m_LogEntries.Count)
            {
                LogEntry entry = m_LogEntries[index];

                return (LogEntryView)(entry.Tag ?? (entry.Tag = new LogEntryView(entry, () => MultipleDays)));
            }

            return null;
        }

        /// <summary>
        /// For a selected row with a custom colour, returns a new vertical gradient that starts
        /// with the custom colour, turns into the selection colour 6.4 pixels from the top and
        /// keeps it until 6.4 pixels from the bottom. For a 16 pixel row the stops are 0, 0.427,
        /// 0.573 and 1. OnPaint disposes the returned gradient; other brushes are returned
        /// unchanged.
        /// </summary>
        private Brush GetHighlightBrush(Brush customBrush, float x, float y, float width, float height)
        {
            if (customBrush is SolidBrush && m_SelectionBrush is SolidBrush)
            {
                return new LinearGradientBrush(new RectangleF(x, y, width, height - 1), Color.Empty, Color.Empty, 90)
                {
                    InterpolationColors = new ColorBlend()
                    {
                        Colors = new[] { (customBrush as SolidBrush).Color, (m_SelectionBrush as SolidBrush).Color, (m_SelectionBrush as SolidBrush).Color, (customBrush as SolidBrush).Color },
                        Positions = new[] { 0f, 6.4f / (height - 1), 1 - 6.4f / (height - 1), 1 },
                    },
                };
            }

            return customBrush;
        }

        /// <summary>
        /// Moves pos one entry at a time in direction dir (-1 or +1), adding each row height, until
        /// the area is full or the list end is reached, and returns the last index taken. Starting
        /// at 50 with 16 pixel rows, a 182 pixel area and dir -1 stops at 39, with 192 pixels.
        /// </summary>
        private int IncludeEntriesToDraw(Graphics g, int pos, int dir, ref int height)
        {
            while (height < EntriesHeight && ((dir < 0 && pos > 0) || (dir > 0 && pos < m_LogEntries.Count - 1)))
            {
                pos += dir;
                height += GetEntryView(pos).RowHeight;
            }

            return pos;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            // Only left double-clicks below the title row are passed on and raise
            // MouseDoubleClick.
            if (e.Button == MouseButtons.Left && e.Y > EntriesTop)
            {
                base.OnMouseDoubleClick(e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            SelectEntry(e);
        }

        /// <summary>
        /// Hit-tests the pointer against the rows laid out as OnPaint would draw them and selects
        /// the first row whose bottom lies below the pointer. It first recomputes the window, so
        /// clicks use the same positions as the last paint.
        /// </summary>
        private void SelectEntry(MouseEventArgs e)
        {
            if (e.Y > EntriesTop)
            {
                try
                {
                    if (FindEntriesToDraw(null, out int height))
                    {
                        float topEntry = CalcTopEntryPos(height);

                        // topEntry becomes the bottom of row i after the addition, so e.Y <
                        // topEntry means the pointer is on row i.
                        for (int i = m_StartIndex; i <= m_EndIndex; ++i)
                        {
                            topEntry += GetEntryView(i).RowHeight;

                            if (e.Y < topEntry)
                            {
                                if (SelectedIndex != i)
                                {
                                    SelectedIndex = i;

                                    // While Ctrl is held, each newly selected row takes the brush
                                    // captured on key down. Dragging therefore paints that brush
                                    // over several rows, and a captured null clears their brushes.
                                    if (m_CopyMode)
                                    {
                                        LogEntryView entryView = GetEntryView(i);
                                        if (entryView != null)
                                        {
                                            entryView.CustomBrush = m_CopyBrush;
                                            m_Highlighted = null;
                                        }
                                    }

                                    Invalidate();
                                }

                                // Marks a drag in progress, so OnMouseMove keeps selecting rows
                                // until the button is released.
                                m_MouseDown = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.ToString());
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Captures the selected entry's brush when Ctrl goes down; the matching KeyUp ends
            // copy mode.
            if (e.KeyValue == 17) // CTRL 
            {
                LogEntryView entryView = GetEntryView(SelectedIndex);
                if (entryView != null)
                {
                    m_CopyBrush = entryView.CustomBrush;
                    m_CopyMode = true;
                }
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyValue == 17) // CTRL
            {
                m_CopyMode = false;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_MouseDown)
            {
                SelectEntry(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            m_MouseDown = false;

            // A release on the title row, with either button, toggles the column under the
            // pointer; a right release on the entries raises OpenContextMenu for the column under
            // the pointer. Columns come from the selected entry's context, which is the context
            // the title row shows.
            bool isHeader = e.Y < EntriesTop;
            if (e.Button == MouseButtons.Right || isHeader)
            {
                int x = 0;
                Column[] cols = GetCols(SelectedIndex);
                if (cols != null)
                {
                    // In the title row the last column is left out, because it fills the rest of
                    // the width and cannot be collapsed.
                    for (int i = 0; i < (isHeader ? cols.Length - 1 : cols.Length); ++i)
                    {
                        x += cols[i].Width;

                        if (e.X < x)
                        {
                            if (isHeader)
                            {
                                cols[i].Collapsed = !cols[i].Collapsed;

                                if (e.Button == MouseButtons.Right)
                                {
                                    // Apply to all but the last one.
                                    for (int j = 0; j < cols.Length - 1; ++j) cols[j].Collapsed = cols[i].Collapsed;
                                }

                                Invalidate();
                            }
                            else
                            {
                                OpenContextMenu?.Invoke(SelectedEntry, i);
                            }

                            break;
                        }
                    }
                }
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // A standard wheel notch gives Delta 120, so each notch moves one entry; scrolling
            // down gives a negative Delta and moves to later entries, e.g. -240 moves two rows
            // down.
            SelectedIndex -= e.Delta / 120;

            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With no list, only the message is drawn.
            if (Empty || m_Contexts == null)
            {
                TextRenderer.DrawText(e.Graphics, Message, m_Font, new Point(8, 8), m_FontColor);
                return;
            }

            if (Count == 0)
            {
                TextRenderer.DrawText(e.Graphics, "Nothing interesting to see here.\nPlease enter a different filter or open a different file.", m_Font, new Point(8, 8), m_FontColor);
                return;
            }

            // Clamps selections left out of range by keys, the wheel or scrolling. Each assignment
            // raises SelectionChanged.
            if (SelectedIndex < 0) SelectedIndex = 0;
            if (SelectedIndex >= m_LogEntries.Count) SelectedIndex = m_LogEntries.Count - 1;
            VerticalScroll.Value = SelectedIndex;

            if (FindEntriesToDraw(e.Graphics, out int height))
            {
                // First pass over the visible rows: widens shared columns to the widest text seen
                // so far. Widths only grow and never shrink. The last column is skipped because
                // its width is set below.
                for (int i = m_StartIndex; i <= m_EndIndex; ++i)
                {
                    LogEntryView entryView = GetEntryView(i);
                    Column[] cols = GetCols(i);

                    for (int j = 0; j < Math.Min(cols.Length, entryView.ColWidths.Length) - 1; j++)
                    {
                        // A collapsed column reads as 32 wide and keeps its stored width as it is.
                        if (!cols[j].Collapsed)
                            cols[j].Width = Math.Max(cols[j].Width, entryView.ColWidths[j]);
                    }
                }

                foreach (var t in m_Contexts)
                {
                    int totalWidth = 0;

                    for (int j = 0; j < t.Item2.Length - 1; ++j)
                        totalWidth += t.Item2[j].Width;

                    // The last column of every context takes whatever width is left, so rows
                    // always span the full control width.
                    t.Item2[t.Item2.Length - 1].Width = EntriesWidth - totalWidth;
                }

                // Second pass draws the rows. Reading Tag directly relies on the first pass having
                // created a view for each row in this window.
                float top = CalcTopEntryPos(height);

                for (int i = m_StartIndex; i <= m_EndIndex; ++i)
                {
                    LogEntryView entryView = (LogEntryView)m_LogEntries[i].Tag;
                    float left = EntriesLeft;
                    Column[] cols = GetCols(i);

                    for (int j = 0; j < cols.Length; ++j)
                    {
                        // Unmarked rows use the selection colour or the context background; marked
                        // rows use their custom brush, or a gradient that blends it with the
                        // selection colour when selected.
                        Brush cellBrush = (entryView.CustomBrush == null) ? i == SelectedIndex ? m_SelectionBrush
                            : GetBrush(i) : i == SelectedIndex ? GetHighlightBrush(
                            entryView.CustomBrush, left, top, cols[j].Width, entryView.RowHeight) : entryView.CustomBrush;
                        e.Graphics.FillRectangle(cellBrush, left, top,
                            cols[j].Width, entryView.RowHeight);
                        // Only the gradient made for this cell is disposed; the other brushes are shared.
                        if (cellBrush is LinearGradientBrush)
                            cellBrush.Dispose();

                        // Returns the positions of filter matches within column j, relative to the
                        // cell.
                        IEnumerable<LogEntryMatchHighlight> highlightMatches = entryView.GetHighlightMatches(FilterMatches, j);

                        // Unselected rows get coloured pills behind the text. The selected row
                        // instead redraws each matched substring in the match colour on top of the
                        // normal text, so it stays readable on the selection colour.
                        if (i != SelectedIndex)
                        {
                            foreach (LogEntryMatchHighlight match in highlightMatches)
                            {
                                DrawRoundedRect(e.Graphics,
                                    m_MatchBrushes[match.MatchIndex % m_MatchBrushes.Count],
                                    new RectangleF(left + match.X + 1, top + match.Y + 1, match.Width - 2, match.Height));
                            }
                        }

                        string s = entryView.GetColumn(j);
                        TextRenderer.DrawText(e.Graphics, s, m_Font, new Point((int)left + 1, (int)top + 1),
                                    i == SelectedIndex ? m_SelectionFontColor : m_FontColor);

                        if (i == SelectedIndex)
                        {
                            foreach (LogEntryMatchHighlight match in highlightMatches)
                            {
                                TextRenderer.DrawText(e.Graphics, s.Substring(match.Start, match.Length),
                                    m_Font, new Point((int)(left + match.X + 1), (int)(top + match.Y + 1)),
                                    m_MatchBrushes[match.MatchIndex % m_MatchBrushes.Count].Color);
                            }
                        }

                        left += cols[j].Width;
                    }

                    top += entryView.RowHeight;
                }

                // Clears the area below the last row; OnPaintBackground does not erase it while
                // entries are shown.
                if (top < EntriesTop + EntriesHeight)
                {
                    e.Graphics.FillRectangle(Brushes.White, EntriesLeft, top, EntriesWidth, Height - top);
                }
            }

            float x = TitlesLeft;

            // Title cells are drawn after the rows so they cover any row moved above EntriesTop by
            // bottom alignment.
            foreach (Column col in GetCols(SelectedIndex))
            {
                e.Graphics.FillRectangle(col.Collapsed ? m_TitleCollapsedBrush : m_TitleBrush,
                    x, TitlesTop, col.Width, EntryHeight);
                TextRenderer.DrawText(e.Graphics, col.Title, m_Font, new Point((int)x + 1, TitlesTop + 1),
                    m_FontColor);
                x += col.Width;
            }

            // Draw frame
            e.Graphics.DrawRectangle(m_FramePen, 0, 0, Width - 1, Height - 1);
            e.Graphics.DrawLine(m_FramePen, 0, EntriesTop - 1, Width - 1, EntriesTop - 1);
        }

        /// <summary>
        /// The background is painted only for the two message states; with entries, OnPaint fills
        /// every pixel itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Empty || Count == 0)
            {
                base.OnPaintBackground(e);
            }
        }

        /// <summary>
        /// A new height changes how many rows fit, so the window is recomputed on the next paint.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);

            // Scrollbar events only move the selection; a large step is 10 entries. Event types
            // not listed here, such as ThumbPosition and EndScroll, leave the selection alone.
            switch (se.Type)
            {
                case ScrollEventType.First:
                    SelectedIndex = 0;
                    break;

                case ScrollEventType.Last:
                    SelectedIndex = m_LogEntries.Count - 1;
                    break;

                case ScrollEventType.SmallDecrement:
                    --SelectedIndex;
                    break;

                case ScrollEventType.SmallIncrement:
                    ++SelectedIndex;
                    break;

                case ScrollEventType.LargeDecrement:
                    SelectedIndex -= 10;
                    break;

                case ScrollEventType.LargeIncrement:
                    SelectedIndex += 10;
                    break;

                // The scrollbar range runs from 0 to Count - 1, so its value is the entry index.
                case ScrollEventType.ThumbTrack:
                    SelectedIndex = se.NewValue;
                    break;
            }

            Invalidate();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            Console.WriteLine(keyData);

            // Navigation keys go to ProcessKeyData first; only keys it rejects reach this switch.
            if (!ProcessKeyData(keyData))
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.C:
                        {
                            LogEntryView entryView = GetEntryView(SelectedIndex);
                            if (entryView != null) Clipboard.SetText(entryView.ToString());
                        }
                        break;

                    case Keys.Control | Keys.S:
                        ExportLog();
                        break;

                    case Keys.Home:
                    case Keys.Control | Keys.Home:
                        SelectedIndex = 0;
                        break;

                    case Keys.End:
                    case Keys.Control | Keys.End:
                        // Without a list there is no last entry to select.
                        if (!Empty)
                            SelectedIndex = m_LogEntries.Count - 1;
                        break;

                    // Keys not handled return without the Invalidate below and go through normal
                    // processing.
                    default:
                        return base.ProcessCmdKey(ref msg, keyData);
                }
            }

            Invalidate();
            return true;
        }

        /// <summary>
        /// Puts the scrollbar thumb back on the selection whenever they differ and the index lies
        /// within the scrollbar range.
        /// </summary>
        private void timerFixStupidScrollbar_Tick(object sender, EventArgs e)
        {
            if (VerticalScroll.Value != SelectedIndex && SelectedIndex >= VerticalScroll.Minimum
                && SelectedIndex <= VerticalScroll.Maximum)
            {
                VerticalScroll.Value = SelectedIndex;
            }
        }

        /// <summary>
        /// The first call hands the whole list to SetEntries; later calls append and extend the
        /// scroll range. With follow set, the selection jumps to the newest entry, so the view
        /// stays at the end of the list.
        /// </summary>
        public void AddEntries(List<LogEntry> list, bool follow)
        {
            if (m_LogEntries == null)
            {
                SetEntries(list);
            }
            else
            {
                m_LogEntries.AddRange(list);
                VerticalScroll.Maximum = m_LogEntries.Count - 1;

                if (follow) SelectedIndex = m_LogEntries.Count - 1;

                Invalidate();
            }
        }

        /// <summary>
        /// Drops the list so the view shows Message again; the column layout in m_Contexts is kept.
        /// </summary>
        public void Clear()
        {
            m_LogEntries = null;

            Invalidate();
        }

        /// <summary>
        /// Removes the given brush from every entry that uses it; the Highlighted cache is reset
        /// and a repaint requested only when at least one entry changed.
        /// </summary>
        internal void ClearEntriesBrush(Brush brush)
        {
            if (m_LogEntries != null)
            {
                bool changed = false;
                for (int i = 0; i < m_LogEntries.Count; i++)
                {
                    LogEntryView entryView = GetEntryView(i);
                    if (entryView != null && entryView.CustomBrush == brush)
                    {
                        entryView.CustomBrush = null;
                        changed = true;
                    }
                }

                if (changed)
                {
                    m_Highlighted = null;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Removes the oldest entries so that at most length remain: with 1200 entries and length
        /// 1000, the first 200 go. SelectedIndex and the drawn window are not adjusted here.
        /// </summary>
        internal void CutEntriesTo(int length)
        {
            if (!Empty && Count > length)
            {
                m_LogEntries.RemoveRange(0, Count - length);
            }
        }

        /// <summary>
        /// Writes the list as semicolon-separated lines. The header comes from the first entry's
        /// context with its first title replaced by "Time". Each row is the quoted time stamp, as
        /// date and time when MultipleDays is set, otherwise time only, followed by the entry's
        /// data fields.
        /// </summary>
        public void ExportLog()
        {
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.DefaultExt = ".csv";
                sfd.Filter = "CSV file|*.csv|Log file|*.log";
                sfd.OverwritePrompt = true;
                sfd.Title = "Export log file";

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        using (StreamWriter sw = File.CreateText(sfd.FileName))
                        {
                            // With an empty list or no list this throws, and the catch below
                            // reports the failure in a message box.
                            string[] cols = m_LogEntries[0].Context.Columns;
                            StringBuilder sb = new StringBuilder();

                            sb.Append("Time");
                            for (int i = 1; i < cols.Length; ++i)
                            {
                                sb.Append(';');
                                sb.Append(EscapeString(cols[i]));
                            }
                            sw.WriteLine(sb.ToString());

                            foreach (LogEntry entry in m_LogEntries)
                            {
                                sb.Clear();
                                sb.Append('\"');
                                sb.Append((MultipleDays
                                    ? DateTools.DateTimeToDINDateTime(entry.TimeStamp)
                                    : DateTools.TimeToPreciseLogStr(entry.TimeStamp)));
                                sb.Append('\"');

                                foreach (var item in entry.Data)
                                {
                                    sb.Append(';');
                                    sb.Append(EscapeString(item));
                                }
                                sw.WriteLine(sb.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.ToString());
                        MessageBox.Show("Log file export failed:\n" + ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Handles arrow, page and Ctrl+Home/Ctrl+End keys by moving the selection, with 10 entries
        /// per page, and returns false for any other key so callers can handle it themselves.
        /// </summary>
        public bool ProcessKeyData(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Control | Keys.Home:
                    SelectedIndex = 0;
                    break;

                case Keys.PageUp:
                    SelectedIndex -= 10;
                    break;

                case Keys.Up:
                    --SelectedIndex;
                    break;

                case Keys.Down:
                    ++SelectedIndex;
                    break;

                case Keys.PageDown:
                    SelectedIndex += 10;
                    break;

                case Keys.Control | Keys.End:
                    if (!Empty)
                        SelectedIndex = m_LogEntries.Count - 1;
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Moves the selection to the delta-th entry carrying the given brush: a positive delta
        /// searches toward the start of the list and a negative one toward the end. From index 50
        /// with delta 2 and matching entries at 45 and 30, it selects 30. If fewer matches exist
        /// before the list end, the selection stays where it was.
        /// </summary>
        internal void SelectHighlightedEntry(Brush brush, int delta)
        {
            int index = SelectedIndex;

            while (delta != 0 && (delta > 0 ? index > 0 : index < m_LogEntries.Count - 1))
            {
                index -= Math.Sign(delta);
                LogEntryView entryView = GetEntryView(index);

                if (entryView != null && entryView.CustomBrush == brush)
                {
                    delta -= Math.Sign(delta);

                    if (delta == 0)
                    {
                        SelectedIndex = index;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the list while keeping the selection on the same entry if it is still present.
        /// Otherwise it selects the last entry stamped earlier than the old one, or the last entry
        /// when nothing was selected. The window collapses onto the selection so the next paint
        /// rebuilds it.
        /// </summary>
        public void SetEntries(List<LogEntry> list)
        {
            try
            {
                LogEntry selected = SelectedEntry;
                m_LogEntries = list;

                VerticalScroll.Maximum = m_LogEntries.Count - 1;

                if (selected == null)
                {
                    SelectedIndex = m_LogEntries.Count - 1;
                }
                else
                {
                    int index = list.IndexOf(selected);
                    // When every entry is newer, FindLastIndex gives -1 and OnPaint later clamps
                    // that to 0.
                    SelectedIndex = index >= 0 ? index : list.FindLastIndex(le => le.TimeStamp < selected.TimeStamp);
                }

                m_StartIndex = SelectedIndex;
                m_EndIndex = SelectedIndex;
            }
            catch (Exception ex)
            {
                // A null list leaves the view empty; the exception from reading its Count is
                // written to the error stream.
                Console.Error.WriteLine(ex.ToString());
            }

            Invalidate();
        }

        /// <summary>
        /// Marks the selected entry with the brush, where null removes the mark, and resets the
        /// Highlighted cache.
        /// </summary>
        internal void SetSelectedEntryBrush(Brush brush)
        {
            LogEntryView entryView = GetEntryView(SelectedIndex);
            if (entryView != null)
            {
                entryView.CustomBrush = brush;
                m_Highlighted = null;
                Invalidate();
            }
        }

        /// <summary>
        /// Selects the first entry stamped at or after the given time, or the last entry when all
        /// are older.
        /// </summary>
        internal void SetTimeStamp(DateTime timeStamp)
        {
            if (!Empty)
            {
                int index = m_LogEntries.FindIndex(le => le.TimeStamp >= timeStamp);
                SelectedIndex = index >= 0 ? index : m_LogEntries.Count - 1;
            }
        }

        /// <summary>
        /// The entry list is cleared only together with the component container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                m_LogEntries?.Clear();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container and an enabled timer whose Tick keeps the scrollbar thumb on the
        /// selection.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            timerFixStupidScrollbar = new Timer(components);
            SuspendLayout();

            timerFixStupidScrollbar.Enabled = true;
            timerFixStupidScrollbar.Tick += timerFixStupidScrollbar_Tick;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "LogView";
            ResumeLayout(false);
        }
    }
}
