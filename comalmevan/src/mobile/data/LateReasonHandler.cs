/*
 * Takes a late reason chosen in a choice box and records it against the late job stops of the
 * current stop, acting according to the trigger the handler was built with.
 * loadLateReasonEventTypes fills the box with a placeholder, then adds the event types whose
 * lateReason is "1". Each added item stores that type's index in the parameter set's full list.
 * setLateJobStops reads that index back to find the chosen type. On stop completion it writes the
 * late fields onto the late job stops and continues the completion steps. On arrival or selection
 * it adds one event per late job stop and then moves to the next screen.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	public class LateReasonHandler
		: DataHandler
	{

		/// <summary>
		/// TRIGGER_NONE matches no case in setLateJobStops, so a handler built with it records
		/// nothing there.
		/// </summary>
		public const int TRIGGER_NONE = -1;
		public const int TRIGGER_STOP_COMPLETE = 0;
		public const int TRIGGER_ARRIVE_LOCATION = 1;
		public const int TRIGGER_STOP_SELECTED = 2;

		protected int trigger = TRIGGER_NONE;

		public LateReasonHandler(IApplication app, int _trigger)
			: base(app)
		{
			trigger = _trigger;
		}

		public virtual void loadLateReasonEventTypes(IChoiceBox cbLateReason)
		{
			cbLateReason.deleteAll();
			cbLateReason.append("--Please Select--");
			Vector vEventTypes = ParameterSet.getCurrent().getEventTypes();
			for (int i = 0; i < vEventTypes.size(); i++)
			{
				EventTypeItem eventType = (EventTypeItem)vEventTypes.elementAt(i);
				if (("1").Equals(eventType.lateReason))
				{
					// The stored Integer is the index in the full event type list, not the
					// position in the box. The box skips non-late types and has the placeholder at
					// position 0.
					cbLateReason.append(eventType.eventType, new Integer(i));
				}
			}
			cbLateReason.setSelectedIndex(0);
		}

		public virtual void setLateJobStops(IChoiceBox cbLateReason, string note)
		{
			// A choice is required only when the box holds at least one real reason. If it holds
			// just the placeholder, the method goes on with no event type.
			if (cbLateReason.size() > 1
				&& ("--Please Select--").Equals(cbLateReason.getSelectedString()))
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please select a late reason");
				return;
			}

			// A negative stop index means no stop is current, and nothing is recorded.
			if (appData.iStopIndex >= 0)
			{
				EventTypeItem etItem = null;
				object selected = cbLateReason.getSelectedObject();
				ParameterSet prms = ParameterSet.getCurrent();
				// The placeholder carries no Integer, so etItem stays null when it is selected.
				if (EcUtil.isInstanceOf(Types.Integer_t, selected))
				{
					Vector vEventTypes = prms.getEventTypes();
					etItem = (EventTypeItem)vEventTypes.elementAt(((Integer)selected).intValue());
				}

				StopItem stopItem = (StopItem)appData.vStops.elementAt(appData.iStopIndex);
				string address = stopItem.getAddress();
				string stopIDs = "";
				switch (trigger)
				{
					case TRIGGER_STOP_COMPLETE:
						ApplicationData.JobStopEnumerator enumStops = appData.getJobStopsToSetCompleted();
						while (enumStops.hasMoreElements())
						{
							JobStopItem jsItem = (JobStopItem)enumStops.nextElement();
							// isLate is given the trigger, so the lateness test can differ for
							// each trigger.
							if (jsItem.isLate(trigger))
							{
								jsItem.LateEventType = (etItem != null) ? etItem.eventType : "";
								// The note records the stop address, the trimmed note and the job
								// stop ID, e.g. "1 Main St - flat tyre - StopID:12", before
								// encoding.
								jsItem.LateEventNote = EcUtil.MobileEncode(address + " - " + note.trim() + " - StopID:" + jsItem.JobStopID);
								if (stopIDs.length() > 0)
								{
									stopIDs = stopIDs + ",";
								}
								// stopIDs builds a comma list such as "12,15" for the message
								// below.
								stopIDs = stopIDs + jsItem.JobStopID;
							}
						}
						enumStops.release();

						if (prms.shouldSendMessage(etItem))
						{
							if (appData.messageHandler == null)
							{
								appData.messageHandler = new MessageHandler(app);
							}
							appData.messageHandler.queueMessageToSend("LateStopComplete: " + etItem.eventType + ", StopID(s): " + stopIDs
								 + "\n" + address + ((!EcUtil.isNullEmpty(note)) ? ("\nNote: " + note) : ""));
						}
						// Completion resumes at the COD check step only after the late fields are
						// set.
						appData.processStopComplete(ApplicationData.STOP_COMPLETE_STEP_CHECK_COD);

						break;
					case TRIGGER_ARRIVE_LOCATION:
					case TRIGGER_STOP_SELECTED:
						string eventTypeStr = "";
						// The same name is used both as the event type string on each event and as
						// the message prefix.
						switch (trigger)
						{
							case TRIGGER_ARRIVE_LOCATION:
								eventTypeStr = "LateArriveLocation";
								break;
							case TRIGGER_STOP_SELECTED:
								eventTypeStr = "LateStopSelected";
								break;
						}
						// Only the current stop's own job stops are checked here. The completion
						// case instead uses the job stops that ApplicationData marks to complete.
						for (int iJob = 0; iJob < stopItem.vJobStops.size(); iJob++)
						{
							JobStopItem jsItem = (JobStopItem)stopItem.vJobStops.elementAt(iJob);
							if (jsItem.isLate(trigger))
							{
								CreateEventItem ceItem = new CreateEventItem(jsItem.JobStopID, null, null, etItem, address,
									note, null, null, true, eventTypeStr, 0);
								appData.addEvent(ceItem);

								if (stopIDs.length() > 0)
								{
									stopIDs = stopIDs + ",";
								}
								stopIDs = stopIDs + jsItem.JobStopID;
							}
						}
						if (prms.shouldSendMessage(etItem))
						{
							if (appData.messageHandler == null)
							{
								appData.messageHandler = new MessageHandler(app);
							}
							appData.messageHandler.queueMessageToSend(eventTypeStr + ": " + etItem.eventType + ", StopID(s): " + stopIDs
								+ "\n" + address + ((!EcUtil.isNullEmpty(note)) ? ("\nNote: " + note) : ""));
						}

						// After arriving, the arrived-trigger supplemental form is shown if one is
						// configured, else stop details. A selected stop goes on to the menu, as an
						// on-time one does (stop details' Select would ask for the reason again).
						if (trigger == TRIGGER_ARRIVE_LOCATION)
						{
							object config = SupplementalFormHandler.getConfig(SupplementalForm.TRIGGER_ARRIVE_LOCATION);
							if (config != null)
							{
								app.transitionState(StateMachine.SUPPLEMENTAL_FORM_STATE, config);
							}
							else
							{
								app.transitionState(StateMachine.STOP_DETAIL_STATE);
							}
						}
						else
						{
							app.transitionState(StateMachine.MENU_STATE);
						}
						break;
				}
			}
		}

	}
}
