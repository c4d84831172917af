namespace com.almevan.mobile.windowsmobile.ui
{
	partial class EcListDialog
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ListView listView;
		private System.Windows.Forms.Label lblHeader;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.listView = new System.Windows.Forms.ListView();
			this.lblHeader = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listView
			// 
			this.listView.Location = new System.Drawing.Point(3, 28);
			this.listView.Name = "listView";
			this.listView.Size = new System.Drawing.Size(234, 237);
			this.listView.TabIndex = 0;
			// 
			// lblHeader
			// 
			this.lblHeader.Location = new System.Drawing.Point(3, 5);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(234, 20);
			// 
			// EcListDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.listView);
			this.Menu = this.mainMenu1;
			this.Name = "EcListDialog";
			this.ResumeLayout(false);
		}
	}
}
