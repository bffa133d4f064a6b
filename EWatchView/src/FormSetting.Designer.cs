namespace EWatchView
{
	partial class FormSetting
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelHost;
		private System.Windows.Forms.TextBox textBoxHost;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.Label labelFontValue;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.Label labelColor;
		private System.Windows.Forms.Label labelColorValue;
		private System.Windows.Forms.Button buttonColor;
		private System.Windows.Forms.Label labelSeconds;
		private System.Windows.Forms.NumericUpDown numericUpDownSeconds;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.FontDialog fontDialog1;
		private System.Windows.Forms.ColorDialog colorDialog1;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.labelHost = new System.Windows.Forms.Label();
			this.textBoxHost = new System.Windows.Forms.TextBox();
			this.labelFont = new System.Windows.Forms.Label();
			this.labelFontValue = new System.Windows.Forms.Label();
			this.buttonFont = new System.Windows.Forms.Button();
			this.labelColor = new System.Windows.Forms.Label();
			this.labelColorValue = new System.Windows.Forms.Label();
			this.buttonColor = new System.Windows.Forms.Button();
			this.labelSeconds = new System.Windows.Forms.Label();
			this.numericUpDownSeconds = new System.Windows.Forms.NumericUpDown();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds)).BeginInit();
			this.SuspendLayout();
			// 
			// labelHost
			// 
			this.labelHost.Location = new System.Drawing.Point(12, 15);
			this.labelHost.Name = "labelHost";
			this.labelHost.Size = new System.Drawing.Size(100, 20);
			this.labelHost.TabIndex = 0;
			this.labelHost.Text = "サーバ";
			// 
			// textBoxHost
			// 
			this.textBoxHost.Location = new System.Drawing.Point(118, 12);
			this.textBoxHost.Name = "textBoxHost";
			this.textBoxHost.Size = new System.Drawing.Size(254, 19);
			this.textBoxHost.TabIndex = 1;
			// 
			// labelFont
			// 
			this.labelFont.Location = new System.Drawing.Point(12, 45);
			this.labelFont.Name = "labelFont";
			this.labelFont.Size = new System.Drawing.Size(100, 20);
			this.labelFont.TabIndex = 2;
			this.labelFont.Text = "フォント";
			// 
			// labelFontValue
			// 
			this.labelFontValue.Location = new System.Drawing.Point(118, 45);
			this.labelFontValue.Name = "labelFontValue";
			this.labelFontValue.Size = new System.Drawing.Size(173, 20);
			this.labelFontValue.TabIndex = 3;
			// 
			// buttonFont
			// 
			this.buttonFont.Location = new System.Drawing.Point(297, 40);
			this.buttonFont.Name = "buttonFont";
			this.buttonFont.Size = new System.Drawing.Size(75, 23);
			this.buttonFont.TabIndex = 4;
			this.buttonFont.Text = "...";
			this.buttonFont.UseVisualStyleBackColor = true;
			this.buttonFont.Click += new System.EventHandler(this.ButtonFontClick);
			// 
			// labelColor
			// 
			this.labelColor.Location = new System.Drawing.Point(12, 75);
			this.labelColor.Name = "labelColor";
			this.labelColor.Size = new System.Drawing.Size(100, 20);
			this.labelColor.TabIndex = 5;
			this.labelColor.Text = "強調色";
			// 
			// labelColorValue
			// 
			this.labelColorValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.labelColorValue.Location = new System.Drawing.Point(118, 72);
			this.labelColorValue.Name = "labelColorValue";
			this.labelColorValue.Size = new System.Drawing.Size(50, 20);
			this.labelColorValue.TabIndex = 6;
			// 
			// buttonColor
			// 
			this.buttonColor.Location = new System.Drawing.Point(297, 70);
			this.buttonColor.Name = "buttonColor";
			this.buttonColor.Size = new System.Drawing.Size(75, 23);
			this.buttonColor.TabIndex = 7;
			this.buttonColor.Text = "...";
			this.buttonColor.UseVisualStyleBackColor = true;
			this.buttonColor.Click += new System.EventHandler(this.ButtonColorClick);
			// 
			// labelSeconds
			// 
			this.labelSeconds.Location = new System.Drawing.Point(12, 105);
			this.labelSeconds.Name = "labelSeconds";
			this.labelSeconds.Size = new System.Drawing.Size(100, 20);
			this.labelSeconds.TabIndex = 8;
			this.labelSeconds.Text = "強調秒数";
			// 
			// numericUpDownSeconds
			// 
			this.numericUpDownSeconds.Location = new System.Drawing.Point(118, 103);
			this.numericUpDownSeconds.Maximum = new decimal(new int[] {
			86400,
			0,
			0,
			0});
			this.numericUpDownSeconds.Name = "numericUpDownSeconds";
			this.numericUpDownSeconds.Size = new System.Drawing.Size(80, 19);
			this.numericUpDownSeconds.TabIndex = 9;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(216, 140);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 10;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(297, 140);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 11;
			this.buttonCancel.Text = "キャンセル";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// FormSetting
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(384, 175);
			this.Controls.Add(this.labelHost);
			this.Controls.Add(this.textBoxHost);
			this.Controls.Add(this.labelFont);
			this.Controls.Add(this.labelFontValue);
			this.Controls.Add(this.buttonFont);
			this.Controls.Add(this.labelColor);
			this.Controls.Add(this.labelColorValue);
			this.Controls.Add(this.buttonColor);
			this.Controls.Add(this.labelSeconds);
			this.Controls.Add(this.numericUpDownSeconds);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormSetting";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "設定";
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownSeconds)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
