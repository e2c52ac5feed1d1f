/*
 * Status-strip label carrying an assignable Brush alongside its text.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreMex.UI
{
	[DesignerCategory("Code")]
	class HighlightToolStripItem : ToolStripStatusLabel
	{
		public Brush Brush { get; set; }
	}
}
