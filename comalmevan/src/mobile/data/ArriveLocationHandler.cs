/*
 * Arrives the driver at a stop from a typed or scanned location code. matchLocation first reduces
 * the code through the configured arrive-location pattern. It then looks for a stop whose ship-to
 * code matches and which still has a job stop not in status "C". When MenuArriveLocation is above
 * 1 it falls back to the piece labels, aliases, order numbers and authorizations of open job
 * stops. A found stop goes to processArriveLocation, which refuses the arrival for uncompleted
 * other stops, incomplete prior job stops or a future early time, and otherwise hands okListener
 * to appData.checkProximity. okListener stamps the stop and its job stops, may send a GPS event,
 * acknowledges the stop and moves the state machine on.
 */
namespace com.almevan.mobile.data
{
	using com.almevan.compatibility.java;
	using com.almevan.mobile.ui;

	////////////////////////////////////////////////////////////////////////////////
	public class ArriveLocationHandler : DataHandler
	{
		// Bit positions in ScanFromMenu, for a code scanned on the menu: arrive at the stop whose
		// location it matches, and self-assign it when nothing matched.
		public const int MATCH_LOCATION = 1;
		public const int SELF_ASSIGN_ON_UNMATCHED = 2;

		// How a location code found its stop, in the order matchLocation tries them; the kind is
		// added to the arrival source, e.g. "Scan1".
		public const int MATCH_STOP_BY_EXACT_LOCATION_CODE = 1;
		public const int MATCH_STOP_BY_EXACT_PIECE_LABEL_OR_BARCODE = 2;
		public const int MATCH_STOP_BY_EXACT_JOBSTOP_ALIAS = 3;
		public const int MATCH_STOP_BY_EXACT_ORDER_NUMBER = 4;
		public const int MATCH_STOP_BY_EXACT_ORDER_AUTH = 5;

		// Bit positions in ArriveLocationSendEvent (parameter 93) that send the GPS arrive event:
		// for every stop, for pickup stops, for delivery stops (StopDetailHandler reads the same
		// bits).
		public const int GPS_EVENT_ARRIVE_LOCATION = 2;
		public const int GPS_EVENT_PICKUP = 3;
		public const int GPS_EVENT_DELIVERY = 4;

		////////////////////////////////////////////////////////////////////////////////
		public ITextField tfLocationCode;

		////////////////////////////////////////////////////////////////////////////////
		public ArriveLocationHandler(IApplication app)
			: base(app)
		{

		} // ArriveLocationHandler() [constructor]

		////////////////////////////////////////////////////////////////////////////////
		public virtual bool matchLocation(bool bFromScanner)
		{
			bool bStopMatched = false;

			// A null entry field makes this overload return false without matching anything.
			if (tfLocationCode != null)
			{
				// Uses the current time as the arrival time and always reports errors, since
				// bSilent is false.
				bStopMatched = matchLocation(tfLocationCode.getText(), new Date(), bFromScanner, false);
			}
			return bStopMatched;

		} // ArriveLocationHandler.matchLocation()

		////////////////////////////////////////////////////////////////////////////////
		public virtual bool matchLocation(string locationCode, Date arriveDateTime, bool bFromScanner, bool bSilent)
		{
			// Ends true when a stop is selected by the arrival, or when a stop was found but its
			// pickup is incomplete; an empty or unmatched code leaves it false.
			bool bStopMatched = false;

			// Clears any earlier selection so the isStopSelected() checks after
			// processArriveLocation reflect only this call.
			if (appData.isStopSelected())
			{
				appData.setSelectedStop(ApplicationData.NO_STOP_SELECTED);
			}

			locationCode = locationCode.trim();

			IRegularExpression arriveLocationRegExp = ParameterSet.getCurrent().getArriveLocationRegExp();

			if (arriveLocationRegExp != null && locationCode.Length > 0)
			{
				IRegularExpressionMatch matcher = arriveLocationRegExp.match(locationCode);

				if (matcher != null)
				{
					// When the pattern matches, its first capture group, if present, replaces the
					// code; a match without that group keeps the trimmed code as typed.
					string group1 = matcher.getSubMatch(1);
					if (group1 != null)
					{
						locationCode = group1;
					}
				}
				else
				{
					// A code the pattern rejects is reported as not found, and locationCode is
					// emptied so the search below is skipped and false is returned.
					if (!bSilent)
					{
						app.getDevice().playSound((string)appData.hNvConfig.get("MobileNvcfgSoundArriveLocationLocationNotFound"), ApplicationData.ALERT_ERROR);
						app.showOkDialog(ApplicationData.DIALOG_LOCATION_NOT_FOUND, null, "Location Code '" + locationCode + "' not found");
					}

					if (tfLocationCode != null)
					{
						tfLocationCode.setText("");
					}
					locationCode = "";
				}
			}

			if (locationCode.Length > 0)
			{
				// Look for an exact match
				int foundIndex = -1;
				// foundIndex indexes appData.vStops; matchIndicator records which kind of
				// comparison found the stop.
				int matchIndicator = -1;
				for (int i = 0; i < appData.vStops.size(); i++)
				{
					StopItem sitem = (StopItem)appData.vStops.elementAt(i);
					if (sitem.CustomerShipToCode.trim().equalsIgnoreCase(locationCode))
					{
						// Ends false when some job stop on this stop is not in status "C"; only
						// then is the stop accepted. A stop whose job stops are all "C", or which
						// has none, is passed over, and later stops with the same code are still
						// tried.
						bool hasPendingJobStop = true;
						for (int j = 0; j < appData.vJobStops.size(); j++)
						{
							JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(j);
							if (jsitem.vStopIndex == i && !jsitem.JobStopStatus.equals("C"))
							{
								hasPendingJobStop = false;
								break;
							}
						}
						if (!hasPendingJobStop)
						{
							foundIndex = i;
							matchIndicator = MATCH_STOP_BY_EXACT_LOCATION_CODE;
							break;
						}
					}
				} // for

				// Look through other sDetails codes
				if (foundIndex == -1 && ParameterSet.getInt(ParameterSet.MenuArriveLocation) > 1)
				{
					// Each pass tries one kind across all open job stops, so kind order sets
					// priority: a piece match on one job stop beats an alias match on another. The
					// first pass has no case below, so its text stays empty and cannot equal a
					// non-empty code.
					matchIndicator = MATCH_STOP_BY_EXACT_LOCATION_CODE;
					for (; matchIndicator <= MATCH_STOP_BY_EXACT_ORDER_AUTH && foundIndex == -1; matchIndicator++)
					{
						for (int i = 0; i < appData.vJobStops.size() && foundIndex == -1; i++)
						{
							JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
							if (!jsitem.JobStopStatus.equals("C"))
							{
								string sDetailsText = "";
								switch (matchIndicator)
								{
									// Pieces
									case MATCH_STOP_BY_EXACT_PIECE_LABEL_OR_BARCODE:
									{
										// On each piece the container reference is tested before
										// the reference; the first piece that matches either one
										// wins.
										for (int j = 0; j < jsitem.vPieces.size(); j++)
										{
											PieceItem pcitem = (PieceItem)jsitem.vPieces.elementAt(j);
											if (pcitem.ContainerReference.trim().equalsIgnoreCase(locationCode))
											{
												sDetailsText = pcitem.ContainerReference;
												break;
											}
											else if (pcitem.Reference.trim().equalsIgnoreCase(locationCode))
											{
												sDetailsText = pcitem.Reference;
												break;
											}
										} // for
									}
									break;

									// Job Stop Alias
									case MATCH_STOP_BY_EXACT_JOBSTOP_ALIAS:
									{
										sDetailsText = jsitem.OrderAlias;
									}
									break;

									// Order Number
									case MATCH_STOP_BY_EXACT_ORDER_NUMBER:
									{
										sDetailsText = jsitem.OrderNumber;
									}
									break;

									// Order Authorization
									case MATCH_STOP_BY_EXACT_ORDER_AUTH:
									{
										sDetailsText = jsitem.Auth;
									}
									break;
								}
								if (sDetailsText.trim().equalsIgnoreCase(locationCode) && foundIndex == -1)
								{
									// The stop index comes from the job stop, so several job stops
									// can lead to the same stop.
									foundIndex = jsitem.vStopIndex;
									break;
								}
							}
						} // for jobstop

					} // for matchIndicator

				} // if (foundIndex == -1 && ParameterSet.getInt(ParameterSet.MenuArriveLocation) > 1)

				// No match found
				if (foundIndex == -1)
				{
					if (!bSilent)
					{
						app.getDevice().playSound((string)appData.hNvConfig.get("MobileNvcfgSoundArriveLocationLocationNotFound"), ApplicationData.ALERT_ERROR);
						app.showOkDialog(ApplicationData.DIALOG_LOCATION_NOT_FOUND, null, "Location Code '" + locationCode + "' not found");
					}

					if (tfLocationCode != null)
					{
						tfLocationCode.setText("");
					}
				}
				else
				{
					// With RequirePickupComplete set to 2, a stop whose pickup is not complete is
					// refused here, before processArriveLocation runs.
					if (ParameterSet.getInt(ParameterSet.RequirePickupComplete) == 2)
					{
						StopItem stopItem = (StopItem)appData.vStops.elementAt(foundIndex);
						if (stopItem != null && !stopItem.isPickupCompleted(app))
						{
							// Reports matched so the code counts as found even though no arrival
							// is made.
							bStopMatched = true;

							string message = "The corresponding pickup stop has not been completed yet.  You cannot arrive at subsequent stops until you complete the pickup stop.";
							app.showOkDialog(ApplicationData.DIALOG_PICKUP_NOT_DONE, "Pickup not done", message);
							if (tfLocationCode != null)
							{
							  tfLocationCode.setText("");
							}
						}
						else
						{
							processArriveLocation(foundIndex, matchIndicator, arriveDateTime, bFromScanner, true);
						  // True only if the ok listener has already selected the stop by the time
						  // processArriveLocation returns; its refusals leave this false.
						  bStopMatched = appData.isStopSelected();
						}
					}
					else
					{
						processArriveLocation(foundIndex, matchIndicator, arriveDateTime, bFromScanner, true);
					  bStopMatched = appData.isStopSelected();
					}
				}
			}

			return bStopMatched;

		} // ArriveLocationHandler.matchLocation()

		////////////////////////////////////////////////////////////////////////////////
		public virtual void processArriveLocation(int stopIndex, int matchIndicator, Date arriveDateTime, bool bFromScanner, bool bSetNewStopSelected)
		{
			// NO_STOP_SELECTED makes the call do nothing.
			if (stopIndex != ApplicationData.NO_STOP_SELECTED)
			{
				ButtonListener cancelListener = delegate(object data)
				{
					if (tfLocationCode != null)
					{
						tfLocationCode.setText("");
					}
				};

				StopItem sitem = (StopItem)appData.vStops.elementAt(stopIndex);
				// Runs only when appData.checkProximity proceeds with it; it captures stopIndex,
				// arriveDateTime and the flags passed to this call.
				ButtonListener okListener = delegate(object data)
				{
					appData.setSelectedStop(stopIndex);
					sitem.ArriveDateTime = EcUtil.getDateTimeStr(arriveDateTime, true);
					// Source is Scan or Man plus the match kind; for example, a typed code matched
					// by location code gives "Man1". A matchIndicator of 0 or less adds nothing.
					sitem.ArriveDateTimeSource = (bFromScanner ? "Scan" : "Man");
					if (matchIndicator > 0)
					{
						sitem.ArriveDateTimeSource += EcUtil.valueOf(matchIndicator);
					}

					bool bLate = false;

					// set value for each JobStop associated with this stop
					for (int i = 0; i < appData.vJobStops.size(); i++)
					{
						JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
						if (jsitem.vStopIndex == appData.iStopIndex)
						{
							jsitem.ArriveDateTime = sitem.ArriveDateTime;
							jsitem.ArriveDateTimeSource = sitem.ArriveDateTimeSource;
							jsitem.SendStatus = ApplicationData.JOBSTOP_SEND_STATUS_COMPLETED;
							appData.bStopDataChanged = true;
							// Only the first late job stop matters; once bLate is true, isLate is
							// not called again.
							if (!bLate && jsitem.isLate(LateReasonHandler.TRIGGER_ARRIVE_LOCATION))
							{
								bLate = true;
							}
						}
					}

					// send GPS event
					int gpsNvcfgEvents = ParameterSet.getInt(ParameterSet.ArriveLocationSendEvent);
					// Bit 2 sends the event for any stop. Otherwise the stop type picks bit 3 for
					// "P", bit 4 for "D" and either bit for "B", and any other type sends nothing.
					bool bSendGPSEvent = EcUtil.isBitSetAtPosition(GPS_EVENT_ARRIVE_LOCATION, gpsNvcfgEvents); //NVCFGEVENTS_ARRIVE_LOCATION
					if (!bSendGPSEvent)
					{
						if (sitem.StopType.equals("P"))
						{
							bSendGPSEvent = EcUtil.isBitSetAtPosition(GPS_EVENT_PICKUP, gpsNvcfgEvents); //NVCFGEVENTS_PICKUP
						}
						else if (sitem.StopType.equals("D"))
						{
							bSendGPSEvent = EcUtil.isBitSetAtPosition(GPS_EVENT_DELIVERY, gpsNvcfgEvents); //NVCFGEVENTS_DELIVERY
						}
						else if (sitem.StopType.equals("B"))
						{
							bSendGPSEvent = EcUtil.isBitSetAtPosition(GPS_EVENT_PICKUP, gpsNvcfgEvents) || EcUtil.isBitSetAtPosition(GPS_EVENT_DELIVERY, gpsNvcfgEvents); //NVCFGEVENTS_PICKUP, NVCFGEVENTS_DELIVERY
						}
					}
					if (bSendGPSEvent)
					{
						appData.sendGPSEvent(appData.getSelectedStop(), "GPSArriveLocation", null, true, (bFromScanner ? "Scan" : "Man"), false);
					}

					appData.ackStop(appData.iStopIndex);

					if (bSetNewStopSelected)
					{
						appData.bNewStopSelected = true;
					}

					// A late job stop leads to the late reason state first; otherwise a
					// supplemental form configured for arrive location is shown, and failing that
					// the stop detail.
					if (bLate)
					{
						app.transitionState(StateMachine.LATE_REASON_STATE, new Integer(LateReasonHandler.TRIGGER_ARRIVE_LOCATION));
					}
					else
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
				};

				// Bit 3 of MenuArrivedAtStop blocks arrival while another stop is arrived but not
				// completed, and bit 4 blocks arrival before the early time. Bit 3 of
				// RequirePriorJobstopsCompleteDelivery requires earlier job stops to be complete.
				int arriveChecks = ParameterSet.getInt(ParameterSet.MenuArrivedAtStop);
				bool bCheckUncompleted = EcUtil.isBitSetAtPosition(3, arriveChecks);
				bool bUncompleted = false;
				bool bCheckTimeEarlyAndLate = EcUtil.isBitSetAtPosition(4, arriveChecks);
				Date earliestArriveDateTime = null;
				bool bCheckPreviousJobstops = EcUtil.isBitSetAtPosition(3, ParameterSet.getInt(ParameterSet.RequirePriorJobstopsCompleteDelivery));
				bool bFirstNotUncompleted = true;
				if (bCheckUncompleted || bCheckTimeEarlyAndLate || bCheckPreviousJobstops)
				{
					long now = EcUtil.currentTimeMillis();

					for (int i = 0; i < appData.vJobStops.size(); i++)
					{
						JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
						if (jsitem.vStopIndex != stopIndex)
						{
							// another stop that was arrived at but not completed
							if (bCheckUncompleted && !bUncompleted)
							{
								// A job stop on another stop counts as uncompleted when it has an
								// arrive time and its status is not "C"; once one is found, the
								// test is not repeated.
								bUncompleted = !EcUtil.isNullEmpty(jsitem.ArriveDateTime) && !"C".equals(jsitem.JobStopStatus);
							}
						}
						else
						{
							if (bCheckPreviousJobstops)
							{
								if (bFirstNotUncompleted)
								{
									// Stays true until one job stop of this stop fails the check;
									// later job stops are not checked.
									bFirstNotUncompleted = jsitem.checkPreviousJobstopsComplete(appData, false);
								}
							}

							if (bCheckTimeEarlyAndLate)
							{
								Date scheduledDateTime = null;

								if (!EcUtil.isNullEmpty(jsitem.EarlyDate) && !EcUtil.isNullEmpty(jsitem.EarlyTime))
								{
									// EarlyDate and EarlyTime take precedence over the scheduled
									// time when both are present.
									scheduledDateTime = EcUtil.parseDateTimeStr(jsitem.EarlyDate + " " + jsitem.EarlyTime);
								}
								else
								{
									scheduledDateTime = jsitem.getScheduledDateTime();
								}

								if (scheduledDateTime != null && scheduledDateTime.getTime() > now)
								{
									// Keeps the latest future time. For example, early times of
									// 10:00 and 11:00 with now at 9:00 put 11:00 in the message,
									// while a time at or before now blocks nothing.
									if (earliestArriveDateTime == null || scheduledDateTime.getTime() > earliestArriveDateTime.getTime())
									{
										earliestArriveDateTime = scheduledDateTime;
									}
								}
							}
						} // if (jsitem.vStopIndex == stopIndex)
					} // for
				} // if

				// The refusals apply in this order: uncompleted other stops, prior job stops, then
				// too early. Each one shows a dialog and returns without clearing tfLocationCode.
				if (bUncompleted)
				{
					string message = "You cannot arrive at this stop until you have completed all the other stops you have arrived at previously.";
					app.showOkDialog(ApplicationData.DIALOG_MUST_COMPLETE, "Uncompleted Stops", message);
					return;
				}

				if (!bFirstNotUncompleted)
				{
					string message = "All stops prior to this stop, on all jobs related to this stop, must be completed in sequence prior to arriving at this stop.";
					app.showOkDialog(ApplicationData.DIALOG_MUST_COMPLETE, "Uncompleted Stops", message);
					return;
				}

				if (earliestArriveDateTime != null)
				{
					string message = "You cannot arrive at this stop until at least ";
					// A date that is today shows only the time; other days show the date and time.
					message += (EcUtil.isToday(earliestArriveDateTime) ? EcUtil.getTimeStr(earliestArriveDateTime, false, false, false) : EcUtil.getDateTimeStr(earliestArriveDateTime));
					app.showOkDialog(ApplicationData.DIALOG_TOO_EARLY, "Too Early", message);
					return;
				}

				// The arrival proceeds only through okListener, and cancelling empties the entry
				// field.
				appData.checkProximity(ApplicationData.PROXIMITY_ARRIVE_LOCATION, sitem, okListener, cancelListener);
			}
		}

	} // ArriveLocationHandler [class]

} // namespace com.almevan.mobile.data
