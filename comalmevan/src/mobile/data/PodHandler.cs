using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Data handler of the proof of delivery screen, the last step of a stop completion. Its
	/// config is the bit mask of required input that ApplicationData's completion hands over.
	/// The entries travel as the state output (see the OUT_ slots) to the signature and job
	/// choice screens and back. Enter writes the POD onto the job stops being completed and
	/// completes them.
	/// </summary>
	public class PodHandler : SignatureCaptureHandler
	{
		// requiredAction bits, as set by ApplicationData's completion
		public const int REQUIRE_POD = 0x01;
		public const int REQUIRE_PIECES = 0x08;

		// Slots of the state output. 6 (signature) and 7 (photo list) are fixed by the signature
		// screen and by PodUI.
		public const int OUT_POD_NAME = 0;
		public const int OUT_PIECES = 1;
		public const int OUT_WEIGHT = 2;
		public const int OUT_POD_DATE = 3;
		public const int OUT_POD_TIME = 4;
		public const int OUT_WAIT_TIME = 5;
		public const int OUT_SIGNATURE = 6;
		public const int OUT_PHOTOS = 7;
		public const int OUT_FROM_SCANNER = 8;
		public const int OUT_SIZE = 9;

		public IDatePicker dpPodDate;
		public ITimePicker tpPodTime;
		public ITimePicker tpWaitTime;
		public IButton btnPhoto;
		// Set when the POD name came from the barcode scanner.
		public bool bFromScanner = false;

		protected int requiredAction = 0;

		public PodHandler(IApplication app) : base(app)
		{
		}

		public virtual string getTitle()
		{
			string title = "POD";
			StopItem stop = appData.getSelectedStop();
			if (stop != null)
			{
				title += " - " + stop.getName();
			}
			return title;
		}

		/// <summary>
		/// The config is an Integer holding the requiredAction mask.
		/// </summary>
		public virtual void loadStateConfig(object stateConfig)
		{
			if (EcUtil.isInstanceOf(Types.Integer_t, stateConfig))
			{
				requiredAction = ((Integer)stateConfig).intValue();
			}
		}

		/// <summary>
		/// Coming back from the signature or job choice screen, the input is this screen's own
		/// output, and the entries are put back. Any other input leaves the fields as initFields
		/// set them.
		/// </summary>
		public virtual void loadStateInput(object stateInput)
		{
			if (!EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				return;
			}
			object[] inputs = (object[])stateInput;
			if (EcUtil.arrayLength(inputs) != OUT_SIZE || !EcUtil.isInstanceOf(Types.Boolean_t, inputs[OUT_FROM_SCANNER]))
			{
				return;
			}

			setField(tfPodName, inputs[OUT_POD_NAME]);
			setField(tfPodPieces, inputs[OUT_PIECES]);
			setField(tfPodWeight, inputs[OUT_WEIGHT]);
			setField(dpPodDate, inputs[OUT_POD_DATE]);
			setField(tpPodTime, inputs[OUT_POD_TIME]);
			setField(tpWaitTime, inputs[OUT_WAIT_TIME]);
			if (EcUtil.isInstanceOf(Types.String_t, inputs[OUT_SIGNATURE]))
			{
				signatureData = (string)inputs[OUT_SIGNATURE];
			}
			if (EcUtil.isInstanceOf(Types.String_t, inputs[OUT_PHOTOS]))
			{
				photoURIs = PhotoDataHandler.parsePhotoURIString((string)inputs[OUT_PHOTOS]);
			}
			bFromScanner = (bool)inputs[OUT_FROM_SCANNER];
		}

		public virtual object getStateOutput()
		{
			object[] output = new object[OUT_SIZE];
			output[OUT_POD_NAME] = getField(tfPodName, "");
			output[OUT_PIECES] = getField(tfPodPieces, "");
			output[OUT_WEIGHT] = getField(tfPodWeight, "");
			output[OUT_POD_DATE] = getField(dpPodDate, (Date)null);
			output[OUT_POD_TIME] = getField(tpPodTime, (Date)null);
			output[OUT_WAIT_TIME] = getField(tpWaitTime, (Date)null);
			output[OUT_SIGNATURE] = signatureData;
			output[OUT_PHOTOS] = getPhotoURIString();
			output[OUT_FROM_SCANNER] = bFromScanner;
			return output;
		}

		/// <summary>
		/// A file name for the next POD photo, unique by the time it is taken; with bWithPath, the
		/// full path in the device's photo folder, where the camera puts it.
		/// </summary>
		public virtual string getPodPhotoFileName(bool bWithPath)
		{
			string fileName = "pod" + EcUtil.valueOf(EcUtil.currentTimeMillis()) + ".jpg";
			if (bWithPath)
			{
				Device device = (Device)Device.getDevice();
				fileName = device.getPhotoDir().getAbsolutePath() + device.getDirectorySeparatorChar() + fileName;
			}
			return fileName;
		}

		/// <summary>
		/// The signature screen gets this screen's config, so it can come back here with it.
		/// </summary>
		public virtual void signatureButtonPressed(object stateConfig)
		{
			app.transitionState(StateMachine.SIGNATURE_CAPTURE_STATE, stateConfig);
		}

		/// <summary>
		/// After a Yes, the stop is not completed: the photos taken here are deleted, the
		/// supplemental forms and documents pending for this completion are dropped, and the menu
		/// is shown.
		/// </summary>
		public virtual void abandonPod(IState state)
		{
			ButtonListener yesListener = delegate(object data)
			{
				removeAllPhotos(true);
				appData.removeAllPendingSupplementalForms();
				appData.removeAllPendingDocsToSend();
				app.transitionState(state, StateMachine.MENU_STATE, null);
			};
			app.showDialog(ApplicationData.DIALOG_ABANDON_POD, null, "Abandon POD?", new ButtonSpec.Yes(yesListener), ButtonSpec.No.NoOp);
		}

		/// <summary>
		/// Checks the entries, then completes every job stop being completed, writes the POD onto
		/// each one, queues the photos under the job stop IDs and goes to the send check, as the
		/// completion without POD does.
		/// </summary>
		public virtual void processPod()
		{
			string podName = getField(tfPodName, "").trim();
			string pieces = getField(tfPodPieces, "").trim();
			string weight = getField(tfPodWeight, "").trim();

			if ((requiredAction & REQUIRE_POD) != 0 && podName.length() == 0)
			{
				app.showOkDialog(ApplicationData.DIALOG_NO_POD_ENTERED, null, "Please enter the POD name");
				tfPodName.requestFocus();
				return;
			}
			if (tfPodPieces != null)
			{
				if ((requiredAction & REQUIRE_PIECES) != 0 && (pieces.length() == 0 || pieces.equals("0")))
				{
					app.showOkDialog(ApplicationData.DIALOG_PIECES_NOT_NUMBER, null, "Please enter the number of pieces");
					tfPodPieces.requestFocus();
					return;
				}
				if (pieces.length() > 0 && !isInteger(pieces))
				{
					app.showOkDialog(ApplicationData.DIALOG_PIECES_NOT_NUMBER, null, "Pieces must be a number");
					tfPodPieces.requestFocus();
					return;
				}
			}
			if (tfPodWeight != null && weight.length() > 0 && float.IsNaN(EcUtil.parseNumber(weight)))
			{
				app.showOkDialog(ApplicationData.DIALOG_WEIGHT_NOT_NUMBER, null, "Weight must be a number");
				tfPodWeight.requestFocus();
				return;
			}
			// Parameter 60 at 1 requires a signature (4 removes the Sign button); parameter 134 at
			// 1 requires a photo when the camera is offered (2 hides it).
			if (ParameterSet.getInt(ParameterSet.RequireSign) == 1 && EcUtil.isNullEmpty(signatureData))
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please capture a signature");
				return;
			}
			if (ParameterSet.getInt(ParameterSet.RequirePodPhoto) == 1 && btnPhoto != null && !havePhotos())
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please take a photo");
				return;
			}

			// A fake fix blocks the completion, as it does when no POD is needed.
			IGPS gps = app.getDevice().getGPS();
			GPSFix fix = (gps != null) ? gps.getLastKnownLocation() : null;
			if (fix != null && fix.bIsFakeLocation && !gps.allowFakeLocations())
			{
				app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", gps.getFakeLocationMessage());
				return;
			}

			string podDateTime = EcUtil.getDateTimeStr(getPodDateTime(), true);
			// Parameter 18 set means the wait time row is hidden, so none is recorded.
			string waitTime = (ParameterSet.getInt(ParameterSet.StopWaitTime) == 0) ? getField(tpWaitTime, "") : "";
			int canEdit = canEditPiecesWeight();
			string photos = getPhotoURIString();

			Vector vJobStops = new Vector();
			ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
			while (e.hasMoreElements())
			{
				vJobStops.addElement(e.nextElement());
			}
			e.release();

			string jobStopIDs = "";
			for (int i = 0; i < vJobStops.size(); i++)
			{
				JobStopItem js = (JobStopItem)vJobStops.elementAt(i);
				// Completion comes first, so the POD values below are the ones kept.
				appData.setJobStopComplete(js, fix);
				js.PodName = podName;
				js.PodSign = signatureData;
				js.PodPhoto = photos;
				js.PodDateTime = podDateTime;
				js.WaitTime = waitTime;
				if (EcUtil.isBitSetAtPosition(1, canEdit) && pieces.length() > 0)
				{
					js.Pieces = pieces;
				}
				if (EcUtil.isBitSetAtPosition(2, canEdit) && weight.length() > 0)
				{
					js.Weight = weight;
				}
				if (jobStopIDs.length() > 0)
				{
					jobStopIDs += PhotoInfo.ID_DELIMITER;
				}
				jobStopIDs += js.JobStopID;
			}

			if (havePhotos())
			{
				commitPhotosToSend(PhotoInfo.POD_PHOTO, jobStopIDs, true, !EcUtil.isNullEmpty(signatureData));
				appData.savePhotos();
			}

			// Parameter 5: 0, or bit 2 set, sends right after a completion.
			int ackSetting = ParameterSet.getInt(ParameterSet.UpdateMode);
			if (ackSetting == 0 || EcUtil.isBitSetAtPosition(2, ackSetting))
			{
				appData.bSendData = true;
			}
			appData.commitPendingSupplementalForms();
			appData.commitPendingDocsToSend();

			app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);
		}

		/// <summary>
		/// The date from the date picker and the time of day from the time picker; now when a
		/// picker is missing.
		/// </summary>
		protected virtual Date getPodDateTime()
		{
			DateTime now = DateTime.Now;
			Date podDate = getField(dpPodDate, (Date)null);
			Date podTime = getField(tpPodTime, (Date)null);
			DateTime day = (podDate != null) ? podDate.getDateTime().Date : now.Date;
			TimeSpan time = (podTime != null) ? podTime.getDateTime().TimeOfDay : now.TimeOfDay;
			return new Date(day.Add(time));
		}

		protected virtual bool isInteger(string s)
		{
			try
			{
				Integer.parseInt(s);
				return true;
			}
			catch (NumberFormatException)
			{
				return false;
			}
		}
	}
}
