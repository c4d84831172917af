/*
 * Backs the login state with a LoginHandler: createDataHandler builds it once, createUI gives it
 * ITextField wrappers of the four boxes and this form as its tab controller, fills the
 * saved-profile list and wires the profile and web-site events, and enterState lets it check for a
 * forced logout and then for a missing site or server. createUI and enterState call the handler
 * without a null check, so createDataHandler has to have run first.
 */
using System;
using System.Windows.Forms;

using com.almevan.mobile.ui;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// The login screen LoginHandler serves. The user name and password sit on the first tab, the
	/// web site, server and the saved login profiles on the second. Login starts the "Logging In"
	/// download; Exit ends the program.
	/// </summary>
	public class LoginUI : FormState, ITabController
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabLogin;
		private System.Windows.Forms.TabPage tabSetup;
		private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblProfiles;
		private System.Windows.Forms.ComboBox cbProfiles;
		private System.Windows.Forms.Label lblWebSite;
		private System.Windows.Forms.TextBox tbWebSite;
		private System.Windows.Forms.Label lblServer;
		private System.Windows.Forms.TextBox tbServer;
		/// <summary>
		/// Made once per form; it holds the wrapped boxes and the tab controller that createUI
		/// assigns.
		/// </summary>
		private LoginHandler dataHandler;

		public LoginUI() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabLogin = new System.Windows.Forms.TabPage();
			this.tabSetup = new System.Windows.Forms.TabPage();
			this.lblUserName = new System.Windows.Forms.Label();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblProfiles = new System.Windows.Forms.Label();
			this.cbProfiles = new System.Windows.Forms.ComboBox();
			this.lblWebSite = new System.Windows.Forms.Label();
			this.tbWebSite = new System.Windows.Forms.TextBox();
			this.lblServer = new System.Windows.Forms.Label();
			this.tbServer = new System.Windows.Forms.TextBox();
			this.tabControl.SuspendLayout();
			this.tabLogin.SuspendLayout();
			this.tabSetup.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabLogin);
			this.tabControl.Controls.Add(this.tabSetup);
			this.tabControl.Location = new System.Drawing.Point(0, 0);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(240, 200);
			this.tabControl.TabIndex = 0;
			// 
			// tabLogin
			// 
			this.tabLogin.Controls.Add(this.tbPassword);
			this.tabLogin.Controls.Add(this.lblPassword);
			this.tabLogin.Controls.Add(this.tbUserName);
			this.tabLogin.Controls.Add(this.lblUserName);
			this.tabLogin.Location = new System.Drawing.Point(0, 0);
			this.tabLogin.Name = "tabLogin";
			this.tabLogin.Size = new System.Drawing.Size(240, 177);
			this.tabLogin.Text = "Login";
			// 
			// lblUserName
			// 
			this.lblUserName.Location = new System.Drawing.Point(8, 12);
			this.lblUserName.Name = "lblUserName";
			this.lblUserName.Size = new System.Drawing.Size(70, 20);
			this.lblUserName.Text = "UserName";
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(80, 10);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(150, 21);
			this.tbUserName.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 38);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(70, 20);
			this.lblPassword.Text = "Password";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(80, 36);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(150, 21);
			this.tbPassword.TabIndex = 2;
			// 
			// tabSetup
			// 
			this.tabSetup.Controls.Add(this.cbProfiles);
			this.tabSetup.Controls.Add(this.lblProfiles);
			this.tabSetup.Controls.Add(this.tbServer);
			this.tabSetup.Controls.Add(this.lblServer);
			this.tabSetup.Controls.Add(this.tbWebSite);
			this.tabSetup.Controls.Add(this.lblWebSite);
			this.tabSetup.Location = new System.Drawing.Point(0, 0);
			this.tabSetup.Name = "tabSetup";
			this.tabSetup.Size = new System.Drawing.Size(240, 177);
			this.tabSetup.Text = "Setup";
			// 
			// lblWebSite
			// 
			this.lblWebSite.Location = new System.Drawing.Point(8, 12);
			this.lblWebSite.Name = "lblWebSite";
			this.lblWebSite.Size = new System.Drawing.Size(70, 20);
			this.lblWebSite.Text = "WebSite";
			// 
			// tbWebSite
			// 
			this.tbWebSite.Location = new System.Drawing.Point(80, 10);
			this.tbWebSite.Name = "tbWebSite";
			this.tbWebSite.Size = new System.Drawing.Size(150, 21);
			this.tbWebSite.TabIndex = 3;
			// 
			// lblServer
			// 
			this.lblServer.Location = new System.Drawing.Point(8, 38);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new System.Drawing.Size(70, 20);
			this.lblServer.Text = "Server";
			// 
			// tbServer
			// 
			this.tbServer.Location = new System.Drawing.Point(80, 36);
			this.tbServer.Name = "tbServer";
			this.tbServer.Size = new System.Drawing.Size(150, 21);
			this.tbServer.TabIndex = 4;
			// 
			// lblProfiles
			// 
			this.lblProfiles.Location = new System.Drawing.Point(8, 64);
			this.lblProfiles.Name = "lblProfiles";
			this.lblProfiles.Size = new System.Drawing.Size(70, 20);
			this.lblProfiles.Text = "Saved";
			// 
			// cbProfiles
			// 
			this.cbProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProfiles.Location = new System.Drawing.Point(80, 62);
			this.cbProfiles.Name = "cbProfiles";
			this.cbProfiles.Size = new System.Drawing.Size(150, 22);
			this.cbProfiles.TabIndex = 5;
			// 
			// LoginUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.tabControl);
			this.Menu = this.mainMenu1;
			this.Name = "LoginUI";
			this.Text = "Login";
			this.tabSetup.ResumeLayout(false);
			this.tabLogin.ResumeLayout(false);
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region "State Implementation"

		protected override void createDataHandler()
		{
			if (dataHandler == null)
			{
				dataHandler = new LoginHandler(app);
			}
		}

		protected override void createUI()
		{
			setButtonText("Exit", "Login");

			int platform = app.getPlatform();
			// The handler is given ITextField wrappers built for the app's platform rather than
			// the TextBoxes themselves.
			dataHandler.tfUserName = (ITextField) Factory.wrap(platform, typeof(ITextField), tbUserName);
			dataHandler.tfPassword = (ITextField) Factory.wrap(platform, typeof(ITextField), tbPassword);
			dataHandler.tfWebSite = (ITextField) Factory.wrap(platform, typeof(ITextField), tbWebSite);
			dataHandler.tfServer = (ITextField) Factory.wrap(platform, typeof(ITextField), tbServer);
			// A missing field's message brings its tab to the front through this.
			dataHandler.tabController = this;

			dataHandler.setDefaults();

			// The saved profiles are listed by web site; picking one fills the site, server and
			// user name.
			LoginHandler.LoginValues[] values = dataHandler.getLoginValues();
			// A null array hides the Saved label and list; an empty one leaves them showing with
			// no items.
			if (values != null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					cbProfiles.Items.Add(values[i]);
				}
				// The list is a DropDownList holding only LoginValues items, so the cast of
				// SelectedItem holds.
				cbProfiles.SelectedIndexChanged += new EventHandler((Object sender, EventArgs e) =>
				{
					dataHandler.setLoginValues((LoginHandler.LoginValues) cbProfiles.SelectedItem);
				});
			}
			else
			{
				lblProfiles.Visible = false;
				cbProfiles.Visible = false;
			}

			// Leaving the site fills an empty server from it.
			tbWebSite.LostFocus += new EventHandler((Object sender, EventArgs e) =>
			{
				dataHandler.autoFillServer();
			});

			// A user name already present sends focus to the password; an empty one keeps focus on
			// the user name.
			this.ActiveControl = (tbUserName.Text.Length > 0) ? tbPassword : tbUserName;
		}

		/// <summary>
		/// The config is the boxed force-logout id after an idle logout, which gets its own notice.
		/// Otherwise a missing site or server gets the setup note, with the setup tab in front.
		/// </summary>
		public override void enterState(object stateInput)
		{
			base.enterState(stateInput);

			// When checkForceLogout returns true, the site and server check is skipped.
			if (!dataHandler.checkForceLogout(stateConfig))
			{
				if (!dataHandler.checkWebsiteServer())
				{
					// Index 1 is tabSetup, the second page added to tabControl.
					selectTab(1);
				}
			}
		}

		protected override void btnLeftClicked()
		{
			app.transitionState(StateMachine.SHUTDOWN_STATE);
		}

		protected override void btnRightClicked()
		{
			// A missing field gets the handler's message; otherwise it moves on to "Logging In".
			dataHandler.login(false);
		}

		#endregion

		#region ITabController Members

		public void selectTab(int tabIndex)
		{
			// Indices outside the pages, such as -1 or 2 with two tabs, are ignored instead of
			// throwing.
			if (0 <= tabIndex && tabIndex < tabControl.TabPages.Count)
			{
				this.tabControl.SelectedIndex = tabIndex;
			}
		}

		#endregion ITabController Members
	}
}
