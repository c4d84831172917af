namespace com.almevan.mobile.windowsmobile
{
	using System;
	using Microsoft.WindowsMobile.Samples.Location;
	using com.almevan.mobile;
	using com.almevan.mobile.data;
	using com.almevan.compatibility.java;

	/// <summary>
	/// Windows Mobile location source built on the Gps wrapper. It can set the device clock from
	/// satellite time.
	/// </summary>
	public class GpsWindowsMobile : GPS, IGPS {
		private Gps msGps;
		private GpsDeviceState msGpsDeviceState;
		private WindowsMobileDevice device;
		private bool bHaveSetClock;
		public bool haveSetClock {
			get { return bHaveSetClock; }
		}
		public GpsWindowsMobile(IApplication app) : base(app) {
		}

		public override bool start() {
			if(status != STATUS_RUNNING) {
				try {
					resetIntervalValues();
					if(device == null) {
						// The device is cached on first start. locationChanged uses it, so events
						// must not arrive before start() has run.
						device = (WindowsMobileDevice)this.app.getDevice();
					}
					if(this.msGps == null) {
						this.msGps = new Gps();
						this.msGps.LocationChanged += new LocationChangedEventHandler(this.locationChanged);
						this.msGps.DeviceStateChanged += new DeviceStateChangedEventHandler(this.deviceStateChanged);
					}
					// Open is skipped when the wrapper is already open, so calling start again
					// does not reopen the device.
					if(this.msGps != null && this.msGps.Opened == false) {
						this.msGps.Open();
					}
					this.status = STATUS_RUNNING;
				} catch(System.Exception ex) {
					ex.printStackTrace();
					// Any failure while starting tears down the handlers and the wrapper, so the
					// next start begins from nothing.
					this.stop();
				}
			}
			this.setConnectionStatusString();
			return (this.status == GPS.STATUS_RUNNING);
		}

		public override void stop() {
			if(status != STATUS_STOPPED) {
				try {
					if(this.msGps != null) {
						// Removing a newly created delegate works because delegate equality
						// compares target and method.
						this.msGps.LocationChanged -= new LocationChangedEventHandler(this.locationChanged);
						this.msGps.DeviceStateChanged -= new DeviceStateChangedEventHandler(this.deviceStateChanged);
						if(this.msGps.Opened) {
							this.msGps.Close();
						}
					}
					this.status = STATUS_STOPPED;
				} catch(System.Exception ex) {
					ex.printStackTrace();
				} finally {
					// Dropped even if Close throws, so the next start builds a new wrapper. In
					// that case status is not set to STATUS_STOPPED.
					this.msGps = null;
				}
			}
			this.setConnectionStatusString();
		}

		public override bool isEnabled() {
			return getEnabledStatus() == LOCATION_ENABLED;
		}

		override public int getEnabledStatus() {
			int result = LOCATION_DISABLED_DEVICE;
			// Without an open wrapper the result is always "disabled on device". Because of this,
			// isEnabled is false until start has succeeded.
			if(this.msGps != null) {
				GpsServiceState deviceState = msGps.GetDeviceState().DeviceState; // hardware power
				GpsServiceState serviceState = msGps.GetDeviceState().ServiceState; // location power
				// Enabled needs both the hardware power and the location service to be on or
				// starting up.
				if(deviceState == GpsServiceState.On || deviceState == GpsServiceState.StartingUp) {
					if(serviceState == GpsServiceState.On || serviceState == GpsServiceState.StartingUp) {
						result = GPS.LOCATION_ENABLED;
					}
				}
			}
			return result;
		}
		public override void enable() {
			// do nothing
		}

		public override string getEnableInstructions() {
			String site = app.getData().SiteName;
			string msg = "Go to Start->Settings->System->GPS to enable GPS.  Be sure \"Manage GPS automatically\" is checked on the Access tab.  If you need help, please contact " + (!EcUtil.isNullEmpty(site) ? site : "the company to which you are connecting") + "."; 
			return msg;
		}

		override protected void setConnectionStatusString() {
			// A device that reports its hardware as off shows "OFF", whatever the running status
			// says.
			if(msGpsDeviceState != null && msGpsDeviceState.DeviceState == GpsServiceState.Off) {
				ConnectionStatusString = "OFF";
				return;
			} else {
				base.setConnectionStatusString();
			}
		}
		
		public string getConnectionStatusString() {
			return ConnectionStatusString;
		}

		/**
		 * Receive state change events to monitor GPS device status.
		 * 
		 * @param sender objects notifying of stat change.
		 * @param e contains the GPS device state.
		 */
		public void deviceStateChanged(object sender, DeviceStateChangedEventArgs e) {
			this.msGpsDeviceState = e.DeviceState;
		}

		/**
		 * Receive GPS fix events from GPS device.
		 * 
		 * @param sender objects notifying of a new GPS fix.
		 * @param args contains information about the current GPS fix.
		 */
		public void locationChanged(object sender, LocationChangedEventArgs args) {
			if(args != null && args.Position != null) {
				Date now = new Date(System.DateTime.UtcNow);
				if(ParameterSet.getInt(ParameterSet.SetClock) > 0 && args.Position.TimeValid) {
					// The clock is set when the device asks for it, or when it has not been set
					// yet or has drifted. Parameter 109 above 0 switches clock setting on.
					if(device.bShouldSetClock == 1 || !bHaveSetClock) {
						device.setClock(args.Position.SysTime);
						this.bHaveSetClock = true;
					}
				}
				// Fixes are throttled to one per updateInterval seconds on the device clock, and
				// later events are dropped. If the clock is set backwards, the next fix can wait
				// longer than that.
				if((args.Position.LatitudeValid) && (args.Position.LongitudeValid) && (this.lastSave + this.updateInterval*1000 <= now.getTime())) {
					lastSave = now.getTime();
					GPSFix fix = createFix(args.Position, now.getTime(), true);
					this.processGpsFix(fix);
					// The fix goes back to the pool straight away, so processGpsFix must copy what
					// it needs rather than keep fix.
					GPSFix.returnToPool(fix);
					if(args.Position.TimeValid) {
						long difference = Microsoft.VisualBasic.DateAndTime.DateDiff(
							Microsoft.VisualBasic.DateInterval.Second,
							now.getDateTime().ToUniversalTime(), // from is based on UTC
							args.Position.Time.ToUniversalTime(), // to
							Microsoft.VisualBasic.FirstDayOfWeek.System,
							Microsoft.VisualBasic.FirstWeekOfYear.Jan1
						);
						// A difference of 15 seconds or more between device and satellite time
						// makes the next fix reset the clock.
						if(System.Math.Abs(difference) >= 15) {	// device and GPS times differ by 15 seconds or more?
							this.bHaveSetClock = false;	// then set the clock next update
						}
					}
				}
			}
		}

		/**
		 * Create and populate a GPS fix with Gps.Position information.
		 * 
		 * @param location a Windows Mobile GPS position retrieved via callback.
		 * @param bIsScheduledUpdate indicates whether or not the call originated in a timer loop or was an
		 *   indication that fresh data became available.
		 */
		private GPSFix createFix(GpsPosition location, bool bIsScheduledUpdate) {
			return createFix(location, EcUtil.currentTimeMillis(), bIsScheduledUpdate);
		}

		private GPSFix createFix(GpsPosition location, long fixReceivedTimeStamp, bool bIsScheduledUpdate) {
			GPSFix result = null;
			if(location != null && location.LatitudeValid && location.LongitudeValid) {
				result = GPSFix.getFromPool();
				result.bIsScheduledUpdate = bIsScheduledUpdate;
				result.setLatitude(location.Latitude);
				result.setLongitude(location.Longitude);
				result.LatitudeDegMinSec = location.LatitudeInDegreesMinutesSeconds.ToString();
				result.LongitudeDegMinSec = location.LongitudeInDegreesMinutesSeconds.ToString();
				if(location.SeaLevelAltitudeValid) {
					result.Altitude = location.SeaLevelAltitude;
					result.bHasAltitude = true;
				}
				if(location.SpeedValid) {
					// For example, 10 knots × 1.852 = 18.52 km/h.
					result.Speed = location.Speed * 1.852f; // convert knots to kph
				}
				// Heading is only kept while moving, because a stationary heading has no meaning.
				if(location.HeadingValid && result.Speed > 0) {
					result.TravelDirection = location.Heading;
				}
				if(location.TimeValid) {
					result.TimeStamp = new Date(location.Time, DateTimeKind.Utc).getTime();
					result.TimeStampString = EcUtil.getDateTimeStr(result.TimeStamp, true);
				}
				// A timestamp of 0 or less means "now".
				result.FixReceivedTimeStamp = fixReceivedTimeStamp <= 0 ? EcUtil.currentTimeMillis() : fixReceivedTimeStamp;
			}
			return result;
		}

		override public GPSFix getLastKnownLocation() {
			GPSFix fix = null;
			if(ParameterSet.getInt(ParameterSet.UseGPS) > 0) {
				// The wait is one update interval, or 60 s if that is not positive. For example,
				// 90 s gives a TimeSpan of 0 h, 1 min, 30 s.
				int secondsToTimeout = updateInterval;
				if(secondsToTimeout <= 0) {
					secondsToTimeout = 60;
				}
				GpsPosition location = null;
				if(this.msGps != null) {
					location = msGps.GetPosition(new TimeSpan(0, secondsToTimeout/60, secondsToTimeout%60));
				}
				if(location != null) {
					fix = createFix(location, false);
				} else {
					// Falls back to the stored fix, which may be old or null. Parameter 1 of 0 or
					// less always gives null.
					fix = getLastFix();	// if we can't get a new fix, use the last good fix
				}
			}
			return fix;
		}

		/** Attempt to geocode an address.
		 * 
		 * @param address - an address in the form returned from
		 * 		{@link ApplicationData#assembleAddressString(StopItem)}.
		 * @return double[] containing {latitude, longitude}, or
		 * <code>null</code> if the operation failed.
		 */
		public override double[] geoCode(String address) {
			// geocoding no longer supported via internet or local service
			return null;
		}
	}
}
