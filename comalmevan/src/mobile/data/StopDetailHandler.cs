/*
 * Fills the tabs of a stop detail screen and wires its acknowledge and complete buttons, reading
 * the selected stop from shared application data through app and appData. The constructor records
 * in jobStopIndex the first entry of appData.vJobStops whose vStopIndex equals appData.iStopIndex,
 * and the job choice boxes, the Jobs tab and the selection helper all key off that index. Most
 * methods scan appData.vJobStops for the entries that belong to the selected stop. They branch on
 * whether an on-demand job exists for it; if one does, that job's first and last stops are shown
 * instead of the stop itself. The public label and button fields start null and are assigned from
 * outside, and every label text write goes through setLabelText, so unassigned labels are skipped.
 */
namespace com.almevan.mobile.data
{
	using System;
	using System.Collections;
	
	using IVisibility = com.almevan.mobile.ui.IVisibility;
	using ButtonListener = com.almevan.mobile.ui.ButtonListener;
	using ButtonSpec = com.almevan.mobile.ui.ButtonSpec;
	using IButton = com.almevan.mobile.ui.IButton;
	using IChoiceBox = com.almevan.mobile.ui.IChoiceBox;
	using ILabel = com.almevan.mobile.ui.ILabel;
	using Date = com.almevan.compatibility.java.Date;
	using Integer = com.almevan.compatibility.java.Integer;
	using Vector = com.almevan.compatibility.java.Vector;
	
	/// <summary>
	/// Stop detail screen logic built on DataHandler, whose app and appData members it uses
	/// throughout.
	/// </summary>
	public class StopDetailHandler:DataHandler
	{
		/// <summary>
		/// Index into appData.vJobStops of the first job stop at the selected stop, or -1 when none
		/// matched; the readers below range-check it before use.
		/// </summary>
		public int jobStopIndex = - 1;
		
		/// <summary>
		/// All widget fields start null; setLabelText ignores null labels, so a layout only has to
		/// assign the labels it actually shows.
		/// </summary>
		public ILabel stopName = null; //DC Tab A First Job
		public ILabel stopAddress = null; //DC Tab A First Job
		public ILabel stopCity = null; //DC Tab A First Job
		public ILabel stopZip = null; //DC Tab A First Job
		public ILabel stopRoom = null; //DC Tab A First Job
		public ILabel stopScheduledTime = null; //DC Tab A First Job
		public ILabel stopScheduledDate = null; //DC Tab A First Job
		public ILabel stopNameDL = null; //DC Tab A Last Job
		public ILabel stopAddressDL = null; //DC Tab A Last Job
		public ILabel stopCityDL = null; //DC Tab A Last Job
		public ILabel stopZipDL = null; //DC Tab A Last Job
		public ILabel stopRoomDL = null; //DC Tab A Last Job
		public ILabel stopScheduledTimeDL = null; //DC Tab A Last Job
		public ILabel stopScheduledDateDL = null; //DC Tab A Last Job
		public ILabel stopSee = null; //DC Tab A Other 	
		public ILabel stopPhone = null; //DC Tab A Other
		public ILabel stopEarly = null; //DC Tab A Other
		public ILabel stopLate = null; //DC Tab A Other
		public ILabel stopPieces = null; //DC Tab A Other
		public ILabel stopWeight = null; //DC Tab A Other
		public ILabel stopService = null; //DC Tab A Other
		public ILabel stopPriority = null; //DC Tab A Other
		public ILabel stopPackage = null; //DC Tab A Other
		public ILabel stopSite = null; //DC Tab A Other
		public IButton ackButton = null; //DC Tab A Other
		public IButton stopCompleteButton = null; //DC Tab A Other
		
		public ILabel jobsHeader = null; //DC Tab Jobs
		public IChoiceBox jobsCbJob = null; //DC Tab Jobs
		public ILabel jobsNamePU = null; //DC Tab Jobs
		public ILabel jobsAddressPU = null; //DC Tab Jobs
		public ILabel jobsCityPU = null; //DC Tab Jobs
		public ILabel jobsZipPU = null; //DC Tab Jobs
		public ILabel jobsRoomPU = null; //DC Tab Jobs
		public ILabel jobsScheduledTimePU = null; //DC Tab Jobs
		public ILabel jobsScheduledDatePU = null; //DC Tab Jobs
		public ILabel jobsIntermediateStops = null; //DC Tab Jobs
		public ILabel jobsNameDL = null; //DC Tab Jobs
		public ILabel jobsAddressDL = null; //DC Tab Jobs
		public ILabel jobsCityDL = null; //DC Tab Jobs
		public ILabel jobsZipDL = null; //DC Tab Jobs
		public ILabel jobsRoomDL = null; //DC Tab Jobs
		public ILabel jobsScheduledTimeDL = null; //DC Tab Jobs
		public ILabel jobsScheduledDateDL = null; //DC Tab Jobs
		
		public IChoiceBox moreCbJob = null; //DC Tab More
		public ILabel moreJob = null; //DC Tab More
		public ILabel moreAction = null; //DC Tab More
		public ILabel moreSee = null; //DC Tab More
		public ILabel morePhone = null; //DC Tab More
		public ILabel morePieces = null; //DC Tab More
		public ILabel moreWeight = null; //DC Tab More
		public ILabel moreService = null; //DC Tab More
		public ILabel morePriority = null; //DC Tab More
		public ILabel moreDescription = null; //DC Tab More
		public ILabel morePackageType = null; //DC Tab More
		public ILabel moreDriverPay = null; //DC Tab More
		public IChoiceBox notesCbJob = null; //DC Tab Notes
		public ILabel notesJob = null; //DC Tab Notes
		public ILabel notesAuthLabel = null; //DC Tab Notes
		public ILabel notesAuth = null; //DC Tab Notes
		public ILabel notesCustomer = null; //DC Tab Notes
		public ILabel notesCaller = null; //DC Tab Notes
		public ILabel notesCallerPhone = null; //DC Tab Notes
		public ILabel notesOrderAliasLabel = null; //DC Tab Notes
		public ILabel notesOrderAlias = null; //DC Tab Notes
		public ILabel notesALabel = null; //DC Tab Notes
		public ILabel notesA = null; //DC Tab Notes
		public ILabel notesBLabel = null; //DC Tab Notes
		public ILabel notesB = null; //DC Tab Notes
		public ILabel notesCLabel = null; //DC Tab Notes
		public ILabel notesC = null; //DC Tab Notes
		public ILabel notesDLabel = null; //DC Tab Notes
		public ILabel notesD = null; //DC Tab Notes
		public ILabel notesELabel = null; //DC Tab Notes
		public ILabel notesE = null; //DC Tab Notes
		
		public StopDetailHandler(IApplication app):base(app)
		{
			// The scan stops at the first match, so when several jobs share one stop, the earliest
			// entry in vJobStops becomes the default job. The index is not recomputed if
			// appData.iStopIndex changes later.
			for (int i = 0; i < appData.vJobStops.size(); i++)
			{
				JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(i);
				if (jsItem.vStopIndex == appData.iStopIndex)
				{
					jobStopIndex = i;
					break;
				}
			}
		}
		
		/// <summary>
		/// Returns the selected stop's address, or an empty string when no stop is selected.
		/// </summary>
		public virtual string getTitle()
		{
			string title = "";
			StopItem stopItem = app.getData().getSelectedStop();
			if (stopItem != null)
				title = stopItem.getAddress();
			return title;
		}

		/// <summary>
		/// Refills both job choice boxes; a null box is skipped.
		/// </summary>
		public virtual void  loadJobs()
		{
			loadJobs(moreCbJob);
			loadJobs(notesCbJob);
		}

		public virtual void  loadJobs(IChoiceBox cbJobs)
		{
			if (cbJobs != null)
			{
				// Clearing first keeps repeated calls from duplicating entries.
				cbJobs.deleteAll();
				// When an on-demand job exists, entries show only the job number; otherwise the
				// stop type is appended, so job 1042 with type P reads "1042 P".
				JobInfo onDemandJob = appData.getOnDemandJob(appData.iStopIndex);
				int onDemandIndex = 0;
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsItem.vStopIndex == appData.iStopIndex)
					{
						String jobText = jsItem.JobNumber;
						if (onDemandJob == null)
						{
							jobText += " " + jsItem.StopType;
						}
						// cbJobs.size() before the append is the position the new entry will take,
						// so this records where the jobStopIndex entry lands; if no entry matches,
						// index 0 is selected.
						if (jobStopIndex == i)
						{
							onDemandIndex = cbJobs.size();
						}
						// intData carries i, the position in appData.vJobStops, which
						// setCbJobSelectIndex compares with jobStopIndex.
						cbJobs.append(new EcListItem(jobText, i, null));
					}
				}
				cbJobs.setSelectedIndex(onDemandIndex);
			}
		}
		
		public virtual void  selectStop()
		{
			// Does nothing unless the MenuStopDetail parameter is 0.
			if (ParameterSet.getInt(ParameterSet.MenuStopDetail) == 0)
			{
				IGPS gps = app.getDevice().getGPS();
				GPSFix fix = gps != null ? gps.getLastKnownLocation() : null;
				// A fake fix blocks selection with a dialog when the GPS disallows fake locations;
				// with no GPS or no fix, the guard is passed.
				if (fix != null && fix.bIsFakeLocation && !gps.allowFakeLocations())
				{
					app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", gps.getFakeLocationMessage());
					return;
				}
				StopItem stop = appData.getSelectedStop();
				int arriveOption = ParameterSet.getInt(ParameterSet.ArriveLocationSendEvent);
				// Values below 2 send no arrive event. Exactly 2 always sends. Larger values are
				// read as bit flags per stop type: a "B" stop sends when either the pickup or the
				// delivery bit is set, and any other stop type sends nothing.
				if (arriveOption >= 2)
				{
					bool sendArrive = arriveOption == 2;
					if (!sendArrive)
					{
						if ("P".Equals(stop.StopType))
						{
							sendArrive = EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_PICKUP, arriveOption);
						}
						else if ("D".Equals(stop.StopType))
						{
							sendArrive = EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_DELIVERY, arriveOption);
						}
						else if ("B".Equals(stop.StopType))
						{
							sendArrive = EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_PICKUP, arriveOption) || EcUtil.isBitSetAtPosition(ArriveLocationHandler.GPS_EVENT_DELIVERY, arriveOption);
						}
					}
					if (sendArrive)
					{
						appData.sendGPSEvent(stop, "GPSArriveLocation", null, true, "StopSelected", false);
					}
				}
				// check late stop status
				bool lateAlert = false;
				// Stops at the first late job; isLate(LateReasonHandler.TRIGGER_STOP_SELECTED) decides
				// whether LATE_REASON_STATE is entered instead of MENU_STATE.
				for (int i = 0; !lateAlert && i < stop.vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem) stop.vJobStops.elementAt(i);
					lateAlert = jsItem.isLate(LateReasonHandler.TRIGGER_STOP_SELECTED);
				}
				// Exactly one transition is made: to the late reason state, carrying the trigger,
				// or otherwise to the menu.
				if (lateAlert)
					app.transitionState(StateMachine.LATE_REASON_STATE, new Integer(LateReasonHandler.TRIGGER_STOP_SELECTED));
				else
					app.transitionState(StateMachine.MENU_STATE);
			}
		}
		
		/// <summary>
		/// A null label is ignored and null text becomes an empty string, so a null field clears
		/// the label rather than leaving a previous value.
		/// </summary>
		protected virtual void  setLabelText(ILabel lbl, string text)
		{
			if (lbl != null)
				lbl.setText(text != null ? text : "");
		}

		/// <summary>
		/// Colors a job label through appData.getJobColor using the parameterless getOnDemandJob,
		/// not the stop-indexed overload; if either argument is null, nothing happens.
		/// </summary>
		public virtual void  setJobColor(JobStopItem jsItem, ILabel jobLabel)
		{
			if (jsItem != null && jobLabel != null)
			{
				JobInfo job = appData.getOnDemandJob();
				int jobColor = appData.getJobColor(jsItem, job);
				jobLabel.setTextColor(jobColor);
			}
		}

		public virtual void  initButtons()
		{

			// StopDetailInfoTabButtons is read as bits: position 1 governs the acknowledge button
			// and position 2 the complete button.
			int ackStopFunction = ParameterSet.getInt(ParameterSet.StopDetailInfoTabButtons);
			bool ackStopStatus = EcUtil.isBitSetAtPosition(1, ackStopFunction);
			
			bool ackStopEnable = false;
			bool pieceInfoEnablePickup = false;
			
			// The scan is skipped when neither result can matter, because ackStopEnable needs bit
			// 1 and pieceInfoEnablePickup is only consulted when ClearStopAutoPodIfPieces is 0.
			if (ackStopStatus || ParameterSet.getInt(ParameterSet.ClearStopAutoPodIfPieces) == 0)
			{
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsItem.vStopIndex == appData.iStopIndex)
					{
						if (ackStopStatus)
						{
							// Acknowledge is offered when any job stop at this stop has status N
							// or Q.
							if ("N".Equals(jsItem.JobStopStatus) || "Q".Equals(jsItem.JobStopStatus))
							{
								ackStopEnable = true;
							}
						}
						// Any job stop at the stop that carries pieces sets the flag.
						if (jsItem.vPieces.size() > 0)
						{
							pieceInfoEnablePickup = true;
						}
					}
				}
			}
			
			if (ackButton != null)
			{
				if (ackStopEnable)
				{
					// set Ack button listener
					ButtonListener ackStopButtonListener = new ButtonListener((object data) =>
					{
						appData.processAckStop();
					});
					ackButton.setListener(ackStopButtonListener);
				}
				else
				{
					// disable Ack button
					ackButton.setEnabled(false);
					// If bit 1 is set but no job is in status N or Q, the button stays visible but
					// disabled; if bit 1 is clear, it is also hidden when the widget supports
					// visibility.
					if (!EcUtil.isBitSetAtPosition(1, ackStopFunction) && ackButton is IVisibility)
						((IVisibility) ackButton).setVisible(false);
				}
			}
			
			// Everything below concerns only the complete button.
			if (stopCompleteButton == null)
				return;
			JobInfo onDemandJob = appData.getOnDemandJob(appData.iStopIndex);
			
			// check for Custom action button label
			String customActionText = "";
			String customSecondLabel = "";
			// The decoded parameter has the form action=label. For example, "Clear=Clear Stop"
			// gives action "Clear" and button label "Clear Stop", while "Clear" alone uses "Clear"
			// for both. Both parts are trimmed.
			String customString = EcUtil.MobileDecode(ParameterSet.get(ParameterSet.ClearStopAutoPodName));
			if (!EcUtil.isNullEmpty(customString))
			{
				String[] customArray = EcUtil.sSplit(customString, "=");
				if (EcUtil.arrayLength((System.Object[]) customArray) > 0)
				{
					customActionText = customArray[0] != null ? customArray[0].Trim() : "";
				}
				if (EcUtil.arrayLength((System.Object[]) customArray) > 1)
				{
					customSecondLabel = customArray[1] != null ? customArray[1].Trim() : "";
				}
				if (EcUtil.isNullEmpty(customSecondLabel))
				{
					customSecondLabel = customActionText;
				}
			}
			// Label priority is the custom label first, then "Delivered" or "Picked Up" from the
			// status of the on-demand job's first stop, then "Depart Location" when
			// MenuDepartLocation is positive, and otherwise the button keeps its existing text.
			if (!EcUtil.isNullEmpty(customActionText))
			{
				// stopCompleteButton is known to be non-null here and below, as a screen without
				// it returns above.
				stopCompleteButton.setText(customSecondLabel);
			}
			else if (onDemandJob != null)
			{
				JobStopInfo jsItem = onDemandJob.getFirstJobStop(appData);
				if (jsItem != null)
				{
					stopCompleteButton.setText(jsItem.JobStopStatus.Equals("C")?"Delivered":"Picked Up");
				}
			}
			else if (ParameterSet.getInt(ParameterSet.MenuDepartLocation) > 0)
			{
				stopCompleteButton.setText("Depart Location");
			}
			
			// Enable rules apply in order. With bit 2 clear the button is disabled and hidden. An
			// enabled acknowledge button disables it unless a custom action is set. Pieces present
			// with ClearStopAutoPodIfPieces at 0 also disable it. Only otherwise is a listener
			// attached.
			if (!EcUtil.isBitSetAtPosition(2, ackStopFunction))
			{
				stopCompleteButton.setEnabled(false);
				if (stopCompleteButton is IVisibility)
					((IVisibility) stopCompleteButton).setVisible(false);
			}
			else if (ackStopEnable && String.Empty.Equals(customActionText))
			{
				// disable Complete button if Ack button is enabled
				stopCompleteButton.setEnabled(false);
			}
			else if (pieceInfoEnablePickup && ParameterSet.getInt(ParameterSet.ClearStopAutoPodIfPieces) == 0)
			{
                // disable Complete button if piece input is enabled
                stopCompleteButton.setEnabled(false);
			}
			else
			{
				// set Complete button listener
				ButtonListener completeStopButtonListener = new ButtonListener((object data) =>
				{
					// A non-empty string data argument selects the auto-POD clear path; anything
					// else takes the normal completion path.
					string autoPodName = data is string ? (string) data : "";
					if (EcUtil.isNullEmpty(autoPodName))
					{
						// The current button text is passed along. Completion continues only when
						// checkArriveLocation returns true, and then passes the proximity check
						// before checkChooseStopComplete runs.
						if (appData.checkArriveLocation(appData.getSelectedStop(), stopCompleteButton.getText()))
						{
							ButtonListener chooseCompleteListener = new ButtonListener((object data2) =>
							{
								appData.checkChooseStopComplete();
							});
							appData.checkProximity(ApplicationData.PROXIMITY_STOP_COMPLETE, appData.getSelectedStop(), chooseCompleteListener, null);
						}
					}
					else
					{
						// Runs only after the user answers Yes in the Clear Stop dialog.
						ButtonListener clearStopListener = new ButtonListener((object data2) =>
						{
							IGPS gps = app.getDevice().getGPS();
							GPSFix fix = gps != null ? gps.getLastKnownLocation() : null;
							// The fake location guard is checked again at confirmation, using the
							// fix read at that moment.
							if (fix != null && fix.bIsFakeLocation && !gps.allowFakeLocations())
							{
								app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", gps.getFakeLocationMessage());
								return;
							}
							// One timestamp is taken before the loop, so every job stop at this
							// stop gets the same POD time.
							Date now = new Date();
							for (int i = 0; i < appData.vJobStops.size(); i++)
							{
								JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(i);
								if (jsItem.vStopIndex == appData.iStopIndex)
								{
									// Each job stop at the selected stop is completed with the
									// fix, which may be null. It is then given the custom action
									// text as POD name, with signature and photo cleared.
									appData.setJobStopComplete(jsItem, fix);
									jsItem.PodName = autoPodName;
									jsItem.PodSign = "";
									jsItem.PodPhoto = null;
									jsItem.PodDateTime = EcUtil.getDateTimeStr(now, true);
								}
							}
							// Data is flagged for sending when UpdateMode is 0 or has bit 2 set;
							// the transition to the check-send state happens either way.
							int sendOption = ParameterSet.getInt(ParameterSet.UpdateMode);
							if (sendOption == 0)
							{
								appData.bSendData = true;
							}
							else if (EcUtil.isBitSetAtPosition(2, sendOption))
							{
								appData.bSendData = true;
							}
							app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);
						});
						app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_STOP, null, "Clear Stop?", new ButtonSpec.Yes(clearStopListener), ButtonSpec.No.NoOp);
					}
				});
                // customActionText is stored as the button's data; the listener above branches on
                // a string data argument, with an empty one meaning the normal path.
                stopCompleteButton.setData(customActionText);
				stopCompleteButton.setListener(completeStopButtonListener);
			}
		}

		/// <summary>
		/// Moves the choice box to the entry whose intData equals jobStopIndex. Returns true only
		/// when the selection changed. It returns false when the box is null, already sits on that
		/// entry, holds a selection that is not an EcListItem, or has no matching entry.
		/// </summary>
		public virtual bool setCbJobSelectIndex(IChoiceBox cbJob)
		{
			bool done = false;
			if (cbJob != null)
			{
				Object sel = cbJob.getSelectedObject();
				if (sel is EcListItem && jobStopIndex != ((EcListItem)sel).intData)
				{
					for (int i = 0; i < cbJob.size(); i++)
					{
						sel = cbJob.getObject(i);
		                if (sel is EcListItem && jobStopIndex == ((EcListItem)sel).intData)
						{
							cbJob.setSelectedIndex(i);
							done = true;
							break;
						}
					}
				}
			}
			return done;
		}

		public virtual void  setTabInfoValues()
		{
			// Passing no pickup label means the "Pickup [Done]" marker is never written on this
			// path.
			setTabInfoValues(null);
		}

		public virtual void  setTabInfoValues(ILabel lblPickup)
		{
			// With an on-demand job, the first-job labels show its first stop and the last-job
			// labels its last stop, colored by getTimeColors entries 0 and 1. Without one, the
			// selected stop fills the first-job labels and setTabInfoExtra adds summary fields;
			// the extra fields are refreshed only on that path.
			JobInfo onDemandJob = appData.getOnDemandJob(appData.iStopIndex);
			if (onDemandJob != null)
			{
				int[] timeColors = appData.getTimeColors(onDemandJob);
				
				JobStopInfo jsFirst = onDemandJob.getFirstJobStop(appData);
				if (jsFirst != null)
				{
					// Status C on the first stop marks the pickup as done on lblPickup, if one was
					// given.
					bool startStop = jsFirst.JobStopStatus.Equals("C");
					if (startStop)
						setLabelText(lblPickup, "Pickup [Done]");
					setLabelText(stopName, jsFirst.getName());
					setLabelText(stopAddress, jsFirst.getAddress());
					String state = jsFirst.getState();
					// City and state join as "City, ST", so "Springfield" and "IL" give
					// "Springfield, IL"; an empty state leaves just the city.
					setLabelText(stopCity, jsFirst.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
					setLabelText(stopZip, jsFirst.getZip());
					if (jsFirst is JobStopItem)
						setLabelText(stopRoom, ((JobStopItem) jsFirst).Room);
					setLabelText(stopScheduledDate, jsFirst.ScheduledDate);
					stopScheduledDate.setTextColor(timeColors[0]);
					// Without a separate time label, the date label is overwritten with the date
					// and time joined by a space.
					if (stopScheduledTime != null)
					{
						setLabelText(stopScheduledTime, jsFirst.ScheduledTime);
						stopScheduledTime.setTextColor(timeColors[0]);
					}
					else
					{
						setLabelText(stopScheduledDate, jsFirst.ScheduledDate + " " + jsFirst.ScheduledTime);
					}
				}
				JobStopInfo jsLast = onDemandJob.getLastJobStop(appData);
				if (jsLast != null)
				{
					setLabelText(stopNameDL, jsLast.getName());
					setLabelText(stopAddressDL, jsLast.getAddress());
					String state = jsLast.getState();
					setLabelText(stopCityDL, jsLast.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
					setLabelText(stopZipDL, jsLast.getZip());
					if (jsLast is JobStopItem)
						setLabelText(stopRoomDL, ((JobStopItem) jsLast).Room);
					setLabelText(stopScheduledDateDL, jsLast.ScheduledDate);
					stopScheduledDateDL.setTextColor(timeColors[1]);
					if (stopScheduledTimeDL != null)
					{
						setLabelText(stopScheduledTimeDL, jsLast.ScheduledTime);
						stopScheduledTimeDL.setTextColor(timeColors[1]);
					}
					else
					{
						setLabelText(stopScheduledDateDL, jsLast.ScheduledDate + " " + jsLast.ScheduledTime);
					}
				}
			}
			else
			{
				StopItem stop = appData.getSelectedStop();
				if (stop != null)
				{
					setLabelText(stopName, stop.getName());
					setLabelText(stopAddress, stop.getAddress());
					String state = stop.getState();
					setLabelText(stopCity, stop.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
					setLabelText(stopZip, stop.getZip());
					setLabelText(stopRoom, stop.Room);
					setLabelText(stopScheduledDate, stop.ScheduledDate);
					// getTimeColor on the stop yields one color, used for both date and time.
					int color = appData.getTimeColor(stop);
					stopScheduledDate.setTextColor(color);
					if (stopScheduledTime != null)
					{
						setLabelText(stopScheduledTime, stop.ScheduledTime);
						stopScheduledTime.setTextColor(color);
					}
					else
					{
						setLabelText(stopScheduledDate, stop.ScheduledDate + " " + stop.ScheduledTime);
					}
					setTabInfoExtra();
				}
			}
		}

		/// <summary>
		/// Fills caller-supplied labels from the selected stop, as the non-on-demand branch above
		/// does, then refreshes the extra info on this handler's own stop labels.
		/// </summary>
		public virtual void  setTabInfoValues(ILabel tfName, ILabel tfAddress, ILabel tfCity, ILabel tfZip, ILabel tfRoom, ILabel tfScheduledDate, ILabel tfScheduledTime)
		{
			StopItem stop = appData.getSelectedStop();
			if (stop != null)
			{
				setLabelText(tfName, stop.getName());
				setLabelText(tfAddress, stop.getAddress());
				String state = stop.getState();
				setLabelText(tfCity, stop.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
				setLabelText(tfZip, stop.getZip());
				setLabelText(tfRoom, stop.Room);
				setLabelText(tfScheduledDate, stop.ScheduledDate);
				int color = appData.getTimeColor(stop);
				tfScheduledDate.setTextColor(color);
				if (tfScheduledTime != null)
				{
					setLabelText(tfScheduledTime, stop.ScheduledTime);
					tfScheduledTime.setTextColor(color);
				}
				else
				{
					setLabelText(tfScheduledDate, stop.ScheduledDate + " " + stop.ScheduledTime);
				}
				setTabInfoExtra();
			}
		}

		//
		// Extra Stop Detail info such as Job "See", package types, weights, early/late
		//
		protected virtual void  setTabInfoExtra()
		{
			// Defaults mean no data. early starts at 0 and late at Int64.MaxValue, so the first
			// parsed time always replaces them, and the output code tests against these bounds.
			String see = "";
			String phone = "";
			long early = 0;
			long late = Int64.MaxValue;
			String pieces = "";
			String weight = "";
			String service = "";
			String priority = "";
			String packageType = "";
			String siteCode = "";
			// Sentinel text: once a field holds it, later jobs no longer change that field.
			String MULTIPLE_VALUES = "Multiple: see More/Jobs tabs";
			
			// A value of 0 or less leaves every extra label empty. The value 1 enables see, early,
			// late, pieces, weight and site code. Service, package type, priority and phone appear
			// only when their bit positions 7, 8, 10 and 11 are set.
			int stopInfoOption = ParameterSet.getInt(ParameterSet.StopDetailInfoTabExtra);
			if (stopInfoOption > 0)
			{
				int numJobs = 0;
				// Four slots filled by getPiecesWeight; the output adds slots 0 and 1 as pieces
				// and slots 2 and 3 as weight. The same array is passed for every job.
				float[] totals = new float[4];
				// Created only once a second distinct site code appears.
				Hashtable ht = null;
				
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsItem.vStopIndex == appData.iStopIndex)
					{
						numJobs++;
						
						if (EcUtil.isBitSetAtPosition(2, stopInfoOption) || stopInfoOption == 1)
						{
							// The first non-empty See is kept. A later one that differs ignoring
							// case turns the field into MULTIPLE_VALUES, while "Dock" and "DOCK"
							// keep the first.
							if (!EcUtil.isNullEmpty(jsItem.See) && !MULTIPLE_VALUES.Equals(see))
							{
								if (see.Length == 0)
								{
									see = jsItem.See != null ? jsItem.See : "";
								}
								else if (String.Compare(jsItem.See, see, true) != 0)
								{
									see = MULTIPLE_VALUES;
								}
							}
						}
						if (EcUtil.isBitSetAtPosition(3, stopInfoOption) || stopInfoOption == 1)
						{
							// Keeps the latest early time across jobs; early times of 09:00 and
							// 10:30 give 10:30. Both date and time must be present and must parse.
							if (!EcUtil.isNullEmpty(jsItem.EarlyDate) && !EcUtil.isNullEmpty(jsItem.EarlyTime))
							{
								Date earlyDateTime = EcUtil.parseDateTimeStr(jsItem.EarlyDate + " " + jsItem.EarlyTime);
								if (earlyDateTime != null && earlyDateTime.getTime() > early)
								{
									early = earlyDateTime.getTime();
								}
							}
						}
						if (EcUtil.isBitSetAtPosition(4, stopInfoOption) || stopInfoOption == 1)
						{
							// Keeps the earliest late time across jobs; late times of 17:00 and
							// 15:00 give 15:00.
							if (!EcUtil.isNullEmpty(jsItem.LateDate) && !EcUtil.isNullEmpty(jsItem.LateTime))
							{
								Date lateDateTime = EcUtil.parseDateTimeStr(jsItem.LateDate + " " + jsItem.LateTime);
								if (lateDateTime != null && lateDateTime.getTime() < late)
								{
									late = lateDateTime.getTime();
								}
							}
						}
						if (EcUtil.isBitSetAtPosition(5, stopInfoOption) || EcUtil.isBitSetAtPosition(6, stopInfoOption) || stopInfoOption == 1)
						{
							// gets data for both Pieces and Weight, then you check bits before output use
							appData.getPiecesWeight(jsItem, totals, null, false);
						}
						if (EcUtil.isBitSetAtPosition(7, stopInfoOption) && !MULTIPLE_VALUES.Equals(service))
						{
		            		// An empty service is replaced by the next job's value. Once set,
		            		// however, a later job with an empty or null service compares as
		            		// different and yields MULTIPLE_VALUES.
		            		if (service.Length == 0)
							{
								service = jsItem.getService() != null ? jsItem.getService() : "";
							}
							else if (String.Compare(service, jsItem.getService(), true) != 0)
							{
								service = MULTIPLE_VALUES;
							}
						}
						// Descriptions are compared, so two IDs sharing a description count as one
						// value; IDs with no package type entry are skipped.
						if (EcUtil.isBitSetAtPosition(8, stopInfoOption) && !EcUtil.isNullEmpty(jsItem.packageTypeID) && !MULTIPLE_VALUES.Equals(packageType))
						{
							PackageTypeItem type = ParameterSet.getCurrent().getPackageType(jsItem.packageTypeID);
							if (type != null)
							{
				        		if (packageType.Length == 0)
								{
									packageType = type.Description != null ? type.Description : "";
								}
								else if (String.Compare(packageType, type.Description, true) != 0)
								{
									packageType = MULTIPLE_VALUES;
								}
							}
						}
						if (EcUtil.isBitSetAtPosition(9, stopInfoOption) || stopInfoOption == 1)
						{
							if (!EcUtil.isNullEmpty(jsItem.siteCode))
							{
								// assume no duplicate site codes
								String sc = jsItem.siteCode.Trim();
								// Until the table exists, duplicates are tested against the single
								// stored code ignoring case. After that, lookups use the
								// Hashtable's string keys, which compare with case. For example,
								// "A1", "B2", "A1" gives "A1; B2".
								bool find = (ht == null) ? String.Compare(sc, siteCode, true) == 0 : ht.ContainsKey(sc);
								if (!find)
								{
									if (siteCode.Length > 0)
									{
										// The first code is seeded into the table when the second
										// distinct one arrives, so every listed code is tracked.
										if (ht == null)
										{
											ht = new Hashtable();
											ht[siteCode] = siteCode;
										}
										siteCode += "; ";
									}
									siteCode += sc;
									if (ht != null)
									{
										ht[sc] = sc;
									}
								}
							}
						}
						if (EcUtil.isBitSetAtPosition(10, stopInfoOption) && !EcUtil.isNullEmpty(jsItem.OrderPriorityID) && !MULTIPLE_VALUES.Equals(priority))
						{
							// Priority compares description text: the first non-empty value is
							// kept, and any case-insensitive difference gives MULTIPLE_VALUES.
							String orderPriority = jsItem.getOrderPriorityDescription(true);
							if (EcUtil.isNullEmpty(priority))
							{
								priority = orderPriority;
							}
							else if (String.Compare(priority, orderPriority, true) != 0)
							{
								priority = MULTIPLE_VALUES;
							}
				        }
						if (EcUtil.isBitSetAtPosition(11, stopInfoOption) && !EcUtil.isNullEmpty(jsItem.Phone) && !MULTIPLE_VALUES.Equals(phone))
						{
							if (EcUtil.isNullEmpty(phone))
							{
								phone = EcUtil.convertNull(jsItem.Phone);
							}
							else if (String.Compare(phone, jsItem.Phone, true) != 0)
							{
								phone = MULTIPLE_VALUES;
							}
						}
					}
				}
				if (ht != null)
				{
				    ht.Clear();
				}
				// Pieces are cast to int, which truncates fractions. The job count suffix appears
				// only for more than one job; totals of 3 and 2 over two jobs give "5 total (2
				// jobs)".
				if (EcUtil.isBitSetAtPosition(5, stopInfoOption) || EcUtil.isBitSetAtPosition(6, stopInfoOption) || stopInfoOption == 1)
				{
					if (totals.Length > 3)
					{
						String numJobsStr = numJobs > 1 ? " (" + EcUtil.valueOf(numJobs) + " jobs)" : "";
						if (EcUtil.isBitSetAtPosition(5, stopInfoOption) || stopInfoOption == 1)
						{
							pieces = EcUtil.valueOf((int)(totals[0] + totals[1])) + " total" + numJobsStr;
						}
						if (EcUtil.isBitSetAtPosition(6, stopInfoOption) || stopInfoOption == 1)
						{
							weight = EcUtil.valueOf(totals[2] + totals[3]) + " total" + numJobsStr;
						}
					}
				}
			}

			setLabelText(stopSee, see);
			setLabelText(stopPhone, phone);
			// An early of 0 means no early time parsed, and a late still at Int64.MaxValue means
			// no late time parsed; either case clears its label.
			if (early > 0)
			{
                Date earlyDate = new Date(early);
                setLabelText(stopEarly, EcUtil.getDateStr(earlyDate, false) + " " + EcUtil.getTimeStr(earlyDate, false, true));
			}
			else
			{
				setLabelText(stopEarly, "");
			}
			if (late < Int64.MaxValue)
			{
                Date lateDate = new Date(late);
                setLabelText(stopLate, EcUtil.getDateStr(lateDate, false) + " " + EcUtil.getTimeStr(lateDate, false, true));
			}
			else
			{
				setLabelText(stopLate, "");
			}
			setLabelText(stopPieces, pieces);
			setLabelText(stopWeight, weight);
			setLabelText(stopService, service);
			setLabelText(stopPriority, priority);
			setLabelText(stopPackage, packageType);
			setLabelText(stopSite, siteCode);
		}

		//
		// Return Vector of JobStopItem and JobStopInfo for Jobs tab
		//
		public virtual Vector getJobStopsForSelectedJob()
		{
			// Empty when jobStopIndex is out of range, the job is unknown, or the job has no stop
			// array; otherwise holds each stop of the job in array order, as returned by
			// getJobStop.
			Vector vJobStops = new Vector();
			if (0 <= jobStopIndex && jobStopIndex < appData.vJobStops.size())
			{
				JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(jobStopIndex);
				JobInfo job = appData.getJob(jsItem.JobID);
				if (job != null && job.aJobStops != null)
				{
					int n = EcUtil.arrayLength((System.Object[]) job.aJobStops);
					for (int i = 0; i < n; i++)
					{
						vJobStops.addElement(job.getJobStop(appData, i));
					}
				}
			}
			return vJobStops;
		}

		public virtual void  setTabJobsValues()
		{
			// The job shown is looked up by the JobID of the entry at jobStopIndex, not through
			// getOnDemandJob.
			if (0 <= jobStopIndex && jobStopIndex < appData.vJobStops.size())
			{
				JobStopItem jsItem = (JobStopItem) appData.vJobStops.elementAt(jobStopIndex);
				JobInfo onDemandJob = appData.getJob(jsItem.JobID);
				if (onDemandJob != null)
				{
					StopItem stop = appData.getSelectedStop();
					// The header count comes from the selected stop's numJobStops.
					String jobsTitle = "There are " + EcUtil.valueOf(stop.numJobStops) + " Jobs at this Stop";
					setLabelText(jobsHeader, jobsTitle);
					
					int[] timeColors = appData.getTimeColors(onDemandJob);
					
					JobStopInfo jsFirst = onDemandJob.getFirstJobStop(appData);
					if (jsFirst != null)
					{
						setLabelText(jobsNamePU, jsFirst.getName());
						setLabelText(jobsAddressPU, jsFirst.getAddress());
						String state = jsFirst.getState();
						setLabelText(jobsCityPU, jsFirst.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
						setLabelText(jobsZipPU, jsFirst.getZip());
						if (jsFirst is JobStopItem)
							setLabelText(jobsRoomPU, ((JobStopItem) jsFirst).Room);
						setLabelText(jobsScheduledDatePU, jsFirst.ScheduledDate);
						jobsScheduledDatePU.setTextColor(timeColors[0]);
						if (jobsScheduledTimePU != null)
						{
							setLabelText(jobsScheduledTimePU, jsFirst.ScheduledTime);
							jobsScheduledTimePU.setTextColor(timeColors[0]);
						}
						else
						{
							setLabelText(jobsScheduledDatePU, jsFirst.ScheduledDate + " " + jsFirst.ScheduledTime);
						}
					}

					// Counts the stops between the first and last. A job with 4 stops shows "2
					// Intermediate Stops"; with 2 or fewer, the label is hidden if assigned.
					int numIS = onDemandJob.numJobStops - 2;
					if (numIS > 0)
						setLabelText(jobsIntermediateStops, EcUtil.valueOf(numIS) + " Intermediate Stops");
					else if (jobsIntermediateStops != null)
						jobsIntermediateStops.setVisible(false);
					
					JobStopInfo jsLast = onDemandJob.getLastJobStop(appData);
					if (jsLast != null)
					{
						setLabelText(jobsNameDL, jsLast.getName());
						setLabelText(jobsAddressDL, jsLast.getAddress());
						String state = jsLast.getState();
						setLabelText(jobsCityDL, jsLast.getCity() + (!EcUtil.isNullEmpty(state)?", "+state:""));
						setLabelText(jobsZipDL, jsLast.getZip());
						if (jsLast is JobStopItem)
							setLabelText(jobsRoomDL, ((JobStopItem) jsLast).Room);
						setLabelText(jobsScheduledDateDL, jsLast.ScheduledDate);
						jobsScheduledDateDL.setTextColor(timeColors[1]);
						if (jobsScheduledTimeDL != null)
						{
							setLabelText(jobsScheduledTimeDL, jsLast.ScheduledTime);
							jobsScheduledTimeDL.setTextColor(timeColors[1]);
						}
						else
						{
							setLabelText(jobsScheduledDateDL, jsLast.ScheduledDate + " " + jsLast.ScheduledTime);
						}
					}
				}
			}
		}

		public virtual void  setTabMoreValues(JobStopItem jsItem)
		{
			// With an on-demand job, the action is "Pickup" until its first stop has status C,
			// then "Deliver", with See and phone taken from the last stop. Otherwise stop type P,
			// D or B picks the action, and See and phone come from jsItem. Phone is shown only
			// when DisplayPhone is positive.
			if (jsItem != null)
			{
				String action = "";
				JobInfo onDemandJob = appData.getOnDemandJob(appData.iStopIndex);
				if (onDemandJob != null)
				{
					JobStopInfo jsFirst = onDemandJob.getFirstJobStop(appData);
					action = "Pickup";
					if (jsFirst.JobStopStatus.Equals("C"))
					{
						action = "Deliver";
						jsFirst = onDemandJob.getLastJobStop(appData);
					}
					if (jsFirst is JobStopItem)
					{
						setLabelText(moreSee, ((JobStopItem) jsFirst).See);
						setLabelText(morePhone, ParameterSet.getInt(ParameterSet.DisplayPhone) > 0 ? ((JobStopItem) jsFirst).Phone : "");
					}
				}
				else
				{
					if (jsItem.StopType.Equals("P"))
					{
						action = "Pickup";
					}
					else if (jsItem.StopType.Equals("D"))
					{
						action = "Deliver";
					}
					else if (jsItem.StopType.Equals("B"))
					{
						action = "Deliver and Pickup";
					}
					setLabelText(moreSee, jsItem.See);
					setLabelText(morePhone, ParameterSet.getInt(ParameterSet.DisplayPhone) > 0 ? jsItem.Phone : "");
				}
				setLabelText(moreAction, action);
				setJobColor(jsItem, moreAction);
				
				// Called with a null array here. Pieces need at least two entries and weight four;
				// otherwise those labels are left unchanged.
				float[] totals = appData.getPiecesWeight(jsItem, null, null, false);

				if (EcUtil.arrayLength(totals) > 1)
				{
					String pieces = "";
					// When both pickup and delivery counts are present, 3 and 2 give "PU: 3  DL:
					// 2". A single count shows just its number, and none leaves the label empty.
					if (totals[0] > 0 && totals[1] > 0)
					{
						pieces = "PU: " + EcUtil.valueOf((int)totals[0]) + "  DL: " + EcUtil.valueOf((int)totals[1]);
					}
					else if (totals[0] > 0)
					{
						pieces = EcUtil.valueOf((int)totals[0]);
					}
					else if (totals[1] > 0)
					{
						pieces = EcUtil.valueOf((int)totals[1]);
					}
					setLabelText(morePieces, pieces);
				}
				if (EcUtil.arrayLength(totals) > 3)
				{
					String weight = "";
					if (totals[2] > 0 && totals[3] > 0)
					{
						weight = "PU: " + EcUtil.valueOf(totals[2]) + "  DL: " + EcUtil.valueOf(totals[3]);
					}
					else if (totals[2] > 0)
					{
						weight = EcUtil.valueOf(totals[2]);
					}
					else if (totals[3] > 0)
					{
						weight = EcUtil.valueOf(totals[3]);
					}
					setLabelText(moreWeight, weight);
				}
				
				setLabelText(moreService, jsItem.getService());
				setLabelText(morePriority, jsItem.getOrderPriorityDescription(true));
				setLabelText(moreDescription, jsItem.Description);
				setLabelText(moreJob, "Job " + jsItem.JobNumber);
				setJobColor(jsItem, moreJob);
				
				// An unknown package type clears the label.
				PackageTypeItem packageType = ParameterSet.getCurrent().getPackageType(jsItem.packageTypeID);
				if (packageType != null)
				{
					setLabelText(morePackageType, packageType.Description);
				}
				else
				{
					setLabelText(morePackageType, "");
				}

				// DisplayDriverPay above 0 shows the formatted pay with a "$" prefix; otherwise
				// the label is emptied.
				String driverPay = EcUtil.formatCurrency(jsItem.DriverPay1);
				setLabelText(moreDriverPay, ParameterSet.getInt(ParameterSet.DisplayDriverPay) > 0 ? "$" + driverPay : "");
			}
		}

		public virtual void  setTabNotesValues(JobStopItem jsItem)
		{
			// Fills the Notes tab from jsItem, and from the on-demand job's first and last stops
			// when one exists.
			if (jsItem != null)
			{
				// Auth is shown only when DisplayAuth is positive. Its label comes from the
				// dictionary by customer, trimmed and ending in a colon, so "PO" becomes "PO:". An
				// empty dictionary entry leaves the label as it was.
				if (ParameterSet.getInt(ParameterSet.DisplayAuth) > 0)
				{
					Dictionary dict = Dictionary.getInstance();
					String label = dict.get(7, jsItem.CustomerID);
					if (!EcUtil.isNullEmpty(label))
					{
						label = label.Trim();
						if (!label.EndsWith(":"))
							label += ":";
						setLabelText(notesAuthLabel, label);
					}
					setLabelText(notesAuth, jsItem.Auth);
				}
				else
				{
					setLabelText(notesAuth, "");
				}
				setLabelText(notesCustomer, jsItem.CustomerName);
				setLabelText(notesCaller, jsItem.Caller);
				setLabelText(notesCallerPhone, ParameterSet.getInt(ParameterSet.DisplayPhone) > 0 ? jsItem.CallerPhone : "");
				
				// Order alias works the same way, gated by bit 1 of StopDetailNotesTab.
				if (EcUtil.isBitSetAtPosition(1, ParameterSet.getInt(ParameterSet.StopDetailNotesTab)))
				{
					Dictionary dict = Dictionary.getInstance();
					String label = dict.get(8, jsItem.CustomerID);
					if (!EcUtil.isNullEmpty(label))
					{
						label = label.Trim();
						if (!label.EndsWith(":"))
							label += ":";
						setLabelText(notesOrderAliasLabel, label);
					}
					setLabelText(notesOrderAlias, jsItem.OrderAlias);
				}
				else
				{
					setLabelText(notesOrderAlias, "");
				}

				setLabelText(notesJob, "Job " + jsItem.JobNumber);
				setJobColor(jsItem, notesJob);
				
				// Five header and value slots are all cleared first, so notes from a previously
				// shown job do not linger. Notes then fill slots from 0 in order, using at most
				// four: two from the on-demand job or one stop note, plus order and customer
				// notes.
				ILabel[] notesHeaders = new ILabel[]{notesALabel, notesBLabel, notesCLabel, notesDLabel, notesELabel};
				ILabel[] notesValues = new ILabel[]{notesA, notesB, notesC, notesD, notesE};
				int maxNotes = EcUtil.arrayLength((System.Object[]) notesHeaders);
				for (int i = 0; i < maxNotes; i++)
				{
					setLabelText(notesHeaders[i], "");
				}
				maxNotes = EcUtil.arrayLength((System.Object[]) notesValues);
				for (int i = 0; i < maxNotes; i++)
				{
					setLabelText(notesValues[i], "");
				}
				
				int numNotes = 0;
				// Uses the parameterless getOnDemandJob. Pickup notes come from the first stop and
				// delivery notes from the last, each only when it is a JobStopItem with a
				// non-empty note.
				JobInfo onDemandJob = appData.getOnDemandJob();
				if (onDemandJob != null)
				{
					JobStopInfo jsFirst = onDemandJob.getFirstJobStop(appData);
					JobStopInfo jsLast = onDemandJob.getLastJobStop(appData);
				
					bool jsNotesValid = false;
					if (jsFirst is JobStopItem)
						jsNotesValid = !EcUtil.isNullEmpty(((JobStopItem) jsFirst).Note);
					if (jsNotesValid)
					{
						setLabelText(notesHeaders[numNotes], "Pickup Notes: ");
						setLabelText(notesValues[numNotes], ((JobStopItem) jsFirst).Note);
						numNotes++;
					}
					jsNotesValid = false;
					if (jsLast is JobStopItem)
						jsNotesValid = !EcUtil.isNullEmpty(((JobStopItem) jsLast).Note);
					if (jsNotesValid)
					{
						setLabelText(notesHeaders[numNotes], "Delivery Notes: ");
						setLabelText(notesValues[numNotes], ((JobStopItem) jsLast).Note);
						numNotes++;
					}
				}
				else if (!EcUtil.isNullEmpty(jsItem.Note))
				{
					setLabelText(notesHeaders[numNotes], "Stop Notes: ");
					setLabelText(notesValues[numNotes], jsItem.Note);
					numNotes++;
				}

				// DisplayNotes 1 shows both order and customer notes, 2 only order notes, and 3
				// only customer notes; other values show neither.
				int orderCustomerNotes = ParameterSet.getInt(ParameterSet.DisplayNotes);
				if (orderCustomerNotes == 1 ||orderCustomerNotes == 2)
				{
					if (!EcUtil.isNullEmpty(jsItem.OrderNotes))
					{
						setLabelText(notesHeaders[numNotes], "Order Notes: ");
						setLabelText(notesValues[numNotes], jsItem.OrderNotes);
						numNotes++;
					}
				}
				if (orderCustomerNotes == 1 ||orderCustomerNotes == 3)
				{
					if (!EcUtil.isNullEmpty(jsItem.DriverNotes))
					{
						setLabelText(notesHeaders[numNotes], "Customer Notes: ");
						setLabelText(notesValues[numNotes], jsItem.DriverNotes);
						numNotes++;
					}
				}
			}
		}
	}
}
