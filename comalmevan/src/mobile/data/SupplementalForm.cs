namespace com.almevan.mobile.data {
	using System;
	using System.Text;
	using com.almevan.compatibility.java;
	
	/** Class for storing supplemental forms.
	 */
	public class SupplementalForm : IPersistable {
		/// <summary>
		/// A shared registry of all forms, with no lock. addOrReplace keeps formIDs unique within
		/// it.
		/// </summary>
		public static Vector vAllForms = new Vector(); // of SupplementalForm
		public const int TRIGGER_UNKNOWN = -1;
		public const int TRIGGER_STOP_COMPLETE = 1;
		public const int TRIGGER_SIGNATURE = 2;
		public const int TRIGGER_ARRIVE_LOCATION = 3;
		public const int TRIGGER_CREATE_EVENT = 4;
		public const int TRIGGER_LOGIN = 5;

		/// <summary>
		/// form IDs must be unique
		/// </summary>
		public string formID;
		public string formName;
		public string[] aElementIDs;
		public int status;

		/** Constructor for building new forms from a supplemental form string, as
		 * seen in the http command 'getsupplementalform', sans command name.
		 * 
		 * @param text text containins the form
		 * @throws IllegalArgumentException
		 */
		public SupplementalForm(String text) {
			if(text == null) {
				throw new IllegalArgumentException("text arg is null");
			}
			if(text.trim().length() == 0) {
				throw new IllegalArgumentException("text arg is empty");
			}
			// Fields are formID|name|elementIDs, with element IDs separated by '!'. Fields after
			// the third are ignored.
			String[] fields = EcUtil.sSplit(text, "|");
			// min is formID, Name, and at least one element ID
			if(EcUtil.arrayLength(fields) < 3) {
				throw new IllegalArgumentException("Not enough fields in text arg: " + text);
			}
			this.formID = 		fields[0];
			// The name arrives encoded and is decoded here. getPersistenceString writes it back
			// without encoding, so a name containing '|' would not parse again.
			this.formName = 	EcUtil.MobileDecode(fields[1]);
			this.aElementIDs = 	EcUtil.sSplit(fields[2], "!");
		}
		public static string getTriggerName(int trigger) {
			string result = "Unknown";
			switch(trigger) {
				case TRIGGER_ARRIVE_LOCATION: result = "ArriveLocation"; break;
				case TRIGGER_CREATE_EVENT: result = "CreateEvent"; break;
				case TRIGGER_LOGIN: result = "Login"; break;
				case TRIGGER_SIGNATURE: result = "Signature"; break;
				case TRIGGER_STOP_COMPLETE: result = "StopComplete"; break;
				case TRIGGER_UNKNOWN:
				default:
					result = "Unknown"; break;
			}
			return result;
		}

		/** Get an existing form by formID.
		 * 
		 * @param formID
		 * @return
		 */
		public static SupplementalForm getForm(String formID) {
			SupplementalForm result = null;
			// Returns the first match. addOrReplace ensures there is at most one. A null formID on
			// a stored form would throw here.
			for(int i = 0; result == null && i < vAllForms.size(); i++) {
				SupplementalForm anotherForm = (SupplementalForm) vAllForms.elementAt(i);
				if(anotherForm.formID.equals(formID)) {
					result = anotherForm;
				}
			}
			return result;
		}

		/** Parse and build a supplemental form out of supplemental form text, and
		 * create a new form or replace an existing one with the same formID.
		 * 
		 * @param s the supplemental form text
		 * @return the form just added, or <code>null</code> if it was a failure.
		 */
		public static SupplementalForm addOrReplace(String s) {
			// A malformed string is logged and gives null, and the registry is left unchanged.
			SupplementalForm result = null;
			try {
				result = new SupplementalForm(s);
				addOrReplace(result);
			} catch(IllegalArgumentException ex) {
				ex.printStackTrace();
			}
			return result;
		}

		/** Add a form, or replace an existing form with the same formID.
		 * 
		 * @param form
		 */
		public static void addOrReplace(SupplementalForm form) {
			if(form != null) {
				bool bFound = false;
				for(int i = 0; !bFound && i < vAllForms.size(); i++) {
					if(form.formID.equals(((SupplementalForm)vAllForms.elementAt(i)).formID)) {
						bFound = true;
						// Replacing in place keeps the form's position in the list.
						vAllForms.setElementAt(form, i);
					}
				}
				if(!bFound) {
					vAllForms.addElement(form);
				}
			}
		}

		/**
		 * Transition to the new state if it makes sense:
		 *     proposedStatus
		 * s    0  1  2 
		 * t    -  -  - 
		 * a 0 [0][1][2]
		 * t 1 [1][1][2]
		 * u 2 [x][x][2]
		 * s
		 * 
		 * @param proposedStatus
		 * @return
		 */
		virtual public int setStatus(int proposedStatus) {
			// Status only moves forward: 0 accepts anything, 1 can only go to 2, and 2 is final.
			// Values outside 0 to 2 are stored from state 0, and after that no transition applies.
			switch(status) {
				case 0: 
					status = proposedStatus;
					break;
				case 1: 
					if(proposedStatus == 2) {
						status = proposedStatus;
					}
					break;
				case 2: 
					break;
			}
			return status;
		}

		virtual public string getPersistenceString() {
			StringBuilder buf = new StringBuilder();
			buf.append(formID + "|");
			buf.append(formName + "|");
			// The output has the same layout the constructor parses, with element IDs joined by
			// '!'.
			for(int i = 0, n = EcUtil.arrayLength(aElementIDs); i < n; i++) {
				if(i > 0) {
					buf.append("!");
				}
				buf.append(aElementIDs[i]);
			}
			return buf.toString();
		}
	}
}
