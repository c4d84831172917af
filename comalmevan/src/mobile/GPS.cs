namespace com.almevan.mobile
{
	using System;
	using System.Text;
	using System.Threading;
	using com.almevan.mobile.data;
	using com.almevan.mobile.ui;
	using com.almevan.compatibility.java;

	/// <summary>
	/// Base class for a location source. It keeps the last valid fix, queues fixes as '!'-separated
	/// records in appData.vGPS and posts the queue to the server when it is large enough or old
	/// enough. Subclasses supply the device-specific start, stop, enable and geocode steps.
	/// </summary>
	public abstract class GPS {

		public const int STATUS_STARTING = 0;
		public const int STATUS_RUNNING = 1;
		public const int STATUS_PAUSED = 2;
		public const int STATUS_STOPPING = 3;
		public const int STATUS_STOPPED = 4;

		/** Indicates location services are enabled. */
		public const int LOCATION_ENABLED = 0;

		/**
		 * Indicates location services are disabled because GPS is disabled
		 * on the device. <br>
		 */
		public const int LOCATION_DISABLED_DEVICE = 1;

		/**
		 * Indicates location services are disabled for this app only. <br>
		 */
		public const int LOCATION_DISABLED_APP = 2;
		public const int LOCATION_DISABLED_BACKGROUND = 3;
		public const int LOCATION_DISABLED_RESOLVABLE = 4;
		public const int LOCATION_DISABLED_UNRESOLVABLE = 5;

		protected const int LOG_ERROR = 2;
		protected const int LOG_WARN = 3;
		protected const int LOG_DEBUG = 5;
		/// <summary>
		/// Log category used for every message this class writes. It has the same value as
		/// LOG_DEBUG, but one is passed as a category and the other as a level.
		/// </summary>
		private const int LOG_MAP_DATA = 5;

		protected IApplication app;
		protected ApplicationData appData;
		protected bool bDebug = false;
		public bool bAllowFakeLocations;
		protected GPSFix lastFix;
		protected long lastSave;
		protected long lastSend;
		protected long lastFakeGpsDialog;
		/// <summary>
		/// Send guard used as an int flag so Interlocked.Exchange can swap it: 1 while a send is in
		/// progress, 0 otherwise.
		/// </summary>
		private int bSendingData;
		protected int ConnectionCount;
		protected int status = STATUS_STOPPED;
		protected int updateInterval = 60;
		protected int sendInterval = 60;
		protected int updateSendRatio = 2;
		protected int fakeGpsDialogInterval = 15;
		public string ConnectionStatusString = "";
		public string DebugInfo = "";

		public GPS(IApplication app) {
			this.app = app;
			appData = app.getData();
			// Parameter 1 equal to 2 turns on debug text in GPSDebug and DebugInfo. Any other
			// value leaves it off.
			if(ParameterSet.getInt(ParameterSet.UseGPS) == 2) {
				this.bDebug = true;
			}
			// Loads the intervals from parameters, so the field initialisers above only hold until
			// this call returns.
			resetIntervalValues();
		}

		/**
		 * Starts GPS if it is not already running, and if GPS is available.
		 * 
		 * It is usually a good idea to call this method, then check the return value
		 * and, if necessary, call promptToEnable if it's false.
		 * @return <code>true</code> if GPS is running or starting up, <code>false</code>
		 * if it is unavailable or unknown.
		 */
		abstract public bool start();

		/**
		 * Stops GPS.  While the app is still running, this should only be called
		 * as a result of user action.  Otherwise, it should be considered a bug.
		 * 
		 */
		abstract public void stop();
		abstract public bool isEnabled();

		/**
		 * Get the enabled status from the device.
		 * @return an int indicating the result, one of the LOCATION_ constants.
		 */
		abstract public int getEnabledStatus();
		abstract public void enable();

		/**
		 * Gets the most recent location available from the device.
		 * @return
		 */
		abstract public GPSFix getLastKnownLocation();

		/**
		 * Returns a string containing instructions for enabling GPS.  Usually
		 * this message is shown in a dialog box by promptToEnable.
		 * @return
		 */
		public virtual string getEnableInstructions() {
			return null;
		}

		/**
		 * Prompt the user to enable mandatory location services, if they are
		 * disabled.
		 * 
		 */
		public virtual void promptToEnable()
		{
			// The listener is created once per prompt and shared by whichever OK button the
			// platform switch builds.
			ButtonListener _toggleGps = null;
			if(!isEnabled()) {
				if(_toggleGps == null) {
					_toggleGps = new ButtonListener((object data) => {
						this.enable();
						return;						
					});
				}
				ButtonListener toggleGps = _toggleGps;
				ButtonSpec ok = new ButtonSpec.Ok(toggleGps);
				ButtonSpec cancel = ButtonSpec.Cancel.NoOp;
				string subject = "Location Services";
				int platform = app.getPlatform();
				switch(platform) {
					case EcPlatform.ANDROID:
						// On Android, when the status cannot be resolved, OK becomes a plain
						// dismiss and Cancel is removed, because enabling cannot help.
						if(getEnabledStatus() == LOCATION_DISABLED_UNRESOLVABLE) {
							ok.setListener(null);
							cancel = null;
						}
						else {
							ok = new ButtonSpec("Next", toggleGps);
						}
						break;
					case EcPlatform.MIDP:
					case EcPlatform.WINDOWS_MOBILE:
						// MIDP and Windows Mobile offer no Cancel, so the user can only go on through
						// OK, which calls enable().
						cancel = null;
						subject = "GPS";
						break;
				}
				String site = app.getData().SiteName;
				String msg = (!EcUtil.isNullEmpty(site) ? site : "The company to which you are connecting") + " requires " + subject + " to be active all the time while you are logged into ecMobile. \n\nPlease enable " + subject + " to continue using this app."; 

				String instructions = getEnableInstructions();
				if(!EcUtil.isNullEmpty(instructions)) {
					msg += "\n\n" + instructions;
				}
				app.showDialog(ApplicationData.DIALOG_ENABLE_GPS, "Location Required", msg, ok, cancel);
			}
		}

		/**
		 * Gets an indication of whether fake locations are allowed.
		 * @return
		 * <code>true</code> if fake locations are allowed,
		 * <code>false</code> otherwise.
		 */
		public virtual bool allowFakeLocations() {
			return bAllowFakeLocations;
		}

		/**
		 * Gets the message to show to the user when a fake location is detected.
		 * @return 
		 */
		public virtual string getFakeLocationMessage() {
			int offSeconds = ParameterSet.getInt(ParameterSet.GPSUpdateInterval);
			// A parameter 2 of 0 or less yields "a moment" rather than a seconds count.
			String offSecondsStr = offSeconds > 0 ? "up to " + EcUtil.valueOf(offSeconds) + " seconds" : "a moment";
			string msg = "Please turn off any fake GPS apps to continue."
				+ "\n\nIf you have already turned off all fake GPS apps, it may take "
				+ offSecondsStr + " for the change to take effect.";
			int platform = app.getPlatform();
			if(platform == EcPlatform.IOS) {
				msg += "\n\nIf no fake GPS apps are currently running, please move a few feet back an forth, and try again."; 
			}
			return msg;
		}

		/**
		 * Gets the most recent valid GPS fix.
		 * @return
		 */
		public virtual GPSFix getLastFix() {
			return lastFix;
		}

		/** Gets the latitude of the most recent valid GPS fix.
		 * @return 
		 * double containing a valid GPS latitude, or
		 * 0 if no valid GPS fix has been received.
		 */
		public virtual double getLatitude() {
			// Returns 0 before the first fix, so 0,0 cannot be told apart from a real fix at that
			// point.
			if(lastFix != null) {
				return lastFix.getLatitude();
			}
			return 0;
		}

		/** Gets the longitude of the most recent valid GPS fix.
		 * @return
		 * double containing a valid GPS longitude, or
		 * 0 if no valid GPS fix has been received.
		 */
		public virtual double getLongitude() {
			if(lastFix != null) {
				return lastFix.getLongitude();
			}
			return 0;
		}

		/**
		 * Geocodes an address.
		 * 
		 * @param address
		 * @return {lat, lon}, or <code>null</code> if the geocoder failed
		 * to find a valid location.
		 */
		abstract public double[] geoCode(string address);

		/**
		 * Geocodes a stop location.
		 * @param stop
		 * @return {lat, lon} computed through geocoding, or <code>null</code> if
		 * <code>stop</code> parameter is <code>null</code> or the geocoder failed
		 * to find a valid location.
		 */
		virtual public double[] geoCode(StopItem stop) {
			double[] addressFix = null;
			if(stop != null) {
				addressFix = geoCode(app.getData().assembleAddressString(stop));
			}
			return addressFix;
		}

		/// <summary>
		/// Derives the status text from status. A missing app or device gives "UNKNOWN", and a
		/// device without GPS gives "UNAVAILABLE" whatever the status.
		/// </summary>
		virtual protected void setConnectionStatusString() {
			if(app == null || app.getDevice() == null) {
				ConnectionStatusString = "UNKNOWN";
				return;
			}
			if(app.getDevice().hasGPS()) {
				switch(status) {
					case STATUS_STOPPING:
						ConnectionStatusString = "STOPPING";
						break;
					case STATUS_STOPPED:
						ConnectionStatusString = "STOPPED";
						break;
					case STATUS_PAUSED:
						ConnectionStatusString = "PAUSED";
						break;
					case STATUS_STARTING:
						ConnectionStatusString = "STARTING";
						break;
					case STATUS_RUNNING:
						ConnectionStatusString = "AVAILABLE";
						break;
					default:
						ConnectionStatusString = "UNKNOWN";
						break;
				}
			} else {
				ConnectionStatusString = "UNAVAILABLE";
			}
		}

		virtual protected void resetIntervalValues() {
			updateInterval = ParameterSet.getInt(ParameterSet.GPSUpdateInterval);
			sendInterval = ParameterSet.getInt(ParameterSet.GPSSendInterval);
			// Number of queued fixes that triggers a send, found by integer division. For example,
			// an update every 30 s and a send every 120 s give 4. A parameter 2 of 0 or less gives
			// a ratio of 1, and a ratio below 1 is raised to 1.
			updateSendRatio = updateInterval > 0 ? sendInterval / updateInterval : 1;
			if(updateSendRatio < 1) {
				updateSendRatio = 1;
			}
		}

		/**
		 * Process a GPS fix
		 * @param fix
		 */
		virtual protected void processGpsFix(GPSFix fix) {
			// Refreshed first so the debug text and the saved record carry the current status.
			setConnectionStatusString();
			if(fix != null) {
				if(this.lastFix == null) {
					// lastFix is a single object owned by this class, and the values are copied
					// into it. The caller may return fix to the pool afterwards, so no reference
					// to fix is kept.
					this.lastFix = new GPSFix();
				}
				this.lastFix.setValuesFrom(fix);
				ApplicationData d = app.getData();
				d.GPSCount = d.GPSCount + 1;
				d.GPSDebugPrev = d.GPSDebug;
				if(bDebug) {
					d.GPSDebug = "GPSUpdate: " + new Date().toString() + ", GPSCount=" + d.GPSCount + ", ConnStatus=" + ConnectionStatusString;
					if(fix.ResponseCodeString.trim().length() > 0) {
						d.GPSDebug += ", ResponseCode=" + fix.ResponseCodeString;
					}
					d.GPSDebug += ", Fake=" + EcUtil.valueOf(fix.bIsFakeLocation);
				}
				// Fixes are neither queued nor sent while the app is suspended.
				if(d.InSuspend == 0) {
					this.saveMapData(fix);
					if(ParameterSet.getInt(ParameterSet.GPSSendMode) == 1) {
						// A send happens when the queue holds at least the ratio of fixes, or when
						// sendInterval seconds have passed since the last send on the fix clock.
						// lastSend is updated even if a send is already in progress, which pushes
						// the time-based trigger back.
						if((updateSendRatio > 0 && d.vGPS.size() >= updateSendRatio) || lastSend + sendInterval*1000 <= fix.FixReceivedTimeStamp) {
							lastSend = fix.FixReceivedTimeStamp;
							// Only one caller can send at a time. An overlapping fix skips the
							// send, and its record waits in the queue for the next trigger.
							if(Interlocked.Exchange(ref bSendingData, 1) == 0) {
								try {
									sendMapData();
									if(bDebug) {
										d.GPSDebug += "; sendGpsData: " + EcUtil.debugTime();
									}
									d.LastDateTimeGPS = EcUtil.getDateTimeStr(new Date(), true);
								} catch(System.Exception ex) {
									ex.printStackTrace();
								} finally {
									// Cleared in finally so an exception cannot leave sending
									// blocked for good.
									Interlocked.Exchange(ref bSendingData, 0);
								}
							}
						}
					}
				}
			}
		}

		/** Save map data to the queue of fixes to be sent.  A record holds
		 * the manifestID, latitude, longitude, time, speed, direction, debug info,
		 * connection status and accuracy, separated by '!'.
		 * @param fix - the fix to save.
		 */
		virtual protected void saveMapData(GPSFix fix) {
			String meth = "GPS.saveMapData(): ";
			if(fix == null) {
				log(LOG_ERROR, meth + "fix is null");
				return;
			}
			String manifestID = this.appData.ManifestID;
			if(manifestID == null) {
				log(LOG_ERROR, meth + "manifestID is null");
				return;
			}
			if(manifestID.length() <= 0) {
				log(LOG_ERROR, meth + "manifestID is empty");
				return;
			}
			// The queue is capped at 1000 records. When a fix arrives at the cap, that fix is
			// dropped and the whole queue is cleared, so data is lost rather than memory growing
			// without limit.
			if(appData.vGPS.size() < 1000) {
				// Only a capacity hint for the StringBuilder. A wrong total changes performance,
				// not the output. The DebugInfo length is counted a second time after debug text
				// is appended.
				int bufSize = 0;
				bufSize += manifestID.length();
				bufSize += fix.LatitudeDegrees.length();
				bufSize += fix.LongitudeDegrees.length();
				bufSize += fix.TimeStampString.length();
				bufSize += Float.toString(fix.Speed).length();
				bufSize += Float.toString(fix.TravelDirection).length();
				bufSize += DebugInfo.length();
				bufSize += ConnectionStatusString.length();
				bufSize += fix.ResponseCodeString.length();
				bufSize += Float.toString(fix.LatLonAccuracy).length();
				bufSize += 8; // separating !'s
				if(bDebug) {
					if(DebugInfo != null && DebugInfo.length() > 0) {
						DebugInfo += "; ";
					}
					DebugInfo += EcUtil.debugTime() + " Saved (rcvd " + EcUtil.debugTime(fix.FixReceivedTimeStamp) + "), s=" + (fix.bIsScheduledUpdate ? "T" : "F") + ", f=" + (fix.bIsFakeLocation ? "T" : "F") + ", p=" + fix.provider + ", q=" + appData.vGPS.size();
					bufSize += DebugInfo.length();
				}
				

				StringBuilder sbuf = new StringBuilder(bufSize);
				sbuf.append(manifestID);
				sbuf.append("!");
				sbuf.append(fix.LatitudeDegrees);
				sbuf.append("!");
				sbuf.append(fix.LongitudeDegrees);
				sbuf.append("!");
				sbuf.append(fix.TimeStampString);
				sbuf.append("!");
				sbuf.append(Float.toString(fix.Speed));
				sbuf.append("!");
				sbuf.append(Float.toString(fix.TravelDirection));
				sbuf.append("!");
				// DebugInfo goes into the record and is reset after the save, so each piece of
				// debug text travels with exactly one fix. A '!' or '|' inside it would shift the
				// fields the server reads.
				sbuf.append(DebugInfo);
				sbuf.append("!");
				sbuf.append(ConnectionStatusString);
				// The response code is attached to the status field with ':' so the record keeps
				// the same number of '!' separators.
				if(fix.ResponseCodeString.trim().length() > 0) {
					sbuf.append(":");
					sbuf.append(fix.ResponseCodeString);
				}
				sbuf.append("!");
				sbuf.append(Float.toString(fix.LatLonAccuracy));
				lock(appData.vGPS) {
					appData.vGPS.addElement(sbuf.toString());
				}
				if(appData.shouldLog(LOG_MAP_DATA, LOG_DEBUG) > 0) {
					String msg = meth + "Saved fix: q=" + appData.vGPS.size() + ", received=" + EcUtil.debugTime(fix.FixReceivedTimeStamp) + ", fake=" + EcUtil.valueOf(fix.bIsFakeLocation) + ", data=" + sbuf.toString();
					logDebug(msg);
				}
				DebugInfo = "";
			} else {
				log(LOG_WARN, meth + "Clearing vGPS, size=" + appData.vGPS.size());
				if(bDebug) {
					if(DebugInfo != null && DebugInfo.length() > 0) {
						DebugInfo += "; ";
					}
					DebugInfo += EcUtil.debugTime() + " Clearing queue, size=" + appData.vGPS.size();
				}
				lock(appData.vGPS) {
					appData.vGPS.removeAllElements();
				}
			}
		}

		/**
		 * Send map data to the server.
		 * 
		 */
		virtual public  void sendMapData() {
			String meth = "GPS.sendMapData(): ";
			String userGuid = appData.UserGUID;
			String msg;
			// Throws without a user GUID. processGpsFix catches this, so the queue is kept.
			if(userGuid == null || userGuid.length() == 0) {
				msg = "UserGUID is not set";
				log(LOG_ERROR, meth + msg);
				throw new IllegalStateException(msg);
			}
			String data = "";
			int i;
			// The queue is read without a lock. A fix added or a clear made while this loop runs
			// can change what gets sent.
			for(i = 0;i < appData.vGPS.size(); i++) {
				String gpsDataInfo = (String) appData.vGPS.elementAt(i);
				if(gpsDataInfo != null && gpsDataInfo.trim().length() > 0) {
					// Wire format:
					// "updatedata|<guid>|manifestmap|<record>|manifestmap|<record>|...". i counts
					// queue slots, including blank ones that are skipped.
					data += "manifestmap|" + gpsDataInfo + "|";
				}
			}
			if(data.length() > 0) {
				String postParams = "updatedata|" + userGuid + "|" + data;
				try {
					logDebug(meth + "Attempting to send " + i + " fixes");
					HttpResult result = app.getDevice().sendHttp(appData.getURL(), postParams);
					bool bLogoutDetected = result.isSessionExpiredError();
					if(appData.shouldLog(LOG_MAP_DATA, LOG_DEBUG) > 0) {
						string err = result.getHttpFailureReason(false, false);
						msg = meth + (err == null ? "Sent " + i + " fixes" : "Failed to send " + i + " fixes: " + err) + ", data=" + data;
						logDebug(msg);
					}
					if(bDebug) {
						if(DebugInfo != null && DebugInfo.length() > 0) {
							DebugInfo += "; ";
						}
						string err = result.getHttpFailureReason(false, false);
						DebugInfo += EcUtil.debugTime() + (err == null ? " Sent " + i : " Failed to send " + i + ": " + err);
					}
					// The queue is cleared on success, and also when the session has expired,
					// because those fixes can no longer be sent. Any other failure keeps them for
					// a retry. A fix queued during the request is kept.
					if(result.httpOK() || bLogoutDetected) {
						lock(appData.vGPS) {
							for(int j = 0; j < i && appData.vGPS.size() > 0; j++) {
								appData.vGPS.removeElementAt(0);
							}
						}
					}
					if(bLogoutDetected) {
						// An expired session stops GPS so no more fixes are collected for a
						// logged-out user.
						this.stop();
					}
				} catch(System.Exception ex) {
					ex.printStackTrace();
					logException(ex, meth);
				}
			}
		}

		/**
		 * Log a message.
		 * 
		 * @param level
		 * @param message
		 */
		virtual protected void log(int level, String message) {
			if(!EcUtil.isNullEmpty(message)) {
				// Only levels 1 to 7 are written. Any other level is dropped silently.
				switch(level) {
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
					case 6:
					case 7:
						appData.log(LOG_MAP_DATA, level, message);
						break;
					default:
						return;
				}
			}
		}

		virtual protected void logDebug(String message) {
			appData.log(LOG_MAP_DATA, LOG_DEBUG, message);
		}

		/** Log a message, usually the result of a caught exception.
		 * 
		 * @param e - the exception
		 * @param prefix - a prefix for the log message, which could include
		 * the calling method name.
		 */
		virtual protected void logException(System.Exception e, String prefix) {
			if(e != null) {
				appData.log(LOG_MAP_DATA, LOG_ERROR, (!EcUtil.isNullEmpty(prefix) ? prefix + ": " : "") + "GOT EXCEPTION: " + e.getMessage());
				e.printStackTrace();
			}
		}
	}
}
