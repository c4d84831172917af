namespace com.almevan.mobile.windowsmobile.ui
{
    partial class ListState
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.MainMenu mainMenu1;
        protected System.Windows.Forms.ListView listView;
        protected System.Windows.Forms.Button btnSelectUnselect;
        protected System.Windows.Forms.Button btnDelete;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.listView = new System.Windows.Forms.ListView();
            this.btnSelectUnselect = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();

            // 
            // listView
            // 
            this.listView.FullRowSelect = true;
            this.listView.Location = new System.Drawing.Point(3, 3);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(234, 262);
            this.listView.TabIndex = 0;

            // 
            // btnSelectUnselect
            // 
            this.btnSelectUnselect.Location = new System.Drawing.Point(23, 235);
            this.btnSelectUnselect.Name = "btnSelectUnselect";
            this.btnSelectUnselect.Size = new System.Drawing.Size(80, 24);
            this.btnSelectUnselect.TabIndex = 1;
            this.btnSelectUnselect.Text = "Select All";

            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(137, 235);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(80, 24);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete";

            // 
            // ListState
            // 
            this.AutoScroll = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnSelectUnselect);
            this.Controls.Add(this.listView);
            this.Menu = this.mainMenu1;
            this.Name = "ListState";
            this.Text = "ecMobile";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
