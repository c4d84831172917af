/*
 * A Windows Mobile form for entering proof-of-delivery details: name, date, time, wait time,
 * pieces, weight, a signature preview and photos. createUI wraps each control and hands the
 * wrapper to a PodHandler, which loads the state config and input, initialises the fields, builds
 * the state output and processes or abandons the POD. The form itself mostly reads ParameterSet
 * values to decide which controls are shown, and wires the button events. initState, enterState
 * and createUI use dataHandler without a null check, so createDataHandler must have run first.
 * Each time the form is made visible, showUI rebuilds the signature preview and photo list from
 * the handler.
 */
namespace com.almevan.mobile.windowsmobile.ui
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using com.almevan.mobile;
	using com.almevan.compatibility.java;
	using com.almevan.mobile.data;
	using Types = com.almevan.mobile.Types;
	
	/// <summary>
	/// Proof of delivery entry screen.
	/// </summary>
	public class PodUI : BarcodeAndPhotoState
	{
		/// <summary>
		/// Keys passed to ParameterSet; PARAM_DISPLAY_POD_CHOICES is read as a string and the rest
		/// as integers.
		/// </summary>
		private const int PARAM_DISPLAY_POD_CHOICES = 130;
		private const int PARAM_ALLOW_CHANGING_POD_DATE_TIME = 40;
		private const int PARAM_POD_WAIT_TIME_IS_POD_TIME = 18;
		private const int PARAM_REQUIRE_SIGNATURE_ON_POD = 60;
		private const int PARAM_HIDE_CAMERA = 134;
		private const int PARAM_DELIVERED_BY_JOB = 44;
		/// <summary>
		/// NO_SIGNATURE_MODE hides the Sign button and POD_MODE_MULTIPLE_JOBS enables the Jobs
		/// button. POD_JOB_STATE is the state id that the Jobs button transitions to.
		/// </summary>
		private const int NO_SIGNATURE_MODE = 4;
		private const int POD_MODE_MULTIPLE_JOBS = 2;
		private const int POD_JOB_STATE = 18;
		/// <summary>
		/// Slot of the stateInput array that receives the photo URI string after a capture, written
		/// only when the array is long enough to hold it.
		/// </summary>
		private const int PHOTO_LIST_INPUT_INDEX = 7;
		/// <summary>
		/// Reference width for scaling. On a 480-pixel-wide screen the ratio is 2, so the canvas is
		/// 158 high and the separator 20.
		/// </summary>
		private const int BASE_DISPLAY_WIDTH = 240;
		private const float SIGNATURE_CANVAS_HEIGHT = 79f;
		private const float PHOTO_SEPARATOR_Y = 10f;
		/// <summary>
		/// Signature data equal to this string is treated as no signature by showUI, so the preview
		/// stays hidden.
		/// </summary>
		private const string BLANK_SIGNATURE = "/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAAUDBAQEAwUEBAQFBQUGBwwIBwcHBw8LCwkMEQ8SEhEPERETFhwXExQaFRERGCEYGh0dHx8fExciJCIeJBweHx7/2wBDAQUFBQcGBw4ICA4eFBEUHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh7/wAARCADwAUADASIAAhEBAxEB/8QAHQABAAMBAAMBAQAAAAAAAAAAAAYHCAUBAgMECf/EADsQAAEDBAECBAQEBAILAAAAAAABAgMEBQYRBxIhCBMUMRUiMkEJFiNhFzNRUhgkNDdWYnV2gZGTsbT/xAAUAQEAAAAAAAAAAAAAAAAAAAAA/8QAFBEBAAAAAAAAAAAAAAAAAAAAAP/aAAwDAQACEQMRAD8A2WAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAY88QfJGQ1HiepOOLnnVzwPDYGwpPX2+b08j+uDzOtZU7oivVI9r8rdKqp7mwzOvOmYcIV2cXDFOYsRq4VtrY20d5fQzOjmjfEyRUjmgTzE057mq3u3bd73tECXcN4hW2jKpr5aOYbtnWKT298CU1wuTa50VQskbmyNlYvSqdKSJrSKm0999oBwPk7KzxRchW2XkLMbrHRNuTnWq6Q9FvokZWxtVYX+qk2jN9Df0mfKqr8v0rW/hUsHT4pK67cYx3r+HMMUzZKqrjexk0aw6bGquROpUmVFai/N0t2v3Pjw5aqu/eJ7nex2+RI6y42rIaSneq66ZJK1jGrv7d1QC+IPFFxvUyXuSho8mrbbZonyT3SC2K6jcqIqtYknV8rnq3pZ1oxHKqJtDpWbxC4XdeGr3ypT2zIG2WzVzaKogkghSpc9ywoisakqtVv67PdyL2d29t5k4Yyuiw/w+8pcYX6x3WLK5o62ZtItBIqpGtK1jnvdrpY2Ly3PVXKnZfl2vY+fHqKn4efI2098kh1/5LcBoKbxX8aw2C032W15Yy33KR8Sz/DGrHTSNcqKyR6P6VdpEf0sV69LmqqJvRYHIHKVnxK2WOuhsmRZOl8ar6GGwUKVUskaMa7zOlXN+XTm9/8AeQx1yDGxv4e3HT2sajnZLMrlRO6r13BP/SJ/2JFzDmWeY/hnC1sor5e8dwutxm1fELlakc2XzFYxsqdbfm6mx9LmtRU2rl9/sGj+L+csMz7KKrFaWmvdkyCmYr32y80Xp51RNdWkRzk2iKi9Kqi6760ilB/4kM7/AMTvw34Pmf5T/wBlPgEHxX/Qur+XrzP5n6v8z6O/t2Inw7HDB487XHSXPJbnTOSV0VZkEjnV1RGtre5r5Fc1rtKmlaitRUZ0IqbQ7/I9zpuPPH/HnOXNqbdjsjGyMrlppJGOatt9PtEaiq7UnZURFVALzz3xFYrg2MY3fcmxXM7f+YPVenoZ7fFFVwene1jvOjfK3p6utrm6VdtXfY7Wf814rhfKeP8AHN0t96mu1+9N6WamhidTs8+d0LOtzpEcmnNVV01e2tbXsUH+IVFLlGEce5rYIZq6xeXUS+rZE5GtZUsp3wucioitRzWO+pE/ovcjHMmX2/OPF9xVfrTTV0Vukks7aaSqpnwrO3171V7WvRF6Uc5zN60qsVU2mlUNG5d4isGxflSr45udvyF12pkbuWno2SwyPdAkzGMRr/Mc5yOaxERnd6ont3Ojk3OeHYvhFrybJ6K/2Sa6vkZR2WtoFZcnqx6sXcO/lRdIqKqoio5v3VEKCljZL+JwjZGNe1HI5EVN90syKi/9FRFP0+PDE78vJOIZ8ymvMuO0UMVPWz2pVSoonRzukdI12l8tytenS9U0jmJv7bC8cB53w3K8wTD5qHIMZyCRnXBb7/QellmTXV8qdTk3ruiKqKqe2y1DIPHGN8M5ry5jN4sfIHK+YX6hnZURVdxV0sNMkHVMkc8stO1WxqqK3TXd1fpNb2a+A/nxLytyBjvieyW4y5TkNZjVgyWqfcKCS4zSU0VCtb6dUSJXK3TfNajU1pF6dexaceX5PJ+Ie3Go8ovD8dciObbW18i0aoto8xFSLq6Pr+f29+/uQrhnGqPMvFPzdi1fr09zo73Tq5U30K64xdL0/drtOT90Qi/hrqrzU+M3HYshYrLpQMntlS1V2qOpbZJTd1+66iTa/wBQNe8hc8YXiGXph7aO/ZHkKN6pLdYqH1U0SdPV8ydTU3099Iqqid1RDzjHO2HZTg91yfF6DIL5NaXRtq7LRUHmXNqvejE1D1acndVVUcqIjXd9poz/AGirThLxh5blXIdNXU9gvjKx1DdW0sk0SJNMyViIrEVdojVjVETaKqfbudvwW2C93LmXPuT0tdZbcau76ptA2oiWPzlmqkmarUX3RjW6VU7bdpPuBy/DL4kM7uP5g/OtnzPO/L9N6T8vWCCX0e/N6/N8pI9demdO9/Q7Wu+9mGGvA1k9n4zzbKcMziWps17vNZQUNBTTUkqrLO18zFYqtaqN+aVmldpO+9m5QMh4NlWd+I3lvIaS25reMQwexa6G2WXyKmdHOc2NVkTv1PRjnLvaNRNInfZojjHCLnhbrjDVZ3keU0dT5S0zL3M2ealVvX16lREVyO6m9lTt0fuZe4gqJ/C/y3lNnzq23CDEr10eivUNM+aHUTnrEq9KKv0yORzU25Ha7Ki7NF2XlW2Z5iOV1vGsdfcqy1W90lFNPQSQw1VQ6OVYmR+YjVfp0adXZNdTf6gRa6eJvE7XC+uuOE8h0tmbOsLbxJZWpRP+bpRzZPM7tX3Tttf6E8yzlHFcf4lk5QSSpumPNhhmY6gY10kjZZWRt017moio56bRVRU0v3TRgy75Lfsv4czKszPNuQK3JqOuha+zdcjLZHTrLEnmVDOnoRUkVWtYitVHdCoipvVvuVXfhjbcqqukTv8A8aAtJ/ir46ZjVtyJbPl/wutldDJUpa0WKjkRzk8uWRH9HWqN60axXL0qi6TeiufFp4hsqsVdj0fGdbdbVQVEMk7rrNa4X0d1Y+OCSNaaSVrury0e5r9I3pc7S7+1ePzmzs8D1t46W13FchulW70DUoZFZUsbXukWZkiJ0u10ui6UXq2ntrueniNwTKse8OPEFPdLbVrJa4rglevQq+ldUSRyxRv/ALVRqK3v7K1UA1ZLzpaqPBMhzG94FyBYaCxem82O62htNLU+fL5SeSjpNP6XKnVtU0jk996PjefELhdq4asnKlRbMgdZbzXOoqeCOCFalr2rMiq9qyo1G/oP9nKvdvb31wOcMns3MnhVzGr45qJ74yN0Mb2MpZY3o+GaCeRiNe1FcqR9+yKi/ZVMu5ll1DcPBdhuIUtLXurLRkMq18zqZ7YInOWrfGzzFTpc5zZVXSKqp0O3rtsNg8j+IXC8DxXEMju9syCekyyhWtoGUsELpI2dET9So6VqI7UzfpVybRe/tvtW3mTE6mxX7I66lvlmx6ztiel2udufBTV7ZFcjXUqr80ybans1F+dmt7Mi+L7/AFIcBf8ALa//ADUJorxs4Zfcr4LWgxailqprbXw1j6Onbt8sLGSMVrWp9WutHaT+3t3A9qDxR8dyzUElwtWW2W03GRY6O83G1eXQzqi6XpkRyqqJ9112++iY8w8xYXxbbqCqyGoqqma4qvoqS3xpNNO1Nbc1FcjenundVTe+2zIOM0vD2T8c2aw5ZnnMNZeaOJjX4tTufUshnY1WfoROgdG1vdUanVtEdpfuS/xZYnV4JyLxVlzaW43TEsapaCgnlc3zXolJP1qsqoiJ1SMVO+kRVavsB45W5YvN88U3GtNjd7yyx2upltcNystS+eiVsjq5/WyeDaIqujczfujmq3uqG0jB/MuVWvM/GNxjfrJT1bLbNUWhtPUVFK+BatqV7tyta9Ed07VWbVE30LrtpTeAAAAAAAAAAAAURk/CHIWQWabGrhzxfKjGp08uWkmtEDqmSP8AtfUtc1zt/fad/uhZ3FeB2DjbDKXFccilbSQK575JnI6WaR31SPVERFVe3siIiIiJ2QlIAAAAAAAAAAAAAAAAAAAAAAAAAEM5twX+JXGF3wr4p8K+I+T/AJv0/neX5c8cv0dTd76Ne6a3v9iZgCGcJYL/AA14wtGFfFPivw7zv836fyfM8yeSX6Op2tdevdd63+xMwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAD/9kA";

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// tfPodName and cbPodName sit at the same location; createUI shows exactly one of them.
		/// </summary>
		private System.Windows.Forms.TextBox tfPodName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.DateTimePicker PodDate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DateTimePicker PodTime;
		private System.Windows.Forms.Label lblWaitTime;
		private System.Windows.Forms.DateTimePicker WaitTime;

		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox PodPieces;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox PodWeight;
		private System.Windows.Forms.ComboBox WeightNumPieces;
		
		private System.Windows.Forms.Button btnJobs;
		private System.Windows.Forms.Button btnSign;
		private System.Windows.Forms.Button btnPhoto;
		private System.Windows.Forms.ComboBox cbPodName;
		
		/// <summary>
		/// Created once by createDataHandler. createUI assigns its field wrappers before initFields
		/// runs.
		/// </summary>
		private PodHandler dataHandler = null;
		/// <summary>
		/// Read-only preview of the captured signature, created and sized in createUI.
		/// </summary>
		private SignaturePad signaturePad =  null;
		
		public PodUI()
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
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// The designer layout targets a 240-pixel-wide form with DPI auto-scaling. cbPodName
		/// starts hidden and disabled so the text box is the default name input.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.label1 = new System.Windows.Forms.Label();
			this.tfPodName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.PodDate = new System.Windows.Forms.DateTimePicker();
			this.label3 = new System.Windows.Forms.Label();
			this.PodTime = new System.Windows.Forms.DateTimePicker();
			this.lblWaitTime = new System.Windows.Forms.Label();
			this.WaitTime = new System.Windows.Forms.DateTimePicker();

			this.label5 = new System.Windows.Forms.Label();
			this.PodPieces = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.PodWeight = new System.Windows.Forms.TextBox();
			this.WeightNumPieces = new System.Windows.Forms.ComboBox();
			this.btnJobs = new System.Windows.Forms.Button();
			this.btnSign = new System.Windows.Forms.Button();
			this.btnPhoto = new System.Windows.Forms.Button();
			this.cbPodName = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(70, 20);
			this.label1.Text = "POD Name";
			// 
			// tfPodName
			// 
			this.tfPodName.Location = new System.Drawing.Point(84, 5);
			this.tfPodName.Name = "tfPodName";
			this.tfPodName.Size = new System.Drawing.Size(144, 21);
			this.tfPodName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(70, 20);
			this.label2.Text = "POD Date";
			// 
			// PodDate
			// 
			this.PodDate.Location = new System.Drawing.Point(84, 25);
			this.PodDate.Name = "PodDate";
			this.PodDate.Size = new System.Drawing.Size(144, 22);
			this.PodDate.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(70, 20);
			this.label3.Text = "POD Time";
			// 
			// PodTime
			// 
			this.PodTime.Location = new System.Drawing.Point(84, 46);
			this.PodTime.Name = "PodTime";
			this.PodTime.Size = new System.Drawing.Size(144, 22);
			this.PodTime.TabIndex = 5;
			// 
			// lblWaitTime
			// 
			this.lblWaitTime.Location = new System.Drawing.Point(8, 70);
			this.lblWaitTime.Name = "lblWaitTime";
			this.lblWaitTime.Size = new System.Drawing.Size(70, 20);
			this.lblWaitTime.Text = "Wait Time";
			// 
			// WaitTime
			// 
			this.WaitTime.Location = new System.Drawing.Point(84, 67);
			this.WaitTime.Name = "WaitTime";
			this.WaitTime.Size = new System.Drawing.Size(144, 22);
			this.WaitTime.TabIndex = 7;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 94);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(48, 20);
			this.label5.Text = "Pieces";
			// 
			// PodPieces
			// 
			this.PodPieces.Location = new System.Drawing.Point(62, 93);
			this.PodPieces.Name = "PodPieces";
			this.PodPieces.Size = new System.Drawing.Size(52, 21);
			this.PodPieces.TabIndex = 9;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(127, 94);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(44, 20);
			this.label6.Text = "Weight";
			// 
			// PodWeight
			// 
			this.PodWeight.Location = new System.Drawing.Point(177, 93);
			this.PodWeight.Name = "PodWeight";
			this.PodWeight.Size = new System.Drawing.Size(51, 21);
			this.PodWeight.TabIndex = 11;
			// 
			// WeightNumPieces
			// 
			this.WeightNumPieces.Location = new System.Drawing.Point(8, 119);
			this.WeightNumPieces.Name = "WeightNumPieces";
			this.WeightNumPieces.Size = new System.Drawing.Size(220, 22);
			this.WeightNumPieces.TabIndex = 12;
			// 
			// btnJobs
			// 
			this.btnJobs.Location = new System.Drawing.Point(8, 148);
			this.btnJobs.Name = "btnJobs";
			this.btnJobs.Size = new System.Drawing.Size(59, 24);
			this.btnJobs.TabIndex = 13;
			this.btnJobs.Text = "Jobs";
			// 
			// btnSign
			// 
			this.btnSign.Location = new System.Drawing.Point(90, 148);
			this.btnSign.Name = "btnSign";
			this.btnSign.Size = new System.Drawing.Size(59, 24);
			this.btnSign.TabIndex = 14;
			this.btnSign.Text = "Sign";
			// 
			// btnPhoto
			// 
			this.btnPhoto.Location = new System.Drawing.Point(169, 148);
			this.btnPhoto.Name = "btnPhoto";
			this.btnPhoto.Size = new System.Drawing.Size(59, 24);
			this.btnPhoto.TabIndex = 15;
			this.btnPhoto.Text = "Photo";
			// 
			// cbPodName
			// 
			this.cbPodName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPodName.Enabled = false;
			this.cbPodName.Location = new System.Drawing.Point(84, 5);
			this.cbPodName.Name = "cbPodName";
			this.cbPodName.Size = new System.Drawing.Size(144, 22);
			this.cbPodName.TabIndex = 22;
			this.cbPodName.Visible = false;
			// 
			// PodUI
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.cbPodName);
			this.Controls.Add(this.btnPhoto);
			this.Controls.Add(this.btnSign);
			this.Controls.Add(this.btnJobs);
			this.Controls.Add(this.WeightNumPieces);
			this.Controls.Add(this.PodWeight);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.PodPieces);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.WaitTime);
			this.Controls.Add(this.lblWaitTime);
			this.Controls.Add(this.PodTime);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.PodDate);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tfPodName);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Name = "PodUI";
			this.Text = "POD";
			this.ResumeLayout(false);

		}

		public override void initState(IApplication app, int stateID, object stateConfig)
		{
			// Base initialisation runs first, then the handler reads the same config object.
			base.initState(app, stateID, stateConfig);
			dataHandler.loadStateConfig(stateConfig);
		}

		public override void enterState(object stateInput)
		{
			// The handler is given the input before base.enterState runs, so it already holds the
			// new values at that point.
			dataHandler.loadStateInput(stateInput);
			base.enterState(stateInput);
		}

		public override Object getStateOutput()
		{
			// Also kept in the stateOutput field; the Sign and Jobs handlers refresh it this way
			// before leaving the form.
			stateOutput = dataHandler.getStateOutput();
			return stateOutput;
		}
		
		protected override void createDataHandler()
		{
			// The null guard means repeated calls reuse the first handler and keep its state.
			if (dataHandler == null)
			{
				dataHandler = new PodHandler(app);
			}
		}

		protected override void createUI()
		{
			Text = dataHandler.getTitle();
			setButtonText("Back", "Enter");
            
			String[] podNames = null;
			{
				// The parameter is decoded and split on "+". For example, "A+B" becomes two name
				// choices.
				String podNameChoice = EcUtil.MobileDecode(ParameterSet.get(PARAM_DISPLAY_POD_CHOICES));
				if (!EcUtil.isNullEmpty(podNameChoice))
				{
					podNames = EcUtil.sSplit(podNameChoice, "+");
				}
			}
			// When choices exist, a drop-down list replaces the text box. The handler gets a
			// ChoiceBoxWrapper, so it reads the name the same way in both cases.
			if (podNames != null && podNames.Length > 0)
			{
				cbPodName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				cbPodName.BeginUpdate();
				for (int i = 0; i < podNames.Length; i++)
				{
					cbPodName.Items.Add(podNames[i]);
				}
				cbPodName.EndUpdate();
				
				tfPodName.Enabled = false;
				tfPodName.Visible = false;
				cbPodName.Enabled = true;
				cbPodName.Visible = true;
				
				dataHandler.tfPodName = new ChoiceBoxWrapper(cbPodName);
				// A carriage return in the active name control is handled like a scan.
				treatCarriageReturnAsScan(cbPodName);
				showInputPanelOnFocus(cbPodName);
			}
			else
			{
				cbPodName.Enabled = false;
				cbPodName.Visible = false;
				tfPodName.Enabled = true;
				tfPodName.Visible = true;
				
				dataHandler.tfPodName = new TextFieldWrapper(tfPodName);
				treatCarriageReturnAsScan(tfPodName);
				showInputPanelOnFocus(tfPodName);
			}
			
			dataHandler.tfPodPieces = new TextFieldWrapper(PodPieces);
			dataHandler.tfPodWeight = new TextFieldWrapper(PodWeight);
			dataHandler.dpPodDate = new DateTimePickerWrapper(PodDate, typeof(com.almevan.mobile.ui.IDatePicker));
			dataHandler.tpPodTime = new DateTimePickerWrapper(PodTime, typeof(com.almevan.mobile.ui.ITimePicker));
			// Wait time is shown in 24-hour "HH:mm" format, unlike the POD time picker.
			dataHandler.tpWaitTime = new DateTimePickerWrapper(WaitTime, typeof(com.almevan.mobile.ui.ITimePicker), "HH:mm");
			dataHandler.cbWeightNumPieces = new ChoiceBoxWrapper(WeightNumPieces);
			
			((TextFieldWrapper) dataHandler.tfPodPieces).setInputNonNegativeInteger();
			((TextFieldWrapper) dataHandler.tfPodWeight).setInputNumeric(2);
			
			// Must follow the wrapper assignments above, because it works through them. The
			// WeightNumPieces item count is checked only after it returns.
			dataHandler.initFields();

			if (WeightNumPieces.Items.Count > 0)
			{
				// Any selection change snaps back to the first item, which keeps the list
				// effectively read-only.
				this.WeightNumPieces.SelectedIndexChanged += new EventHandler((sender, e) =>
				{
					if (this.WeightNumPieces.SelectedIndex != 0)
					{
						this.WeightNumPieces.SelectedIndex = 0;
					}
				});
			}
			else
			{
				// An empty list is hidden rather than shown blank.
				this.WeightNumPieces.Visible = false;
			}

			// Date and time default to now. When the parameter is 0 they are locked to that value.
			PodDate.Value = DateTime.Now;
			PodTime.Value = DateTime.Now;
			if (ParameterSet.getInt(PARAM_ALLOW_CHANGING_POD_DATE_TIME) == 0)
			{
				PodDate.Enabled = false;
				PodTime.Enabled = false;
			}
			else
			{
				showInputPanelOnFocus(PodTime);
			}
			PodTime.ShowUpDown = true;

			// A non-zero value hides and disables the wait-time input.
			if (ParameterSet.getInt(PARAM_POD_WAIT_TIME_IS_POD_TIME) != 0)
			{
				lblWaitTime.Visible = false;
				WaitTime.Visible = false;
				WaitTime.Enabled = false;
			}
			// Wait time starts at Date.epoch and is edited with up/down arrows.
			WaitTime.Value = Date.epoch;
			WaitTime.ShowUpDown = true;
			
			if (ParameterSet.getInt(PARAM_REQUIRE_SIGNATURE_ON_POD) == NO_SIGNATURE_MODE)
			{
				btnSign.Visible = false;
				btnSign.Enabled = false;
			}
			else
			{
				// The state output is stored before the handler acts, so the current field values
				// go with stateConfig.
				this.btnSign.Click += new EventHandler((sender, e) =>
				{
					stateOutput = getStateOutput();
					dataHandler.signatureButtonPressed(stateConfig);
				});
			}
			
			IDevice device = app.getDevice();
			// The photo button is hidden when the device has no camera or the parameter equals 2.
			// Only a WindowsMobileDevice gets a working capture handler.
			if (!device.hasCamera() || ParameterSet.getInt(PARAM_HIDE_CAMERA) == 2)
			{
				btnPhoto.Visible = false;
				btnPhoto.Enabled = false;
			}
			else if (device is WindowsMobileDevice)
			{
				dataHandler.btnPhoto = new ButtonWrapper(btnPhoto);
				this.btnPhoto.Click += new EventHandler((sender, e) =>
				{
					// The captured photo's URI goes to the handler. If it is accepted, the full
					// photo URI string is copied into the input array.
					Uri photoURI = ((WindowsMobileDevice) device).capturePhoto(dataHandler.getPodPhotoFileName(false), "Photo POD");
					if (dataHandler.addPhoto(photoURI) && stateInput != null && stateInput is Object[] && ((Object[]) stateInput).Length > PHOTO_LIST_INPUT_INDEX)
					{
						((Object[])stateInput)[PHOTO_LIST_INPUT_INDEX] = dataHandler.getPhotoURIString();
					}
					// Redraws the form so the new photo appears in the list.
					showUI(true);
				});
			}
			else
			{
				btnPhoto.Visible = false;
				btnPhoto.Enabled = false;
			}
			
			ApplicationData data = app.getData();
            StopItem stopItem = data.getSelectedStop();
			// The Jobs button is active only in multiple-jobs mode and only when the selected stop
			// has more than one job stop.
			if (ParameterSet.getInt(PARAM_DELIVERED_BY_JOB) == POD_MODE_MULTIPLE_JOBS && stopItem.numJobStops > 1)
			{
				this.btnJobs.Click += new EventHandler((sender, e) =>
				{
					// Output is captured before the transition so the job state receives the
					// current entries.
					stateOutput = getStateOutput();
					app.transitionState(POD_JOB_STATE, stateConfig);
				});
			}
			else
			{
				btnJobs.Visible = false;
				btnJobs.Enabled = false;
			}

			// Width follows the screen on a device and is 240 otherwise. Height and gap scale by
			// the same ratio, and the pad sits just below the Sign button.
			signaturePad = new SignaturePad();
			signaturePad.setReadOnly(true);
			int formWidth = isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : BASE_DISPLAY_WIDTH;
			float displayHeightRatio = formWidth / (float) BASE_DISPLAY_WIDTH;
			int canvasHeight = (int) (displayHeightRatio * SIGNATURE_CANVAS_HEIGHT);
			int separatorY = (int) (displayHeightRatio * PHOTO_SEPARATOR_Y);
			signaturePad.Location = new Point(0, btnSign.Bottom + separatorY );
			signaturePad.Size = new Size(formWidth, canvasHeight);
			this.Controls.Add(signaturePad);
		}

		protected override void showUI(bool bSetVisible)
		{
			if (bSetVisible)
			{
				Text = dataHandler.getTitle();
				
				// Empty data and the blank-signature constant both hide the preview.
				if (!EcUtil.isNullEmpty(dataHandler.signatureData) && !dataHandler.signatureData.Equals(BLANK_SIGNATURE))
				{
					signaturePad.loadSignature(dataHandler.signatureData);
					signaturePad.Visible = true;
				}
				else
				{
					signaturePad.Visible = false;
				}
				
				// photoURIs may hold a single Uri or a Vector of them; each one is added again
				// after the old entries are cleared.
				removeAllPhotosFromUI();
				if (EcUtil.isInstanceOf(Types.URI_t, dataHandler.photoURIs))
				{
					addPhotoToUI((Uri) dataHandler.photoURIs);
				}
				else if (EcUtil.isInstanceOf(Types.Vector_t, dataHandler.photoURIs))
				{
					Vector photoURIs = (Vector) dataHandler.photoURIs;
					for (int i = 0; i < photoURIs.size(); i++)
					{
						addPhotoToUI((Uri) photoURIs.elementAt(i));
					}
				}
				
				// The name input gets focus whether it is the text box or the drop-down list.
				dataHandler.tfPodName.requestFocus();
			}
			
			base.showUI(bSetVisible);
		}

		public override void removePhoto(Uri photoURI)
		{
			dataHandler.removePhoto(photoURI, true);
		}

		/// <summary>
		/// Photos start one scaled separator below the signature pad when signatureData is
		/// non-empty, and below the Sign button otherwise. For example, a button bottom of 172 at
		/// ratio 1 gives 182.
		/// </summary>
		public override int getFirstPhotoY()
		{
			int formWidth = isMobileDevice() ? Screen.PrimaryScreen.Bounds.Width : BASE_DISPLAY_WIDTH;
			float displayHeightRatio = formWidth / (float) BASE_DISPLAY_WIDTH;
			int separatorY = (int) (displayHeightRatio * PHOTO_SEPARATOR_Y);
			
			int bottomY;
			if (!EcUtil.isNullEmpty(dataHandler.signatureData))
			{
				Rectangle r = signaturePad.Bounds;
				bottomY = r.Bottom;
			}
			else
			{
				bottomY = btnSign.Bounds.Bottom;
			}
			
			return bottomY + separatorY;
		}
		
		public override void onReadBarcode(String barcodeData)
		{
			// A scan fills the name field and marks it as scanned, but only when the base class
			// accepts barcodes now.
			if (canAcceptBarcode())
			{
				dataHandler.tfPodName.setText(barcodeData);
				dataHandler.bFromScanner = true;
			}
		}

		protected override void btnLeftClicked()
		{
			// The back soft button hands the form to the handler to abandon the POD.
			dataHandler.abandonPod(this);
		}

		protected override void btnRightClicked()
		{
			// The enter soft button submits the entered POD through the handler.
			dataHandler.processPod();
		}
	}
}
