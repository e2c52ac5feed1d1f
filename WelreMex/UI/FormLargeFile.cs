using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreMex.UI
{
	/// <summary>
	/// Modal dialog shown while a large log file loads; Cancel stops loading, and the view closes
	/// it once loading is completed.
	/// </summary>
	[DesignerCategory("Code")]
	class FormLargeFile : Form
	{
		public FormLargeFile(string name)
		{
			Text = "Large log file";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(400, 90);

			Controls.Add(new Label { Text = "Loading " + name + " - please wait...", AutoEllipsis = true, Bounds = new Rectangle(12, 12, 376, 30) });

			var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(313, 55, 75, 23) };
			Controls.Add(buttonCancel);
			CancelButton = buttonCancel;
		}
	}
}
