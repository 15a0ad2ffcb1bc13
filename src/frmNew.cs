/*
 * Collects a map name, a width and a height; each size is limited to 1 to 999 and starts at 40 by
 * 20. Cancel closes through its DialogResult alone. OK also sets bClickedOK before closing, so a
 * caller can tell the two apart either from the returned DialogResult or from that flag once the
 * form is shut.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalvoVo
{
	/// <summary>
	/// Asks for the name and size of a new map.
	/// </summary>
	public class frmNew : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox nameBox;
		public System.Windows.Forms.NumericUpDown XSize;
		public System.Windows.Forms.NumericUpDown YSize;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set when the dialog was closed with OK.
		/// </summary>
		public bool bClickedOK = false;

		public frmNew()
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
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.nameBox = new System.Windows.Forms.TextBox();
			this.XSize = new System.Windows.Forms.NumericUpDown();
			this.YSize = new System.Windows.Forms.NumericUpDown();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.XSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.YSize)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 20);
			this.label1.TabIndex = 5;
			this.label1.Text = "Map Name :";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 20);
			this.label2.TabIndex = 6;
			this.label2.Text = "Width :";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 56);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 20);
			this.label3.TabIndex = 7;
			this.label3.Text = "Height :";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// nameBox
			// 
			this.nameBox.Location = new System.Drawing.Point(80, 8);
			this.nameBox.Name = "nameBox";
			this.nameBox.Size = new System.Drawing.Size(128, 20);
			this.nameBox.TabIndex = 0;
			this.nameBox.Text = "";
			// 
			// XSize
			// 
			this.XSize.Location = new System.Drawing.Point(80, 32);
			this.XSize.Maximum = new System.Decimal(new int[] {999, 0, 0, 0});
			this.XSize.Minimum = new System.Decimal(new int[] {1, 0, 0, 0});
			this.XSize.Name = "XSize";
			this.XSize.Size = new System.Drawing.Size(56, 20);
			this.XSize.TabIndex = 1;
			this.XSize.Value = new System.Decimal(new int[] {40, 0, 0, 0});
			// 
			// YSize
			// 
			this.YSize.Location = new System.Drawing.Point(80, 56);
			this.YSize.Maximum = new System.Decimal(new int[] {999, 0, 0, 0});
			this.YSize.Minimum = new System.Decimal(new int[] {1, 0, 0, 0});
			this.YSize.Name = "YSize";
			this.YSize.Size = new System.Drawing.Size(56, 20);
			this.YSize.TabIndex = 2;
			this.YSize.Value = new System.Decimal(new int[] {20, 0, 0, 0});
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(128, 88);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(40, 88);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// frmNew
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(218, 120);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.nameBox);
			this.Controls.Add(this.XSize);
			this.Controls.Add(this.YSize);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmNew";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "New Map";
			((System.ComponentModel.ISupportInitialize)(this.XSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.YSize)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The flag is set before Close, so it is already true by the time the dialog returns
			// to its caller.
			bClickedOK = true;
			this.Close();
		}
	}
}
