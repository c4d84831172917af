 /*
  * Shows a chain of supplemental forms tied to a trigger and acts on the answers. getConfig packs
  * the trigger type, the current form index and the form IDs into an Object[]. readConfig loads
  * that array, and nextForm advances the index in place and re-enters SUPPLEMENTAL_FORM_STATE
  * until the forms run out. checkInput reads each element's widget from hFormElements and
  * validates it through checkText, checkDate or checkChoicebox, which share checkBasic and
  * CheckItem.getCheckItem to parse the element's CheckUnit and CheckValue. Login forms store
  * answers, with the user GUID blanked until the last form; other triggers queue events, messages
  * and photos for the current job stops.
  */
 using System;
 using System.Text;
 using com.almevan.mobile.ui;
 using com.almevan.compatibility.java;

 namespace com.almevan.mobile.data
 {
	  using IButton = com.almevan.mobile.ui.IButton;
	  using Double = com.almevan.compatibility.java.Double;

	  /// <summary>
	  /// Photo handling comes from PhotoDataHandler: addPhoto, removePhoto, getNumPhotos,
	  /// commitPhotosToSend, photoURIs, app and appData are inherited and used below. readConfig
	  /// points an instance at a single form of the chain.
	  /// </summary>
	  public class SupplementalFormHandler : PhotoDataHandler
	  {
            /// <summary>
            /// Outcome of validating one form element, with status PASS, WARN or FAIL. checkInput
            /// keeps one result per checked element in vCheckResults and links the non-silent
            /// problems through next, so the OK button of each dialog can open the following one.
            /// </summary>
            public class CheckResult
            {
                /// <summary>
                /// Builds a passing result, with no message and no follow-up.
                /// </summary>
                public CheckResult(SupplementalFormElement element, object inputValue) : this(element, inputValue, PASS, null, null)
                {
                }
                /// <summary>
                /// Builds a result with no recorded input, as used for missing input;
                /// displayCheckResultDialog then titles its dialog "Input Required".
                /// </summary>
                public CheckResult(SupplementalFormElement element, int status, string message) : this(element, null, status, message, null)
                {
                }
                /// <summary>
                /// Full constructor; bSilent starts false, so the result is shown unless a check
                /// sets it.
                /// </summary>
                public CheckResult(SupplementalFormElement element, object inputValue, int status, string message, CheckResult next)
                {
                    this.element = element;
                    this.inputValue = inputValue;
                    this.status = status;
                    this.message = message;
                    this.next = next;
                }

                /// <summary>
                /// Type handle for EcUtil.isInstanceOf, which the button listener in checkInput
                /// uses to recognise its data.
                /// </summary>
                public static readonly System.Type type = typeof(CheckResult);

                /// <summary>
                /// Severity rises from PASS to FAIL. Only FAIL stops a login chain in nextForm and
                /// makes checkInput's listener focus the element; WARN lets the user go on after
                /// the dialog.
                /// </summary>
                public const int PASS = 0;
                public const int WARN = 1;
                public const int FAIL = 2;

                /// <summary>
                /// Element the result belongs to; nextForm uses it to look up the widget again when
                /// recording login answers.
                /// </summary>
                public SupplementalFormElement element;
                public object inputValue; // at time of check in case form is going away
                public int status;
                public bool bSilent; // if don't want to show error messages -- also forces the form not to be complete
                public string message;
                /// <summary>
                /// Next result to show after this one's dialog is dismissed; null ends the chain,
                /// and for a WARN that end leads to nextForm.
                /// </summary>
                public CheckResult next;
            }

            /// <summary>
            /// Result that also holds an element's parsed check rule: the unit (date, numeric or
            /// regex), the comparison flags, and the numeric bound or compiled pattern. checkBasic
            /// returns one only when the element has both a CheckValue and a CheckUnit; otherwise
            /// callers get a plain CheckResult and skip the rule checks.
            /// </summary>
            protected class CheckItem : CheckResult
            {
                public CheckItem(SupplementalFormElement element, object inputValue) : base(element, inputValue)
                {
                }

                /// <summary>
                /// Parses the element's CheckUnit and CheckValue into a new item that starts as
                /// PASS; a bad specification turns it into WARN with a message and leaves the later
                /// fields unset. The unit is matched first, then the value is either compiled as a
                /// pattern or split into a comparison and a number. Example: unit "Years" with
                /// value "&gt;= 18" gives checkUnit YEAR, constraints GREATER_THAN|EQUALS (6) and
                /// checkValue 18.
                /// </summary>
                public static CheckItem getCheckItem(SupplementalFormElement element, object inputValue, IRegularExpression checkUnitRegEx, IRegularExpression checkValueRegEx)
                {
                    CheckItem ret = new CheckItem(element, inputValue);

                    // Without both specifications nothing is parsed, and the item stays a PASS
                    // with checkUnit 0.
                    if (element != null && !EcUtil.isNullEmpty(element.formElementCheckValue) && !EcUtil.isNullEmpty(element.formElementCheckUnit))
                    {
                        // get check unit
                        if (checkUnitRegEx == null)
                        {
                            ret.status = WARN;
                            ret.message = "WARNING: RegExp for CheckUnit is null";
                        }
                        else
                        {
                            // The unit is trimmed and lower-cased before matching, so "Months " is
                            // accepted; submatch 1 is the whole unit word, which the edit-type
                            // switch maps by prefix or by exact text.
                            IRegularExpressionMatch match = checkUnitRegEx.match(element.formElementCheckUnit.Trim().ToLower());
                            if (match == null)
                            {
                                ret.status = WARN;
                                ret.message = "WARNING: Invalid CheckUnit specification \"" + element.formElementCheckUnit + "\" for element: " + element.parseLabel();
                            }
                            else
                            {
                                string matchText = match.getSubMatch(1);
                                if (matchText != null)
                                {
                                    // Units must suit the edit type. A date element accepts only
                                    // year, month or day units, and a text element only integer,
                                    // decimal, number or regex. A mismatch such as "integer" on a
                                    // date element becomes a WARN.
                                    switch (element.formElementEditType)
                                    {
                                        case SupplementalFormElement.EDIT_TYPE_DATE:
                                            if (matchText.StartsWith("year"))
                                                ret.checkUnit = YEAR;
                                            else if (matchText.StartsWith("month"))
                                                ret.checkUnit = MONTH;
                                            else if (matchText.StartsWith("day"))
                                                ret.checkUnit = DAY;
                                            else
                                            {
                                                ret.status = WARN;
                                                ret.message = "WARNING: Invalid CheckUnit specification \"" + element.formElementCheckUnit + "\" for element: " + element.parseLabel();
                                            }
                                            break;
                                        case SupplementalFormElement.EDIT_TYPE_TEXT:
                                            // Numeric units are compared exactly. "regex" is a
                                            // prefix, so both "regex" and "regexp" select REG_EXP.
                                            // "decimal" and "number" both select DECIMAL.
                                            if (matchText.Equals("integer"))
                                                ret.checkUnit = INTEGER;
                                            else if (matchText.Equals("decimal") || matchText.Equals("number"))
                                                ret.checkUnit = DECIMAL;
                                            else if (matchText.StartsWith("regex"))
                                                ret.checkUnit = REG_EXP;
                                            else
                                            {
                                                ret.status = WARN;
                                                ret.message = "WARNING: Invalid CheckUnit specification \"" + element.formElementCheckUnit + "\" for element: " + element.parseLabel();
                                            }
                                            break;
                                        default:
                                            // Element types at or above EDIT_TYPE_TEXT only support the
                                            // regex unit. Any other unit leaves checkUnit at 0
                                            // without a warning, and the value checks then do
                                            // nothing.
                                            if (element.formElementEditType >= SupplementalFormElement.EDIT_TYPE_TEXT)
                                            {
                                                if (matchText.StartsWith("regex"))
                                                    ret.checkUnit = REG_EXP;
                                            }
                                            break;
                                    }
                                }
                            }

                            // The value is parsed only while the unit step left the item at PASS.
                            if (ret.status == PASS)
                            {
                                // get check value
                                if (ret.checkUnit == REG_EXP)
                                {
                                    // For regex units the CheckValue text is the pattern itself,
                                    // so no number is parsed and checkValue is set to 0.
                                    ret.checkValue = 0.0;
                                    try
                                    {
                                        // A new platform regex object is made for every item, so
                                        // checkBasic recompiles the element's pattern on each
                                        // check.
                                        ret.regExp = (IRegularExpression)Factory.getInstance(ApplicationData.app.getPlatform(), Types.IRegularExpression_t);
                                        ret.regExp.compile(element.formElementCheckValue);
                                    }
                                    catch (System.Exception e)
                                    {
                                        EcUtil.printStackTrace(e);
                                        ret.regExp = null;
                                        ret.status = WARN;
                                        ret.message = "ERROR creating RegExp for element: " + element.parseLabel() + "\n\n" + ExceptionExtensions.toString(e);
                                    }
                                }
                                else if (checkValueRegEx == null)
                                {
                                    ret.status = WARN;
                                    ret.message = "WARNING: RegExp for CheckValue is null";
                                }
                                else
                                {
                                    // checkValueRegEx splits the trimmed value into an optional
                                    // comparison in submatch 1 and an unsigned number in submatch
                                    // 2. "<=10" gives "<=" and "10"; "-5" or "ten" do not match
                                    // and give a WARN.
                                    match = checkValueRegEx.match(element.formElementCheckValue.Trim());
                                    if (match == null)
                                    {
                                        ret.status = WARN;
                                        ret.message = "WARNING: Invalid CheckValue specification \"" + element.formElementCheckValue + "\" for element: " + element.parseLabel();
                                    }
                                    else
                                    {
                                        string matchText = match.getSubMatch(1);
                                        if (!EcUtil.isNullEmpty(matchText))
                                        {
                                            // Any comparison text resets the flags and sets one
                                            // bit per symbol, so "<=" yields LESS_THAN|EQUALS = 3.
                                            // With no comparison the field keeps its default
                                            // EQUALS, so a plain "10" demands exactly 10.
                                            ret.constraints = UNDEFINED;
                                            char[] cA = matchText.ToCharArray();
                                            for (int k = 0, kLen = EcUtil.arrayLength(cA); k < kLen; k++)
                                            {
                                                switch (cA[k])
                                                {
                                                    case '<': ret.constraints |= LESS_THAN; break;
                                                    case '=': ret.constraints |= EQUALS; break;
                                                    case '>': ret.constraints |= GREATER_THAN; break;
                                                }
                                            }
                                        }

                                        matchText = match.getSubMatch(2);
                                        if (matchText == null)
                                        {
                                            ret.status = WARN;
                                            ret.message = "ERROR: CheckValue is not a number: " + element.formElementCheckValue;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // On a parse exception checkValue falls back to 0.0,
                                                // together with the WARN.
                                                ret.checkValue = Double.parseDouble(matchText);
                                                if (Double.isNaN(ret.checkValue))
                                                {
                                                    ret.status = WARN;
                                                    ret.message = "WARNING: Invalid CheckValue for: \n" + element.parseLabel();
                                                }
                                            }
                                            catch (NumberFormatException e)
                                            {
                                                ExceptionExtensions.printStackTrace(e);
                                                ret.checkValue = 0.0;
                                                ret.status = WARN;
                                                ret.message = "ERROR: CheckValue is not a number: " + element.formElementCheckValue;
                                            }
                                            catch (System.Exception e)
                                            {
                                                ExceptionExtensions.printStackTrace(e);
                                                ret.checkValue = 0.0;
                                                ret.status = WARN;
                                                ret.message = "WARNING: Invalid CheckValue for: \n" + element.parseLabel();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Callers check status before using the getters; on a WARN the unit, bound or
                    // pattern may be unset.
                    return ret;
                }

                public double getCheckValue()
                {
                    return checkValue;
                }

                public int getConstraints()
                {
                    return constraints;
                }

                public int getCheckUnit()
                {
                    return checkUnit;
                }

                public IRegularExpression getRegExp()
                {
                    return regExp;
                }

                public string getMessage()
                {
                    return message;
                }


                public static readonly System.Type type = typeof(CheckItem);

                /// <summary>
                /// Bit flags for the comparisons allowed between input and bound. An input passes
                /// when the comparison of any set flag holds, as checkTextNumeric and checkDate
                /// test them in turn.
                /// </summary>
                public const int LESS_THAN = 1 << 0; // 001
                public const int EQUALS = 1 << 1; // 010
                public const int GREATER_THAN = 1 << 2; // 100
                public const int UNDEFINED = 0; // 000

                /// <summary>
                /// Codes for checkUnit; 0, the field's initial value, means no usable unit was
                /// recognised.
                /// </summary>
                public const int YEAR = 1;
                public const int MONTH = 2;
                public const int DAY = 3;
                public const int INTEGER = 4;
                public const int DECIMAL = 5;
                public const int REG_EXP = 6;

                /// <summary>
                /// Numeric bound from CheckValue. For date units it is a count of years, months or
                /// days back from today, which checkDate truncates to an int.
                /// </summary>
                private double checkValue;
                /// <summary>
                /// Default EQUALS means a CheckValue without a comparison symbol demands equality.
                /// </summary>
                private int constraints = EQUALS;
                private int checkUnit = 0; ///< what are we checking
                private IRegularExpression regExp; ///< can have a regexp in place of a check value
            }

            /// <summary>
            /// The state is kept so nextForm can set its output before a login chain moves on to
            /// the HTTP state.
            /// </summary>
            public SupplementalFormHandler(IApplication app, IState state) : base(app)
		{
			this.state = state;
		}

		/// <summary>
		/// Shorthand with no event or piece type, so for TRIGGER_CREATE_EVENT without a selected
		/// stop it returns null.
		/// </summary>
		public static object getConfig(int triggerType)
		{
                return getConfig(triggerType, null, null);
		}

            /**
             * eventTypeID is used only for TriggerType 4 for i.e. Piece based events
             * */
            public static object getConfig(int triggerType, string eventTypeID, string pieceTypeID)
            {
                // Collects the form IDs to show for the trigger and packs them for readConfig, or
                // returns null when there are none. Login forms come from LoginHandler.vSupForms,
                // and stop-based triggers gather IDs from each job stop the app data enumerates.
                // Event creation without a selected stop takes the IDs attached to the matching
                // event type.
                object ret = null;
                Vector vRet = null;
                ApplicationData.JobStopEnumerator jobStopEnum = null;
                ApplicationData appData = ApplicationData.app.getData();

                // Triggers not listed leave both vRet and jobStopEnum null, so the result is null.
                switch (triggerType) // some trigger types are special in that there are no focused job stops
                {
                    case SupplementalForm.TRIGGER_LOGIN:
                        vRet = new Vector();
                        if (LoginHandler.vSupForms != null)
                        {
                            for (int i = 0; i < LoginHandler.vSupForms.size(); i++)
                            {
                                // Login form IDs are taken in list order, so the forms appear in
                                // the order LoginHandler holds them.
                                SupplementalForm sfItem = (SupplementalForm)LoginHandler.vSupForms.elementAt(i);
                                vRet.addElement(sfItem.formID);
                            }
                        }
                        break;
                    // Stop completion and signature read the job stops about to be set completed;
                    // arrival reads the job stops at the current stop.
                    case SupplementalForm.TRIGGER_STOP_COMPLETE:
                    case SupplementalForm.TRIGGER_SIGNATURE:
                        jobStopEnum = appData.getJobStopsToSetCompleted();
                        break;
                    case SupplementalForm.TRIGGER_ARRIVE_LOCATION:
                        jobStopEnum = appData.getJobStopsAtStop();
                        break;
                    case SupplementalForm.TRIGGER_CREATE_EVENT:
                        if (appData.isStopSelected())
                        {
                            jobStopEnum = appData.getJobStopsAtStop(); // Check if the selected stop incudes an event with a sup form.
                        }
                        else if (!EcUtil.isNullEmpty(eventTypeID))
                        {
                            // if eventTypeId is given, return the sup forms attached to the eventType specified
                            Vector vEventTypes = ParameterSet.getCurrent().getEventTypes();

                            // Only the first event type whose ID matches and whose supFormIDs is
                            // non-null is used.
                            for (int i = 0; i < vEventTypes.size(); i++)
                            {
                                EventTypeItem ett = (EventTypeItem)vEventTypes.elementAt(i);
                                if (ett.supFormIDs != null && StringExtensions.equals(ett.eventTypeID, eventTypeID))
                                {
                                    // If there are sup forms attached to the current eventType, then populate the vRet.
                                    int arrLen = EcUtil.arrayLength(ett.supFormIDs);
                                    vRet = new Vector(arrLen);
                                    for (int j = 0; j < arrLen; j++)
                                    {
                                        vRet.addElement(ett.supFormIDs[j]);
                                    }
                                    break;
                                }
                            }
                        }
                        break;
                }

                // IDs from several job stops are merged. The first non-null list becomes vRet
                // itself; each later list has its not-yet-present IDs appended and is then
                // emptied.
                if (jobStopEnum != null)
                {
                    while (jobStopEnum.hasMoreElements())
                    {
                        JobStopItem jsItem = (JobStopItem)jobStopEnum.nextElement();
                        // Each job stop filters its own forms by trigger, event type and piece
                        // type.
                        Vector vIDs = jsItem.getSupplementalFormIDsForTriggerType(triggerType, eventTypeID, pieceTypeID);

                        if (vIDs != null)
                        {
                            if (vRet == null)
                            {
                                vRet = vIDs;
                            }
                            else
                            {
                                for (int i = 0; i < vIDs.size(); i++)
                                {
                                    if (!vRet.contains(vIDs.elementAt(i)))
                                        vRet.addElement(vIDs.elementAt(i));
                                }
                                vIDs.removeAllElements();
                            }
                        }
                    }
                    // The enumerator is released once it has been walked to the end.
                    jobStopEnum.release();
                }

                // now, we need to return an Object[] as the state config
                if (vRet != null && vRet.size() > 0)
                {
                    int numElements = vRet.size();
                    // Layout: [0] is the trigger type, [1] is the index of the form to show, and
                    // [2..] hold the form IDs. Two IDs give an array of 4, starting at index 2.
                    Object[] ids = new Object[numElements+2];
                    ids[0] = new Integer(triggerType);
                    ids[1] = new Integer(2); // at least 2, first form index
                    for (int i = 0; i < numElements; i++)
                    {
                        ids[i+2] = vRet.elementAt(i);
                    }
                    ret = ids;
                }
                return ret;
            }

            /**
             * Read the config of sup form(s) that need to be displayed
             * */
            public virtual void readConfig(Object stateConfig)
            {
                // Validates a config built by getConfig and stores it in aFormIDs. It must be an
                // Object[] of at least 3 entries whose first two are Integers, and formIndex must
                // lie between 2 and the last entry. For {trigger, 3, "A", "B"} the form shown is
                // "B"; an index of 4 throws IllegalArgumentException.
                if (!EcUtil.isInstanceOf(Types.ObjectArray_t, stateConfig))
                {
                    throw new IllegalArgumentException("stateConfig is not an Object[]");
                }
                this.aFormIDs = (Object[])stateConfig;
                if (EcUtil.arrayLength(aFormIDs) < 3)
                {
                    throw new IllegalArgumentException("stateConfig contains only " + EcUtil.valueOf(EcUtil.arrayLength((Object[])stateConfig)) + " elements");
                }
                if (!EcUtil.isInstanceOf(Types.Integer_t, aFormIDs[0]))
                {
                    throw new IllegalArgumentException("stateConfig[0] is not an Integer");
                }
                if (!EcUtil.isInstanceOf(Types.Integer_t, aFormIDs[1]))
                {
                    throw new IllegalArgumentException("stateConfig[1] is not an Integer");
                }

                triggerType = ((Integer)aFormIDs[0]).intValue();
                // While login forms run, the user GUID is moved into savedUserGUID and blanked in
                // the saved app state, and nextForm restores it after the last form. Later forms
                // in the chain find the GUID already blank and leave savedUserGUID untouched.
                if (triggerType == SupplementalForm.TRIGGER_LOGIN && !EcUtil.isNullEmpty(appData.UserGUID))
                {
                    savedUserGUID = appData.UserGUID;
                    appData.UserGUID = "";
                    appData.saveAppState();
                }

                formIndex = ((Integer)aFormIDs[1]).intValue();
                if (formIndex < 2 || EcUtil.arrayLength(aFormIDs) <= formIndex)
                {
                    throw new IllegalArgumentException("formIndex is out of bounds: " + EcUtil.valueOf(formIndex) + ", config.length=" + EcUtil.valueOf(EcUtil.arrayLength(aFormIDs)));
                }

                // The entry must be a string for the cast; SupplementalForm.getForm resolves the
                // definition used by checkInput, createEvents and nextForm.
                formID = (string)aFormIDs[formIndex];
                this.form = SupplementalForm.getForm(formID);
            }

	  // In/Out

		/// <summary>
		/// State output for the update (HttpUI) after the login forms: the form answers are sent
		/// on demand.
		/// </summary>
		public const int STATE_OUTPUT_SEND_SUP_FORM_INFO = StateMachine.SUPPLEMENTAL_FORM_STATE;

		/// <summary>
		/// Both stay -1 until readConfig runs; nextForm and createEvents depend on them.
		/// </summary>
		public int triggerType = -1;
		public int formIndex = -1;

		/// <summary>
		/// formID, form and aFormIDs are set together by readConfig. aFormIDs is the config array
		/// that nextForm updates in place to advance the chain.
		/// </summary>
		public string formID;
		public SupplementalForm form;
		public object[] aFormIDs;

		/// <summary>
		/// list of hashtable of data wrapper for IDs </summary>
		public Hashtable hFormElements = new Hashtable();
		/// <summary>
		/// list of check results </summary>
		protected Vector vCheckResults = new Vector();

		/// <summary>
		/// Photo button of the form, possibly null; addPhoto and removePhoto set whether it is
		/// enabled.
		/// </summary>
		public IButton btnPhoto;

            /**
             * Loads the choices for the ChoiceBox cb from the given element.
             * */
            public virtual void loadChoiceBox(SupplementalFormElement element, IChoiceBox cb)
            {
                // The placeholder is added first and selected, so an untouched box reads as the
                // placeholder. checkChoicebox compares against the same literal, so the two
                // strings must stay identical.
                if (cb != null)
                {
                    cb.deleteAll();
                    cb.append("    -- Please Select --");
                    // Choices are only added for element types above EDIT_TYPE_TEXT. Other types get
                    // just the placeholder.
                    if (element != null && element.formElementEditType > SupplementalFormElement.EDIT_TYPE_TEXT && element.aFormElementValues != null)
                    {
                        // Choices follow the order of aFormElementValues, shifted by one because
                        // the placeholder sits at index 0.
                        for (int i = 0, ilen = EcUtil.arrayLength(element.aFormElementValues); i < ilen; i++)
                        {
                            cb.append(element.aFormElementValues[i]);
                        }
                    }
                    cb.setSelectedIndex(0);
                }
            }

            /**
             * Given an SFHandler UI wrapper, it returns the element value.
             * */
            protected virtual string getElementValue(object elementWrapper)
            {
                // Reads text from whichever widget type the wrapper is: a date picker gives its
                // date string and a signature pad its encoded signature data. Any other type, or a
                // null wrapper, yields null, which the checks treat as empty input.
                string value = null;

                if (EcUtil.isInstanceOf(Types.ILabel_t, elementWrapper))
                {
                    value = ((ILabel)elementWrapper).getText();
                }
                else if (EcUtil.isInstanceOf(Types.IChoiceBox_t, elementWrapper))
                {
                    value = ((IChoiceBox)elementWrapper).getSelectedString();
                }
                else if (EcUtil.isInstanceOf(Types.IDatePicker_t, elementWrapper))
                {
                    value = ((IDatePicker)elementWrapper).getDateString();
                }
                else if (EcUtil.isInstanceOf(Types.ISignaturePad_t, elementWrapper))
                {
                    value = ((ISignaturePad)elementWrapper).getEncodedSignatureData();
                }

                return value;
            }

            /**
             * Check CheckValue constraints, if they exist and are valid.  The only results
             * that would be returned here would be WARN due to misformed CheckValue constraints.
             * */
            protected virtual CheckResult checkBasic(SupplementalFormElement element)
            {
                // The recorded input is read from the element's widget, not from the value the
                // caller passed. Without both CheckValue and CheckUnit the result is a plain PASS
                // CheckResult, which callers tell apart from a CheckItem and treat as having no
                // rule.
                object elementWrapper = (element == null) ? null : hFormElements.get(element);
                string inputString = getElementValue(elementWrapper);
                CheckResult item = new CheckResult(element, inputString);

                if (element != null && !EcUtil.isNullEmpty(element.formElementCheckValue) && !EcUtil.isNullEmpty(element.formElementCheckUnit))
                {
                    // A failure to build the shared patterns is a FAIL here, unlike a bad
                    // specification, which getCheckItem reports as a WARN.
                    string msgStr = initCheckRegularExpressions();
                    if (msgStr != null)
                    {
                        item.status = CheckResult.FAIL;
                        item.message = msgStr;
                    }
                    else
                    {
                        item = CheckItem.getCheckItem(element, inputString, checkUnitRegEx, checkValueRegEx);
                        if (item != null && item.status == CheckResult.PASS)
                        {
                            // finish numeric CheckValue constraints checking
                            CheckItem ci = (CheckItem)item;
                            double d = ci.getCheckValue();
                            if (Double.isNaN(d))
                            {
                                item.status = CheckResult.WARN;
                                item.message = "WARNING: Invalid CheckValue for: \n" + element.parseLabel();
                            }
                        }
                    }
                }
                return item;
            }

            /**
             * Check GUI input against CheckValue constraints, if they exist.
             * */
            protected virtual CheckResult checkText(SupplementalFormElement element, string textInput)
            {
                // Empty text fails at once. Otherwise checkBasic's result is refined by unit:
                // numeric units go through checkTextNumeric, and regex units must match the
                // element's pattern. A WARN from checkBasic, such as a malformed CheckValue, is
                // returned unchanged.
                CheckResult item = new CheckResult(element, textInput);

                if (EcUtil.isNullEmpty(textInput))
                {
                    item.status = CheckResult.FAIL;
                    item.message = "ERROR: textInput is null";
                }
                else
                {
                    item = checkBasic(element);
                    if (item.status == CheckResult.PASS && EcUtil.isInstanceOf(CheckItem.type, item))
                    {
                        CheckItem ci = (CheckItem)item;
                        switch (ci.getCheckUnit())
                        {
                            case CheckItem.INTEGER:
                            case CheckItem.DECIMAL:
                            {
                                string msgStr = checkTextNumeric(ci, textInput);
                                if (msgStr != null)
                                {
                                    ci.status = CheckResult.FAIL;
                                    ci.message = msgStr;
                                }
                            }
                            break;

                            case CheckItem.REG_EXP:
                            {
                                IRegularExpression expr = ci.getRegExp();
                                if (expr != null)
                                {
                                    IRegularExpressionMatch match = expr.match(textInput);
                                    if (match != null)
                                        item.status = CheckResult.PASS;
                                    else
                                    {
                                        // The element's own message is preferred; a generic prompt
                                        // naming the label is used only when that message is
                                        // empty.
                                        string msgStr = element.formElementMessage;
                                        if (EcUtil.isNullEmpty(msgStr))
                                            msgStr = "Please enter a valid value for: \n" + element.parseLabel();
                                        item.status = CheckResult.FAIL;
                                        item.message = msgStr;
                                    }
                                }
                            }
                            break;

                            // Any other unit counts as a pass for text input.
                            default:
                                item.status = CheckResult.PASS;
                                break;
                        }
                    }
                }
                return item;
            }

            /**
             * Check GUI input against CheckValue constraints for numeric elements i.e. Text and Measure.
             * @return error message, null if OK
             * */
            protected virtual string checkTextNumeric(CheckItem checkItem, string textInput)
            {
                // Returns null when the input satisfies the rule, otherwise the message to show.
                // For INTEGER, input and bound are truncated toward zero first: with "<=10", "9.7"
                // becomes 9 and passes, and "10.5" becomes 10 and passes through EQUALS; with
                // DECIMAL, "10.5" fails. Non-numeric input such as "abc" returns a prompt for a
                // valid number.
                string ret = null;
                if (checkItem != null)
                {
                    int checkUnit = checkItem.getCheckUnit();
                    if (checkUnit == CheckItem.INTEGER || checkUnit == CheckItem.DECIMAL)
                    {
                        double fVal = double.NaN;
                        double fCheckVal = double.NaN;
                        try
                        {
                            fVal = Double.parseDouble(textInput);
                            fCheckVal = checkItem.getCheckValue();
                            switch (checkUnit)
                            {
                                case CheckItem.INTEGER:
                                    if (!Double.isNaN(fVal))
                                        fVal = (int)fVal;
                                    if (!Double.isNaN(fCheckVal))
                                        fCheckVal = (int)fCheckVal;
                                    break;

                                case CheckItem.DECIMAL:
                                    break;

                                default:
                                    ret = null;
                                    break;
                            }
                        }
                        catch (NumberFormatException e)
                        {
                            e.printStackTrace();
                            fVal = double.NaN;
                            ret = "Please enter a valid number for: \n" + checkItem.element.parseLabel();
                        }
                        catch (System.Exception e)
                        {
                            e.printStackTrace();
                            fVal = double.NaN;
                            ret = "ERROR: Got exception for: \n" + checkItem.element.parseLabel() + "\n\n" + e.getMessage();
                        }

                        // A failed comparison is reported with the element's formElementMessage;
                        // the flags are tried in order, and any one that holds clears it.
                        if (ret == null)
                        {
                            ret = checkItem.element.formElementMessage;
                            if (!Double.isNaN(fVal) && !Double.isNaN(fCheckVal))
                            {
                                int constraints = checkItem.getConstraints();
                                if (((constraints & CheckItem.LESS_THAN) != CheckItem.UNDEFINED) && (fVal < fCheckVal))
                                    ret = null;
                                if (ret != null && ((constraints & CheckItem.EQUALS) != CheckItem.UNDEFINED) && (fVal == fCheckVal))
                                    ret = null;
                                if (ret != null && ((constraints & CheckItem.GREATER_THAN) != CheckItem.UNDEFINED) && (fVal > fCheckVal))
                                    ret = null;
                            }
                        }
                    }
                }
                return ret;
            }

            /**
             * Check GUI input against CheckValue constraints for Date elements.
             * */
            protected virtual CheckResult checkDate(SupplementalFormElement element, Date dateInput)
            {
                // Turns the bound into a date counted back from today in the given unit and
                // compares the input with it. Example: unit years with value "<18" gives today
                // minus 18 years; LESS_THAN passes when that reference date is earlier than the
                // input, meaning the date lies within the last 18 years. A date that meets no flag
                // becomes a WARN with formElementMessage, not a FAIL.
                CheckResult item = new CheckResult(element, dateInput);

                if (dateInput == null)
                {
                    item.status = CheckResult.FAIL;
                    item.message = "ERROR: dateInput is null";
                }
                else
                {
                    item = checkBasic(element);
                    if (item.status == CheckResult.PASS && EcUtil.isInstanceOf(CheckItem.type, item))
                    {
                        CheckItem ci = (CheckItem)item;
                        // Truncated to an int, so a value of "2.5" months counts as 2.
                        int checkValue = (int)ci.getCheckValue();
                        // Today carries no time of day, so EQUALS holds only for an input at
                        // exactly midnight of the reference day.
                        System.DateTime checkDateTime = System.DateTime.Today;
                        switch (ci.getCheckUnit())
                        {
                            case CheckItem.YEAR:
                                checkDateTime = System.DateTime.Today.AddYears(-1 * checkValue);
                                break;

                            case CheckItem.MONTH:
                                checkDateTime = System.DateTime.Today.AddMonths(-1 * checkValue);
                                break;

                            case CheckItem.DAY:
                                checkDateTime = System.DateTime.Today.AddDays(-1 * checkValue);
                                break;

                            // Any unit that is not a date unit is reported as a FAIL naming the
                            // unit code.
                            default:
                                item.status = CheckResult.FAIL;
                                item.message = "ERROR: Invalid CheckUnit: " + ci.getCheckUnit().ToString();
                                break;
                        }

                        // Starts from WARN and clears it when the comparison of any set flag
                        // holds.
                        if (item.status == CheckResult.PASS)
                        {
                            item.status = CheckResult.WARN;
                            item.message = element.formElementMessage;
                            System.DateTime dt = dateInput.getDateTime();
                            int constraints = ci.getConstraints();
                            if (((constraints & CheckItem.LESS_THAN) != CheckItem.UNDEFINED) && (checkDateTime < dt))
                            {
                                item.status = CheckResult.PASS;
                                item.message = null;
                            }
                            if (item.status != CheckResult.PASS && ((constraints & CheckItem.EQUALS) != CheckItem.UNDEFINED) && (checkDateTime == dt))
                            {
                                item.status = CheckResult.PASS;
                                item.message = null;
                            }
                            if (item.status != CheckResult.PASS && ((constraints & CheckItem.GREATER_THAN) != CheckItem.UNDEFINED) && (checkDateTime > dt))
                            {
                                item.status = CheckResult.PASS;
                                item.message = null;
                            }
                        }
                    }
                }
                return item;
            }

            /**
             * Check GUI input against CheckValue constraints for ChoiceBox elements.
             * */
            protected virtual CheckResult checkChoicebox(SupplementalFormElement element, string selectedItemString)
            {
                // The placeholder counts as no selection and fails; otherwise only a regex rule is
                // checked. A choice that misses the pattern becomes a silent FAIL: checkInput
                // leaves it out of the dialogs, but it still sets the form status.
                CheckResult item = new CheckResult(element, selectedItemString);

                if ("    -- Please Select --".Equals(selectedItemString))
                {
                    selectedItemString = ""; // keep user input valid
                    item = new CheckResult(element, CheckResult.FAIL, "Please select a value for: \n" + element.parseLabel());
                }
                else if (EcUtil.isNullEmpty(selectedItemString))
                {
                    item.status = CheckResult.FAIL;
                    item.message = "ERROR: textInput is null";
                }
                else
                {
                    item = checkBasic(element);
                    if (item.status == CheckResult.PASS && EcUtil.isInstanceOf(CheckItem.type, item))
                    {
                        CheckItem ci = (CheckItem)item;
                        IRegularExpression expr;
                        IRegularExpressionMatch match;
                        string msgStr;
                        // Numeric units, or no unit, keep checkBasic's status.
                        switch (ci.getCheckUnit())
                        {
                            case CheckItem.REG_EXP:
                                expr = ci.getRegExp();
                                if (expr != null)
                                {
                                    match = expr.match(selectedItemString);
                                    if (match != null)
                                        item.status = CheckResult.PASS;
                                    else
                                    {
                                        msgStr = element.formElementMessage;
                                        if (EcUtil.isNullEmpty(msgStr))
                                            msgStr = "Please select a valid value for: \n" + element.parseLabel();
                                        item.bSilent = true;
                                        item.status = CheckResult.FAIL;
                                        item.message = msgStr;
                                    }
                                }
                                break;
                        }
                    }
                }
                return item;
            }

            /**
             * Loop through all elements in the form and collect all its CheckItems.
             * After collecting the results, any results that come back with CheckResult.FAIL status will prevent
             * the form from appearing as complete.
             * It shows a series of message dialogs containing all message for results that came back
             * FAIL or WARN.  Once the user presses the OK buttons through a series of warnings,
             * the method nextForm() is invoked.
             * @return the status of the reported results, CheckResult.PASS if there were no problems
             * */
            public virtual int checkInput()
            {
                // Status and results are reset on each call, so calling it again rechecks the form
                // from scratch.
                form.status = CheckResult.PASS;
                vCheckResults.removeAllElements();
                CheckResult item = null;
                CheckResult first = null;
                CheckResult last = null;

                // Elements whose ID resolves to nothing, or that have no widget in hFormElements,
                // produce no result and are skipped.
                for (int i = 0, ilen = EcUtil.arrayLength(form.aElementIDs); i < ilen; i++)
                {
                    item = null;
                    SupplementalFormElement element = SupplementalFormElement.getElement(form.aElementIDs[i]);
                    object elementWrapper = (element == null) ? null : hFormElements.get(element);
                    if (elementWrapper != null)
                    {
                        string inputString = getElementValue(elementWrapper);
                        switch (element.formElementEditType)
                        {
                            case SupplementalFormElement.EDIT_TYPE_PHOTO:
                                break; // not for input, so skip to next
                            case SupplementalFormElement.EDIT_TYPE_TEXT:
                                if (EcUtil.isNullEmpty(inputString))
                                    item = new CheckResult(element, CheckResult.FAIL, "Please enter a value for: \n" + element.parseLabel());
                                else
                                    item = checkText(element, inputString);
                                break;

                            case SupplementalFormElement.EDIT_TYPE_DATE:
                                if ("-- Set Date --".Equals(inputString))
                                {
                                    inputString = "";
                                    item = new CheckResult(element, CheckResult.FAIL, "Please enter a value for: \n" + element.parseLabel());
                                }
                                else
                                {
                                    // Midnight is appended so the date string can go through
                                    // parseDateTimeStr; a string it cannot parse counts as missing
                                    // input.
                                    Date date = EcUtil.parseDateTimeStr(inputString + " 00:00");
                                    if (date == null)
                                    {
                                        inputString = "";
                                        item = new CheckResult(element, CheckResult.FAIL, "Please enter a value for: \n" + element.parseLabel());
                                    }
                                    else
                                        item = checkDate(element, date);
                                }
                                break;

                            case SupplementalFormElement.EDIT_TYPE_SIGNATURE:
                                if (EcUtil.isNullEmpty(inputString))
                                    item = new CheckResult(element, CheckResult.FAIL, "Please enter a signature");
                                else
                                    item = new CheckResult(element, inputString);
                                break;

                            default:
                                item = new CheckResult(element, inputString);

                                // Types at or above EDIT_TYPE_TEXT are choice lists. Lower types only
                                // have to be non-empty.
                                if (element.formElementEditType >= SupplementalFormElement.EDIT_TYPE_TEXT)
                                {
                                    item = checkChoicebox(element, inputString);
                                }
                                else if (EcUtil.isNullEmpty(inputString))
                                    item = new CheckResult(element, CheckResult.FAIL, "Please enter a value for: \n" + element.parseLabel());
                                break;
                        }
                    }
                    // Each result is kept for nextForm and passed to form.setStatus; non-silent
                    // problems are then linked into the dialog chain.
                    if (item != null)
                    {
                        vCheckResults.addElement(item);
                        form.setStatus(item.status);
                        if (item.status != CheckResult.PASS && !item.bSilent)
                        {
                            // Chain rule, traced: for W1, W2, F1, W3, the warnings are linked W1
                            // to W2, F1 becomes both last and first, and W3 is ignored because
                            // first is now a FAIL. Dialogs start from last, so only F1 is shown
                            // and FAIL is returned. With only W1 and W2, the dialogs run W1 then
                            // W2 and end in nextForm.
                            if (first == null)
                            {
                                first = item;
                                last = item;
                            }
                            else
                            {
                                if (first.status != CheckResult.FAIL)
                                {
                                    if (item.status == CheckResult.FAIL)
                                    {
                                        last = item;
                                    }
                                    else
                                    {
                                        first.next = item;
                                    }
                                    first = item;
                                }
                            }
                        }
                    }
                }

                if (last != null) // there was at least one problem - display all errors
                {
                    // The listener is declared before the lambda, so the lambda can hand itself on
                    // to the next dialog.
                    ButtonListener listener = null;
                    // On a FAIL, the OK button focuses that element's widget when it can take
                    // focus, and the form stays open. On a WARN, it shows the next linked result,
                    // or at the end of the chain moves on with nextForm.
                    listener = new ButtonListener((object data) =>
                    {
                        if (EcUtil.isInstanceOf(CheckResult.type, data))
                        {
                            CheckResult checkResult = (CheckResult)data;
                            switch (checkResult.status)
                            {
                                case CheckResult.FAIL:
                                    Object elementWrapper = (checkResult.element == null) ? null : hFormElements.get(checkResult.element);
                                    if (EcUtil.isInstanceOf(Types.IFocusable_t, elementWrapper))
                                    {
                                        ((IFocusable)elementWrapper).requestFocus();
                                    }
                                    return;
                                case CheckResult.WARN:
                                    if (checkResult.next == null)
                                    {
                                        nextForm();
                                        return;
                                    }
                                    else
                                    {
                                        displayCheckResultDialog(checkResult.next, listener);
                                    }
                                    break;
                            }
                        }
                    });

                    displayCheckResultDialog(last, listener);
                }
                // With no problems, PASS is returned and no dialog opens, so moving on is left to
                // the caller. Silent results are not in the chain, so a form whose only problems
                // are silent also returns PASS here, even though form.setStatus received them.
                if (first != null)
                {
                    return first.status;
                }
                return CheckResult.PASS;
            }

            /**
             * Display the CheckResult in a message dialog.
             * */
            protected void displayCheckResultDialog(CheckResult result, ButtonListener listener)
            {
                // The title is "Input Required" when the input is null or an empty string,
                // otherwise "Invalid Value"; a missing message is replaced by generic text that
                // matches the title and names the label. A trailing colon is dropped, so a label
                // like "Weight:" ends the text as "Weight".
                if (result != null)
                {
                    string title = "Invalid Value";
                    if (result.inputValue == null)
                        title = "Input Required";
                    else if (EcUtil.isInstanceOf(Types.String_t, result.inputValue))
                        title = (EcUtil.isNullEmpty((string)result.inputValue)) ? "Input Required" : "Invalid Value";
                    string msgStr = result.message;
                    if (EcUtil.isNullEmpty(msgStr))
                    {
                        msgStr = (title.Equals("Input Required")) ? "Please enter a value" : "Invalid value";
                        if (result.element != null)
                            msgStr += " for: \n" + result.element.parseLabel();
                    }
                    if (msgStr.EndsWith(":"))
                    {
                        msgStr = msgStr.Substring(0, msgStr.Length - 1);
                    }
                    // The result travels with the OK spec and the listener; checkInput's listener
                    // expects a CheckResult as its data.
                    app.showDialog(ApplicationData.DIALOG_INPUT_REQUIRED, title, msgStr, new ButtonSpec.Ok(result, listener), null, result);
                }
            }

            /// <summary>
            /// After the base adds the photo, the button is disabled when the device has no camera,
            /// or when the selected stop holds more than one job stop. Such stops are limited to
            /// one photo until removePhoto enables the button again.
            /// </summary>
            public override bool addPhoto(System.Uri newPhotoURI)
            {
                bool ret = base.addPhoto(newPhotoURI);
                if (btnPhoto != null)
                {
                    IDevice device = app.getDevice();
                    if (!device.hasCamera())
                    {
                        btnPhoto.setEnabled(false);
                    }
                    else
                    {
                        StopItem stop = appData.getSelectedStop();
                        if (stop != null && stop.vJobStops.size() > 1)
                        {
                            btnPhoto.setEnabled(false);
                        }
                    }
                }
                return ret;
            }

            public override void removePhoto(System.Uri photoURI, bool bDeleteFile)
            {
                base.removePhoto(photoURI, bDeleteFile);

                if (btnPhoto != null)
                {
                    IDevice device = app.getDevice();
                    if (!device.hasCamera())
                    {
                        btnPhoto.setEnabled(false);
                    }
                    else
                    {
                        StopItem stop = appData.getSelectedStop();
                        if (stop != null && stop.vJobStops.size() > 1)
                        {
                            // At a stop with several job stops, the button comes back only once no
                            // photos remain, pairing with the limit set in addPhoto.
                            if (photoURIs == null)
                            {
                                // if no photos left, re-enable the photo option
                                btnPhoto.setEnabled(true);
                            }
                            else if (EcUtil.isInstanceOf(Types.Vector_t, photoURIs))
                            {
                                btnPhoto.setEnabled((((Vector)photoURIs).size() == 0));
                            }
                            else
                            {
                                // if photoURIs is not a vector of URIs, don't mess with it
                                // even though we just got a removePhoto -- this condition is
                                // unexpected though
                                btnPhoto.setEnabled(false);
                            }
                        }
                    }
                }
            }

            /**
             * Create a JobSupplementalFormEvent based on trigger type and sup form.
             * @return
             *  True if events are created, false otherwise.
             * */
            public virtual bool createEvents()
            {
                // Builds one SupplementalFormEventItem per form element for each job stop whose
                // forms for this trigger include formID, and queues them in
                // appData.vPendingSupplementalFormEvents. Login, and event creation without a
                // selected stop, have no enumerator, so nothing is created and false is returned.
                bool bEventCreated = false;
                // Whether a readable text message is also queued is a per-form parameter keyed
                // "SupForm" plus the form ID; the builders exist only when it is on.
                bool shouldSendMessage = ParameterSet.getCurrent().shouldSendMessage("SupForm" + form.formID);

                StringBuilder sbMessage = shouldSendMessage ? new StringBuilder(1024) : null;
                StringBuilder sbJobStopInfo = shouldSendMessage ? new StringBuilder(512) : null;
                string photoTempIDs = "";
                ApplicationData.JobStopEnumerator jsEnum = null;

                switch (triggerType)
                {
                    case SupplementalForm.TRIGGER_STOP_COMPLETE:
                    case SupplementalForm.TRIGGER_SIGNATURE:
                        jsEnum = appData.getJobStopsToSetCompleted();
                        break;
                    case SupplementalForm.TRIGGER_ARRIVE_LOCATION:
                        jsEnum = appData.getJobStopsAtStop();
                        break;
                    case SupplementalForm.TRIGGER_CREATE_EVENT:
                        if (appData.isStopSelected())
                        {
                            jsEnum = appData.getJobStopsAtStop();
                        }
                        break;
                }

                if (jsEnum != null)
                {
                    while (jsEnum.hasMoreElements())
                    {
                        JobStopItem jsItem = (JobStopItem)jsEnum.nextElement();
                        Vector vFormIDs = jsItem.getSupplementalFormIDsForTriggerType(triggerType);
                        if (vFormIDs != null && vFormIDs.contains(formID))
                        {
                            for (int i = 0, ilen = EcUtil.arrayLength(form.aElementIDs); i < ilen; i++)
                            {
                                SupplementalFormElement element = SupplementalFormElement.getElement(form.aElementIDs[i]);
                                Object elementWrapper = hFormElements.get(element);
                                string sfeValue = EcUtil.convertNull(getElementValue(elementWrapper));
                                string displayStr = sfeValue;

                                // With SupFormEventNote at 1, the note names the stop, e.g. "Name,
                                // Address, Room 4, Weight: 12", and the room is left out when
                                // empty. Otherwise the note is just the value.
                                if (ParameterSet.getInt(ParameterSet.SupFormEventNote) == 1)
                                {
                                    displayStr = jsItem.getName() + ", " + jsItem.getAddress() + ", ";
                                    if (!EcUtil.isNullEmpty(jsItem.Room))
                                    {
                                        displayStr = displayStr + jsItem.Room + ", ";
                                    }
                                    displayStr = displayStr + element.formElementName + ": " + sfeValue;
                                }

                                // Photo elements carry the handler's current photo count; all
                                // other elements carry 0.
                                int photoCount = (element.formElementEditType == SupplementalFormElement.EDIT_TYPE_PHOTO) ? getNumPhotos() : 0;
                                SupplementalFormEventItem sfeItem = new SupplementalFormEventItem(triggerType, formID, element.formElementID, jsItem.JobStopID, displayStr, element.formElementName, photoCount);

                                bEventCreated = true;

                                // no, can't use appData.addSupplmentalFormEvent() - PhotoDataHandler causes a problem here
                                lock(appData.vSupplementalFormsLock)
                                {
                                    // The list is created and added to under the same lock, so
                                    // other holders of the lock never see a half-made list.
                                    if (appData.vPendingSupplementalFormEvents == null)
                                    {
                                        appData.vPendingSupplementalFormEvents = new Vector();
                                    }
                                    appData.vPendingSupplementalFormEvents.addElement(sfeItem);
                                }

                                // Temp IDs of events that carry photos are joined with "!", so two
                                // events give "id1!id2" for commitPhotosToSend.
                                if (photoCount > 0)
                                {
                                    if (photoTempIDs.Length > 0)
                                        photoTempIDs += "!"; // magic delimiter
                                    photoTempIDs += sfeItem.getTempID();
                                }

                                if (shouldSendMessage)
                                {
                                    sbMessage.Append("\n");
                                    string labelStr = element.parseLabel().Trim();
                                    sbMessage.Append(labelStr);
                                    // A label that already ends in ":" or "?" gets only a space,
                                    // so "Weight" becomes "Weight: 12" and "Damaged?" becomes
                                    // "Damaged? yes".
                                    sbMessage.Append(labelStr.EndsWith(":") || labelStr.EndsWith("?") ? " " : ": ");
                                    sbMessage.Append(sfeValue);
                                }
                            }

                            // Each matching job stop adds one line giving its order, job and stop
                            // sequence.
                            if (shouldSendMessage)
                            {
                                sbJobStopInfo.Append("\n");
                                sbJobStopInfo.Append("Order ");
                                sbJobStopInfo.Append(jsItem.OrderNumber);
                                sbJobStopInfo.Append(", Job ");
                                sbJobStopInfo.Append(jsItem.JobNumber);
                                sbJobStopInfo.Append(", Stop ");
                                sbJobStopInfo.Append(jsItem.JobStopSequence);
                            }
                        }
                    }
                    jsEnum.release();
                }
                if (bEventCreated)
                {
                    // Arrival and event-creation events are committed now; stop-complete and
                    // signature events stay pending in the app data.
                    switch (triggerType)
                    {
                        case SupplementalForm.TRIGGER_CREATE_EVENT:
                        case SupplementalForm.TRIGGER_ARRIVE_LOCATION:
                            appData.commitPendingSupplementalForms();
                            break;

                        case SupplementalForm.TRIGGER_STOP_COMPLETE:
                            break;

                        case SupplementalForm.TRIGGER_SIGNATURE:
                            break;
                    }

                    // Photos are committed whenever an event was created, even when the list of
                    // temp IDs is empty.
                    commitPhotosToSend(PhotoInfo.SUPFORM_PHOTO, photoTempIDs, true);

                    if (shouldSendMessage)
                    {
                        // Message layout: a title line with the form name, one line per job stop,
                        // a blank line, then one label-value line per element.
                        StringBuilder sbMoney = new StringBuilder(sbJobStopInfo.Length + sbMessage.Length + form.formName.Length + 32);
                        sbMoney.Append("Supplemental Form: ");
                        sbMoney.Append(form.formName);
                        sbMoney.Append(sbJobStopInfo);
                        sbMoney.Append("\n");
                        sbMoney.Append(sbMessage);

                        lock (appData.vSupplementalFormsLock)
                        {
                            if (appData.vPendingSupplementalFormMessages == null)
                            {
                                appData.vPendingSupplementalFormMessages = new Vector();
                            }
                            appData.vPendingSupplementalFormMessages.addElement(sbMoney.ToString());
                        }
                    }
                }

                return bEventCreated;
            }

            /**
             * Move to the next form, if there is one, otherwise move to next state.
             * */
            public virtual void nextForm()
            {
                // True while entries remain after the current index: with 4 entries, index 2 is
                // pending and index 3 is the last.
                bool bFormPending = (formIndex < EcUtil.arrayLength(aFormIDs) - 1);

                switch (triggerType)
                {
                    case SupplementalForm.TRIGGER_LOGIN:
                        // Login forms store answers instead of creating events. Each checked
                        // element that still has a widget gives one answer with its current value
                        // and check status, and the set goes to appData.addSupFormAnswers.
                        if (vCheckResults != null && vCheckResults.size() > 0)
                        {
                            // if no results, try to keep software flows the same as before
                            SupplementalFormAnswers ans = new SupplementalFormAnswers(triggerType, formID);

                            for (int i = 0; i < vCheckResults.size(); i++)
                            {
                                CheckResult checkResult = (CheckResult)vCheckResults.elementAt(i);
                                SupplementalFormElement element = checkResult.element;
                                object elementWrapper = (element == null) ? null : hFormElements.get(element);
                                if (elementWrapper != null)
                                {
                                    string value = getElementValue(elementWrapper);
                                    SupplementalFormElementAnswer a = new SupplementalFormElementAnswer(triggerType, formID, element.formElementID, value, checkResult.status);
                                    ans.vFormElementAnswers.addElement(a);
                                }
                            }

                            appData.addSupFormAnswers(ans);
                        }
                        // A failed login form ends the chain at once, so later forms are not
                        // shown.
                        bFormPending = bFormPending && (form.status != CheckResult.FAIL);
                        break;

                    default:
                        // All other triggers create events before moving on, whether or not more
                        // forms remain.
                        createEvents();
                        break;
                }

                if (bFormPending)
                {
                    // there are more supplemental forms for this trigger to see
                    aFormIDs[1] = new Integer(formIndex + 1);
                    // Advances the index inside the same array and re-enters this state with it,
                    // so reading that config selects the next form ID.
                    app.transitionState(StateMachine.SUPPLEMENTAL_FORM_STATE, aFormIDs);
                }
                else
                {
                    switch (triggerType)
                    {
                        case SupplementalForm.TRIGGER_LOGIN:
                        {
                            // restore the user guid
                            if (EcUtil.isNullEmpty(appData.UserGUID) && !EcUtil.isNullEmpty(savedUserGUID))
                            {
                                // The GUID is put back only if no new one has been set in the
                                // meantime.
                                appData.UserGUID = savedUserGUID;
                            }

                            if (form.status == CheckResult.FAIL) // We're sorry but you fail.
                            {
                                // After a login failure, dismissing the dialog sets state output 2
                                // and moves to the HTTP state with the same argument the success
                                // path uses.
                                ButtonListener listener = new ButtonListener((object data) =>
                                {
                                    state.setStateOutput(new Integer(2)); // marking this stat as get business object after login
                                    app.transitionState(StateMachine.HTTP_STATE, new Integer(1000006));
                                });

                                string message = "You have not provided acceptable answers for this form, and you are not allowed to log in.";
                                app.showOkDialog(ApplicationData.DIALOG_SUPFORM_FAIL, null, message, listener);
                            }
                            else
                            {
                                // Saved after the GUID is restored, so the stored state holds it
                                // again.
                                appData.saveAppState();

                                if (vCheckResults != null && vCheckResults.size() > 0)
                                {
                                    IDevice device = Device.getDevice();
                                    // Answers are flagged for sending on demand only when the
                                    // parameter is positive and the device has a barcode reader or
                                    // a camera; the HTTP state follows either way. Without any
                                    // answers, the normal login transition is used instead.
                                    if (ParameterSet.getInt(ParameterSet.SEND_SUPFORM_INFO_ON_DEMAND) > 0)
                                    {
                                        if ((device.hasBarcodeReader() || device.hasCamera()))
                                        {
                                            state.setStateOutput(new Integer(STATE_OUTPUT_SEND_SUP_FORM_INFO));
                                        }
                                    }
                                    app.transitionState(StateMachine.HTTP_STATE, new Integer(1000006));
                                }
                                else
                                {
                                    LoginHandler.transition(app);
                                }
                            }
                        }
                        break;

                        case SupplementalForm.TRIGGER_STOP_COMPLETE:
                            // this will cause the jobstops in the selected task to be set completed
                            appData.processStopComplete(ApplicationData.STOP_COMPLETE_STEP_SET_COMPLETE);
                            break;
                        case SupplementalForm.TRIGGER_SIGNATURE:
                            // Signature capture follows its forms; arrival and event creation
                            // return to the screens they came from, and any other trigger goes to
                            // the menu.
                            app.transitionState(StateMachine.SIGNATURE_CAPTURE_STATE);
                            break;
                        case SupplementalForm.TRIGGER_ARRIVE_LOCATION:
                            // go back to the stop detail view
                            app.transitionState(StateMachine.STOP_DETAIL_STATE);
                            break;
                        case SupplementalForm.TRIGGER_CREATE_EVENT:
                            // go back to the event screen
                            app.transitionState(StateMachine.CREATE_EVENT_STATE);
                            break;
                        default:
                            app.transitionState(StateMachine.MENU_STATE);
                            break;
                    }
                }
            }

            /**
             * Checks that class data is setup correctly for check elements,
             * returns WARN if not and message describes problem.
             * @return the development warning message, null if init'ed correctly
             * */
            protected string initCheckRegularExpressions()
            {
                // Builds the two shared patterns once per handler and reuses them. The value
                // pattern accepts an optional "<", ">", "<=", ">=" or "=", then spaces, then an
                // unsigned decimal; the unit pattern accepts year(s), month(s), day(s), integer,
                // decimal, number or regex(p). A creation error nulls that pattern and returns a
                // message; if both fail, the unit error is the one reported.
                string devMsgStr = null;
                if (checkValueRegEx == null)
                {
                    try
                    {
                        checkValueRegEx = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
                        checkValueRegEx.compile("^([<>]?[=]?)[ ]*([0-9]+[\\.]?[0-9]*)$");
                    }
                    catch (System.Exception e)
                    {
                        EcUtil.printStackTrace(e);
                        checkValueRegEx = null;
                        devMsgStr = "ERROR creating RegExp for CheckValue: " + ExceptionExtensions.toString(e);
                    }
                }
                if (checkUnitRegEx == null)
                {
                    try
                    {
                        checkUnitRegEx = (IRegularExpression)Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
                        checkUnitRegEx.compile("^(year[s]?|month[s]?|day[s]?|integer|decimal|number|regex[p]?)$");
                    }
                    catch (System.Exception e)
                    {
                        EcUtil.printStackTrace(e);
                        checkUnitRegEx = null;
                        devMsgStr = "ERROR creating RegExp for CheckUnit: " + ExceptionExtensions.toString(e);
                    }
                }
                // The null checks run only when no exception message was set, so a pattern left
                // null for another reason is still reported.
                if (devMsgStr == null)
                {
                    if (checkValueRegEx == null)
                        devMsgStr = "ERROR: RegExp for CheckValue is null";
                    else if (checkUnitRegEx == null)
                        devMsgStr = "ERROR: RegExp for CheckUnit is null";
                }
                return devMsgStr;
            }

    /// <summary>
    /// Holds the user GUID blanked during login forms; being static, it is shared by every
    /// instance, and nextForm restores it only when it is non-empty.
    /// </summary>
    protected static string savedUserGUID;	  
    /// <summary>
    /// State given to the constructor; nextForm sets its output before a login chain moves to the
    /// HTTP state.
    /// </summary>
    protected IState state;



	//////////////////////////////
	// Regular Expression items //
	//////////////////////////////
	protected IRegularExpression checkValueRegEx;
	/// <summary>
	/// Both patterns are null until initCheckRegularExpressions runs for the first element with a
	/// check rule, and are then passed into CheckItem.getCheckItem.
	/// </summary>
	protected IRegularExpression checkUnitRegEx;
	  }
}
