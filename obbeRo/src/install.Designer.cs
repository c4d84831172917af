using System.Diagnostics;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace obbeRo
{
	[DesignerGenerated()]
	public partial class Install : System.Windows.Forms.Form
	{
		
		//Form overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.btnExit = new System.Windows.Forms.Button();
			this.btnInstall = new System.Windows.Forms.Button();
			this.chkEcGPSTest = new System.Windows.Forms.CheckBox();
			this.txtMessage = new System.Windows.Forms.TextBox();
			this.chkErrorMessages = new System.Windows.Forms.CheckBox();
			this.chkLorraLor = new System.Windows.Forms.CheckBox();
			this.chkSymbolLibraries = new System.Windows.Forms.CheckBox();
			this.cbDevice = new System.Windows.Forms.ComboBox();
			this.boxDevice = new System.Windows.Forms.GroupBox();
			this.chkGPS = new System.Windows.Forms.CheckBox();
			this.boxInstall = new System.Windows.Forms.GroupBox();
			this.chkNetCompactFramework = new System.Windows.Forms.CheckBox();
			this.boxDevice.SuspendLayout();
			this.boxInstall.SuspendLayout();
			this.SuspendLayout();
			//
			//btnExit
			//
			this.btnExit.Location = new System.Drawing.Point(38, 277);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(75, 23);
			this.btnExit.TabIndex = 0;
			this.btnExit.Text = "Exit";
			this.btnExit.UseVisualStyleBackColor = true;
			//
			//btnInstall
			//
			this.btnInstall.Location = new System.Drawing.Point(143, 277);
			this.btnInstall.Name = "btnInstall";
			this.btnInstall.Size = new System.Drawing.Size(75, 23);
			this.btnInstall.TabIndex = 1;
			this.btnInstall.Text = "Install";
			this.btnInstall.UseVisualStyleBackColor = true;
			//
			//chkEcGPSTest
			//
			this.chkEcGPSTest.AutoSize = true;
			this.chkEcGPSTest.Location = new System.Drawing.Point(15, 111);
			this.chkEcGPSTest.Name = "chkEcGPSTest";
			this.chkEcGPSTest.Size = new System.Drawing.Size(81, 17);
			this.chkEcGPSTest.TabIndex = 6;
			this.chkEcGPSTest.Text = "ecGPSTest";
			this.chkEcGPSTest.UseVisualStyleBackColor = true;
			//
			//txtMessage
			//
			this.txtMessage.Location = new System.Drawing.Point(262, 12);
			this.txtMessage.Multiline = true;
			this.txtMessage.Name = "txtMessage";
			this.txtMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtMessage.Size = new System.Drawing.Size(264, 300);
			this.txtMessage.TabIndex = 7;
			//
			//chkErrorMessages
			//
			this.chkErrorMessages.AutoSize = true;
			this.chkErrorMessages.Location = new System.Drawing.Point(15, 88);
			this.chkErrorMessages.Name = "chkErrorMessages";
			this.chkErrorMessages.Size = new System.Drawing.Size(99, 17);
			this.chkErrorMessages.TabIndex = 8;
			this.chkErrorMessages.Text = "Error Messages";
			this.chkErrorMessages.UseVisualStyleBackColor = true;
			//
			//chkLorraLor
			//
			this.chkLorraLor.AutoSize = true;
			this.chkLorraLor.Location = new System.Drawing.Point(15, 19);
			this.chkLorraLor.Name = "chkLorraLor";
			this.chkLorraLor.Size = new System.Drawing.Size(69, 17);
			this.chkLorraLor.TabIndex = 6;
			this.chkLorraLor.Text = "lorraLor";
			this.chkLorraLor.UseVisualStyleBackColor = true;
			//
			//chkSymbolLibraries
			//
			this.chkSymbolLibraries.AutoSize = true;
			this.chkSymbolLibraries.Location = new System.Drawing.Point(15, 65);
			this.chkSymbolLibraries.Name = "chkSymbolLibraries";
			this.chkSymbolLibraries.Size = new System.Drawing.Size(102, 17);
			this.chkSymbolLibraries.TabIndex = 11;
			this.chkSymbolLibraries.Text = "Symbol Libraries";
			this.chkSymbolLibraries.UseVisualStyleBackColor = true;
			//
			//cbDevice
			//
			this.cbDevice.FormattingEnabled = true;
			this.cbDevice.Location = new System.Drawing.Point(15, 19);
			this.cbDevice.Name = "cbDevice";
			this.cbDevice.Size = new System.Drawing.Size(212, 21);
			this.cbDevice.TabIndex = 12;
			//
			//boxDevice
			//
			this.boxDevice.Controls.Add(this.chkGPS);
			this.boxDevice.Controls.Add(this.cbDevice);
			this.boxDevice.Location = new System.Drawing.Point(9, 12);
			this.boxDevice.Name = "boxDevice";
			this.boxDevice.Size = new System.Drawing.Size(240, 83);
			this.boxDevice.TabIndex = 13;
			this.boxDevice.TabStop = false;
			this.boxDevice.Text = "Mobile Device";
			//
			//chkGPS
			//
			this.chkGPS.AutoSize = true;
			this.chkGPS.Location = new System.Drawing.Point(15, 55);
			this.chkGPS.Name = "chkGPS";
			this.chkGPS.Size = new System.Drawing.Size(105, 17);
			this.chkGPS.TabIndex = 13;
			this.chkGPS.Text = "Device has GPS";
			this.chkGPS.UseVisualStyleBackColor = true;
			//
			//boxInstall
			//
			this.boxInstall.Controls.Add(this.chkNetCompactFramework);
			this.boxInstall.Controls.Add(this.chkLorraLor);
			this.boxInstall.Controls.Add(this.chkEcGPSTest);
			this.boxInstall.Controls.Add(this.chkSymbolLibraries);
			this.boxInstall.Controls.Add(this.chkErrorMessages);
			this.boxInstall.Location = new System.Drawing.Point(9, 114);
			this.boxInstall.Name = "boxInstall";
			this.boxInstall.Size = new System.Drawing.Size(240, 140);
			this.boxInstall.TabIndex = 14;
			this.boxInstall.TabStop = false;
			this.boxInstall.Text = "Install";
			//
			//chkNetCompactFramework
			//
			this.chkNetCompactFramework.AutoSize = true;
			this.chkNetCompactFramework.Location = new System.Drawing.Point(15, 42);
			this.chkNetCompactFramework.Name = "chkNetCompactFramework";
			this.chkNetCompactFramework.Size = new System.Drawing.Size(169, 17);
			this.chkNetCompactFramework.TabIndex = 12;
			this.chkNetCompactFramework.Text = ".NET Compact Framework 3.5";
			this.chkNetCompactFramework.UseVisualStyleBackColor = true;
			//
			//Install
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(538, 326);
			this.Controls.Add(this.boxInstall);
			this.Controls.Add(this.boxDevice);
			this.Controls.Add(this.txtMessage);
			this.Controls.Add(this.btnInstall);
			this.Controls.Add(this.btnExit);
			this.Name = "Install";
			this.Text = "lorraLor Installation 2008181830";
			this.boxDevice.ResumeLayout(false);
			this.boxDevice.PerformLayout();
			this.boxInstall.ResumeLayout(false);
			this.boxInstall.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		internal virtual System.Windows.Forms.Button btnExit {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _btnExit; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler fooEvent = btnExit_Click;
				if (_btnExit != null) {
					_btnExit.Click -= fooEvent;
				}
				_btnExit = value;
				if (_btnExit != null) {
					_btnExit.Click += fooEvent;
				}
			}
		}
		private System.Windows.Forms.Button _btnExit;
		
		internal virtual System.Windows.Forms.Button btnInstall {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _btnInstall; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler fooEvent = btnInstall_Click;
				if (_btnInstall != null) {
					_btnInstall.Click -= fooEvent;
				}
				_btnInstall = value;
				if (_btnInstall != null) {
					_btnInstall.Click += fooEvent;
				}
			}
		}
		private System.Windows.Forms.Button _btnInstall;
		
		internal virtual System.Windows.Forms.CheckBox chkEcGPSTest {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkEcGPSTest; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _chkEcGPSTest = value; }
		}
		private System.Windows.Forms.CheckBox _chkEcGPSTest;
		
		internal virtual System.Windows.Forms.TextBox txtMessage {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _txtMessage; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _txtMessage = value; }
		}
		private System.Windows.Forms.TextBox _txtMessage;
		
		internal virtual System.Windows.Forms.CheckBox chkErrorMessages {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkErrorMessages; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _chkErrorMessages = value; }
		}
		private System.Windows.Forms.CheckBox _chkErrorMessages;
		
		internal virtual System.Windows.Forms.CheckBox chkSymbolLibraries {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkSymbolLibraries; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _chkSymbolLibraries = value; }
		}
		private System.Windows.Forms.CheckBox _chkSymbolLibraries;
		
		internal virtual System.Windows.Forms.CheckBox chkLorraLor {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkLorraLor; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _chkLorraLor = value; }
		}
		private System.Windows.Forms.CheckBox _chkLorraLor;
		
		internal virtual System.Windows.Forms.ComboBox cbDevice {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _cbDevice; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler fooEvent = cbDevice_Select;
				if (_cbDevice != null) {
					_cbDevice.SelectedValueChanged -= fooEvent;
				}
				_cbDevice = value;
				if (_cbDevice != null) {
					_cbDevice.SelectedValueChanged += fooEvent;
				}
			}
		}
		private System.Windows.Forms.ComboBox _cbDevice;
		
		internal virtual System.Windows.Forms.GroupBox boxDevice {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _boxDevice; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _boxDevice = value; }
		}
		private System.Windows.Forms.GroupBox _boxDevice;
		
		internal virtual System.Windows.Forms.GroupBox boxInstall {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _boxInstall; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set { _boxInstall = value; }
		}
		private System.Windows.Forms.GroupBox _boxInstall;
		
		internal virtual System.Windows.Forms.CheckBox chkNetCompactFramework {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkNetCompactFramework; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler fooEvent = chkNetCompactFramework_Checked;
				if (_chkNetCompactFramework != null) {
					_chkNetCompactFramework.CheckStateChanged -= fooEvent;
				}
				_chkNetCompactFramework = value;
				if (_chkNetCompactFramework != null) {
					_chkNetCompactFramework.CheckStateChanged += fooEvent;
				}
			}
		}
		private System.Windows.Forms.CheckBox _chkNetCompactFramework;
		
		internal virtual System.Windows.Forms.CheckBox chkGPS {
			[System.Diagnostics.DebuggerNonUserCode()]
			get { return _chkGPS; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler fooEvent = chkHasGPS_Checked;
				if (_chkGPS != null) {
					_chkGPS.CheckStateChanged -= fooEvent;
				}
				_chkGPS = value;
				if (_chkGPS != null) {
					_chkGPS.CheckStateChanged += fooEvent;
				}
			}
		}
		private System.Windows.Forms.CheckBox _chkGPS;
		
		private IContainer components;
	}
	
}
