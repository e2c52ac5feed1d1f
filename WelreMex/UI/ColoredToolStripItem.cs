using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreMex.UI
{
	/// <summary>
	/// Item of the "Highlight log entry" menu that shows its colour; without a brush it clears the
	/// highlight.
	/// </summary>
	[DesignerCategory("Code")]
	class ColoredToolStripItem : ToolStripMenuItem
	{
		public ColoredToolStripItem(Brush brush, EventHandler onClick) : base(brush == null ? "Clear highlight" : "", null, onClick)
		{
			Brush = brush;

			if (brush is SolidBrush solid)
			{
				BackColor = solid.Color;
			}
		}

		/// <summary>
		/// Colour given to the selected entry.
		/// </summary>
		public Brush Brush { get; }
	}
}
