/*
 * A preference page with one button that starts an external program, plus a red label for when the
 * button is disabled. OnLoad sets the button's image and enabled state and the label's visibility
 * from the OS version and administrator status. A click starts the program from the path and
 * arguments in PEEnv.I and hands the started process to ServicePref.Watch. The IPreferencePage
 * callbacks do nothing.
 */
namespace PlaceEngine.Preference
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using PlaceEngine.Common;

	public class PreferencePageService : UserControl, IPreferencePage
	{
		private IContainer components = null;
		private Button btnServicePref;
		private Label lblButtonDisabledReason;

		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so it stays null and only the base
			// disposal runs.
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PreferencePageService));
			this.btnServicePref = new Button();
			this.lblButtonDisabledReason = new Label();
			this.SuspendLayout();
			// 
			// btnServicePref
			// 
			this.btnServicePref.AccessibleDescription = null;
			this.btnServicePref.AccessibleName = null;
			resources.ApplyResources(this.btnServicePref, "btnServicePref");
			this.btnServicePref.BackgroundImage = null;
			this.btnServicePref.Font = null;
			this.btnServicePref.Name = "btnServicePref";
			this.btnServicePref.UseVisualStyleBackColor = true;
			this.btnServicePref.Click += new EventHandler(this.btnServicePref_Click);
			// 
			// lblButtonDisabledReason
			// 
			this.lblButtonDisabledReason.AccessibleDescription = null;
			this.lblButtonDisabledReason.AccessibleName = null;
			resources.ApplyResources(this.lblButtonDisabledReason, "lblButtonDisabledReason");
			this.lblButtonDisabledReason.Font = null;
			this.lblButtonDisabledReason.ForeColor = Color.Red;
			this.lblButtonDisabledReason.Name = "lblButtonDisabledReason";
			// 
			// PreferencePageService
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.Controls.Add(this.lblButtonDisabledReason);
			this.Controls.Add(this.btnServicePref);
			this.Font = null;
			this.Name = "PreferencePageService";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public PreferencePageService()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Loaded once per page; turned into a bitmap only when the shield is shown.
		/// </summary>
		private Icon iconShield = PlaceEngine.Properties.Resources.UAC_shield;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// On Vista and later, a non-administrator can still launch the tool, so the button
			// only gets the shield icon. On older systems, the button is disabled and the reason
			// label is shown instead.
			if (OSInfoUtils.IsVistaOrNewer()) {
				if (!OSInfoUtils.IsAdministrator()) {
					btnServicePref.Image = iconShield.ToBitmap();
				}
				this.lblButtonDisabledReason.Visible = false;
			} else {
				if (!OSInfoUtils.IsAdministrator()) {
					btnServicePref.Enabled = false;
					this.lblButtonDisabledReason.Visible = true;
				} else {
					this.lblButtonDisabledReason.Visible = false;
				}
			}
		}

		/// <summary>
		/// Any launch failure is swallowed, and the page gives no feedback.
		/// </summary>
		private void btnServicePref_Click(object sender, EventArgs e)
		{
			try {
				ProcessStartInfo psi = new ProcessStartInfo(
					PEEnv.I.ServicePrefPath, PEEnv.I.ServicePrefExecCommandArgs
				);
				ServicePref.Watch(System.Diagnostics.Process.Start(psi));
			} catch (Exception) {
				// NOP
			}
		}

		#region IPreferencePage メンバ

		/// <summary>
		/// The page holds no settings of its own, so saving, cancelling and selecting need no work.
		/// </summary>
		public void OnBeforeSave()
		{
			// NOP
		}

		public void OnCancel()
		{
			// NOP
		}

		public void OnSelected()
		{
			// NOP
		}

		#endregion
	}

}
