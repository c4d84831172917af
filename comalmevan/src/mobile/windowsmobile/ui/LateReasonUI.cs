using System;
using System.Drawing;
using System.Windows.Forms;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;
using com.almevan.mobile.data;

namespace com.almevan.mobile.windowsmobile.ui
{
	/// <summary>
	/// Asks why the selected stop is late. The state config is the Integer trigger that sent the
	/// driver here (LateReasonHandler.TRIGGER_*: 0 stop complete, 1 arrive, 2 stop selected); OK
	/// hands the reason and note to LateReasonHandler.setLateJobStops, which records them and
	/// moves on. There is no Back: the stop's step carries on only through OK.
	/// </summary>
	public class LateReasonUI : FormState
	{
		private LateReasonHandler dataHandler;
		private ComboBoxWithLabel vwlLateReason;
		private TextBoxWithLabel vwtfNote;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;

		public LateReasonUI() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#region "State Implementation"

		protected override void createDataHandler()
		{
			// initState stores the config before this runs.
			if (dataHandler == null)
			{
				dataHandler = new LateReasonHandler(app, ((Integer)stateConfig).intValue());
			}
		}

		protected override void createUI()
		{
			int x = 10, y = 10;
			int yPad = 10;

			setButtonText(null, "OK");

			vwlLateReason = new ComboBoxWithLabel("Reason");
			vwlLateReason.Location = new Point(x, y);
			this.Controls.Add(vwlLateReason);
			y += vwlLateReason.Bounds.Height + yPad;

			vwtfNote = new TextBoxWithLabel("Note");
			vwtfNote.Location = new Point(x, y);
			this.Controls.Add(vwtfNote);
			showInputPanelOnFocus(vwtfNote.textBox);

			dataHandler.loadLateReasonEventTypes(vwlLateReason);
			vwlLateReason.requestFocus();
		}

		protected override void btnRightClicked()
		{
			dataHandler.setLateJobStops(vwlLateReason, vwtfNote.getText());
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.SuspendLayout();
			// 
			// LateReasonUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Name = "LateReasonUI";
			this.Text = "Late Reason";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
