/*
 * An empty user control with only the standard designer plumbing: a components container created
 * at initialisation and disposed with the control.
 */
namespace PlaceEngine
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	public class PictureButton : UserControl
	{
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}

		public PictureButton()
		{
			InitializeComponent();
		}
	}
}
