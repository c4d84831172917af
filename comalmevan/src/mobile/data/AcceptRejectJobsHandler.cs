/*
 * Builds the list of stops whose job stops still await a driver's answer, and accepts or rejects
 * the stops the user selects. getStopList checks every stop against every job stop. An on-demand
 * job counts through its last job stop when its first or last job stop is "N" or "Q". Any other
 * job stop counts when it is "N" or "Q" itself, or when it is not "C", not sequence "1", and its
 * job already counted on an earlier stop. acceptRejectAllJobs calls processJobs, then chooses the
 * next state from AcceptRejectNewJobs.
 */
namespace com.almevan.mobile.data
{
    using com.almevan.compatibility.java;
    using com.almevan.mobile.ui;

	////////////////////////////////////////////////////////////////////////////////
    public class AcceptRejectJobsHandler : StopListHandlerBase
    {
		/// <summary>
		/// Event type of the event written for each accepted job.
		/// </summary>
		public const string EV_DESC_ACCEPT_JOB = "AcceptJob";

		////////////////////////////////////////////////////////////////////////////////
        public AcceptRejectJobsHandler(IApplication app)
            : base(app)
        {
        } // AcceptRejectJobsHandler() [constructor]

		////////////////////////////////////////////////////////////////////////////////
		public override Vector getStopList(bool addPunctuation)
		{
			Vector vector = new Vector();

			// used for checking for existing jobs
			Hashtable hJobIDs = new Hashtable();

			// One collector is reused for every stop, so it must be cleared per stop or job stops
			// from earlier stops would be added again.
			StopListHandlerBase.AggregateJobStopInfo ajsInfo = new StopListHandlerBase.AggregateJobStopInfo();

			for (int i = 0; i < appData.vStops.size(); i++)
			{
				int stopIndex = i;
				bool anotherStop = false;

				ajsInfo.clear();

				for (int j = 0; j < appData.vJobStops.size(); j++)
				{
					JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(j);
					if (jsitem.vStopIndex == stopIndex)
					{
						// When the stop has an on-demand job, only the job stop that is that job's
						// last job stop can qualify, so such a job adds at most one entry for the
						// stop.
						JobInfo jobInfo = appData.getOnDemandJob(stopIndex);
						if (jobInfo != null)
						{
							JobStopInfo lastJSInfo = jobInfo.getLastJobStop(appData);
							// Dereferenced without a null check.
							if (lastJSInfo.JobStopID.equals(jsitem.JobStopID))
							{
								JobStopInfo firstJSInfo = jobInfo.getFirstJobStop(appData);
								if (firstJSInfo.JobStopStatus.equals("N") || firstJSInfo.JobStopStatus.equals("Q") || lastJSInfo.JobStopStatus.equals("N") || lastJSInfo.JobStopStatus.equals("Q"))
								{
									anotherStop = true;
									ajsInfo.add(jsitem);
								}
							}
						}
						else if (jsitem.JobStopStatus.equals("N") || jsitem.JobStopStatus.equals("Q"))
						{
							anotherStop = true;
							ajsInfo.add(jsitem);
							// Recording the job lets its later job stops qualify through the next
							// branch. Order matters: with job 7 "N" at stop 0 and "A" sequence 2
							// at stop 2, stop 2 is listed, but not if the stops were swapped.
							hJobIDs.put(jsitem.JobID, jsitem.JobID);
						}
						else if (!jsitem.JobStopStatus.equals("C") && !jsitem.JobStopSequence.equals("1") && hJobIDs.containsKey(jsitem.JobID))
						{
							anotherStop = true;
							ajsInfo.add(jsitem);
						}
					} // if
				} // for jobstop

				if (anotherStop)
				{
					// A stop is added only when at least one of its job stops qualified.
					addStop(vector, stopIndex, ajsInfo, addPunctuation);
				}
			} // for stop

			// needed to release memory
			hJobIDs.clear();

			return vector;

		} // AcceptRejectJobsHandler.getStopList()

		////////////////////////////////////////////////////////////////////////////////
		public virtual void acceptRejectAllJobs(IState state, IAssociatedObjectList list, bool bAccept)
		{
			if (list != null)
			{
				// Accept sends every selected stop on. Reject acts only when at least one job stop
				// qualified.
				string jobStopIDs = processJobs(list, bAccept);

				if (bAccept)
				{
					// On accept the next state depends only on the setting, even when processJobs
					// found nothing to do.
					if (ParameterSet.getInt(ParameterSet.AcceptRejectNewJobs) == 2)
					{
						app.transitionState(StateMachine.CHECK_SEND_DATA_STATE, true);
					}
					else
					{
						app.transitionState(StateMachine.HTTP_STATE, new Integer(1000006));
					}
				}
				else
				{
					if (jobStopIDs.length() > 0)
					{
						// With the setting at 2 the reject waits for confirmation, while other
						// values send it at once.
						if (ParameterSet.getInt(ParameterSet.AcceptRejectNewJobs) == 2)
						{
                            // The IDs are set as state output only on Yes, just before the reject
                            // request.
                            ButtonListener buttonListener = delegate(object data)
                            {
                                state.setStateOutput(jobStopIDs);
                                app.transitionState(StateMachine.HTTP_STATE, new Integer(1000004));
                            };

							// No leaves the state output unset and makes no transition.
							app.showDialog(ApplicationData.DIALOG_CONFIRM_REJECT_JOBS, null, "Are you sure you want to reject these jobs?", new ButtonSpec.Yes(buttonListener), ButtonSpec.No.NoOp);
						}
						else
						{
							state.setStateOutput(jobStopIDs);
							app.transitionState(StateMachine.HTTP_STATE, new Integer(1000004));
						}
					}
				}
			} // if (list != null)

		} // AcceptRejectJobsHandler.acceptRejectAllJobs()

		////////////////////////////////////////////////////////////////////////////////
		protected virtual string processJobs(IAssociatedObjectList list, bool bAccept)
		{
			string jobStopIDs = "";

			if (list != null)
			{
				ApplicationData appData = app.getData();

				for (int index = 0; index < list.size(); index++)
				{
					object listItemObj = list.getObject(index);

					// Items that are not EcListItem are skipped. intData holds the stop index the
					// list was built with.
					if (EcUtil.isInstanceOf(EcListItem.type, listItemObj))
					{
						EcListItem listItem = (EcListItem)listItemObj;
						int stopIndex = listItem.intData;

						if (bAccept)
						{
							// Each selected stop is acked, then one accept event is written per
							// job, even when a job has several job stops here.
							appData.ackStop(stopIndex);

							string mode = EV_DESC_ACCEPT_JOB;
							bool sendMessage = ParameterSet.getCurrent().shouldSendMessage(mode);

							// The set is rebuilt for each selected stop, so a job whose job stops
							// sit on two selected stops gets one event per stop.
							Hashtable processedIDs = new Hashtable();

							for (int i = 0; i < appData.vJobStops.size(); i++)
							{
								JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);

								if (jsitem.vStopIndex == stopIndex && !processedIDs.containsKey(jsitem.JobID))
								{
									// The event text reads, for example, "Driver: D1 JobNumber: 55
									// Sequence: 2", and the same text follows the mode in the
									// queued message.
									string evData = "Driver: " + appData.DriverCode + " JobNumber: " + jsitem.JobNumber + " Sequence: " + jsitem.JobStopSequence;
									// The event is keyed to the first job stop of that job met on
									// this stop in vJobStops order.
									CreateEventItem evItem = new CreateEventItem(jsitem.JobStopID, null, mode, "", evData, "", "", false, "");
									appData.addEvent(evItem);

									processedIDs.put(jsitem.JobID, jsitem.JobID);

									if (sendMessage)
									{
										// The message handler is created on first use and kept on
										// appData for later sends.
										if (appData.messageHandler == null)
										{
											appData.messageHandler = new MessageHandler(app);
										}
										appData.messageHandler.queueMessageToSend(mode + ": " + evData);
									}
								} // if
							} // for

							processedIDs.clear();
						} // if (bAccept)
						else
						{
							// Reject only collects IDs and changes no job stop data. The request
							// is made later from the returned string.
							for (int i = 0; i < appData.vJobStops.size(); i++)
							{
								JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);

								if (jsitem.vStopIndex == stopIndex)
								{
									bool matchedStatus = false;
									// The same selection rule as getStopList, so only job stops
									// shown there are rejected.
									JobInfo jobInfo = appData.getOnDemandJob(stopIndex);

									if (jobInfo != null)
									{
										JobStopInfo lastJSInfo = jobInfo.getLastJobStop(appData);

										if (lastJSInfo.JobStopID.equals(jsitem.JobStopID))
										{
											JobStopInfo firstJSInfo = jobInfo.getFirstJobStop(appData);

											if (firstJSInfo.JobStopStatus.equals("N") || firstJSInfo.JobStopStatus.equals("Q") || lastJSInfo.JobStopStatus.equals("N") || lastJSInfo.JobStopStatus.equals("Q"))
											{
												matchedStatus = true;
											}
										}
									}
									else if (jsitem.JobStopStatus.equals("N") || jsitem.JobStopStatus.equals("Q"))
									{
										matchedStatus = true;
									}

									if (matchedStatus)
									{
										if (jobStopIDs.length() > 0)
										{
											// IDs are joined with "!", e.g. "12!15".
											jobStopIDs += "!";
										}
										jobStopIDs += jsitem.JobStopID;
									}
								}
							} // for

						} // else

					} // if (EcUtil.isInstanceOf(EcListItem.type, listItemObj))

				} // for

			} // if (list != null)

			// Empty when the list is null, nothing qualified, or the call was an accept, because
			// accept never adds IDs.
			return jobStopIDs;

		} // AcceptRejectJobsHandler.processJobs()

    } // AcceptRejectJobsHandler [class]

} // namespace com.almevan.mobile.data
