/*
 * Dialog that asks for a new map width and height and an anchor. The caller sets startXSize and
 * startYSize before showing it. Load copies these into the boxes and into newXSize and newYSize,
 * OK reads the boxes back, and Closing maps the checked anchor button to AnchorPosition. Closing
 * also turns an unchanged size into Cancel. While Ctrl is held, the Cancel button becomes Reset
 * and restores the start values instead of closing. NumericBox filters keystrokes to numbers and
 * clamps its value on validation.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace RalvoVo
{
	/// <summary>
	/// Summary description for frmResize.
	/// </summary>
	public class frmResize : System.Windows.Forms.Form
	{
        private System.Windows.Forms.ImageList resizeImages;
		private System.Windows.Forms.RadioButton anchorCenter;
		private System.Windows.Forms.RadioButton anchorLeft;
		private System.Windows.Forms.RadioButton anchorTop;
		private System.Windows.Forms.RadioButton anchorRight;
		private System.Windows.Forms.RadioButton anchorBottom;
		private System.Windows.Forms.RadioButton anchorTopRight;
		private System.Windows.Forms.RadioButton anchorTopLeft;
		private System.Windows.Forms.RadioButton anchorBottomLeft;
		private System.Windows.Forms.RadioButton anchorBottomRight;
		private System.Windows.Forms.GroupBox anchorGroup;
		private System.Windows.Forms.GroupBox sizeGroup;
		private NumericBox xSizeBox;
		private NumericBox ySizeBox;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// Must be set before the form loads; Load and Reset both read them.
		/// </summary>
		public int startXSize;
		public int startYSize;
		/// <summary>
		/// Results read after the dialog closes; they equal the start values unless OK was pressed.
		/// </summary>
		public int newXSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton AbsoluteMode;
        private System.Windows.Forms.RadioButton RelativeMode;
		public int newYSize;
		/// <summary>
		/// Set only in frmResize_Closing, from whichever anchor button is checked.
		/// </summary>
		public TileMap.ResizeAnchors AnchorPosition;

		public frmResize()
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
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmResize));
            this.anchorCenter = new System.Windows.Forms.RadioButton();
            this.resizeImages = new System.Windows.Forms.ImageList(this.components);
            this.anchorLeft = new System.Windows.Forms.RadioButton();
            this.anchorTop = new System.Windows.Forms.RadioButton();
            this.anchorRight = new System.Windows.Forms.RadioButton();
            this.anchorBottom = new System.Windows.Forms.RadioButton();
            this.anchorTopRight = new System.Windows.Forms.RadioButton();
            this.anchorTopLeft = new System.Windows.Forms.RadioButton();
            this.anchorBottomLeft = new System.Windows.Forms.RadioButton();
            this.anchorBottomRight = new System.Windows.Forms.RadioButton();
            this.anchorGroup = new System.Windows.Forms.GroupBox();
            this.sizeGroup = new System.Windows.Forms.GroupBox();
            this.AbsoluteMode = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.xSizeBox = new RalvoVo.NumericBox();
            this.ySizeBox = new RalvoVo.NumericBox();
            this.label2 = new System.Windows.Forms.Label();
            this.RelativeMode = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.anchorGroup.SuspendLayout();
            this.sizeGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // anchorCenter
            // 
            this.anchorCenter.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorCenter.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorCenter.Image = ((System.Drawing.Image)(resources.GetObject("anchorCenter.Image")));
            this.anchorCenter.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorCenter.Location = new System.Drawing.Point(32, 40);
            this.anchorCenter.Name = "anchorCenter";
            this.anchorCenter.Size = new System.Drawing.Size(48, 48);
            this.anchorCenter.TabIndex = 0;
            // 
            // resizeImages
            // 
            this.resizeImages.ImageSize = new System.Drawing.Size(34, 34);
            this.resizeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("resizeImages.ImageStream")));
            this.resizeImages.TransparentColor = System.Drawing.Color.Magenta;
            // 
            // anchorLeft
            // 
            this.anchorLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorLeft.Image = ((System.Drawing.Image)(resources.GetObject("anchorLeft.Image")));
            this.anchorLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorLeft.Location = new System.Drawing.Point(8, 40);
            this.anchorLeft.Name = "anchorLeft";
            this.anchorLeft.Size = new System.Drawing.Size(24, 48);
            this.anchorLeft.TabIndex = 1;
            // 
            // anchorTop
            // 
            this.anchorTop.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorTop.Image = ((System.Drawing.Image)(resources.GetObject("anchorTop.Image")));
            this.anchorTop.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorTop.Location = new System.Drawing.Point(32, 16);
            this.anchorTop.Name = "anchorTop";
            this.anchorTop.Size = new System.Drawing.Size(48, 24);
            this.anchorTop.TabIndex = 2;
            // 
            // anchorRight
            // 
            this.anchorRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorRight.Image = ((System.Drawing.Image)(resources.GetObject("anchorRight.Image")));
            this.anchorRight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorRight.Location = new System.Drawing.Point(80, 40);
            this.anchorRight.Name = "anchorRight";
            this.anchorRight.Size = new System.Drawing.Size(24, 48);
            this.anchorRight.TabIndex = 3;
            // 
            // anchorBottom
            // 
            this.anchorBottom.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorBottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorBottom.Image = ((System.Drawing.Image)(resources.GetObject("anchorBottom.Image")));
            this.anchorBottom.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorBottom.Location = new System.Drawing.Point(32, 88);
            this.anchorBottom.Name = "anchorBottom";
            this.anchorBottom.Size = new System.Drawing.Size(48, 24);
            this.anchorBottom.TabIndex = 4;
            // 
            // anchorTopRight
            // 
            this.anchorTopRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorTopRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorTopRight.Image = ((System.Drawing.Image)(resources.GetObject("anchorTopRight.Image")));
            this.anchorTopRight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorTopRight.Location = new System.Drawing.Point(80, 16);
            this.anchorTopRight.Name = "anchorTopRight";
            this.anchorTopRight.Size = new System.Drawing.Size(24, 24);
            this.anchorTopRight.TabIndex = 5;
            // 
            // anchorTopLeft
            // 
            this.anchorTopLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorTopLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorTopLeft.Checked = true;
            this.anchorTopLeft.Image = ((System.Drawing.Image)(resources.GetObject("anchorTopLeft.Image")));
            this.anchorTopLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorTopLeft.Location = new System.Drawing.Point(8, 16);
            this.anchorTopLeft.Name = "anchorTopLeft";
            this.anchorTopLeft.Size = new System.Drawing.Size(24, 24);
            this.anchorTopLeft.TabIndex = 6;
            this.anchorTopLeft.TabStop = true;
            // 
            // anchorBottomLeft
            // 
            this.anchorBottomLeft.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorBottomLeft.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorBottomLeft.Image = ((System.Drawing.Image)(resources.GetObject("anchorBottomLeft.Image")));
            this.anchorBottomLeft.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorBottomLeft.Location = new System.Drawing.Point(8, 88);
            this.anchorBottomLeft.Name = "anchorBottomLeft";
            this.anchorBottomLeft.Size = new System.Drawing.Size(24, 24);
            this.anchorBottomLeft.TabIndex = 7;
            // 
            // anchorBottomRight
            // 
            this.anchorBottomRight.Appearance = System.Windows.Forms.Appearance.Button;
            this.anchorBottomRight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(166)))), ((int)(((byte)(201)))), ((int)(((byte)(255)))));
            this.anchorBottomRight.Image = ((System.Drawing.Image)(resources.GetObject("anchorBottomRight.Image")));
            this.anchorBottomRight.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.anchorBottomRight.Location = new System.Drawing.Point(80, 88);
            this.anchorBottomRight.Name = "anchorBottomRight";
            this.anchorBottomRight.Size = new System.Drawing.Size(24, 24);
            this.anchorBottomRight.TabIndex = 8;
            // 
            // anchorGroup
            // 
            this.anchorGroup.Controls.Add(this.anchorBottomLeft);
            this.anchorGroup.Controls.Add(this.anchorBottomRight);
            this.anchorGroup.Controls.Add(this.anchorCenter);
            this.anchorGroup.Controls.Add(this.anchorLeft);
            this.anchorGroup.Controls.Add(this.anchorTop);
            this.anchorGroup.Controls.Add(this.anchorRight);
            this.anchorGroup.Controls.Add(this.anchorBottom);
            this.anchorGroup.Controls.Add(this.anchorTopRight);
            this.anchorGroup.Controls.Add(this.anchorTopLeft);
            this.anchorGroup.Location = new System.Drawing.Point(8, 88);
            this.anchorGroup.Name = "anchorGroup";
            this.anchorGroup.Size = new System.Drawing.Size(112, 120);
            this.anchorGroup.TabIndex = 9;
            this.anchorGroup.TabStop = false;
            this.anchorGroup.Text = "Anchor";
            // 
            // sizeGroup
            // 
            this.sizeGroup.Controls.Add(this.AbsoluteMode);
            this.sizeGroup.Controls.Add(this.label1);
            this.sizeGroup.Controls.Add(this.xSizeBox);
            this.sizeGroup.Controls.Add(this.ySizeBox);
            this.sizeGroup.Controls.Add(this.label2);
            this.sizeGroup.Controls.Add(this.RelativeMode);
            this.sizeGroup.Location = new System.Drawing.Point(8, 8);
            this.sizeGroup.Name = "sizeGroup";
            this.sizeGroup.Size = new System.Drawing.Size(200, 72);
            this.sizeGroup.TabIndex = 10;
            this.sizeGroup.TabStop = false;
            this.sizeGroup.Text = "Size";
            // 
            // AbsoluteMode
            // 
            this.AbsoluteMode.Checked = true;
            this.AbsoluteMode.Enabled = false;
            this.AbsoluteMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.AbsoluteMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AbsoluteMode.Location = new System.Drawing.Point(128, 16);
            this.AbsoluteMode.Name = "AbsoluteMode";
            this.AbsoluteMode.Size = new System.Drawing.Size(64, 24);
            this.AbsoluteMode.TabIndex = 2;
            this.AbsoluteMode.TabStop = true;
            this.AbsoluteMode.Text = "Absolute";
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(8, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "New Width :";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // xSizeBox
            // 
            this.xSizeBox.AllowSpace = false;
            this.xSizeBox.Location = new System.Drawing.Point(80, 16);
            this.xSizeBox.MaxLength = 4;
            this.xSizeBox.MaxValue = 999;
            this.xSizeBox.MinValue = 1;
            this.xSizeBox.Name = "xSizeBox";
            this.xSizeBox.Size = new System.Drawing.Size(40, 20);
            this.xSizeBox.TabIndex = 0;
            this.xSizeBox.Text = "00";
            this.xSizeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.xSizeBox.Leave += new System.EventHandler(this.xSizeBox_Leave);
            // 
            // ySizeBox
            // 
            this.ySizeBox.AllowSpace = false;
            this.ySizeBox.Location = new System.Drawing.Point(80, 40);
            this.ySizeBox.MaxLength = 4;
            this.ySizeBox.MaxValue = 999;
            this.ySizeBox.MinValue = 1;
            this.ySizeBox.Name = "ySizeBox";
            this.ySizeBox.Size = new System.Drawing.Size(40, 20);
            this.ySizeBox.TabIndex = 0;
            this.ySizeBox.Text = "00";
            this.ySizeBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.ySizeBox.Leave += new System.EventHandler(this.ySizeBox_Leave);
            // 
            // label2
            // 
            this.label2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label2.Location = new System.Drawing.Point(8, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(72, 23);
            this.label2.TabIndex = 1;
            this.label2.Text = "New Height : ";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // RelativeMode
            // 
            this.RelativeMode.Enabled = false;
            this.RelativeMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.RelativeMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.RelativeMode.Location = new System.Drawing.Point(128, 40);
            this.RelativeMode.Name = "RelativeMode";
            this.RelativeMode.Size = new System.Drawing.Size(64, 24);
            this.RelativeMode.TabIndex = 2;
            this.RelativeMode.Text = "Relative";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnCancel.Location = new System.Drawing.Point(128, 184);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 11;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnOK.Location = new System.Drawing.Point(128, 152);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 23);
            this.btnOK.TabIndex = 11;
            this.btnOK.Text = "&OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmResize
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(218, 218);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.sizeGroup);
            this.Controls.Add(this.anchorGroup);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(224, 240);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(224, 240);
            this.Name = "frmResize";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Resize Map";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmResize_KeyDown);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmResize_Closing);
            this.Load += new System.EventHandler(this.frmResize_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmResize_KeyUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmResize_MouseMove);
            this.anchorGroup.ResumeLayout(false);
            this.sizeGroup.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

		/// <summary>
		/// True while Ctrl is held; it switches the Cancel button to Reset and changes what
		/// btnCancel_Click does.
		/// </summary>
		bool ResetMode = false;

		/// <summary>
		/// Returns early when the mode is unchanged, so the label is rewritten only on a real
		/// change.
		/// </summary>
		void SetResetMode(bool shouldBeReset)
		{
			if (ResetMode == shouldBeReset)
				return;
			ResetMode = shouldBeReset;
			this.btnCancel.Text = ResetMode ? "&Reset" : "&Cancel";
		}

		/// <summary>
		/// KeyPreview lets the form see keys before the focused control. Ctrl+R runs the reset path
		/// because the line above has just turned ResetMode on.
		/// </summary>
		private void frmResize_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			SetResetMode(e.Control);
			if(e.Control && e.KeyCode == Keys.R)
			{
				btnCancel_Click(sender, e);
			}
		}

		/// <summary>
		/// Releasing Ctrl reports e.Control as false here, which switches the button back to
		/// Cancel.
		/// </summary>
		private void frmResize_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			SetResetMode(e.Control);
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if (ResetMode)
			{
				xSizeBox.Text = string.Format("{0}", startXSize);
				ySizeBox.Text = string.Format("{0}", startYSize);
				anchorTopLeft.Select();
				// Rereads the live Ctrl state after the reset, since the key may have been
				// released while clicking.
				SetResetMode((ModifierKeys & Keys.Control) != 0);
			}
			else
			{
				this.Close();
			}
		}

		private void frmResize_Load(object sender, System.EventArgs e)
		{
			xSizeBox.Text = string.Format("{0}", startXSize);
			ySizeBox.Text = string.Format("{0}", startYSize);
			newXSize = startXSize;
			newYSize = startYSize;
		}

		/// <summary>
		/// Leave normalises the text through IntValue, so "12.7" becomes "12" and non-numeric text
		/// becomes "0".
		/// </summary>
		private void ySizeBox_Leave(object sender, System.EventArgs e)
		{
			ySizeBox.Text = string.Format("{0}", ySizeBox.IntValue);
		}

		private void xSizeBox_Leave(object sender, System.EventArgs e)
		{
			xSizeBox.Text = string.Format("{0}", xSizeBox.IntValue);
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			newXSize = xSizeBox.IntValue;
			newYSize = ySizeBox.IntValue;
			// DialogResult is set only now: under Mono, setting it runs frmResize_Closing at once,
			// which must see the new size.
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The top-left test stands alone and the rest form one else-if chain, so any later checked
		/// button overrides TopLeft.
		/// </summary>
		private void frmResize_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(anchorTopLeft.Checked)
				AnchorPosition = TileMap.ResizeAnchors.TopLeft;
			if(anchorTop.Checked)
				AnchorPosition = TileMap.ResizeAnchors.Top;
			else if(anchorTopRight.Checked)
				AnchorPosition = TileMap.ResizeAnchors.TopRight;
			else if(anchorLeft.Checked)
				AnchorPosition = TileMap.ResizeAnchors.Left;
			else if(anchorCenter.Checked)
				AnchorPosition = TileMap.ResizeAnchors.Center;
			else if(anchorRight.Checked)
				AnchorPosition = TileMap.ResizeAnchors.Right;
			else if(anchorBottomLeft.Checked)
				AnchorPosition = TileMap.ResizeAnchors.BottomLeft;
			else if(anchorBottom.Checked)
				AnchorPosition = TileMap.ResizeAnchors.Bottom;
			else if(anchorBottomRight.Checked)
				AnchorPosition = TileMap.ResizeAnchors.BottomRight;

			// btnCancel carries DialogResult.Cancel, so a cancel arriving while ResetMode is still
			// on is blocked to keep the dialog open.
			if (DialogResult == DialogResult.Cancel && ResetMode)
			{
				e.Cancel = true;
				return;
			}

			// An unchanged size forces Cancel even after OK: start 20x15, OK with 20x15, and the
			// caller sees Cancel.
			if(startXSize != newXSize || startYSize != newYSize)
			{
				if (startXSize > newXSize || startYSize > newYSize)
				{
					string.Format("{0}{1}{2}",
						(startXSize > newXSize) ? "x" : "",
						(startXSize > newXSize && startYSize > newYSize) ? " & " : "",
						(startYSize > newYSize) ? "y" : "");
				}
			}
			else
			{
				DialogResult = DialogResult.Cancel;
			}
			
		}

		private void frmResize_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Polls ModifierKeys so the label also follows Ctrl changes that raised no key event
			// on this form.
			SetResetMode((ModifierKeys & Keys.Control) != 0);
		}
    }

	/// <summary>
	/// Text box that accepts numeric input only.
	/// </summary>
	public class NumericBox : System.Windows.Forms.TextBox
	{
		private bool allowSpace = false;
		/// <summary>
		/// The getter drops any fraction, e.g. "12.7" gives 12, and returns 0 for empty text or
		/// text that is not a number. The setter clamps into MinValue..MaxValue, e.g. 1500 with a
		/// range of 1..999 gives 999.
		/// </summary>
		public int IntValue {get{decimal number; Decimal.TryParse(Text, out number); return (int)Math.Min(number, Int32.MaxValue);} set{Text = Math.Max(Math.Min(MaxValue, value), MinValue).ToString();} }
		/// <summary>
		/// Unlike IntValue, Decimal.Parse throws FormatException on empty or non-numeric text.
		/// </summary>
		public decimal DecimalValue {get{return Decimal.Parse(Text);}}
		public bool AllowSpace{get{return allowSpace;}set{allowSpace = value;}}
		/// <summary>
		/// The defaults apply only when the range is not set; the resize dialog sets 1..999.
		/// </summary>
		int minValue=0, maxValue=100;
		public int MinValue {set{minValue = value;}get{return minValue;}}
		public int MaxValue {set{maxValue = value;}get{return maxValue;}}

		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			base.OnValidating (e);

			// Empty text reads as 0, so with a minimum of 1 it is rewritten to "1"; "1200" with a
			// maximum of 999 becomes "999".
			if (IntValue < minValue)
			{
				Text = string.Format("{0}", minValue);
			}
			else if (IntValue > maxValue)
			{
				Text = string.Format("{0}", maxValue);
			}
		}

		protected override void OnKeyPress(System.Windows.Forms.KeyPressEventArgs e)
		{
			// Allow only numeric key presses.
			base.OnKeyPress (e);
			// The separators come from the current culture, so the accepted characters change with
			// the user's locale.
			System.Globalization.NumberFormatInfo numberFormatInfo 
				= System.Globalization.CultureInfo.CurrentCulture.NumberFormat;

			string decimalSeparator = numberFormatInfo.NumberDecimalSeparator;
			string groupSeparator = numberFormatInfo.NumberGroupSeparator;
			string negativeSign = numberFormatInfo.NegativeSign;

			string keyInput = e.KeyChar.ToString();
		
			if (Char.IsDigit(e.KeyChar))
			{
				// Digits are OK
				return;
			}
			else if (keyInput.Equals(decimalSeparator))
			{
				// Decimal separator is OK
				if(Text.IndexOf(decimalSeparator) != -1)
				{
					// A second decimal separator is rejected; a first one leaves the chain without
					// setting Handled, so it is kept.
					e.Handled = true;
					return;
				}
			}
			else if (keyInput.Equals(groupSeparator))
			{
				// Grouping separator is OK
				return;
			}
			else if (e.KeyChar == '\b')
			{
				// Backspace key is OK
				return;
			}

			else if ((ModifierKeys & (Keys.Alt | Keys.Control)) != 0)
			{
				// Let the edit control handle control and alt key combinations
				return;
			}
			else
			{
				// Discard non digit key press
				e.Handled = true;
			}
		}
	}
}
