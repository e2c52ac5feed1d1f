/*
 * A WinForms control that selects a time range between Minimum and Maximum. The top box is a
 * timeline: moving the mouse over it arms Start tracking, pressing there fixes Start and switches
 * to End tracking, and a later click at least 5 px away fixes End. The strip below holds Select
 * All and Tail Mode buttons, picked by which half of the control the mouse is over. The Start and
 * End setters keep Start at or before End and raise Changed; while Minimum is not below Maximum
 * the control is invalid, and Start and End read as the extreme DateTime values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreMex.UI;

public class TimeFilter : UserControl
{
    /// <summary>
    /// This is raised with null event data when Start, End or TailMode changes through its setter.
    /// </summary>
    public event EventHandler Changed;
    /// <summary>
    /// This value is used only in the tail mode label.
    /// </summary>
    public const int TailCount = 100;

    public TimeFilter()
        {
        InitializeComponent();
        DoubleBuffered = true;
        Clear();
        }

    #region methods

    /// <summary>
    /// The fields are written directly, bypassing the setters, so there is no repaint, no Changed
    /// event and no Start/End ordering; the range MinValue to MaxValue still counts as valid.
    /// </summary>
    public void Clear()
        {
        m_Minimum = DateTime.MinValue;
        m_Start = DateTime.MinValue;
        m_Maximum = DateTime.MaxValue;
        m_End = DateTime.MaxValue;
        }

    private void DrawButton(PaintEventArgs e,Rectangle rect,Brush brush,string s)
        {
        e.Graphics.FillRectangle(brush,rect);
        e.Graphics.DrawRectangle(m_ButtonFrame,rect);
        SizeF size = e.Graphics.MeasureString(s,m_Font);
        // The text is centred inside the button rectangle.
        e.Graphics.DrawString(s,m_Font,m_FontBrush,rect.X + ((rect.Width - size.Width) / 2),rect.Y + ((rect.Height - size.Height) / 2));
        }

    protected override void OnClick(EventArgs e)
        {
        switch(TrackMode)
            {
            // This case runs only when the press did not start in the box, since OnMouseDown
            // handles box presses in Start mode.
            case TrackModeType.Start:
                Start = NewValue;
                TrackMode = TrackModeType.End;
                break;

            case TrackModeType.End:
                {
                // For a box press, OnMouseDown has already set Start and switched to End mode. The
                // Click from that same press then finds NewValue within 5 px of Start and is
                // ignored, so End is fixed by a later click.
                if(Math.Abs(TimeStampToPosition(NewValue) - TimeStampToPosition(Start)) >= 5)
                    {
                    End = NewValue;
                    TrackMode = TrackModeType.Idle;
                    }
                break;
                }

            // When idle, the click acts on the button under the mouse; Select All also leaves tail
            // mode.
            default:
                {
                switch(ClickMode)
                    {
                    case ClickModeType.SelectAll:
                        TailMode = false;
                        Start = Minimum;
                        End = Maximum;
                        break;

                    case ClickModeType.TailMode:
                        TailMode = !TailMode;
                        break;
                    }
                break;
                }
            }
        }

    protected override void OnDoubleClick(EventArgs e)
        {
        // A double click restores the full range and cancels tracking; the clicks before it have
        // already gone through OnClick.
        Start = Minimum;
        End = Maximum;
        TrackMode = TrackModeType.Idle;
        }

    protected override void OnMouseDown(MouseEventArgs e)
        {
        // Only presses inside the box while waiting for Start are handled here; everything else
        // goes to the base handler.
        if(e.Y < BoxHeight && TrackMode == TrackModeType.Start)
            {
            Start = NewValue;
            TrackMode = TrackModeType.End;
            }
        else
            base.OnMouseDown(e);
        }

    protected override void OnMouseLeave(EventArgs e)
        {
        base.OnMouseLeave(e);
        // Leaving cancels tracking, but a Start that was already set stays.
        TrackMode = TrackModeType.Idle;
        ClickMode = ClickModeType.Idle;
        }

    protected override void OnMouseMove(MouseEventArgs e)
        {
        base.OnMouseMove(e);
        // A time outside DateTime's range, such as one pixel before a Minimum of
        // DateTime.MinValue, makes AddMilliseconds throw, and the empty catch drops that move.
        try
            {
            if(e.Y < BoxHeight)
                {
                ClickMode = ClickModeType.Idle;
                // In tail mode, hovering only updates NewValue without arming Start tracking.
                if(!TailMode && TrackMode == TrackModeType.Idle)
                    TrackMode = TrackModeType.Start;

                // The x position maps to a time in proportion, and outside End mode it is shifted
                // one pixel left. Example: a range of 00:00 to 10:00 with TimelineWidth 300 gives
                // 2 minutes per pixel, so x = 151 in Start mode gives 05:00.
                DateTime value = Minimum.AddMilliseconds((Maximum - Minimum).TotalMilliseconds / TimelineWidth * (e.X + (TrackMode == TrackModeType.End ? 0 : -1)));
                if(value < Minimum)
                    value = Minimum;
                if(value > Maximum)
                    value = Maximum;
                NewValue = value;
                }
            else
                {
                TrackMode = TrackModeType.Idle;
                // Below the box, the halves pick the button: the left one for Select All, the
                // right one for Tail Mode.
                ClickMode = e.X < Width / 2 ? ClickModeType.SelectAll : ClickModeType.TailMode;
                }
            }
        catch
            {
            }
        }

    protected override void OnPaint(PaintEventArgs e)
        {
        base.OnPaint(e);

        // During tracking, the pending NewValue replaces the bound being set. Tail mode puts both
        // ends at the right edge, leaving only a one-pixel selection there.
        int start = TailMode ? TimelineWidth : TimeStampToPosition(TrackMode == TrackModeType.Start ? NewValue : Start);
        int end = TailMode ? TimelineWidth : TimeStampToPosition(TrackMode == TrackModeType.End ? NewValue : End);
        // A pending value before the other bound would give a negative width, so the two positions
        // are swapped.
        if(start > end)
            {
            int tmp = start;
            start = end;
            end = tmp;
            }

        if(start > 0)
            e.Graphics.FillRectangle(m_BackgroundBrush,1,1,start,BoxHeight);
        e.Graphics.FillRectangle(m_SelectionBrush,start,1,Math.Min(Width,end - start + 1),BoxHeight);
        if(end < TimelineWidth)
            e.Graphics.FillRectangle(m_BackgroundBrush,end + 1,1,TimelineWidth - end,BoxHeight);

        string text = LabelText;
        SizeF size = e.Graphics.MeasureString(text,m_Font);
        e.Graphics.DrawString(text,m_Font,m_FontBrush,(TimelineWidth - size.Width) / 2,(BoxHeight - size.Height) / 2);
        e.Graphics.DrawLine(m_BorderPen,1,BoxHeight,TimelineWidth,BoxHeight);

        // The buttons are redrawn only when the clip reaches below the box, because a NewValue
        // change invalidates just the box.
        if(e.ClipRectangle.Top + e.ClipRectangle.Height > BoxHeight)
            {
            DrawButton(e,
                new Rectangle(ClientRectangle.X + 1,BoxHeight + 1,ButtonSize - 1,ClientRectangle.Height - BoxHeight - 3),
                ClickMode == ClickModeType.SelectAll ? m_ButtonHighlight : m_Button,
                "Select All"
                );

            // The hover highlight wins; otherwise the button takes the selection colour while tail
            // mode is on.
            DrawButton(e,
                new Rectangle(ClientRectangle.X + ButtonSize + 2,BoxHeight + 1,TimelineWidth - ButtonSize - 2,ClientRectangle.Height - BoxHeight - 3),
                ClickMode == ClickModeType.TailMode ? m_ButtonHighlight : TailMode ? m_SelectionBrush : m_Button,
                "Tail Mode"
                );
            e.Graphics.DrawLine(m_BorderPen,ClientRectangle.X + ButtonSize + 1,BoxHeight + 1,ClientRectangle.X + ButtonSize + 1,ClientRectangle.Height - 2);
            }
        e.Graphics.DrawRectangle(m_BorderPen,0,0,ClientSize.Width - 1,ClientSize.Height - 1);
        }

    protected override void OnPaintBackground(PaintEventArgs e)
        {
        // The default background is erased only while the range is invalid.
        if(!Valid)
            base.OnPaintBackground(e);
        }

    public void ScrollTime(bool end,int delta)
        {
        TrackMode = TrackModeType.Idle;
        ClickMode = ClickModeType.Idle;
        DateTime value = end ? End : Start;
        try
            {
            // The value moves by delta minutes and snaps to a quarter hour, rounding up for a
            // positive delta and down otherwise. Example: Start 10:07 with delta 1 gives
            // ceiling(608 / 15) = 41, which is 10:15, and delta -1 gives floor(606 / 15) = 40,
            // which is 10:00.
            value = value.Date.AddMinutes(15 * (delta > 0 ? Math.Ceiling((value.TimeOfDay.TotalMinutes + delta) / 15) : Math.Floor((value.TimeOfDay.TotalMinutes + delta) / 15)));
            }
        catch(ArgumentOutOfRangeException)
            {
            // A step past the first or last representable date stops at the edge of the range.
            value = delta > 0 ? Maximum : Minimum;
            }
        // The result is clamped to Minimum and Maximum and set through the setter, so ordering and
        // Changed apply.
        if(value < Minimum)
            value = Minimum;
        if(value > Maximum)
            value = Maximum;
        if(end)
            End = value;
        else
            Start = value;
        }

    private int TimeStampToPosition(DateTime timeStamp)
        {
        // The position is the fraction of the range times the timeline width, rounded and kept at
        // 0 or above but not capped at the right edge. Example: 05:00 in a range of 00:00 to 10:00
        // with width 300 gives 150.
        return Math.Max(0,(int)Math.Round((timeStamp - Minimum).TotalMilliseconds / (Maximum - Minimum).TotalMilliseconds * TimelineWidth));
        }

    #endregion

    /// <summary>
    /// The lower 19 px of the client area hold the buttons.
    /// </summary>
    private int BoxHeight { get { return ClientSize.Height - 19; } }
    private int ButtonSize { get { return (TimelineWidth - 1) / 2; } }
    /// <summary>
    /// Two pixels are left for the border.
    /// </summary>
    private int TimelineWidth { get { return ClientSize.Width - 2; } }

    private string LabelText
        {
        get
            {
            if(TailMode)
                return string.Format("Last {0} entries",TailCount);

            if(!Valid)
                return "Invalid timestamps";

            // Times of day are shown only when the range lies within one day; otherwise only dates
            // are shown.
            string format = Minimum.Date == Maximum.Date ? "HH:mm" : "yyyy-MM-dd";
            switch(TrackMode)
                {
                case TrackModeType.Start:
                    return string.Format("Set start to {0}",NewValue.ToString(format));
                case TrackModeType.End:
                    return string.Format("Set end to {0}",NewValue.ToString(format));
                default:
                    return string.Format("{0} - {1}",Start.ToString(format),End.ToString(format));
                }
            }
        }

    private DateTime NewValue
        {
        get { return m_NewValue; }
        set
            {
            if(m_NewValue != value)
                {
                m_NewValue = value;
                // Only the box is repainted when the pending value changes.
                Invalidate(new Rectangle(0,0,ClientSize.Width,BoxHeight));
                }
            }
        }
    private DateTime m_NewValue;

    private enum ClickModeType { Idle, SelectAll, TailMode }
    private ClickModeType ClickMode
        {
        get { return m_ClickMode; }
        set
            {
            if(m_ClickMode != value)
                {
                m_ClickMode = value;
                Invalidate();
                }
            }
        }
    private ClickModeType m_ClickMode;

    private enum TrackModeType { Idle, Start, End }
    private TrackModeType TrackMode
        {
        get { return m_TrackMode; }
        set
            {
            if(m_TrackMode != value)
                {
                m_TrackMode = value;
                Invalidate();
                }
            }
        }
    private TrackModeType m_TrackMode;

    public DateTime Minimum
        {
        get { return m_Minimum; }
        set
            {
            if(m_Minimum != value)
                {
                m_Minimum = value;
                Invalidate();
                // Narrowing the range pulls Start inside it, as does a range that moved wholly before
                // Start. The Start setter then keeps End at or after Start.
                if(Start < value || m_Start > Maximum)
                    Start = value;
                }
            }
        }
    private DateTime m_Minimum;

    public DateTime Maximum
        {
        get { return m_Maximum; }
        set
            {
            if(m_Maximum != value)
                {
                m_Maximum = value;
                Invalidate();
                // A range that moved wholly after End, while it was invalid, takes End along too.
                if(End > value || m_End < Minimum)
                    End = value;
                }
            }
        }
    private DateTime m_Maximum;

    public DateTime Start
        {
        // While the range is invalid, Start reads as DateTime.MinValue, though the field keeps its
        // value.
        get { return Valid ? m_Start : DateTime.MinValue; }
        set
            {
            if(m_Start != value)
                {
                m_Start = value;
                Invalidate();
                // Setting Start past End moves End to one hour after Start through the End setter,
                // which raises Changed; otherwise Changed is raised here, so each change raises it
                // once.
                if(End < value)
                    End = Start.AddHours(1);
                else 
                    if(Changed != null)
                        Changed(this,null);
                }
            }
        }
    private DateTime m_Start;

    public DateTime End
        {
        // While the range is invalid, End reads as DateTime.MaxValue.
        get { return Valid ? m_End : DateTime.MaxValue; }
        set
            {
            if(m_End != value)
                {
                // A value before Start swaps the pair: the old Start becomes End, and the value
                // goes through the Start setter, which repaints and raises Changed. Example: Start
                // 10:00, End 12:00 and End set to 09:00 give 09:00 to 10:00.
                if(Start > value)
                    {
                    m_End = Start;
                    Start = value;
                    }
                else
                    {
                    m_End = value;
                    Invalidate();
                    if(Changed != null)
                        Changed(this,null);
                    }
                }
            }
        }
    private DateTime m_End;

    public bool TailMode
        {
        get { return m_TailMode; }
        set
            {
            if(m_TailMode != value)
                {
                m_TailMode = value;
                Invalidate();
                if(Changed != null)
                    Changed(this,null);
                }
            }
        }
    private bool m_TailMode;

    /// <summary>
    /// The range is also invalid when Minimum equals Maximum.
    /// </summary>
    public bool Valid { get { return Minimum < Maximum; } }

    #region UI components
#pragma warning disable IDE1006

    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
        {
        if(disposing && (components != null))
            {
            components.Dispose();
            }
        base.Dispose(disposing);
        }

    private void InitializeComponent()
        {
        SuspendLayout();
        AutoScaleDimensions = new SizeF(6F,13F);
        AutoScaleMode = AutoScaleMode.Font;
        BorderStyle = BorderStyle.FixedSingle;
        Name = "TimeFilter";
        Size = new Size(149,30);
        ResumeLayout(false);
        }

#pragma warning restore IDE1006
    #endregion

    #region static cached objects

    /// <summary>
    /// These drawing objects are static, shared by every instance and not disposed along with a
    /// control.
    /// </summary>
    private static readonly Brush m_BackgroundBrush = new SolidBrush(SystemColors.InactiveCaption);
    private static readonly Pen m_BorderPen = new Pen(SystemColors.ButtonFace);
    private static readonly Brush m_Button = new SolidBrush(SystemColors.ButtonFace);
    private static readonly Brush m_ButtonHighlight = new SolidBrush(SystemColors.ButtonHighlight);
    private static readonly Pen m_ButtonFrame = new Pen(SystemColors.WindowFrame);
    private static readonly Font m_Font = new Font("Arial",8);
    private static readonly Brush m_FontBrush = new SolidBrush(Color.Black);
    private static readonly Brush m_SelectionBrush = new SolidBrush(SystemColors.ActiveCaption);

    #endregion
}
