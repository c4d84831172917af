/*
 * Shows a small form where the user picks whether to get manifests by driver or by route and types
 * the matching value, with the text box prefilled from the application's driver code. The left
 * button returns to the menu state. The right button stores the chosen option's code and the
 * trimmed text in stateOutput, then moves to the HTTP state.
 */
using System;

using com.almevan.mobile.data;
using com.almevan.compatibility.java;

using System.Windows.Forms;

namespace com.almevan.mobile.windowsmobile.ui
{
    public class GetManifestsForUI : FormState
    {
        #region class variables

        private System.ComponentModel.IContainer components = null;

        private MainMenu mainMenu1;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbDriverRoute;
        private System.Windows.Forms.TextBox tfDriverRoute;
        #endregion

        #region constructors and destructors

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.cbDriverRoute = new System.Windows.Forms.ComboBox();
            this.tfDriverRoute = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(10, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 20);
            this.label1.Text = "Get Manifests for:";
            // 
            // cbDriverRoute
            // 
            this.cbDriverRoute.Location = new System.Drawing.Point(10, 33);
            this.cbDriverRoute.Name = "cbDriverRoute";
            this.cbDriverRoute.Size = new System.Drawing.Size(100, 22);
            this.cbDriverRoute.TabIndex = 1;
            // 
            // tfDriverRoute
            // 
            this.tfDriverRoute.Location = new System.Drawing.Point(116, 33);
            this.tfDriverRoute.Name = "tfDriverRoute";
            this.tfDriverRoute.Size = new System.Drawing.Size(114, 21);
            this.tfDriverRoute.TabIndex = 2;
            // 
            // GetDriverRouteManifestsUI
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.tfDriverRoute);
            this.Controls.Add(this.cbDriverRoute);
            this.Controls.Add(this.label1);
            this.Menu = this.mainMenu1;
            this.Name = "GetDriverRouteManifestsUI";
            this.Text = "Get Manifests";
            this.ResumeLayout(false);
        }

        public GetManifestsForUI() : base()
        {
            InitializeComponent();
        }
        #endregion

        #region Form related methods
        protected override void createUI()
        {
            setButtonText("Back", "Enter");

            cbDriverRoute.Items.Add(new EcListItem("Driver", ApplicationData.MANIFESTS_FOR_DRIVER_CODE, null));
            cbDriverRoute.Items.Add(new EcListItem("Route", ApplicationData.MANIFESTS_FOR_ROUTE_NAME, null));
            cbDriverRoute.SelectedIndex = 0;

            // Switching between Driver and Route empties the text box, so a value typed for one
            // option is not sent as the other.
            cbDriverRoute.SelectedIndexChanged +=
                new EventHandler((Object sender, EventArgs e) =>
                {
                    this.tfDriverRoute.Text = "";
                });

            // Index 0 is Driver, so the default selection and the prefilled driver code agree.
            tfDriverRoute.Text = app.getData().DriverCode;
        }

        protected override void btnLeftClicked()
        {
            app.transitionState(StateMachine.MENU_STATE);
        }

        protected override void btnRightClicked()
        {
            String sText = tfDriverRoute.Text.Trim();
            Object sel = cbDriverRoute.SelectedItem;
            
            // Enter does nothing when the trimmed text is empty; for example, "  " trims to "".
            if ((sel is EcListItem) && (sText.Length > 0))
            {
                // The order is the selected item's intData code, then the trimmed text.
                stateOutput = new Object[] { new Integer(((EcListItem)sel).intData), sText };
                app.transitionState(StateMachine.HTTP_STATE, new Integer(StateMachine.LIST_MANIFESTS_STATE));
            }
        }
        #endregion
    }
}
