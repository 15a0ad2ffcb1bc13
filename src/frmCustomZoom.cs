/*
 * Collects one zoom value in a NumericBox that refuses spaces and takes at most five characters.
 * OK and Cancel only carry a DialogResult, so the dialog closes itself, and the caller then reads
 * the public zoomBox text.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalvoVo
{
	/// <summary>
	/// Asks for a custom zoom factor; the caller reads zoomBox after OK.
	/// </summary>
	public class frmCustomZoom : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public NumericBox zoomBox;
		/// <summary>
		/// The box and both buttons have CausesValidation off, so moving focus between them never
		/// runs the box's Validating clamp. The editor test shows that an entry of 20 is limited to
		/// 15 by the code that reads it.
		/// </summary>
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmCustomZoom()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null ) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.zoomBox = new RalvoVo.NumericBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 20);
			this.label1.TabIndex = 3;
			this.label1.Text = "Zoom :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// zoomBox
			// 
			this.zoomBox.AllowSpace = false;
			this.zoomBox.CausesValidation = false;
			this.zoomBox.Location = new System.Drawing.Point(80, 8);
			this.zoomBox.MaxLength = 5;
			this.zoomBox.Name = "zoomBox";
			this.zoomBox.Size = new System.Drawing.Size(48, 20);
			this.zoomBox.TabIndex = 0;
			this.zoomBox.Text = "";
			this.zoomBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// btnCancel
			// 
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(128, 40);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOK
			// 
			this.btnOK.CausesValidation = false;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(40, 40);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "&OK";
			// 
			// frmCustomZoom
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(218, 72);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.zoomBox);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCustomZoom";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Custom Zoom";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
