
/*
 * Turns the stops and job stops in the application data into display rows for a stop list screen.
 * Subclasses implement getStopList; they fold the job stops at one stop into an
 * AggregateJobStopInfo through add, then pass it to addStop. addStop asks createListItem for a
 * StopListItem whose text segments depend on the platform, on whether the stop belongs to an
 * on-demand job, and on the format from overrideFormat or the StopView parameter. In dispatch
 * order addStop appends the row; otherwise it inserts the row at the position a binary search of
 * vStopList gives, so the list must already be in that same order.
 */
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data {

	/// <summary>
	/// Abstract base for stop-list handlers; a subclass supplies getStopList and uses addStop to
	/// fill the Vector it returns.
	/// </summary>
	public abstract class StopListHandlerBase : DataHandler {

		// sort order constants
		public const int SORT_DISPATCH = 0;
		public const int SORT_ALPHABETICAL = 1;
		/// <summary>
		/// SORT_DISPATCH rows keep the order addStop is called in, while the other two are inserted
		/// sorted; with SORT_PROXIMITY the sort key is the distance from lastFix, which is NaN when
		/// the distance is unknown.
		/// </summary>
		public const int SORT_PROXIMITY = 2;

		// various stop list formats

		public static readonly Integer FORMAT_CHOOSE_JOBSTOP
				= new Integer(-2);

		/// <summary>
		/// createListItem stores one of these values as the row's objData, so a screen can tell
		/// which layout the row's text segments follow; FORMAT_0 to FORMAT_7 and
		/// FORMAT_CHOOSE_JOBSTOP match the StopView values handled in createListItem, and
		/// FORMAT_ON_DEMAND marks on-demand job rows.
		/// </summary>
		public static readonly Integer FORMAT_ON_DEMAND
				= new Integer(-1);
		public static readonly Integer FORMAT_0
				= new Integer(0);
		public static readonly Integer FORMAT_1
				= new Integer(1);
		public static readonly Integer FORMAT_2
				= new Integer(2);
		public static readonly Integer FORMAT_3
				= new Integer(3);
		public static readonly Integer FORMAT_4
				= new Integer(4);
		public static readonly Integer FORMAT_5
				= new Integer(5);
		public static readonly Integer FORMAT_6
				= new Integer(6);
		public static readonly Integer FORMAT_7
				= new Integer(7);

		/// <summary>
		/// Summary of all job stops added for one stop: jobNumber, orderNumber, jobStopID, status
		/// and times hold the last one added, while stopType, service and customer merge across
		/// them.
		/// </summary>
		protected class AggregateJobStopInfo {

			protected internal int numJobStops = 0;
			/// <summary>
			/// Starts true, so an aggregate with no job stops added still reports status "C".
			/// </summary>
			protected internal bool bAllDone = true;
			protected internal string stopType = "";

			protected internal string jobNumber = "";
			protected internal string orderNumber = "";
			protected internal string jobStopID = "";
			private string jobStopStatus = "";

			protected internal string service = "";

			protected internal string scheduledTime = "";
			protected internal string scheduledDate = "";
			protected internal string projectedTime = "";

			protected internal string customer = "";

			/// <summary>
			/// Restores every field to its initial value; add only accumulates, so an instance
			/// reused for another stop needs clear first.
			/// </summary>
			protected internal void clear () {
				numJobStops = 0;
				bAllDone = true;
				stopType = "";

				jobNumber = "";
				orderNumber = "";
				jobStopID = "";
				jobStopStatus = "";

				service = "";

				scheduledTime = "";
				scheduledDate = "";
				projectedTime = "";

				customer = "";
			}

			/// <summary>
			/// Returns a job stop only when exactly one was added and its ID is non-empty, found by
			/// a linear scan of appData.vJobStops for the first matching JobStopID; otherwise, or
			/// when no match exists, returns null.
			/// </summary>
			protected internal JobStopItem getJobStopItem () {

				JobStopItem jsitem = null;

				if (numJobStops == 1 && !EcUtil.isNullEmpty (jobStopID)) {

					ApplicationData appData = ApplicationData.app.getData ();

					for (int i = 0; (jsitem == null)
							&& (i < appData.vJobStops.size ()); i++) {
						JobStopItem jsitem2 = (JobStopItem)
								appData.vJobStops.elementAt (i);
						if (jsitem2.JobStopID.equals (jobStopID)) {
							jsitem = jsitem2;
						}
					}
				}

				return jsitem;
			}

			/// <summary>
			/// Precedence is all done, then several, then the last status: statuses "C" and "A"
			/// give "*", a single "A" gives "A", and two "C" give "C".
			/// </summary>
			protected internal string getJobStopStatus () {
				string status = jobStopStatus;
				if (bAllDone) {
					status = "C";
				} else if (numJobStops > 1) {
					status = "*";
				}
				return EcUtil.convertNull (status);
			}

			/// <summary>
			/// The identifying fields are overwritten on each call, so they describe one job stop
			/// only while numJobStops is 1, which is what getJobStopItem and createListItem check.
			/// </summary>
			protected internal void add (JobStopItem jsitem) {

				numJobStops++;

				jobStopID     = jsitem.JobStopID;
				jobNumber     = jsitem.JobNumber;
				orderNumber   = jsitem.OrderNumber;
				jobStopStatus = jsitem.JobStopStatus;

				scheduledTime = jsitem.ScheduledTime;
				scheduledDate = jsitem.ScheduledDate;
				projectedTime = jsitem.ProjectedTime;

				// One status other than "C" clears bAllDone for good; it is not set back by later
				// completed job stops.
				if (!jsitem.JobStopStatus.equals ("C")) {
					bAllDone = false;
				}

				// The first type is kept while later ones match; any mismatch gives "B", and "B"
				// then stays, e.g. "P" then "D" gives "B".
				if (stopType.equals ("")
						|| stopType.equals (jsitem.StopType)) {
					stopType = jsitem.StopType;
				} else {
					stopType = "B";
				}

				// An empty first value is replaced by the next job stop's value; a later differing
				// value gives "[Multiple]", which then stays.
				if (service.length () == 0) {
					service = jsitem.getService ();
				} else if (!service.equals (jsitem.getService ())) {
					service = "[Multiple]";
				}

				if (customer.length () == 0) {
					customer = jsitem.CustomerName;
				} else if (!customer.equals (jsitem.CustomerName)) {
					customer = "[Multiple]";
				}
			}
		}

		/// <summary>
		/// List row that also carries whether any of its job stops has an order priority;
		/// createListItem passes the stop index as intData and the format as objData.
		/// </summary>
		public class StopListItem : EcListItem {
			public bool bHasOrderPriority;
			public static readonly System.Type type
				= typeof (StopListItem);
			public StopListItem (string [] text,
					int intData, object objData)
					: base (text, intData, objData) {}
		}

		/// <summary>
		/// When set, on-demand jobs are shown like regular stops and this value replaces the
		/// StopView parameter in choosing the row format.
		/// </summary>
		protected Integer overrideFormat;

		public abstract Vector getStopList (bool addPunctuation);

		public StopListHandlerBase (IApplication app) : base (app) {}

		// add a stop to the selected screen
		// return the list item
		protected virtual EcListItem addStop (Vector vStopList,
				int stopIndex, AggregateJobStopInfo ajsi,
				bool addPunctuation) {
			// Same as the full overload with bChecked false, SORT_DISPATCH order and no GPS fix.
			return addStop (vStopList, stopIndex,
					ajsi, addPunctuation,
					false, 0, null);
		}

		// add a stop to the selected screen
		// return the list item
		protected virtual EcListItem addStop (Vector vStopList,
				int stopIndex, AggregateJobStopInfo ajsi,
				bool addPunctuation, bool bChecked,
				int sortOrder) {
			// Same as the full overload with a null lastFix.
			return addStop (vStopList,
					stopIndex, ajsi,
					addPunctuation, bChecked,
					sortOrder, null);
		}

		// add a stop to the selected screen
		// return the list item
		protected virtual EcListItem addStop (Vector vStopList,
				int stopIndex, AggregateJobStopInfo ajsi,
				bool addPunctuation, bool bChecked,
				int sortOrder, GPSFix lastFix) {

			EcListItem eli = null;

			// For an on-demand job only the aggregate for its last job stop becomes a row, so the
			// job appears once in the list rather than once per stop.
			JobInfo job = appData.getOnDemandJob (stopIndex);

			if (job != null && overrideFormat == null) {
				JobStopInfo jsi = job.getLastJobStop (appData);
				if (jsi.JobStopID.equals (ajsi.jobStopID)) {
					eli = createListItem (
							stopIndex, ajsi, addPunctuation,
							sortOrder, lastFix);
				}
			} else {
				eli = createListItem (
						stopIndex, ajsi, addPunctuation,
						sortOrder, lastFix);
			}

			// eli is null when the stop was skipped above or createListItem built no text, and
			// then nothing is added to the list.
			if (eli != null) {
				eli.bChecked = bChecked;
				if (sortOrder != SORT_DISPATCH) {
					// A negative search result is turned into an insertion point by bitwise
					// complement, e.g. -3 becomes 2; the two checks after it keep the index within
					// 0 to size.
					int index = EcUtil.binarySearch (vStopList, 0,
							vStopList.size (), eli);
					if (index < 0) {
						index = ~index;
					}
					if (index > vStopList.size ()) {
						index = vStopList.size ();
					}
					if (index < 0) {
						index = 0;
					}
					vStopList.insertElementAt (eli, index);
				} else {
					vStopList.addElement (eli);
				}
			}

			return eli;
		}

		// create a list item for a stop
		protected virtual EcListItem createListItem (
				int stopIndex, AggregateJobStopInfo ajsi,
				bool addPunctuation, int sortOrder, GPSFix lastFix
				) {

			// Returns null when text is never built: an on-demand job whose last job stop is not
			// this aggregate, or a format value outside -2 to 7.
			string [] text = null;
			Integer format = null;
			int [] compareValue = null;
			double proximity = double.NaN;
			string proximitySuffix = "";
			bool bHasOrderPriority = false;

			// data strings
			string space = addPunctuation ? " " : "";
			// Without punctuation every separator is empty, so the segments join with nothing
			// between them.
			string commaSpace = addPunctuation ? ", " : "";
			string timeSeparator = commaSpace;
			string lineBreak = "";

			// The separators depend on the platform. On some platforms the comma after the time is
			// dropped, and on others lineBreak starts a new line so the row wraps into several lines.
			if (addPunctuation) {
				switch (app.getPlatform ()) {
					case ApplicationData.ANDROID:
					case ApplicationData.WINDOWS_PHONE:
						timeSeparator = "";
						break;
					case ApplicationData.IOS:
						timeSeparator = "";
						lineBreak = "\n";
						break;
					case ApplicationData.MIDP:
						lineBreak = "\n";
						break;
					default:
						break;
				}
			}

			// Used by formats 1 and 3; e.g. type "P", status "*" and three job stops give "P*(3)".
			string typeAndStatus = EcUtil.convertNull (ajsi.stopType)
					+ EcUtil.convertNull (ajsi.getJobStopStatus ());
			if (ajsi.numJobStops > 1) {
				typeAndStatus += "(" + ajsi.numJobStops + ")";
			}

			JobInfo job = appData.getOnDemandJob (stopIndex);

			// On-demand rows show the job's first and last job stops as pickup and delivery on one
			// row.
			if (job != null && overrideFormat == null) {

				format = FORMAT_ON_DEMAND;

				JobStopInfo jsiTo
						= job.getLastJobStop (appData);

				if (jsiTo.JobStopID.equals (
						ajsi.jobStopID)) {

					int proximityFrom = 0;

					JobStopInfo jsiFrom
							= job.getFirstJobStop (appData);

					if (jsiFrom is JobStopItem) {

						// In proximity order an on-demand job is measured from its pickup until
						// the pickup is completed, and from its delivery after that. proximityFrom
						// records which of the two was used (1 for pickup, 2 for delivery), so the
						// distance text is shown next to that address only.
						if (sortOrder == SORT_PROXIMITY
								&& (!((JobStopItem) jsiFrom)
								.isPickupCompleted ())) {
							proximityFrom = 1;
							proximity = ((JobStopItem) jsiFrom)
									.proximityTo (lastFix);
						}

						if (!EcUtil.isNullEmpty (((JobStopItem)
								jsiFrom).OrderPriorityID)) {
							bHasOrderPriority = true;
						}

					}

					// The delivery is measured only if the pickup did not set proximityFrom;
					// priority is flagged if either end has an order priority ID.
					if (jsiTo is JobStopItem) {

						if (sortOrder == SORT_PROXIMITY && proximityFrom == 0) {
							proximityFrom = 2;
							proximity = ((JobStopItem) jsiTo)
									.proximityTo (lastFix);
						}

						if (!EcUtil.isNullEmpty
								(((JobStopItem) jsiTo).OrderPriorityID)) {
							bHasOrderPriority = true;
						}

					}

					if (proximityFrom > 0) {
						proximitySuffix
								= "(Unable to determine distance)";
						if (!Double.isNaN (proximity)) {
							// The distance is scaled by 0.00062137, 0.005 is added and the result
							// is truncated to two decimals, which rounds half up; e.g. 1609 gives
							// 0.99978 + 0.005 = 1.00478, then 100 / 100.0 = 1.0.
							double miles = proximity * 0.00062137 + 0.005;
							miles = ((int) (miles * 100)) / 100.0;
							proximitySuffix = "("
									+ EcUtil.valueOf (miles)
									+ " miles away)";
						}
					}

					// Only MIDP and iOS rows get the RDY, DUE, PU and DL labels; the other
					// platforms get empty segments in those places.
					bool showLabels = false;
					switch (app.getPlatform ()) {
						case ApplicationData.MIDP:
						case ApplicationData.IOS:
							showLabels = true;
							break;
						default:
							break;
					}

					text = new string [] {
							EcUtil.convertNull (job.JobNumber) + space,
							appData.getOnDemandJobStatus (
								stopIndex) + space,
							showLabels ? "RDY: " : "",
							EcUtil.convertNull (
								jsiFrom.ScheduledTime) + space,
							showLabels ? "DUE: " : "",
							EcUtil.convertNull (
								jsiTo.ScheduledTime) + space,
							lineBreak + (showLabels ? "PU: " : ""),
							jsiFrom.getStreetNumber (app) + space,
							jsiFrom.getStreetName (app) + commaSpace,
							jsiFrom.getDispatchZone () + space,
							proximityFrom == 1
								? proximitySuffix : "",
							lineBreak + (showLabels ? "DL: " : ""),
							jsiTo.getStreetNumber (app) + space,
							jsiTo.getStreetName (app) + commaSpace,
							jsiTo.getDispatchZone () + space,
							proximityFrom == 2
								? proximitySuffix : "" };

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int [] {
								8, 7, 9, 12, 11, 13, 3, 5, 0 };
					}

				}

			} else {

				// For rows that are not on-demand, stopIndex indexes appData.vStops, the same
				// index getOnDemandJob received.
				StopItem si = (StopItem)
						appData.vStops.elementAt (stopIndex);

				bHasOrderPriority = si.bHasOrderPriority;

				string time = EcUtil.convertNull (si.ScheduledTime);
				string date = EcUtil.convertNull (si.ScheduledDate);

				// With exactly one job stop, its own schedule replaces the stop's; with several
				// the stop's time and date are kept.
				if (ajsi.numJobStops == 1) {
					time = EcUtil.convertNull (
							ajsi.scheduledTime);
					date = EcUtil.convertNull (
							ajsi.scheduledDate);
				}

				// Unlike the on-demand text, this suffix has no parentheses and begins with
				// lineBreak, so on MIDP and iOS it starts a new line.
				if (sortOrder == SORT_PROXIMITY) {
					proximitySuffix
							= lineBreak + "Unable to determine distance";
					proximity = si.proximityTo (lastFix);
					if (!Double.isNaN (proximity)) {
						double miles = proximity * 0.00062137 + 0.005;
						miles = ((int) (miles * 100)) / 100.0;
						proximitySuffix = lineBreak + EcUtil.valueOf (miles)
								+ " miles away";
					}
				}

				string zip = si.getZip ();

				// The format number chooses the text layout; each case also sets the format object
				// stored on the row and, for alphabetical order, that layout's compareValue array.
				switch (overrideFormat == null
						?  ParameterSet.getInt (ParameterSet.StopView)
						: overrideFormat.intValue ()) {

				// Shows the single job stop's name, address, room, city and zip when
				// getJobStopItem finds it, and otherwise falls back to the stop's own values.
				case -2: {

					format = FORMAT_CHOOSE_JOBSTOP;

					JobStopItem jsitem
							= ajsi.numJobStops == 1
							? ajsi.getJobStopItem () : null;

					string room = EcUtil.convertNull (jsitem != null
							? jsitem.Room : si.Room);
					zip = EcUtil.convertNull (jsitem != null
							? jsitem.getZip () : si.getZip ());

					text = new string [] {
							"", // placeholder
							EcUtil.convertNull (
									ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							EcUtil.MMDD (date) + space,
							time + timeSeparator + lineBreak,
							(jsitem != null ? jsitem.getName ()
									: si.getName ()) + commaSpace,
							(jsitem != null ? jsitem.getStreetNumber (app)
									: si.getStreetNumber (app)) + space,
							(jsitem != null ? jsitem.getStreetName (app)
									: si.getStreetName (app))
									+ (room.length () > 0 ? ", " : ""),
							room + commaSpace,
							(jsitem != null
									? jsitem.getCity () : si.getCity ()) + commaSpace,
							zip + space,
							"(" + EcUtil.convertNull (ajsi.customer) + ")"
					};

					// The first segment is the order number for one job stop or "[N jobs]" for
					// several; with none it stays empty, and the same pattern recurs in formats 2
					// and 4 to 7.
					if (ajsi.numJobStops > 1) {
						text [0] = "[" + EcUtil.valueOf (ajsi.numJobStops) + " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 4, 6, 5, 8, 9, 7, 10, 2, 3, 0 };
					}

				} break;

				// Unlike the other formats the job count or job number goes in segment 7, and a
				// single job's number appears in parentheses only when it is non-empty.
				case 0: {

					format = FORMAT_0;

					text = new string [] {
							EcUtil.convertNull (
									ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							EcUtil.MMDD (date) + space,
							time + space + lineBreak,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) + commaSpace,
							EcUtil.isNullEmpty (si.Room) ? ""
									: si.Room + commaSpace,
							si.getDispatchZone () + space,
							"",
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [7] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1
							&& (!EcUtil.isNullEmpty (
									ajsi.jobNumber))) {
						text [7] = "(" + ajsi.jobNumber + ")";
					}

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 4, 3, 5, 6, 1, 2, 7 };
					}

				} break;

				// Has no order-number column and shows the combined type, status and count
				// instead.
				case 1: {

					format = FORMAT_1;

					text = new string [] {
							typeAndStatus + space,
							time + timeSeparator + lineBreak,
							EcUtil.isNullEmpty (si.Room) ? ""
									: si.Room + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip + commaSpace,
							EcUtil.MMDD (date),
							proximitySuffix
					};

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 4, 3, 5, 2, 6, 1 };
					}

				} break;

				// Segment 0 is filled by the order number or job count below.
				case 2: {

					format = FORMAT_2;

					text = new string [] {
							"",
							EcUtil.convertNull (ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							time + timeSeparator + lineBreak,
							EcUtil.isNullEmpty (si.Room) ? ""
									: si.Room + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip + commaSpace,
							EcUtil.MMDD (date),
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [0] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 5, 4, 6, 3, 7, 2, 0 };
					}

				} break;

				// Like format 1, but with the date and the stop name ahead of the room.
				case 3: {

					format = FORMAT_3;

					text = new string [] {
							typeAndStatus + space,
							EcUtil.MMDD (date) + space,
							time + timeSeparator + lineBreak,
							si.getName () + commaSpace,
							EcUtil.isNullEmpty (si.Room) ? ""
									: si.Room + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip,
							proximitySuffix
					};

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 3, 6, 5, 7, 4, 1, 2 };
					}

				} break;

				// Adds the merged service after the scheduled time.
				case 4: {

					format = FORMAT_4;

					text = new string [] {
							"",
							EcUtil.convertNull (ajsi.stopType) +
									ajsi.getJobStopStatus () + space,
							EcUtil.MMDD (date) + space,
							time + space,
							EcUtil.convertNull (ajsi.service) + space + lineBreak,
							si.getName () + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip,
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [0] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 5, 7, 6, 8, 2, 3, 4, 0 };
					}

				} break;

				// Shows the city, and the state only when it is non-empty, followed by the
				// dispatch zone.
				case 5: {

					format = FORMAT_5;

					text = new string [] {
							"",
							EcUtil.convertNull (ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							time + timeSeparator + lineBreak,
							si.getName () + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(si.Room.length () > 0 ? ", " : ""),
							EcUtil.convertNull (si.Room) + commaSpace,
							si.getCity () + (EcUtil.isNullEmpty (
									si.getState ()) ? commaSpace : ", " +
									si.getState () + commaSpace),
							si.getDispatchZone (),
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [0] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 3, 5, 4, 7, 8, 6, 2, 0 };
					}

				} break;

				// Puts the projected time in parentheses before the scheduled time when one is
				// set.
				case 6: {

					format = FORMAT_6;

					text = new string [] {
							"",
							EcUtil.convertNull (ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							(!EcUtil.isNullEmpty (ajsi.projectedTime)
									? "(" + ajsi.projectedTime + ")" : "")
									+ space,
							time + space,
							EcUtil.convertNull (ajsi.service) + space + lineBreak,
							si.getName () + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip,
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [0] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 5, 7, 6, 8, 2, 3, 4, 0 };
					}

				} break;

				// Ends with the room after the zip, with a comma between them only when the room
				// is non-empty.
				case 7: {

					format = FORMAT_7;

					text = new string [] {
							"",
							EcUtil.convertNull (ajsi.stopType)
									+ ajsi.getJobStopStatus () + space,
							EcUtil.MMDD (date) + space,
							time + space,
							EcUtil.convertNull (ajsi.service) + space + lineBreak,
							si.getName () + commaSpace,
							si.getStreetNumber (app) + space,
							si.getStreetName (app) +
									(zip.length () > 0 ? ", " : ""),
							zip + (si.Room.length () > 0 ? commaSpace : ""),
							EcUtil.convertNull (si.Room),
							proximitySuffix
					};

					if (ajsi.numJobStops > 1) {
						text [0] = "["
								+ EcUtil.valueOf (ajsi.numJobStops)
								+ " jobs]";
					} else if (ajsi.numJobStops == 1) {
						text [0] = EcUtil.convertNull (ajsi.orderNumber);
					}

					text [0] += space;

					if (sortOrder == SORT_ALPHABETICAL) {
						compareValue = new int []
								{ 5, 7, 6, 8, 9, 2, 3, 4, 0 };
					}

				} break;

				// Any other format leaves text null, so no row is created.
				default:
					break;

				}

			}

			StopListItem eli = null;

			if (text != null) {

				eli = new StopListItem (text, stopIndex, format);
				eli.bHasOrderPriority = bHasOrderPriority;

				// The sort key follows sortOrder: the format's array for alphabetical order, the
				// distance (possibly NaN) for proximity, and none for dispatch order.
				switch (sortOrder) {
					case SORT_ALPHABETICAL:
						eli.compareValue = compareValue;
						break;
					case SORT_PROXIMITY:
						eli.compareValue = new Double (proximity);
						break;
					default:
						eli.compareValue = null;
						break;
				}
			}

			return eli;
		}

		/// <summary>
		/// Null unless a subclass has set overrideFormat.
		/// </summary>
		public virtual Integer getOverrideFormat () {
			return overrideFormat;
		}

	}

}
