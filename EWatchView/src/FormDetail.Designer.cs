namespace EWatchView
{
	partial class FormDetail
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label labelTime;
		private System.Windows.Forms.TextBox textBoxTime;
		private System.Windows.Forms.Label labelHost;
		private System.Windows.Forms.TextBox textBoxHost;
		private System.Windows.Forms.Label labelSource;
		private System.Windows.Forms.TextBox textBoxSource;
		private System.Windows.Forms.Label labelLevel;
		private System.Windows.Forms.TextBox textBoxLevel;
		private System.Windows.Forms.Label labelCode;
		private System.Windows.Forms.TextBox textBoxCode;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.TextBox textBoxMessage;
		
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
			this.labelTime = new System.Windows.Forms.Label();
			this.textBoxTime = new System.Windows.Forms.TextBox();
			this.labelHost = new System.Windows.Forms.Label();
			this.textBoxHost = new System.Windows.Forms.TextBox();
			this.labelSource = new System.Windows.Forms.Label();
			this.textBoxSource = new System.Windows.Forms.TextBox();
			this.labelLevel = new System.Windows.Forms.Label();
			this.textBoxLevel = new System.Windows.Forms.TextBox();
			this.labelCode = new System.Windows.Forms.Label();
			this.textBoxCode = new System.Windows.Forms.TextBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.textBoxMessage = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// labelTime
			// 
			this.labelTime.Location = new System.Drawing.Point(12, 15);
			this.labelTime.Name = "labelTime";
			this.labelTime.Size = new System.Drawing.Size(80, 20);
			this.labelTime.TabIndex = 0;
			this.labelTime.Text = "時刻";
			// 
			// textBoxTime
			// 
			this.textBoxTime.Location = new System.Drawing.Point(98, 12);
			this.textBoxTime.Name = "textBoxTime";
			this.textBoxTime.ReadOnly = true;
			this.textBoxTime.Size = new System.Drawing.Size(374, 19);
			this.textBoxTime.TabIndex = 1;
			// 
			// labelHost
			// 
			this.labelHost.Location = new System.Drawing.Point(12, 42);
			this.labelHost.Name = "labelHost";
			this.labelHost.Size = new System.Drawing.Size(80, 20);
			this.labelHost.TabIndex = 2;
			this.labelHost.Text = "ホスト";
			// 
			// textBoxHost
			// 
			this.textBoxHost.Location = new System.Drawing.Point(98, 39);
			this.textBoxHost.Name = "textBoxHost";
			this.textBoxHost.ReadOnly = true;
			this.textBoxHost.Size = new System.Drawing.Size(374, 19);
			this.textBoxHost.TabIndex = 3;
			// 
			// labelSource
			// 
			this.labelSource.Location = new System.Drawing.Point(12, 69);
			this.labelSource.Name = "labelSource";
			this.labelSource.Size = new System.Drawing.Size(80, 20);
			this.labelSource.TabIndex = 4;
			this.labelSource.Text = "ソース";
			// 
			// textBoxSource
			// 
			this.textBoxSource.Location = new System.Drawing.Point(98, 66);
			this.textBoxSource.Name = "textBoxSource";
			this.textBoxSource.ReadOnly = true;
			this.textBoxSource.Size = new System.Drawing.Size(374, 19);
			this.textBoxSource.TabIndex = 5;
			// 
			// labelLevel
			// 
			this.labelLevel.Location = new System.Drawing.Point(12, 96);
			this.labelLevel.Name = "labelLevel";
			this.labelLevel.Size = new System.Drawing.Size(80, 20);
			this.labelLevel.TabIndex = 6;
			this.labelLevel.Text = "レベル";
			// 
			// textBoxLevel
			// 
			this.textBoxLevel.Location = new System.Drawing.Point(98, 93);
			this.textBoxLevel.Name = "textBoxLevel";
			this.textBoxLevel.ReadOnly = true;
			this.textBoxLevel.Size = new System.Drawing.Size(374, 19);
			this.textBoxLevel.TabIndex = 7;
			// 
			// labelCode
			// 
			this.labelCode.Location = new System.Drawing.Point(12, 123);
			this.labelCode.Name = "labelCode";
			this.labelCode.Size = new System.Drawing.Size(80, 20);
			this.labelCode.TabIndex = 8;
			this.labelCode.Text = "コード";
			// 
			// textBoxCode
			// 
			this.textBoxCode.Location = new System.Drawing.Point(98, 120);
			this.textBoxCode.Name = "textBoxCode";
			this.textBoxCode.ReadOnly = true;
			this.textBoxCode.Size = new System.Drawing.Size(374, 19);
			this.textBoxCode.TabIndex = 9;
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(12, 150);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(80, 20);
			this.labelMessage.TabIndex = 10;
			this.labelMessage.Text = "メッセージ";
			// 
			// textBoxMessage
			// 
			this.textBoxMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxMessage.Multiline = true;
			this.textBoxMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxMessage.Location = new System.Drawing.Point(98, 147);
			this.textBoxMessage.Name = "textBoxMessage";
			this.textBoxMessage.ReadOnly = true;
			this.textBoxMessage.Size = new System.Drawing.Size(374, 120);
			this.textBoxMessage.TabIndex = 11;
			// 
			// FormDetail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(484, 279);
			this.Controls.Add(this.labelTime);
			this.Controls.Add(this.textBoxTime);
			this.Controls.Add(this.labelHost);
			this.Controls.Add(this.textBoxHost);
			this.Controls.Add(this.labelSource);
			this.Controls.Add(this.textBoxSource);
			this.Controls.Add(this.labelLevel);
			this.Controls.Add(this.textBoxLevel);
			this.Controls.Add(this.labelCode);
			this.Controls.Add(this.textBoxCode);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.textBoxMessage);
			this.Name = "FormDetail";
			this.Text = "詳細";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
