using System;
using System.Threading;
using com.almevan.compatibility.java;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Runs the server exchange HttpUI shows: the mode (HttpUI's state config) picks the request,
	/// the request is built from what the calling screen left in ApplicationData or as its state
	/// output, the reply goes to the parsers beside the data, and the handler then moves on to
	/// the state the caller expects. The exchange runs on its own thread; its dialogs and
	/// transitions run on the thread that started it (the screen's).
	///
	/// Wire format (one endpoint, ApplicationData.getURL): the body is raw ASCII, the command is
	/// its first "|" field. Sections are split by "^", records by "~", fields by "|", sub-fields
	/// by "!", sub-sub-fields by "+"; text values ("enc") are MobileEncoded. A failed request gets
	/// a non-200 status (440/409/403 as HttpResult knows them) or a body starting "Error".
	///   mode 2       login|enc(UserName)|enc(Password)|enc(WebSite)|DeviceID|Version|Platform|
	///                Provision(1/0)
	///                -> UserGUID|DriverID|enc(DriverCode)|DriverParamSetID|ServerVersion|
	///                enc(SiteName) then "^" and one parameter set record (as ParameterSet.save
	///                takes it) per set of the driver's chain, set 0 included
	///   mode 37      getloginforms|UserGUID|DriverID -> forms "^" elements, as getsupforms
	///                (the forms the driver must fill in at login; "" none)
	///   mode 6       getmanifests|UserGUID|For|enc(Value); For 0 DriverID, 1 driver code,
	///                2 route -> "~" list of ManifestID|ShipDate|Status|NumJobs|enc(route)!..;
	///                "" none
	///   mode 7       createmanifest|UserGUID|For|enc(Value) -> the new manifest's entry as above;
	///                the stops of it are then got as for mode 11
	///   mode 8       closemanifest|UserGUID|ManifestID|ManifestOutServiceDateTime|
	///                enc(ManifestEndMileage) -> OK
	///   mode 11      getstops|UserGUID|ManifestID -> the stops reply getStopsByManifest parses
	///   mode 1000006 updatedata|UserGUID followed by "|type|item" pairs, the same command GPS
	///                sends -> the stops reply of the manifest last opened in the session, or OK
	///                when there is none. Types and items:
	///                  jobstop        JobStopID!JobStopStatus!ArriveDateTime!
	///                                 enc(ArriveDateTimeSource)!DepartDateTime!
	///                                 enc(DepartDateTimeSource)!enc(PodName)!enc(PodSign)!
	///                                 PodDateTime!WaitTime!enc(LateEventType)!LateEventNote
	///                                 (LateEventNote as stored, already encoded)
	///                  piece          the PieceItem record (as in JobStopItem field 66)
	///                  event          CreateEventItem.getUpdateData (photos inline only for
	///                                 servers before VERSION_1_8_12_0, joined by ":")
	///                  selfassign     SelfAssignEventItem.getUpdateData
	///                  supformevent   SupplementalFormEventItem.getUpdateData
	///                  supformanswers SupplementalFormAnswers.getUpdateData
	///                  adhoc          adHocType!enc(reference)!occurred!source!enc(podName)!
	///                                 enc(signature)!tempID!manifestID
	///                  addstops       ApplicationData.addStops: enc(OrderNumber)!..
	///                  resequence     ApplicationData.stopResequence: JobStopID!.. in the new
	///                                 order
	///                  readmessage, clearmessage  MessageHandler.getUpdateString
	///                  mobilemessage  MessageHandler.getSendMessageString (mode 31 too)
	///                  manifestmap    a GPS record (parameter 4 = 2)
	///                then each queued photo (PhotoInfo.getUpdateData) and each order document:
	///                putfile|UserGUID|4|OrderID|0|base64|<file>|enc(filename) -> OK
	///   mode 31      updatedata|UserGUID|mobilemessage|enc(text)[!replyMsgID] -> as above
	///   mode 1000004 rejectjobs|UserGUID|ManifestID|JobStopID!.. -> the stops reply, the
	///                rejected job stops in its removed list
	///   mode 1000003 alertdispatch|UserGUID|ManifestID|JobStopID!.. (the selected stop) -> OK
	///   mode 1000002 geteventrefs|UserGUID|DriverID|enc(filter) -> the table CreateEventHandler
	///                parses; "" none
	///   mode 1000009 optimizemanifest|UserGUID|ManifestID -> OK (the new order comes with a
	///                type 6 message and the next update)
	///   mode 1000008 logout|UserGUID -> OK
	///   mode 1000001/1000007 activatelicense|UserGUID|Mode|DeviceID|enc(Key) -> the expiry date
	///                "MM/dd/yyyy HH:mm:ss"
	/// </summary>
	public class HttpHandler : DataHandler
	{
		public IUI ui;
		protected int mode;

		/// <summary>
		/// 0 not started, 1 running, 2 done.
		/// </summary>
		protected int httpState = 0;

		/// <summary>
		/// The starting thread's context (the screen's); null where there is none, and then the
		/// dialogs and transitions run on the exchange's own thread.
		/// </summary>
		private SynchronizationContext uiContext;

		/// <summary>
		/// Held while an update is built, sent and settled, so the automatic event send never
		/// sends the same items at the same time.
		/// </summary>
		private static Object sendLock = new Object();

		public HttpHandler(IApplication app, int mode, IUI ui)
			: base(app)
		{
			this.mode = mode;
			this.ui = ui;
		}

		public virtual int getHttpState()
		{
			return (httpState);
		}

		public virtual void startHttp(object stateInput)
		{
			httpState = 1;
			uiContext = SynchronizationContext.Current;
			Thread thread = new Thread(delegate() { runHttp(stateInput); });
			thread.IsBackground = true;
			thread.Start();
		}

		protected virtual void runHttp(object stateInput)
		{
			try
			{
				switch (mode)
				{
					case StateMachine.LOGIN_STATE:
						login();
						break;
					case StateMachine.SUPPLEMENTAL_FORM_STATE:
						getLoginForms();
						break;
					case StateMachine.LIST_MANIFESTS_STATE:
						getManifests(stateInput);
						break;
					case StateMachine.CREATE_MANIFEST_STATE:
						createManifest(stateInput);
						break;
					case StateMachine.CLOSE_MANIFEST_STATE:
						closeManifest();
						break;
					case StateMachine.LIST_STOPS_STATE:
						getStops();
						break;
					case StateMachine.MESSAGE_SEND_STATE:
						sendMessage(stateInput);
						break;
					case 1000001:
					case 1000007:
						activateLicense(stateInput);
						break;
					case 1000002:
						getEventRefs(stateInput);
						break;
					case 1000003:
						alertDispatch();
						break;
					case 1000004:
						rejectJobs(stateInput);
						break;
					case 1000006:
						update(stateInput);
						break;
					case 1000008:
						logout();
						break;
					case 1000009:
						optimizeManifest();
						break;
					default:
						transition(StateMachine.MENU_STATE, null);
						break;
				}
			}
			catch (Exception e)
			{
				e.printStackTrace();
				runOnUIThread(delegate(Object o) {
					app.showOkDialog(ApplicationData.DIALOG_HTTP_FAIL, null, "Error: " + e.Message, delegate(Object data) {
						app.transitionState(StateMachine.MENU_STATE);
					});
				});
			}
			finally
			{
				httpState = 2;
			}
		}

		// *** THE EXCHANGES ***

		protected virtual void login()
		{
			String request = "login|" + EcUtil.MobileEncode(appData.UserName, true) + "|" + EcUtil.MobileEncode(appData.Password, true)
				+ "|" + EcUtil.MobileEncode(appData.WebSite, true) + "|" + app.getDevice().getDeviceID() + "|" + ApplicationData.getVersion()
				+ "|" + appData.getPlatformName() + "|" + (appData.bProvisionDevice ? "1" : "0");
			HttpResult r = send(appData, request);
			if (!r.httpOK())
			{
				showError(r, "Login failed.", false, StateMachine.LOGIN_STATE, null);
				return;
			}

			String[] aS = EcUtil.sSplit(r.response, "^");
			String[] f = EcUtil.sSplit(aS[0], "|");
			// A login starts with no manifest chosen, but for the driver whose session ended: his
			// manifest, and what waits to be sent on it, stay.
			if (!f[1].Equals(appData.DriverID))
			{
				appData.ManifestID = "";
				appData.ManifestDate = "";
				appData.GetStopsByManifestFlag = 0;
				appData.setSelectedStop(ApplicationData.NO_STOP_SELECTED, false);
			}
			appData.UserGUID = f[0];
			appData.DriverID = f[1];
			appData.DriverCode = EcUtil.MobileDecode(f[2]);
			// The driver's set is pinned in the cache only when its ID is known before it is saved.
			ParameterSet.driverParamSetID = Integer.parseInt(f[3]);
			appData.ServerVersion = Long.parseLong(f[4]);
			appData.SiteName = EcUtil.MobileDecode(f[5]);
			for (int i = 1; i < aS.Length; i++)
			{
				ParameterSet.save(aS[i]);
			}
			ParameterSet.removeConstraintsFromCache();
			ParameterSet.setCurrent(ParameterSet.driverParamSetID);

			// The site, server and driver just used go first in the saved login list.
			LoginHandler.LoginValues current = new LoginHandler.LoginValues(appData.WebSite, appData.Server, appData.DriverCode);
			String loginValues = current.getPersistenceString();
			LoginHandler.LoginValues[] saved = LoginHandler.getLoginValues(appData);
			for (int i = 0, n = EcUtil.arrayLength(saved); i < n; i++)
			{
				if (!saved[i].getPersistenceString().Equals(current.getPersistenceString()))
				{
					loginValues += "|" + saved[i].getPersistenceString();
				}
			}
			appData.LoginValues = loginValues;
			appData.saveAppState();

			runOnUIThread(delegate(Object o) { LoginHandler.transition(app); });
		}

		protected virtual void getLoginForms()
		{
			HttpResult r = send(appData, "getloginforms|" + appData.UserGUID + "|" + appData.DriverID);
			if (!r.httpOK(true))
			{
				showError(r, null, true, StateMachine.MENU_STATE, null);
				return;
			}

			String[] aS = EcUtil.sSplit(r.response, "^");
			Vector vForms = new Vector();
			if (EcUtil.arrayLength(aS) > 0)
			{
				appData.parseSupplementalForms(aS[0]);
				String[] aForms = EcUtil.sSplit(aS[0], "~");
				for (int i = 0; i < aForms.Length; i++)
				{
					SupplementalForm form = SupplementalForm.getForm(EcUtil.sSplit(aForms[i], "|")[0]);
					if (form != null)
					{
						vForms.addElement(form);
					}
				}
			}
			if (EcUtil.arrayLength(aS) > 1)
			{
				appData.parseSupplementalFormElements(aS[1]);
			}
			appData.saveSupForms();
			appData.saveSupFormElements();
			LoginHandler.vSupForms = vForms;

			object config = SupplementalFormHandler.getConfig(SupplementalForm.TRIGGER_LOGIN);
			if (config != null)
			{
				transition(StateMachine.SUPPLEMENTAL_FORM_STATE, config);
			}
			else
			{
				transition(StateMachine.MENU_STATE, null);
			}
		}

		/// <summary>
		/// With no input the driver's own manifests are listed; GetManifestsForUI leaves
		/// {Integer for, String driver or route}, which the list screen gets on as its input.
		/// </summary>
		protected virtual void getManifests(object stateInput)
		{
			HttpResult r = send(appData, "getmanifests|" + appData.UserGUID + "|" + getManifestsFor(stateInput));
			if (!r.httpOK(true))
			{
				showError(r, null, true, StateMachine.MENU_STATE, null);
				return;
			}
			appData.aManifest = EcUtil.sSplit(r.response.Trim(), "~");
			ui.setStateOutput(stateInput);
			transition(StateMachine.LIST_MANIFESTS_STATE, null);
		}

		protected virtual void createManifest(object stateInput)
		{
			HttpResult r = send(appData, "createmanifest|" + appData.UserGUID + "|" + getManifestsFor(stateInput));
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			String[] manifestParts = EcUtil.sSplit(r.response.Trim(), "|");
			appData.ManifestID = manifestParts[0];
			appData.ManifestDate = manifestParts[1];
			appData.hPendingTransfers.clear();
			getStops();
		}

		/// <summary>
		/// "For|enc(value)" of the manifest requests.
		/// </summary>
		private String getManifestsFor(object stateInput)
		{
			int manifestsFor = ApplicationData.MANIFESTS_FOR_DRIVER_ID;
			String driverOrRoute = appData.DriverID;
			if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				object[] input = (object[])stateInput;
				if (EcUtil.arrayLength(input) > 1 && EcUtil.isInstanceOf(Types.Integer_t, input[0]) && EcUtil.isInstanceOf(Types.String_t, input[1]))
				{
					manifestsFor = ((Integer)input[0]).intValue();
					driverOrRoute = (String)input[1];
				}
			}
			return manifestsFor + "|" + EcUtil.MobileEncode(driverOrRoute, true);
		}

		protected virtual void closeManifest()
		{
			String request = "closemanifest|" + appData.UserGUID + "|" + appData.ManifestID + "|" + appData.ManifestOutServiceDateTime
				+ "|" + EcUtil.MobileEncode(appData.ManifestEndMileage, true);
			HttpResult r = send(appData, request);
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			appData.abandonManifest();
			appData.saveAppState();
			transition(StateMachine.MENU_STATE, null);
		}

		/// <summary>
		/// Loads the stops of appData.ManifestID in place of whatever was loaded before.
		/// </summary>
		protected virtual void getStops()
		{
			HttpResult r = send(appData, "getstops|" + appData.UserGUID + "|" + appData.ManifestID);
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			appData.GetStopsByManifestFlag = 0;
			appData.setSelectedStop(ApplicationData.NO_STOP_SELECTED, false);
			appData.getStopsByManifest(r.response);
			transition(StateMachine.LIST_STOPS_STATE, null);
		}

		/// <summary>
		/// stateInput is MessageUI's "mobilemessage|enc(text)[!msgID]".
		/// </summary>
		protected virtual void sendMessage(object stateInput)
		{
			HttpResult r = send(appData, "updatedata|" + appData.UserGUID + "|" + stateInput);
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.LIST_MESSAGES_STATE, null);
				return;
			}
			transition(StateMachine.LIST_MESSAGES_STATE, null);
		}

		protected virtual void getEventRefs(object stateInput)
		{
			String filter = EcUtil.isInstanceOf(Types.String_t, stateInput) ? (String)stateInput : "";
			HttpResult r = send(appData, "geteventrefs|" + appData.UserGUID + "|" + appData.DriverID + "|" + EcUtil.MobileEncode(filter, true));
			if (!r.httpOK(true))
			{
				showError(r, null, true, StateMachine.MENU_STATE, null);
				return;
			}
			ui.setStateOutput(r.response);
			transition(StateMachine.CREATE_EVENT_STATE, null);
		}

		protected virtual void alertDispatch()
		{
			HttpResult r = send(appData, "alertdispatch|" + appData.UserGUID + "|" + appData.ManifestID + "|" + getSelectedJobStopIDs());
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			transition(StateMachine.MENU_STATE, null);
		}

		/// <summary>
		/// stateInput is "JobStopID!JobStopID" from the reject screens; without it the job stops
		/// of the selected stop are rejected.
		/// </summary>
		protected virtual void rejectJobs(object stateInput)
		{
			String jobStopIDs = EcUtil.isInstanceOf(Types.String_t, stateInput) ? (String)stateInput : getSelectedJobStopIDs();
			HttpResult r = send(appData, "rejectjobs|" + appData.UserGUID + "|" + appData.ManifestID + "|" + jobStopIDs);
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			appData.getStopsByManifest(r.response);
			appData.setSelectedStop(ApplicationData.NO_STOP_SELECTED, true);
			transition(StateMachine.MENU_STATE, null);
		}

		private String getSelectedJobStopIDs()
		{
			String ids = "";
			StopItem stop = appData.getSelectedStop();
			for (int i = 0; stop != null && i < stop.vJobStops.size(); i++)
			{
				if (ids.Length > 0)
				{
					ids += "!";
				}
				ids += ((JobStopItem)stop.vJobStops.elementAt(i)).JobStopID;
			}
			return ids;
		}

		protected virtual void optimizeManifest()
		{
			HttpResult r = send(appData, "optimizemanifest|" + appData.UserGUID + "|" + appData.ManifestID);
			if (!r.httpOK())
			{
				showError(r, null, false, StateMachine.MENU_STATE, null);
				return;
			}
			appData.bManifestOptimizationPending = true;
			transition(StateMachine.MENU_STATE, null);
		}

		protected virtual void logout()
		{
			// The device logs out whatever the server says.
			send(appData, "logout|" + appData.UserGUID);
			appData.logout();
			transition(StateMachine.LOGIN_STATE, null);
		}

		/// <summary>
		/// stateInput is the activation key typed into the licence dialog.
		/// </summary>
		protected virtual void activateLicense(object stateInput)
		{
			int backState = (mode == 1000001) ? StateMachine.SETTINGS_STATE : StateMachine.MENU_STATE;
			String request = "activatelicense|" + appData.UserGUID + "|" + mode + "|" + app.getDevice().getDeviceID() + "|" + EcUtil.MobileEncode((String)stateInput, true);
			HttpResult r = send(appData, request);
			if (!r.httpOK() || !appData.setLicenseExpirationDate(mode, r.response.Trim()))
			{
				showError(r, "License activation failed.", false, backState, null);
				return;
			}
			appData.bUseScandit = (mode == 1000001) || appData.bUseScandit;
			appData.saveAppState();
			transition(backState, null);
		}

		/// <summary>
		/// Sends everything pending. stateInput says what follows: -2 forced logout, 2 a new
		/// login (new version, or refused login forms), -5 leaving the manifest; otherwise the
		/// menu.
		/// </summary>
		protected virtual void update(object stateInput)
		{
			int next = EcUtil.isInstanceOf(Types.Integer_t, stateInput) ? ((Integer)stateInput).intValue() : 0;
			// Set by a type 5 (new jobs) message; the stops of this reply clear it.
			bool bNewJobs = appData.bNewJobsPending;
			HttpResult r;
			bool bOK;
			lock (sendLock)
			{
				String transferID = appData.DriverID + "-" + EcUtil.valueOf(EcUtil.currentTimeMillis());
				Vector request = new Vector();
				request.addElement("updatedata|" + appData.UserGUID);

				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem js = (JobStopItem)appData.vJobStops.elementAt(i);
					if (js.SendStatus.Equals("C"))
					{
						request.addElement("|jobstop|" + getUpdateData(js));
						js.transferIDs = transferID;
					}
					for (int j = 0; j < js.vPieces.size(); j++)
					{
						PieceItem ps = (PieceItem)js.vPieces.elementAt(j);
						if (ps.PieceSendStatus.Equals("C"))
						{
							request.addElement("|piece|" + ps.getPersistenceString());
							ps.transferIDs = transferID;
						}
					}
				}
				appData.hPendingTransfers.put(transferID, transferID);

				Vector vSent = addEventItems(appData, request);

				Vector vAdHoc = copy(appData.vAdHoc, appData.vAdHoc);
				for (int i = 0; i < vAdHoc.size(); i++)
				{
					request.addElement("|adhoc|" + getUpdateData((AdHocItem)vAdHoc.elementAt(i)));
				}
				String addStops = appData.addStops;
				if (!EcUtil.isNullEmpty(addStops))
				{
					request.addElement("|addstops|" + addStops);
				}
				String stopResequence = appData.stopResequence;
				if (!EcUtil.isNullEmpty(stopResequence))
				{
					request.addElement("|resequence|" + stopResequence);
				}
				String messageUpdate = (appData.messageHandler != null) ? appData.messageHandler.getUpdateString() : "";
				request.addElement(messageUpdate);
				Vector vGPS = new Vector();
				if (ParameterSet.getInt(ParameterSet.GPSSendMode) == 2)
				{
					vGPS = copy(appData.vGPS, appData.vGPS);
					for (int i = 0; i < vGPS.size(); i++)
					{
						request.addElement("|manifestmap|" + vGPS.elementAt(i));
					}
				}

				r = send(appData, request);
				bOK = r.httpOK();
				// The menu flags the Update item while the last one failed.
				appData.sendHttpException = bOK ? "" : r.getHttpFailureReason(false, false);

				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem js = (JobStopItem)appData.vJobStops.elementAt(i);
					if (js.transferIDs.Equals(transferID))
					{
						js.transferIDs = "";
						js.SendStatus = bOK ? "" : js.SendStatus;
					}
					for (int j = 0; j < js.vPieces.size(); j++)
					{
						PieceItem ps = (PieceItem)js.vPieces.elementAt(j);
						if (ps.transferIDs.Equals(transferID))
						{
							ps.transferIDs = "";
							ps.PieceSendStatus = bOK ? "" : ps.PieceSendStatus;
						}
					}
				}
				appData.hPendingTransfers.remove(transferID);

				if (bOK)
				{
					removeEventItems(appData, vSent);
					remove(appData.vAdHoc, vAdHoc, appData.vAdHoc);
					appData.saveAdHoc();
					remove(appData.vGPS, vGPS, appData.vGPS);
					// Anything added while the update was out stays for the next one.
					if (Object.Equals(addStops, appData.addStops))
					{
						appData.addStops = "";
					}
					if (Object.Equals(stopResequence, appData.stopResequence))
					{
						appData.stopResequence = "";
					}
					appData.saveMiscData();
					if (messageUpdate.Length > 0)
					{
						appData.messageHandler.markMessagesUpdated();
					}
					appData.bSendData = false;

					sendFiles(appData);

					if (!EcUtil.isNullEmpty(appData.ManifestID) && r.response.IndexOf('^') >= 0)
					{
						appData.getStopsByManifest(r.response);
					}
					else
					{
						appData.saveAllStops();
					}
					appData.bStopDataChanged = false;
				}
				else
				{
					appData.saveAllStops();
				}
			}

			int nextState = StateMachine.MENU_STATE;
			object nextConfig = null;
			switch (next)
			{
				case -2:
					send(appData, "logout|" + appData.UserGUID);
					appData.logout();
					nextState = StateMachine.LOGIN_STATE;
					nextConfig = new Integer(ApplicationData.DIALOG_FORCE_LOGOUT);
					break;
				case 2:
					appData.UserGUID = "";
					appData.saveAppState();
					nextState = StateMachine.LOGIN_STATE;
					break;
				case -5:
					if (bOK)
					{
						appData.abandonManifest();
						appData.saveAppState();
					}
					break;
				default:
					// The new jobs this update brought are accepted or rejected first when
					// parameter 65 asks for it.
					if (bNewJobs && bOK && ParameterSet.getInt(ParameterSet.AcceptRejectNewJobs) > 0 && appData.haveNewJobs())
					{
						nextState = StateMachine.ACCEPT_REJECT_JOBS_STATE;
					}
					break;
			}

			if (!bOK)
			{
				showError(r, null, false, nextState, nextConfig);
				return;
			}
			transition(nextState, nextConfig);
		}

		/// <summary>
		/// The automatic send (ApplicationData.checkStartAutoSendEvents): events, self-assign and
		/// supplemental form items, then the queued photos. It is skipped while an update is out.
		/// </summary>
		public static void sendEvents(IApplication app)
		{
			if (Monitor.TryEnter(sendLock))
			{
				try
				{
					ApplicationData appData = app.getData();
					if (!EcUtil.isNullEmpty(appData.UserGUID))
					{
						Vector request = new Vector();
						request.addElement("updatedata|" + appData.UserGUID);
						Vector vSent = addEventItems(appData, request);
						if (request.size() > 1)
						{
							HttpResult r = send(appData, request);
							if (r.httpOK())
							{
								removeEventItems(appData, vSent);
								sendFiles(appData);
							}
						}
					}
				}
				catch (Exception e)
				{
					e.printStackTrace();
				}
				finally
				{
					Monitor.Exit(sendLock);
				}
			}
		}

		// *** UPDATE ITEMS ***

		private static String getUpdateData(JobStopItem js)
		{
			return js.JobStopID + "!" + js.JobStopStatus + "!" + js.ArriveDateTime + "!" + EcUtil.MobileEncode(js.ArriveDateTimeSource, true)
				+ "!" + js.DepartDateTime + "!" + EcUtil.MobileEncode(js.DepartDateTimeSource, true) + "!" + EcUtil.MobileEncode(js.PodName, true)
				+ "!" + EcUtil.MobileEncode(js.PodSign, true) + "!" + js.PodDateTime + "!" + js.WaitTime
				+ "!" + EcUtil.MobileEncode(js.LateEventType, true) + "!" + js.LateEventNote;
		}

		private static String getUpdateData(AdHocItem adHoc)
		{
			return adHoc.adHocType + "!" + EcUtil.MobileEncode(adHoc.reference, true) + "!" + adHoc.occurredDateTime + "!" + adHoc.source
				+ "!" + EcUtil.MobileEncode(adHoc.podName, true) + "!" + EcUtil.MobileEncode(adHoc.signature, true) + "!" + adHoc.tempID
				+ "!" + adHoc.manifestID;
		}

		/// <summary>
		/// Adds the events, self-assign events and supplemental form items to the request and
		/// returns what was added, one Vector per kind in that order.
		/// </summary>
		private static Vector addEventItems(ApplicationData appData, Vector request)
		{
			Vector vSent = new Vector();
			vSent.addElement(copy(appData.vEvents, appData.vEventsLock));
			vSent.addElement(copy(appData.vSelfAssign, appData.vSelfAssignLock));
			vSent.addElement(copy(appData.vSupplementalFormEvents, appData.vSupplementalFormsLock));
			vSent.addElement(copy(appData.vSupplementalFormAnswers, appData.vSupplementalFormsLock));
			String[] types = new String[] { "|event|", "|selfassign|", "|supformevent|", "|supformanswers|" };
			for (int k = 0; k < types.Length; k++)
			{
				Vector v = (Vector)vSent.elementAt(k);
				for (int i = 0; i < v.size(); i++)
				{
					object data = null;
					switch (k)
					{
						case 0:
							data = ((CreateEventItem)v.elementAt(i)).getUpdateData();
							break;
						case 1:
							data = ((SelfAssignEventItem)v.elementAt(i)).getUpdateData();
							break;
						case 2:
							data = ((SupplementalFormEventItem)v.elementAt(i)).getUpdateData();
							break;
						case 3:
							data = ((SupplementalFormAnswers)v.elementAt(i)).getUpdateData();
							break;
					}
					if (data is object[])
					{
						// text, then its photos inline, ":" between them
						object[] parts = (object[])data;
						request.addElement(types[k] + parts[0]);
						for (int j = 1; j < parts.Length; j++)
						{
							if (j > 1)
							{
								request.addElement(":");
							}
							request.addElement(parts[j]);
						}
					}
					else
					{
						request.addElement(types[k] + data);
					}
				}
			}
			return vSent;
		}

		private static void removeEventItems(ApplicationData appData, Vector vSent)
		{
			remove(appData.vEvents, (Vector)vSent.elementAt(0), appData.vEventsLock);
			appData.saveEvents();
			remove(appData.vSelfAssign, (Vector)vSent.elementAt(1), appData.vSelfAssignLock);
			appData.saveSelfAssign();
			remove(appData.vSupplementalFormEvents, (Vector)vSent.elementAt(2), appData.vSupplementalFormsLock);
			appData.saveSupFormEvents();
			remove(appData.vSupplementalFormAnswers, (Vector)vSent.elementAt(3), appData.vSupplementalFormsLock);
			appData.saveSupFormAnswers();
		}

		/// <summary>
		/// Sends the queued photos and order documents one putfile each; what the server took is
		/// dropped from its queue.
		/// </summary>
		private static void sendFiles(ApplicationData appData)
		{
			Vector vPhotos = copy(PhotoDataHandler.vPhotosToSend, appData.vPhotosLock);
			for (int i = 0; i < vPhotos.size(); i++)
			{
				PhotoInfo photoInfo = (PhotoInfo)vPhotos.elementAt(i);
				if (send(appData, photoInfo.getUpdateData()).httpOK())
				{
					lock (appData.vPhotosLock)
					{
						PhotoDataHandler.vPhotosToSend.removeElement(photoInfo);
					}
					Device.getDevice().deleteFile(photoInfo.photoURI);
				}
			}
			appData.savePhotos();

			Vector vDocs = copy(appData.vDocsToSend, appData.vDocsToSendLock);
			for (int i = 0; i < vDocs.size(); i++)
			{
				OrderDocItem orderDoc = (OrderDocItem)vDocs.elementAt(i);
				Uri u = (orderDoc.wasScannedFromDevice()) ? orderDoc.getUri() : orderDoc.getEditedUri();
				if (u != null)
				{
					Vector request = new Vector();
					request.addElement("putfile|" + appData.UserGUID + "|" + ApplicationData.FILETYPE_ORDERFILE_TABLE + "|" + orderDoc.orderID + "|0|base64|");
					request.addElement(u);
					request.addElement("|" + EcUtil.MobileEncode(orderDoc.filename, true));
					if (send(appData, request).httpOK())
					{
						lock (appData.vDocsToSendLock)
						{
							appData.vDocsToSend.removeElement(orderDoc);
						}
					}
				}
			}
			appData.saveOrderDocsToSend();
		}

		private static Vector copy(Vector v, Object syncLock)
		{
			Vector vCopy = new Vector();
			if (v != null)
			{
				lock (syncLock)
				{
					for (int i = 0; i < v.size(); i++)
					{
						vCopy.addElement(v.elementAt(i));
					}
				}
			}
			return vCopy;
		}

		private static void remove(Vector v, Vector vSent, Object syncLock)
		{
			if (v != null)
			{
				lock (syncLock)
				{
					for (int i = 0; i < vSent.size(); i++)
					{
						v.removeElement(vSent.elementAt(i));
					}
				}
			}
		}

		// *** SENDING AND ERRORS ***

		/// <summary>
		/// A request that cannot be sent at all gives a result holding the exception.
		/// </summary>
		private static HttpResult send(ApplicationData appData, object request)
		{
			HttpResult r;
			try
			{
				r = ApplicationData.app.getDevice().sendHttp(appData.getURL(), request, null);
			}
			catch (Exception e)
			{
				e.printStackTrace();
				r = new HttpResult();
				r.httpException = e;
			}
			return r;
		}

		/// <summary>
		/// Shows why the request failed, then goes to nextState. An expired session goes to the
		/// login instead.
		/// </summary>
		protected virtual void showError(HttpResult r, String prefix, bool bEmptyResponseOK, int nextState, object nextConfig)
		{
			if (r.isSessionExpiredError())
			{
				appData.UserGUID = "";
				appData.saveAppState();
				nextState = StateMachine.LOGIN_STATE;
				nextConfig = null;
			}
			int dialogID = r.isMinimumVersionError() ? ApplicationData.DIALOG_NEW_VERSION : ApplicationData.DIALOG_HTTP_FAIL;
			String message = (prefix == null) ? r.getErrorMessage(bEmptyResponseOK) : r.getErrorMessage(prefix, bEmptyResponseOK);
			runOnUIThread(delegate(Object o) {
				app.showOkDialog(dialogID, null, message, delegate(Object data) {
					app.transitionState(nextState, nextConfig);
				});
			});
		}

		protected virtual void transition(int nextState, object nextConfig)
		{
			runOnUIThread(delegate(Object o) { app.transitionState(nextState, nextConfig); });
		}

		private void runOnUIThread(SendOrPostCallback callback)
		{
			if (uiContext != null)
			{
				uiContext.Send(callback, null);
			}
			else
			{
				callback(null);
			}
		}

		// *** STATIC HELPERS ***

		/// <summary>
		/// Shows the no-network (or weak signal) message when the device is not connected.
		/// </summary>
		public static bool connectedToNetwork(IApplication app)
		{
			int networkStatus = app.getDevice().checkNetworkStatus();
			if (networkStatus != HttpResult.RESULT_CONNECTED)
			{
				app.showOkDialog(ApplicationData.DIALOG_HTTP_FAIL, null, networkStatus == HttpResult.RESULT_WEAK_SIGNAL ? HttpResult.STR_WEAK_SIGNAL : HttpResult.STR_NO_NETWORK);
			}
			return (networkStatus == HttpResult.RESULT_CONNECTED);
		}

		/// <summary>
		/// The value of name in the URI's query (file URIs carry targetEncoding and
		/// currentEncoding), or null.
		/// </summary>
		public static String getQueryParameter(Uri uri, String name)
		{
			String value = null;
			String[] pairs = EcUtil.sSplit((uri == null) ? null : uri.getQuery(true), "&");
			for (int i = 0; value == null && i < pairs.Length; i++)
			{
				int eq = pairs[i].IndexOf('=');
				if (eq > 0 && pairs[i].Substring(0, eq).Equals(name))
				{
					value = Uri.UnescapeDataString(pairs[i].Substring(eq + 1));
				}
			}
			return value;
		}

		/// <summary>
		/// "?cmd=<command>&amp;guid=<UserGUID>", so server logs show what each request was; the
		/// server reads only the body.
		/// </summary>
		public static String createDiagnosticQueryString(String userGUID, object oRequest)
		{
			object first = (oRequest is Vector && ((Vector)oRequest).size() > 0) ? ((Vector)oRequest).elementAt(0) : oRequest;
			String command = (first is String && ((String)first).Length > 0) ? EcUtil.sSplit((String)first, "|")[0] : "";
			return "?cmd=" + Uri.EscapeDataString(command) + "&guid=" + Uri.EscapeDataString(EcUtil.convertNull(userGUID));
		}
	}
}
