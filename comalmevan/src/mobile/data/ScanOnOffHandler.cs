/*
 * Handles scanning piece references on or off at the selected stop. processScanOnOff takes the
 * trimmed text of tfPieceReference and passes it to matchReference. matchReference looks the value
 * up in hPieceReferences, a table of normalized container and piece references built by
 * hashPieceReferences from the pieces of job stops at appData.iStopIndex. A hit goes through
 * matchReferenceByHash, which marks the piece scanned, lists it, may create an event and sets
 * container and quantity. When scanning on, a second pass can match by piece format, then an
 * optional system-generated piece can be replaced. processMatch turns the result code into
 * dialogs, sounds and field resets. The UI fields must be assigned before loadStateInput or
 * processScanOnOff run.
 */
using System;
using IUI = com.almevan.mobile.ui.IUI;
using IChoiceBox = com.almevan.mobile.ui.IChoiceBox;
using ITextField = com.almevan.mobile.ui.ITextField;
using ButtonListener = com.almevan.mobile.ui.ButtonListener;
using ButtonSpec = com.almevan.mobile.ui.ButtonSpec;
using Hashtable = com.almevan.compatibility.java.Hashtable;
using Vector = com.almevan.compatibility.java.Vector;
using Enumeration = com.almevan.compatibility.java.Enumeration;
using Integer = com.almevan.compatibility.java.Integer;
using Float = com.almevan.compatibility.java.Float;
using BooleanExtensions = com.almevan.compatibility.java.BooleanExtensions;
using ExceptionExtensions = com.almevan.compatibility.java.ExceptionExtensions;
using StringExtensions = com.almevan.compatibility.java.StringExtensions;



namespace com.almevan.mobile.data
{
	
	
	
	
	/// <summary> SCAN ON OFF HANDLER
	/// This class implements the data handle for scanning records either ON or OFF
	/// </summary>
	public class ScanOnOffHandler:DataHandler
	{
		
		
		
		protected const bool bUsePieceRefHashTable = true;
		
		/// <summary>
		/// Scan modes. MODE_SCAN_ON pairs with piece action "P" and done status "+"; any other
		/// value behaves as scanning off, with "D" and "-".
		/// </summary>
		public const int MODE_SCAN_OFF = 0;
		public const int MODE_SCAN_ON = 1;

		/// <summary>
		/// Prompt modes. In processPieceNotFound only PROMPT_MODE_MATCH and
		/// PROMPT_MODE_MATCH_NEVER_ADD react to an unknown reference. PROMPT_MODE_CREATE also
		/// disables container matching, marking pieces scanned and the format pass in
		/// matchReference.
		/// </summary>
		public const int PROMPT_MODE_MATCH = 0;
		public const int PROMPT_MODE_ADD = 1;
		public const int PROMPT_MODE_MATCH_ASK_ADD = 2;
		public const int PROMPT_MODE_MATCH_AUTO_ADD = 3;
		public const int PROMPT_MODE_MATCH_ALWAYS_ADD = 4;
		public const int PROMPT_MODE_MATCH_NEVER_ADD = 5;
		public const int PROMPT_MODE_CREATE = 6;
		
		/// <summary>
		/// Reference kinds. Loops run from CONTAINER_REF to PIECE_REF, so the two values must stay
		/// consecutive and in this order.
		/// </summary>
		public const int CONTAINER_REF = 0;
		public const int PIECE_REF = 1;
		
		/// <summary>
		/// Result codes returned by matchReference and replaceSystemGeneratedPiece and dispatched
		/// by processMatch.
		/// </summary>
		public const int PIECE_NOT_FOUND = 0;
		public const int PROCESSED_PIECE = 1;
		public const int PIECE_ALREADY_PROCESSED = 2;
		public const int NO_DUPLICATES = 3;
		public const int PIECE_FORMAT_INVALID = 4;
		
		public IUI ui;
		
		protected CreateEventHandler createEventHandler;
		
		/// <summary>
		/// Compiled lazily in matchReference. If compiling fails the field is reset to null, so the
		/// next scan tries again.
		/// </summary>
		protected IRegularExpression regExPieceFormatID1;
		protected IRegularExpression regExPieceFormatID3;
		/// <summary>
		/// Maps a format-4 pattern string to its compiled expression. It is filled by
		/// hashPieceReferences from the stop's pattern list and from unprocessed format-4 piece
		/// references, and emptied by clearPieceReferenceHashes.
		/// </summary>
		protected Hashtable hRegExPieceFormatID4;
		
		protected int scanMode;
		protected int promptMode;
		/// <summary>
		/// Piece action this mode works on: "P" when scanning on, "D" otherwise. Pieces with
		/// another action never match.
		/// </summary>
		protected string scanModePieceAction;
		/// <summary>
		/// Status that marks a piece as done in this mode. findSystemGeneratedPiece, loadScanned
		/// and checkAllPiecesScanned compare against it.
		/// </summary>
		protected string scanModePieceActionStatus;
        public bool bAutoAdd;
        /// <summary>
        /// Upper bound on the entries kept in cbScanned by loadScanned and addToScanned.
        /// </summary>
        public int displayScannedMax = 50;
		
		/// <summary>
		/// Key is a normalized reference from createPieceRefHashKey. Container keys always hold a
		/// Vector of pieces. A piece key holds the PieceItem itself until a second piece shares the
		/// key, and then it holds a Vector. Container and piece keys share one table, so equal
		/// strings end up in the same entry.
		/// </summary>
		protected Hashtable hPieceReferences;
		/// <summary>
		/// Set by hashPieceReferences when a piece at the stop has format ID 1, 3 or 4.
		/// matchReference runs its format-matching pass only when this is set.
		/// </summary>
		private bool bPieceFormatIdSpecified;
		
		/// <summary>
		/// Shared by the OK dialogs in processMatch so the cursor returns to the reference field
		/// once the dialog is dismissed.
		/// </summary>
		protected ButtonListener pieceRefFocusListener;
		
        public bool bFromBarcodeScanner;
		
        public ITextField tfPieceReference;
        public ITextField tfPieceQuantity;
        public IChoiceBox cbPieceType;
        public IChoiceBox cbEventType;
        public IChoiceBox cbScanned;
        public IChoiceBox cbMissingPieces;
        protected string currentBarcodeScan = "";
		
		/// <summary>
		/// Stores the modes and derives the action and status codes from scanMode. The UI fields
		/// are not set here; the caller assigns them afterwards.
		/// </summary>
		public ScanOnOffHandler(IApplication app, IUI ui, int scanMode, int promptMode):base(app)
		{
            this.ui = ui;
			this.scanMode = scanMode;
			this.promptMode = promptMode;
			scanModePieceAction = (scanMode == MODE_SCAN_ON)?"P":"D";
			scanModePieceActionStatus = (scanMode == MODE_SCAN_ON)?"+":"-";
            // The null check runs when the listener fires, not at construction, so the field may
            // be assigned later.
            pieceRefFocusListener = new ButtonListener(delegate (System.Object data)
                {
                    if (this.tfPieceReference != null)
                    {
                        this.tfPieceReference.requestFocus();
                    }
                    return;
                });
		}
		
		/// <summary>
		/// Restores UI state from an object array laid out like the one getUIValues returns:
		/// scanner flag, reference text, scanned index and missing index. Entries that are absent
		/// or of the wrong type are skipped.
		/// </summary>
		public virtual void  loadStateInput(System.Object stateInput)
		{
			if (stateInput != null && EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput))
			{
				System.Object[] data = (System.Object[]) stateInput;
				int n = EcUtil.arrayLength(data);
				if (n > 0 && EcUtil.isInstanceOf(Types.Boolean_t, data[0]))
					bFromBarcodeScanner = BooleanExtensions.booleanValue((System.Boolean) data[0]);
				if (n > 1 && EcUtil.isInstanceOf(Types.String_t, data[1]) && tfPieceReference != null)
				{
					tfPieceReference.setText(((System.String) data[1]));
				}
                if (n > 2)
                    setChoiceboxIndex(cbScanned, data[2]);
                if (n > 3)
                    setChoiceboxIndex(cbMissingPieces, data[3]);

            }
			// Runs even when stateInput is null, so it rebuilds the lookup table each time state
			// is loaded. This needs appData.getSelectedStop() to return a stop.
			hashPieceReferences();
		}

        /// <summary>
        /// Applies an index only when it is an Integer inside the box's range. For example, index 5
        /// on a three-item box leaves the selection unchanged. A null box or a null index is
        /// ignored.
        /// </summary>
        protected virtual void setChoiceboxIndex(IChoiceBox cb, System.Object index)
        {
            if (cb != null && EcUtil.isInstanceOf(Types.Integer_t, index))
            {
                int idx = ((Integer)index).intValue();
                if (0 <= idx && idx < cb.size())
                    cb.setSelectedIndex(idx);
            }
        }
		
		/// <summary>
		/// Produces the array read back by loadStateInput. An absent choice box yields null, which
		/// setChoiceboxIndex ignores on restore.
		/// </summary>
		public virtual System.Object[] getUIValues()
		{
            return new System.Object[]{bFromBarcodeScanner, tfPieceReference != null?tfPieceReference.getText():"", cbScanned != null?new Integer(cbScanned.getSelectedIndex()):null, cbMissingPieces != null?new Integer(cbMissingPieces.getSelectedIndex()):null};
		}
		
		/// <summary>
		/// Creates the handler on first use and reuses it for every later event.
		/// </summary>
		protected virtual CreateEventHandler getCreateEventHandler()
		{
			if (createEventHandler == null)
            {
				createEventHandler = new CreateEventHandler(app);
            }
			return createEventHandler; 
		}
		
		/// <summary>
		/// Pickup and delivery each have their own parameter, and only the value 1 enables
		/// automatic events. Any scanMode other than the two known values disables them.
		/// </summary>
		public virtual bool allowCreateEvent()
		{
			bool bResult = false;
			switch (scanMode)
			{
					
				case MODE_SCAN_ON: 
					bResult = (ParameterSet.getInt(ParameterSet.CreateEventsPickup) == 1);
					break;
					
				case MODE_SCAN_OFF: 
					bResult = (ParameterSet.getInt(ParameterSet.CreateEventsDelivery) == 1);
					break;
					
				default: 
					bResult = false;
					break;
					
			}
			return bResult;
		}
		
		/// <summary>
		/// Needs event creation to be allowed, an event type box and a piece. With no job stop
		/// given, the address comes from the first job stop whose ID equals the piece's JobStopID.
		/// If none matches, the address stays empty while the stop ID is still taken from the
		/// piece.
		/// </summary>
		protected virtual void  createEvent(JobStopItem jsitem, PieceItem pieceitem)
		{
			if (allowCreateEvent() && cbEventType != null && pieceitem != null)
			{
				System.String address = "";
				System.String stopID = "";
				if (jsitem != null)
				{
					address = jsitem.getAddress();
					stopID = jsitem.JobStopID;
				}
				else
				{
					stopID = pieceitem.JobStopID;
					for (int i = 0; i < appData.vJobStops.size(); i++)
					{
						jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
						if (StringExtensions.equals(jsitem.JobStopID, pieceitem.JobStopID))
						{
							address = jsitem.getAddress();
							break;
						}
					}
				}
				// The event type is read from the cbEventType selection, and the event is tagged
				// "Auto".
				getCreateEventHandler().addEvent("", "", cbEventType, address, "", stopID, pieceitem.Reference, "", null, "Auto");
			}
		}
		
		/// <summary>
		/// Uses the address of the stop at appData.iStopIndex as the screen title.
		/// </summary>
		public virtual System.String getTitle()
		{
			StopItem stopitem = (StopItem) appData.vStops.elementAt(appData.iStopIndex);
			return stopitem.getAddress();
		}

		/// <summary>
		/// The base handler shows no container choice. Because these methods are virtual, a
		/// subclass can supply one.
		/// </summary>
		public virtual bool showContainer()
		{
			return false;
		}
		
		/// <summary>
		/// A null container makes setContainerReference skip the container step and only
		/// re-register the piece.
		/// </summary>
		public virtual System.String getSelectedContainer()
		{
			return null;
		}
		
		/// <summary>
		/// Assigns the selected container to a piece that has none, or accepts a piece already in
		/// that container. A piece in a different container keeps it, and the user gets a warning
		/// sound and a dialog. The placeholders "--None--" and "--New--", blank selections and null
		/// all mean no container. Returns true only when the container was set or confirmed.
		/// </summary>
		protected virtual bool setContainerReference(PieceItem pieceitem)
		{
			bool bMatch = false;
			System.String container = getSelectedContainer();
			if (container != null) {
                container = container.Trim();
                if (container.Length > 0 && !StringExtensions.equals(container, "--None--") && !StringExtensions.equals(container, "--New--"))
				{
					bMatch = true;
					if (pieceitem.ContainerReference != null && pieceitem.ContainerReference.Length > 0)
					{
						bMatch = StringExtensions.equals(pieceitem.ContainerReference, container);
					}
					
					if (bMatch)
					{
						app.getDevice().playSound((System.String) appData.hNvConfig.get("MobileNvcfgSoundAddPieceToContainer"), ApplicationData.ALERT_ALARM);
						pieceitem.ContainerReference = container;
					}
					else
					{
						app.getDevice().playSound((System.String) appData.hNvConfig.get("MobileNvcfgSoundCannotOverrideContainer"), ApplicationData.ALERT_WARNING);
						System.String message = "Piece '" + pieceitem.Reference + "' belongs in container '" + pieceitem.ContainerReference + "'";
						app.showOkDialog(ApplicationData.DIALOG_CANNOT_OVERRIDE_CONTAINER, "Cannot Override Container", message);
					}
				}
			}
			// Always runs so a newly set container key reaches the table. Re-registering an
			// unchanged piece adds nothing, because hashPieceReference skips a piece already
			// stored under the key.
			hashPieceReference(pieceitem);
			return bMatch;
		}
		
		/// <summary>
		/// Empties every Vector before clearing the table, then drops the compiled format-4
		/// expressions so hashPieceReferences compiles them again.
		/// </summary>
		public void  clearPieceReferenceHashes()
		{
			if (hPieceReferences != null)
			{
				Enumeration each = hPieceReferences.elements();
				while (each.hasMoreElements())
				{
					System.Object item = each.nextElement();
					if (EcUtil.isInstanceOf(Types.Vector_t, item))
					{
						((Vector) item).removeAllElements();
					}
				}
				hPieceReferences.clear();
			}
			if (hRegExPieceFormatID4 != null)
			{
				hRegExPieceFormatID4.clear();
			}
		}
		
		/// <summary>
		/// Uppercases the result of EcUtil.stripAll with a tab character after trimming, so lookups
		/// ignore case and surrounding whitespace. For example, " ab12 " becomes "AB12". Stored and
		/// scanned references both pass through here, which lets them compare equal.
		/// </summary>
		protected System.String createPieceRefHashKey(System.String pieceReference)
		{
            return StringExtensions.toUpperCase(StringExtensions.trim(EcUtil.stripAll(pieceReference, '\t')));
        }
		
		/// <summary>
		/// Any refType outside CONTAINER_REF and PIECE_REF gives an empty key, which callers treat
		/// as nothing to store or match.
		/// </summary>
		protected System.String getHashKeyForRefType(PieceItem pieceitem, int refType)
		{
			System.String sHashKey = "";
			switch (refType)
			{
				
				case CONTAINER_REF:
					sHashKey = createPieceRefHashKey(pieceitem.ContainerReference);
					break;
				
				case PIECE_REF:
					sHashKey = createPieceRefHashKey(pieceitem.Reference);
					break;
				
			}
			return sHashKey;
		}
		
		/// <summary>
		/// Registers the piece under its container key and its piece key, skipping empty keys. For
		/// example, if piece A with reference "X1" is hashed first, key "X1" holds A. Hashing piece
		/// B with reference "x1" then turns that entry into a Vector holding A and B. Hashing A
		/// again changes nothing.
		/// </summary>
		protected void  hashPieceReference(PieceItem pieceitem)
		{
			if (hPieceReferences == null)
			{
				hPieceReferences = new Hashtable();
			}

			for (int refType = CONTAINER_REF; refType <= PIECE_REF; refType++)
			{
				System.String hashKey = getHashKeyForRefType(pieceitem, refType);
				if (hashKey.Length > 0)
				{
					System.Object value_Renamed = hPieceReferences.get(hashKey);
					if (value_Renamed == null)
					{
						if (refType == CONTAINER_REF)
						{
							Vector vec = new Vector();
							vec.addElement(pieceitem);
							value_Renamed = vec;
						}
						else
						{
							value_Renamed = pieceitem;
						}
						hPieceReferences.put(hashKey, value_Renamed);
					}
					else if (EcUtil.isInstanceOf(Types.Vector_t, value_Renamed))
					{
						Vector vecPieces = (Vector) value_Renamed;
						if (!vecPieces.contains(pieceitem))
						{
							vecPieces.addElement(pieceitem);
						}
					}
					else if (EcUtil.isInstanceOf(PieceItem.type, value_Renamed))
					{
						if (value_Renamed != pieceitem)
						{
							Vector vec = new Vector();
							vec.addElement(value_Renamed);
							vec.addElement(pieceitem);
							// The single piece is replaced by a two-element Vector under the same
							// key.
							hPieceReferences.remove(hashKey);
							hPieceReferences.put(hashKey, vec);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Reverses hashPieceReference using the piece's current references, so it must run before
		/// Reference or ContainerReference changes. A Vector is removed once it is empty. A Vector
		/// left with one piece stays a Vector, and matchReference handles both forms.
		/// </summary>
		protected void  removeHashedPieceReference(PieceItem pieceitem)
		{
			if (hPieceReferences != null)
			{
				for (int refType = CONTAINER_REF; refType <= PIECE_REF; refType++)
				{
					System.String hashKey = getHashKeyForRefType(pieceitem, refType);
					if (hashKey.Length > 0)
					{
						System.Object value_Renamed = hPieceReferences.get(hashKey);
						if (value_Renamed != null)
						{
							if (EcUtil.isInstanceOf(Types.Vector_t, value_Renamed))
							{
								Vector vecPieces = (Vector) value_Renamed;
								if (vecPieces.contains(pieceitem))
								{
									vecPieces.removeElement(pieceitem);
								}
								if (vecPieces.size() == 0)
								{
									hPieceReferences.remove(hashKey);
								}
							}
							else if (value_Renamed == pieceitem)
							{
								hPieceReferences.remove(hashKey);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds the lookup table and the format-4 expressions for the selected stop. It
		/// compiles the stop's stored patterns, then registers every piece of every job stop whose
		/// vStopIndex equals appData.iStopIndex. Compile errors are printed and that pattern is
		/// skipped.
		/// </summary>
		public void  hashPieceReferences()
		{
			clearPieceReferenceHashes();

			// clearPieceReferenceHashes empties the table but keeps the object, so a new table is
			// created only on the first build.
			if (hPieceReferences == null)
			{
				hPieceReferences = new Hashtable();
			}

            StopItem stopItem = appData.getSelectedStop();
			if (stopItem.vRegExPieceFormatID4 != null)
			{
				if (hRegExPieceFormatID4 == null)
				{
					hRegExPieceFormatID4 = new Hashtable();
				}
				for (int i = 0; i < stopItem.vRegExPieceFormatID4.size(); i++)
				{
					try
					{
						System.String strRegExpPattern = (System.String) stopItem.vRegExPieceFormatID4.elementAt(i);
						// The check prevents a pattern from being compiled twice when it appears
						// more than once.
						if (!hRegExPieceFormatID4.containsKey(strRegExpPattern))
						{
							IRegularExpression regex = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
							regex.compile(strRegExpPattern);
							hRegExPieceFormatID4.put(strRegExpPattern, regex);
						}
					}
					catch (System.Exception e)
					{
						ExceptionExtensions.printStackTrace(e);
					}
				}
			}
			
			for (int i = 0; i < appData.vJobStops.size(); i++)
			{
				JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
				if (jsitem.vStopIndex == appData.iStopIndex)
				{
					for (int j = 0; j < jsitem.vPieces.size(); j++)
					{
						PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
						hashPieceReference(pieceitem);
						// Any piece with format 1, 3 or 4 turns on the format pass in
						// matchReference.
						if (StringExtensions.equals(pieceitem.PieceFormatID, "1") || StringExtensions.equals(pieceitem.PieceFormatID, "3"))
						{
							bPieceFormatIdSpecified = true;
						}
						else if (StringExtensions.equals(pieceitem.PieceFormatID, "4"))
						{
							bPieceFormatIdSpecified = true;
							if (hRegExPieceFormatID4 == null)
							{
								hRegExPieceFormatID4 = new Hashtable();
							}
							// An unprocessed format-4 piece's reference is itself used as a
							// pattern. It is appended to the stop's pattern list and compiled
							// once.
							if (StringExtensions.equals(pieceitem.PieceActionStatus, ""))
							{
								try
								{
									if (!hRegExPieceFormatID4.containsKey(pieceitem.Reference))
									{
										if (stopItem.vRegExPieceFormatID4 == null)
											stopItem.vRegExPieceFormatID4 = new Vector();
										stopItem.vRegExPieceFormatID4.addElement(pieceitem.Reference);
										IRegularExpression regex = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
										regex.compile(pieceitem.Reference);
										hRegExPieceFormatID4.put(pieceitem.Reference, regex);
									}
								}
								catch (System.Exception e)
								{
									ExceptionExtensions.printStackTrace(e);
								}
							}
						}
					}
				}
			}
		}
		
		
		/// <summary>
		/// Tests one piece against the scanned value for one reference kind. The piece must carry
		/// this mode's action, and its key of that kind must equal the normalized scan. Outside
		/// create mode, a piece with status "" or "N" is marked scanned and listed, and
		/// PROCESSED_PIECE is returned. A piece-reference hit on a piece with another status
		/// returns PIECE_ALREADY_PROCESSED, unless the duplicate parameter for this mode is 1.
		/// Every other case returns PIECE_NOT_FOUND.
		/// </summary>
		private int matchReferenceByHash(System.String pieceReference, PieceItem pieceitem, int refType, bool bFromBarcodeScanner)
		{
			int nMatchResult = PIECE_NOT_FOUND;
			if (refType == CONTAINER_REF || refType == PIECE_REF)
			{
				pieceReference = createPieceRefHashKey(pieceReference);
				if (pieceitem != null && pieceReference.Length > 0 && StringExtensions.equals(pieceitem.PieceAction, scanModePieceAction))
				{
					System.String hashKey = getHashKeyForRefType(pieceitem, refType);
					if (StringExtensions.equals(pieceReference, hashKey))
					{
						if (promptMode != PROMPT_MODE_CREATE)
						{
							if (pieceitem.PieceActionStatus.Length == 0 || StringExtensions.equals("N", pieceitem.PieceActionStatus))
							{
                                pieceitem.setScanned(true, bFromBarcodeScanner);
								addToScanned(pieceitem);
								// Passing a null job stop makes createEvent look up the address
								// from the piece's JobStopID.
								createEvent(null, pieceitem);
								// Container assignment and the typed quantity apply only when the
								// piece itself was scanned, not its container.
								if (refType == PIECE_REF)
								{
									setContainerReference(pieceitem);
									setPieceQuantity(pieceitem);
								}
								appData.bStopDataChanged = true;
								nMatchResult = PROCESSED_PIECE;
								return nMatchResult;
							}
						}
						
						if (refType == PIECE_REF)
						{
							int nDuplicates = ParameterSet.getInt((scanMode == MODE_SCAN_ON)?ParameterSet.DuplicatePiecesPickup:ParameterSet.DuplicatePiecesDelivery);
							if (nDuplicates != 1)
							{
								nMatchResult = PIECE_ALREADY_PROCESSED;
							}
						}
					}
				}
			}
			return nMatchResult;
		}
		
		/// <summary>
		/// Returns a result code for a scanned reference; an empty reference returns
		/// PIECE_NOT_FOUND with no side effects. MatchContainer decides the passes. With 0 only
		/// piece references are tried. With 1, container references are tried first and then piece
		/// references. With 2, containers are tried only when scanning on. Other values keep the
		/// default of bPiece true. Create mode tries piece references only.
		/// </summary>
		public virtual int matchReference(System.String pieceReference, bool bFromBarcodeScanner)
		{
			int nMatchResult = PIECE_NOT_FOUND;
			if (pieceReference.Length > 0)
			{
				bool bPiece = true;
				switch (ParameterSet.getInt(ParameterSet.MatchContainer))
				{
						
					case 0: 
						bPiece = false;
						break;
						
					case 1: 
						bPiece = true;
						break;
						
					case 2: 
						bPiece = (scanMode == MODE_SCAN_ON);
						break;
						
				}
				if (promptMode == PROMPT_MODE_CREATE)
				{
					bPiece = false;
				}
				
				// Builds the table on first use. Later stop changes need an explicit
				// hashPieceReferences call, because it is rebuilt here only when null.
				if (hPieceReferences == null)
				{
					hashPieceReferences();
				}
				System.String hashKey = createPieceRefHashKey(pieceReference);
				if (hashKey.Length > 0)
				{
					System.Object value_Renamed = hPieceReferences.get(hashKey);
					if (value_Renamed != null)
					{
						int nRequiringReturn = 0;
						// Stops once a pass produces any result, so a processed container skips
						// the piece-reference pass.
						for (int refType = (bPiece)?CONTAINER_REF:PIECE_REF; nMatchResult == PIECE_NOT_FOUND && refType <= PIECE_REF; refType++)
						{
							if (EcUtil.isInstanceOf(PieceItem.type, value_Renamed))
							{
								nMatchResult = matchReferenceByHash(pieceReference, (PieceItem) value_Renamed, refType, bFromBarcodeScanner);
								if (scanMode == MODE_SCAN_OFF && nMatchResult == PROCESSED_PIECE && ((PieceItem)value_Renamed).requireReturn())
								{
									++nRequiringReturn;
								}
							}
							else if (EcUtil.isInstanceOf(Types.Vector_t, value_Renamed))
							{
								Vector vecPieces = (Vector) value_Renamed;
								for (int i = 0; i < vecPieces.size(); i++)
								{
									// A container scan processes every piece in the Vector, and
									// the result is the first code other than PIECE_NOT_FOUND. For
									// example, container "C7" holding three unscanned pieces marks
									// all three scanned in one pass and returns PROCESSED_PIECE.
									if (refType == CONTAINER_REF)
									{
										int nTemp = matchReferenceByHash(pieceReference, (PieceItem) vecPieces.elementAt(i), refType, bFromBarcodeScanner);
										if (scanMode == MODE_SCAN_OFF && nTemp == PROCESSED_PIECE && ((PieceItem)vecPieces.elementAt(i)).requireReturn())
										{
											++nRequiringReturn;
										}
										if (nMatchResult == PIECE_NOT_FOUND && nTemp != PIECE_NOT_FOUND)
										{
											nMatchResult = nTemp;
										}
									}
									else
									{
										// A piece scan stops at the first piece that yields any
										// result, PIECE_ALREADY_PROCESSED included.
										nMatchResult = matchReferenceByHash(pieceReference, (PieceItem) vecPieces.elementAt(i), refType, bFromBarcodeScanner);
										if (scanMode == MODE_SCAN_OFF && nMatchResult == PROCESSED_PIECE && ((PieceItem)vecPieces.elementAt(i)).requireReturn())
										{
											++nRequiringReturn;
										}
										if (nMatchResult != PIECE_NOT_FOUND)
										{
											break;
										}
									}
								}
							}
						}
						// Reports pieces needing return only when scanning off and a piece was
						// processed. A count of 3 shows "3 Pieces Require Return".
						if (scanMode == MODE_SCAN_OFF && nMatchResult == PROCESSED_PIECE && nRequiringReturn > 0)
						{
							System.String sReturn = (nRequiringReturn==1)?"Piece Requires Return":EcUtil.valueOf(nRequiringReturn) + " Pieces Require Return";
							app.showOkDialog(ApplicationData.DIALOG_REQUIRES_RETURN, "Requires Return", sReturn);
						}
					}
				}
				// The format pass runs only when scanning on outside create mode, with nothing
				// found yet and a format-bearing piece at the stop. It checks each pickup piece of
				// this stop until one gives a result.
				if (scanMode == MODE_SCAN_ON && promptMode != PROMPT_MODE_CREATE && nMatchResult == PIECE_NOT_FOUND && bPieceFormatIdSpecified)
				{
					for (int i = 0; nMatchResult == PIECE_NOT_FOUND && i < appData.vJobStops.size(); i++)
					{
						JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
						if (jsitem.vStopIndex == appData.iStopIndex)
						{
							for (int j = 0; nMatchResult == PIECE_NOT_FOUND && j < jsitem.vPieces.size(); j++)
							{
								PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
								bool bFormat = false;
								if (StringExtensions.equals(pieceitem.PieceAction, "P"))
								{
									IRegularExpression rxPieceFormat = null;
									int idxGroup = - 1;
									if (StringExtensions.equals(pieceitem.PieceFormatID, "1"))
									{
										if (regExPieceFormatID1 == null)
										{
											try
											{

												regExPieceFormatID1 = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
												// Group 1 is the text before the first hyphen. For
												// example, stored "ORD55-1" and scanned "ord55-9"
												// both give ORD55 in some case, and they match
												// ignoring case.
												System.String PIECE_FORMAT_1_PATTERN = "^([^-]+)-.*";

												regExPieceFormatID1.compile(PIECE_FORMAT_1_PATTERN);
											}
											catch (System.Exception e)
											{
												regExPieceFormatID1 = null;
												ExceptionExtensions.printStackTrace(e);
											}
										}
										
										rxPieceFormat = regExPieceFormatID1;
										idxGroup = 1;
									}
									else if (StringExtensions.equals(pieceitem.PieceFormatID, "3"))
									{
										if (regExPieceFormatID3 == null)
										{
											try
											{
												regExPieceFormatID3 = (IRegularExpression) Factory.getInstance(app.getPlatform(), Types.IRegularExpression_t);
												// Group 1 is the seven characters after a two-letter
												// prefix from the listed sets. For example,
												// "BQ1234567X" and "BQ1234567Y" both give "1234567".
												System.String PIECE_FORMAT_3_PATTERN = "^[BGMY][QSU](.{7}).*";
												regExPieceFormatID3.compile(PIECE_FORMAT_3_PATTERN);
											}
											catch (System.Exception e)
											{
												regExPieceFormatID3 = null;
												ExceptionExtensions.printStackTrace(e);
											}
										}
										
										rxPieceFormat = regExPieceFormatID3;
										idxGroup = 1;
									}
									
									// For format 4, every compiled pattern is tried. A pattern
									// that matches the scan counts when its text is this piece's
									// own reference, or when it also matches the piece's
									// reference.
									if (StringExtensions.equals(pieceitem.PieceFormatID, "4"))
									{
										try
										{
											Enumeration each = hRegExPieceFormatID4.elements();
											while (!bFormat && each.hasMoreElements())
											{
												rxPieceFormat = (IRegularExpression) each.nextElement();
												if (rxPieceFormat != null)
												{
													IRegularExpressionMatch matchCheck = rxPieceFormat.match(pieceReference);
													if (matchCheck != null)
													{
														if (StringExtensions.equals(rxPieceFormat.getPattern(), pieceitem.Reference))
														{
															bFormat = true;
														}
														else
														{
															IRegularExpressionMatch match = rxPieceFormat.match(pieceitem.Reference);
															bFormat = (match != null);
														}
													}
												}
											}
										}
										catch (System.Exception e)
										{
											rxPieceFormat = null;
											ExceptionExtensions.printStackTrace(e);
										}
									}
									else if (rxPieceFormat != null && idxGroup > 0)
									{
										IRegularExpressionMatch match = rxPieceFormat.match(pieceitem.Reference);
										IRegularExpressionMatch matchCheck = rxPieceFormat.match(pieceReference);
										if (match != null && matchCheck != null)
										{
											System.String valueMatch = match.getSubMatch(idxGroup);
											System.String valueCheck = matchCheck.getSubMatch(idxGroup);
											bFormat = (!EcUtil.isNullEmpty(valueMatch) && !EcUtil.isNullEmpty(valueCheck) && StringExtensions.equalsIgnoreCase(valueMatch, valueCheck));
										}
									}
								}
								
								// An unprocessed piece is renamed in place, but only if
								// PieceFormatMatchRegExp is empty or the current parameter set's
								// expression matches the old reference. Otherwise the piece is
								// used as a template for a new one.
								if (bFormat)
								{
									bool bUpdatePieces = false;
                                    if (StringExtensions.equals(pieceitem.PieceActionStatus, ""))
                                    {
                                        if (EcUtil.isNullEmpty((System.String)ParameterSet.get(ParameterSet.PieceFormatMatchRegExp)))
                                            bUpdatePieces = true;
                                        else
                                        {
                                            IRegularExpression rxCurrent = ((ParameterSet) ParameterSet.getCurrent()).getPieceFormatRegExp();
                                            if (rxCurrent != null)
                                            {
                                                IRegularExpressionMatch matchCurrent = rxCurrent.match(pieceitem.Reference);
                                                if (matchCurrent != null)
                                                    bUpdatePieces = true;
                                            }
                                        }
                                    }
									if (bUpdatePieces)
									{
										// The old reference is kept so pieces with that reference
										// in the linked job stops, listed in linkedJobStopIDs
										// separated by ":", can be renamed to the scan too.
										System.String piece_copy = pieceitem.Reference;
										pieceitem.Reference = pieceReference;
										System.String[] ids = EcUtil.sSplit(pieceitem.linkedJobStopIDs, ":");
										for (int idCount = EcUtil.arrayLength((System.Object[]) ids), ix = 0; ix < idCount; ix++)
										{
											for (int k = 0; k < appData.vJobStops.size(); k++)
											{
												JobStopItem js = (JobStopItem) appData.vJobStops.elementAt(k);
												if (StringExtensions.equals(js.JobStopID, ids[ix]))
												{
													for (int l = 0; l < js.vPieces.size(); l++)
													{
														PieceItem pi = (PieceItem) js.vPieces.elementAt(l);
														if (StringExtensions.equals(pi.Reference, piece_copy))
														{
															pi.Reference = pieceReference;
														}
													}
												}
											}
										}
									}
									else
									{
										// Clones the template as a new format "2" piece with the
										// scanned reference and cleared status, container, scan
										// time and send status, and adds it to this job stop. A
										// delivery copy with action "D" is added to every other
										// job stop of the same job.
										PieceItem pNew = pieceitem;
										pieceitem = pNew.clone(appData);
										pieceitem.Reference = pieceReference;
										pieceitem.ContainerReference = "";
										pieceitem.PieceActionStatus = "";
										pieceitem.PieceFormatID = "2";
										pieceitem.PieceScanDateTime = "";
										pieceitem.PieceSendStatus = "";
										jsitem.addPiece(pieceitem);
										for (int k = 0; k < appData.vJobStops.size(); k++)
										{
											JobStopItem js = (JobStopItem) appData.vJobStops.elementAt(k);
											if (!StringExtensions.equals(js.JobStopID, jsitem.JobStopID) && StringExtensions.equals(js.JobID, jsitem.JobID))
											{
												PieceItem pNxt = pNew.clone(appData);
												pNxt.Reference = pieceReference;
												pNxt.ContainerReference = "";
												pNxt.PieceAction = "D";
												pNxt.PieceActionStatus = "";
												pNxt.PieceFormatID = "2";
												pNxt.PieceScanDateTime = "";
												pNxt.PieceSendStatus = "";
												js.addPiece(pNxt);
											}
										}
									}
									// The matched or new piece goes through matchReferenceByHash,
									// which marks it scanned when its status is empty. A piece
									// that already has a status is reported as already processed.
									if (StringExtensions.equals(pieceitem.PieceAction, "P"))
									{
										if (StringExtensions.equals(pieceitem.PieceActionStatus, ""))
										{
											nMatchResult = matchReferenceByHash(pieceReference, pieceitem, PIECE_REF, bFromBarcodeScanner);
										}
										else
										{
											nMatchResult = PIECE_ALREADY_PROCESSED;
										}
									}
								}
							}
						}
					}
				}
				// When nothing matched and the selected piece type has a format expression, a scan
				// that fails it becomes PIECE_FORMAT_INVALID. If an exception is thrown, the
				// result stays at the value reached before it.
				if (nMatchResult == PIECE_NOT_FOUND)
				{
					if (cbPieceType != null)
					{
						System.Object obj = cbPieceType.getSelectedObject();
						if (EcUtil.isInstanceOf(PieceTypeItem.type, obj))
						{
							try
							{
								IRegularExpression rxPieceTypeFormat = ((PieceTypeItem) obj).getFormatRegExp(app);
								if (rxPieceTypeFormat != null)
								{
									// The piece type has a regular expression.  Test to see if the
									// piece matches the regular expression, otherwise set nMatchResult
									// to PIECE_FORMAT_INVALID
									nMatchResult = PIECE_FORMAT_INVALID;
									IRegularExpressionMatch match = rxPieceTypeFormat.match(pieceReference);
									if (match != null)
									{
										// piece reference matches
										nMatchResult = PIECE_NOT_FOUND;
									}
								}
							}
							catch (System.Exception e)
							{
								ExceptionExtensions.printStackTrace(e);
							}
						}
					}
				}
			}
			return nMatchResult;
		}
		
		/// <summary>
		/// Matches by walking every piece at the stop instead of using the table. It compares
		/// trimmed stored references, ignoring case, against the scan as given. The container pass
		/// marks every matching unprocessed piece, and the piece pass stops at the first
		/// unprocessed piece or the first piece with this mode's done status.
		/// </summary>
		private int old_matchPieceOrContainerRef(System.String pieceReference, bool bFromBarcodeScanner, bool bMatchContainer)
		{
			int nMatchResult = PIECE_NOT_FOUND;
			int nRequiringReturn = 0;
			if (bMatchContainer)
			{
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == appData.iStopIndex)
					{
						for (int j = 0; j < jsitem.vPieces.size(); j++)
						{
							PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
							if (StringExtensions.equalsIgnoreCase(pieceitem.ContainerReference.Trim(), pieceReference) && StringExtensions.equals(pieceitem.PieceAction, scanModePieceAction) && StringExtensions.equals(pieceitem.PieceActionStatus, ""))
							{
                                pieceitem.setScanned(true, bFromBarcodeScanner);
								addToScanned(pieceitem);
								createEvent(jsitem, pieceitem);
								if (scanMode == MODE_SCAN_OFF && pieceitem.requireReturn())
								{
									++nRequiringReturn;
								}
								appData.bStopDataChanged = true;
								nMatchResult = PROCESSED_PIECE;
							}
						}
					}
				}
			}
			if (nMatchResult == PIECE_NOT_FOUND)
			{
				for (int i = 0; nMatchResult == PIECE_NOT_FOUND && i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == appData.iStopIndex)
					{
						for (int j = 0; nMatchResult == PIECE_NOT_FOUND && j < jsitem.vPieces.size(); j++)
						{
							PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
							if (StringExtensions.equalsIgnoreCase(pieceitem.Reference.Trim(), pieceReference) && StringExtensions.equals(pieceitem.PieceAction, scanModePieceAction))
							{
								if (StringExtensions.equals(pieceitem.PieceActionStatus, ""))
								{
                                    pieceitem.setScanned(true, bFromBarcodeScanner);
									addToScanned(pieceitem);
									setContainerReference(pieceitem);
									createEvent(jsitem, pieceitem);
									if (scanMode == MODE_SCAN_OFF && pieceitem.requireReturn())
									{
										++nRequiringReturn;
									}
									appData.bStopDataChanged = true;
									nMatchResult = PROCESSED_PIECE;
									break;
								}
								else if (StringExtensions.equals(pieceitem.PieceActionStatus, scanModePieceActionStatus))
								{
									nMatchResult = PIECE_ALREADY_PROCESSED;
									break;
								}
							}
						}
						
						if (nMatchResult != PIECE_NOT_FOUND)
						{
							break;
						}
					}
				}
			}
			if (scanMode == MODE_SCAN_OFF && nMatchResult == PROCESSED_PIECE && nRequiringReturn > 0)
			{
				System.String sReturn = (nRequiringReturn==1)?"Piece Requires Return":EcUtil.valueOf(nRequiringReturn) + " Pieces Require Return";
				app.showOkDialog(ApplicationData.DIALOG_REQUIRES_RETURN, "Requires Return", sReturn);
			}
			return nMatchResult;
		}
		
		/// <summary>
		/// Active only when ReplaceSystemGeneratedPiece is positive. Returns the first piece at the
		/// stop with this mode's action and a status of empty or done, whose reference begins with
		/// its job stop's OrderNumber and a hyphen and does not end with
		/// AddPieceHandler.AUTOGEN_STRING. For OrderNumber "1001", "1001-2" qualifies.
		/// </summary>
		protected PieceItem findSystemGeneratedPiece()
		{
			PieceItem autogen_piece = null;
			if (ParameterSet.getInt(ParameterSet.ReplaceSystemGeneratedPiece) > 0)
			{
				for (int i = 0; autogen_piece == null && i < appData.vJobStops.size(); i++)
				{
					JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == appData.iStopIndex)
					{
						for (int j = 0; autogen_piece == null && j < jsitem.vPieces.size(); j++)
						{
							PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
							if (StringExtensions.equals(pieceitem.PieceAction, scanModePieceAction) && StringExtensions.startsWith(pieceitem.Reference, jsitem.OrderNumber + "-") && !StringExtensions.endsWith(pieceitem.Reference, AddPieceHandler.AUTOGEN_STRING))
							{
								if (StringExtensions.equals(pieceitem.PieceActionStatus, "") || StringExtensions.equals(pieceitem.PieceActionStatus, scanModePieceActionStatus))
								{
									autogen_piece = pieceitem;
								}
							}
						}
					}
				}
			}
			return autogen_piece;
		}
		
		/// <summary>
		/// Renames the piece to the scanned reference and keeps the table and linked job stops
		/// consistent. An unprocessed piece is then marked scanned and listed. A piece already done
		/// in this mode returns PIECE_ALREADY_PROCESSED, and any other status returns
		/// PIECE_NOT_FOUND. No event, container or quantity is applied on this path.
		/// </summary>
		protected int replaceSystemGeneratedPiece(PieceItem pieceitem, System.String pieceReference, bool bFromBarcodeScanner)
		{
			// must release the reference before setting it to something else
			int nMatchResult = PIECE_NOT_FOUND;
			System.String piece_ref_copy = pieceitem.Reference;

			// Removal computes keys from the current Reference. If it ran after the rename, the
			// old key would stay in the table pointing at this piece.
			removeHashedPieceReference(pieceitem);

			// replace the system generated reference with the scanned reference
			pieceitem.Reference = pieceReference;
			hashPieceReference(pieceitem);
			
			// also replace corresponding delivery pieces
			System.String[] ids = EcUtil.sSplit(pieceitem.linkedJobStopIDs, ":");
			for (int idCount = EcUtil.arrayLength((System.Object[]) ids), ix = 0; ix < idCount; ix++)
			{
				for (int k = 0; k < appData.vJobStops.size(); k++)
				{
					JobStopItem js = (JobStopItem) appData.vJobStops.elementAt(k);
					if (StringExtensions.equals(js.JobStopID, ids[ix]))
					{
						for (int l = 0; l < js.vPieces.size(); l++)
						{
							PieceItem pi = (PieceItem) js.vPieces.elementAt(l);
							if (StringExtensions.equals(pi.Reference, piece_ref_copy))
							{
								pi.Reference = pieceReference;
							}
						}
					}
				}
			}
			
			if (StringExtensions.equals(pieceitem.PieceActionStatus, ""))
			{
                pieceitem.setScanned(true, bFromBarcodeScanner);
				addToScanned(pieceitem);
				nMatchResult = PROCESSED_PIECE;
			}
			else if (StringExtensions.equals(pieceitem.PieceActionStatus, scanModePieceActionStatus))
			{
				nMatchResult = PIECE_ALREADY_PROCESSED;
			}
			
			return nMatchResult;
		}
		
		/// <summary>
		/// The base version always allows processing. When scanning on and no piece is found, a
		/// false return ends processScanOnOff before any result is shown.
		/// </summary>
		protected virtual bool setSelectedDL(bool bResetToDefault)
		{
			return true;
		}
		
        /// <summary>
        /// Entry point for a scan. ReplaceSystemGeneratedPiece set to 0, or create mode, sends the
        /// match result straight to processMatch. Otherwise an unmatched scan may replace a
        /// system-generated piece: value 2 asks first, and other values replace without asking.
        /// </summary>
        public virtual void processScanOnOff(bool bFromBarcodeScanner)
        {
            System.String sPieceReference = tfPieceReference.getText().Trim();
            if (sPieceReference.Length > 0)
            {
                int matchResult = matchReference(sPieceReference, bFromBarcodeScanner);
                bool okToProcess = true;
                if (scanMode == MODE_SCAN_ON && matchResult == PIECE_NOT_FOUND)
                    okToProcess = setSelectedDL(false);

                if (okToProcess)
                {
                    int autogen_action = ParameterSet.getInt(ParameterSet.ReplaceSystemGeneratedPiece);
                    if (autogen_action == 0 || promptMode == PROMPT_MODE_CREATE)
                    {
                        processMatch(matchResult, bFromBarcodeScanner);
                    }
                    else if (matchResult != PIECE_NOT_FOUND)
                    {
                        processMatch(matchResult, bFromBarcodeScanner);
                    }
                    else
                    {
                        // find & replace autogenerated
                        PieceItem sysGenPiece = findSystemGeneratedPiece();
                        if (sysGenPiece == null)
                        {
                            processMatch(matchResult, bFromBarcodeScanner);
                        }
                        else
                        {
                            if (autogen_action == 2)
                            {
                                System.String sMessage = "Piece '" + sPieceReference + "' is not presently assigned to this stop.\n\nDo you want this piece to REPLACE system piece '" + sysGenPiece.Reference + "'?";
                                // processMatch runs only when the user answers. It reads
                                // tfPieceReference again at that point, so the reference text must
                                // still be in the field.
                                ButtonListener clickOk = new ButtonListener(delegate (System.Object data)
                               {
                                   int continueMatchResult = replaceSystemGeneratedPiece(sysGenPiece, sPieceReference, bFromBarcodeScanner);
                                   processMatch(continueMatchResult, bFromBarcodeScanner);
                                   return;
                               });
                                ButtonListener clickNo = new ButtonListener(delegate (System.Object data)
                               {
                                   processMatch(matchResult, bFromBarcodeScanner);
                                   return;
                               });
                                app.showDialog(ApplicationData.DIALOG_ASK_REPLACE_PIECE, "Replace Piece?", sMessage, new ButtonSpec.Yes(clickOk), new ButtonSpec.No(clickNo));
                            }
                            else
                            {
                                int continueMatchResult = replaceSystemGeneratedPiece(sysGenPiece, sPieceReference, bFromBarcodeScanner);
                                processMatch(continueMatchResult, bFromBarcodeScanner);
                            }
                        }
                    }
                }
            }
        }
		
		/// <summary>
		/// Only PROMPT_MODE_MATCH and PROMPT_MODE_MATCH_NEVER_ADD react here. The other modes leave
		/// the reference in the field and show nothing.
		/// </summary>
		protected virtual void  processPieceNotFound(System.String sPieceReference, bool bFromBarcodeScanner)
		{
			switch (promptMode)
			{
				
				case PROMPT_MODE_MATCH:
                    {
                        // Yes passes the reference and the scanner flag as text to the next state,
                        // then opens ADD_PIECE_STATE with both modes. No returns to the menu only
                        // for typed input, so a barcode user stays on the scan screen.
                        ButtonListener clickOk = new ButtonListener(delegate (System.Object data)
                       {
                           ui.setStateOutput(new System.String[]{sPieceReference, EcUtil.valueOf(bFromBarcodeScanner)});
                           app.transitionState(StateMachine.ADD_PIECE_STATE, new int[]{scanMode, promptMode});
                           return;
                       });
                        ButtonListener clickNo = new ButtonListener(delegate (System.Object data)
                       {
                           if (!bFromBarcodeScanner)
                               app.transitionState(StateMachine.MENU_STATE);
                           return;
                       });
                        app.showDialog(ApplicationData.DIALOG_PIECE_NOT_FOUND, "Piece Not Found", "Do you want to add piece '" + sPieceReference + "' to this stop?", new ButtonSpec.Yes(clickOk), new ButtonSpec.No(clickNo), null, null, "MobileNvcfgSoundScan" + ((scanMode == MODE_SCAN_ON) ? "On" : "Off") + "PieceNotFound", ApplicationData.ALERT_WARNING, - 1);
                    }
					break;
					
				case PROMPT_MODE_ADD: 
				case PROMPT_MODE_MATCH_ASK_ADD: 
				case PROMPT_MODE_MATCH_AUTO_ADD: 
				case PROMPT_MODE_MATCH_ALWAYS_ADD: 
				case PROMPT_MODE_CREATE: 
					break;
					
				case PROMPT_MODE_MATCH_NEVER_ADD: 
					// The sound key is built from the mode, for example
					// "MobileNvcfgSoundScanOnPieceNotFound" when scanning on, and looked up in
					// appData.hNvConfig.
					System.String snd_pc_pcNotFound = "MobileNvcfgSoundScan" + ((scanMode == MODE_SCAN_ON)?"On":"Off") + "PieceNotFound";
					app.getDevice().playSound((System.String) appData.hNvConfig.get(snd_pc_pcNotFound), ApplicationData.ALERT_WARNING);
					app.showOkDialog(ApplicationData.DIALOG_PIECE_NOT_FOUND, null, "Piece Not Found: '" + sPieceReference + "'");
					clearReference();
					break;
			}
		}
		
		/// <summary>
		/// Turns a result code into UI feedback, reading the reference again from the field. Debug
		/// mode appends the raw scan to two of the messages. NO_DUPLICATES is reported only when
		/// scanning on.
		/// </summary>
		protected virtual void  processMatch(int processResult, bool bFromBarcodeScanner)
		{
			System.String sPieceReference = tfPieceReference.getText().Trim();
            System.String sDebug = appData.bDebug ? "\n\nScan value=\"" + sPieceReference + "\"" : "";
			switch (processResult)
			{
				
				case PIECE_NOT_FOUND: 
					processPieceNotFound(sPieceReference, bFromBarcodeScanner);
					break;
				
				case PROCESSED_PIECE: 
					clearReference();
					tfPieceReference.requestFocus();
					break;
				
				case PIECE_ALREADY_PROCESSED: 
					System.String snd_pc_alreadyProcessed = "MobileNvcfgSoundScan" + ((scanMode == MODE_SCAN_ON)?"On":"Off") + "PieceAlreadyProcessed";
					app.getDevice().playSound((System.String) appData.hNvConfig.get(snd_pc_alreadyProcessed), ApplicationData.ALERT_INFO);
					app.showOkDialog(ApplicationData.DIALOG_PIECE_ALREADY_PROCESSED, null, "Piece already processed: '" + sPieceReference + "'", pieceRefFocusListener);
					clearReference();
					break;

				case NO_DUPLICATES:
					if (scanMode == MODE_SCAN_ON)
					{
						app.showOkDialog(ApplicationData.DIALOG_PIECE_NO_DUPLICATES, null, "Piece already exists.  No duplicates are allowed" + sDebug, pieceRefFocusListener);
						clearReference();
					}
					break;

				case PIECE_FORMAT_INVALID:
					app.showOkDialog(ApplicationData.DIALOG_PIECE_FORMAT_INVALID, null, "Invalid piece format for selected piece type" + sDebug);
					clearReference();
					break;				
			}
		}

		/// <summary>
		/// Empties the reference and quantity fields when present, and resets currentBarcodeScan.
		/// </summary>
		protected virtual void clearReference()
		{
			if (tfPieceQuantity != null)
			{
				tfPieceQuantity.setText("");
			}
			if (tfPieceReference != null)
			{
				tfPieceReference.setText("");
			}
            currentBarcodeScan = "";
		}

		/// <summary>
		/// 0 means no piece quantity is used, and 2 makes it required, as checkPieceQuantity shows.
		/// Unknown scan modes give 0.
		/// </summary>
		public virtual int getPieceQuantityConfig()
		{
			int nResult = 0;
			if (scanMode == MODE_SCAN_ON)
			{
				nResult = ParameterSet.getInt(ParameterSet.ScanOnPieceQuantity);
			}
			else if (scanMode == MODE_SCAN_OFF)
			{
				nResult = ParameterSet.getInt(ParameterSet.ScanOffPieceQuantity);
			}
			return nResult;
		}

		/// <summary>
		/// Validates the quantity field only when it exists and the setting is positive.
		/// Non-numeric text and negative values fail. With setting 2, an empty field or a value
		/// that truncates below 1 also fails; for example, "0.5" gives 0. On failure the field is
		/// cleared and focused.
		/// </summary>
		public virtual bool checkPieceQuantity()
		{
			bool bCheckPass = true;
			int nPieceConfig = getPieceQuantityConfig();
			if (tfPieceQuantity != null && nPieceConfig > 0)
			{
				System.String spcs = tfPieceQuantity.getText();
				float fpcs = EcUtil.parseNumber(spcs);
				if (!EcUtil.isNullEmpty(spcs) && Float.isNaN(fpcs))
				{
					app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, "Invalid Piece Quantity", "Piece quantity is not a number");
					bCheckPass = false;
				}
				else if (fpcs < 0)
				{
					app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, "Invalid Piece Quantity", "Piece quantity cannot be negative");
					bCheckPass = false;
				}
				else if (nPieceConfig == 2)
				{
					if (Float.isNaN(fpcs) || ((int)fpcs) < 1)
					{
						app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, "Piece Quantity Required", "You must enter a piece quantity >= 1");
						bCheckPass = false;
					}
				}
				if (!bCheckPass)
				{
					tfPieceQuantity.setText("");
					tfPieceQuantity.requestFocus();
				}
			}
			return bCheckPass;
		}
		
		/// <summary>
		/// Stores the truncated quantity on the piece when it is at least 1. For example, "3.7"
		/// becomes "3", while "0.4" and non-numbers leave Pieces unchanged.
		/// </summary>
		protected virtual void setPieceQuantity(PieceItem pieceitem)
		{
			if (getPieceQuantityConfig() > 0 && pieceitem != null && tfPieceQuantity != null && tfPieceQuantity.getText().Length > 0)
			{
				float cpcs = EcUtil.parseNumber(tfPieceQuantity.getText());
				if (!Float.isNaN(cpcs))
				{
					int npcs = (int) cpcs;
					if (npcs >= 1)
					{
						pieceitem.Pieces = Integer.toString(npcs);
					}
				}
			}
		}
		
		/// <summary>
		/// Read by checkPieceType only to choose the dialog title. A value of 2 gives the title
		/// "Piece Type Required".
		/// </summary>
		public virtual int getPieceTypeConfig()
		{
			int nResult = 0;
			if (scanMode == MODE_SCAN_ON)
			{
				nResult = ParameterSet.getInt(ParameterSet.DisplayPieceTypePU);
			}
			else if (scanMode == MODE_SCAN_OFF)
			{
				nResult = ParameterSet.getInt(ParameterSet.DisplayPieceTypeDL);
			}
			return nResult;
		}

		/// <summary>
		/// Fails while the piece type box still shows the "--Please Select--" placeholder, and
		/// moves focus to the box.
		/// </summary>
		public virtual bool checkPieceType()
		{
			bool bCheckPass = true;
			if (cbPieceType != null && StringExtensions.equals("--Please Select--", cbPieceType.getSelectedString()))
			{
				System.String sTitle = (getPieceTypeConfig() == 2)?"Piece Type Required":null;
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, sTitle, "Please select a piece type");
				bCheckPass = false;
				cbPieceType.requestFocus();
			}
			return bCheckPass;
		}

		/// <summary>
		/// Rebuilds the scanned list from the pieces done in this mode, walking job stops and
		/// pieces backwards. Each piece is inserted at the front, so the list keeps the original
		/// order. At most displayScannedMax of the last pieces are kept, and the newest is selected
		/// at the bottom.
		/// </summary>
		public virtual void  loadScanned()
		{
			if (cbScanned != null)
			{
				cbScanned.deleteAll();
				for (int i = appData.vJobStops.size() - 1; i >= 0 && cbScanned.size() < displayScannedMax; i--)
				{
					JobStopItem jsitem = (JobStopItem) appData.vJobStops.elementAt(i);
					if (jsitem.vStopIndex == appData.iStopIndex)
					{
						for (int j = jsitem.vPieces.size() - 1; j >= 0 && cbScanned.size() < displayScannedMax; j--)
						{
							PieceItem pieceitem = (PieceItem) jsitem.vPieces.elementAt(j);
							if (scanMode == MODE_SCAN_ON)
							{
								if (StringExtensions.equals(pieceitem.PieceAction, "P") && StringExtensions.equals(pieceitem.PieceActionStatus, "+"))
								{
									cbScanned.insert(0, pieceitem.Reference, pieceitem);
								}
							}
							else if (StringExtensions.equals(pieceitem.PieceAction, "D") && StringExtensions.equals(pieceitem.PieceActionStatus, "-"))
							{
								cbScanned.insert(0, pieceitem.Reference, pieceitem);
							}
						}
					}
				}
				if (cbScanned.size() > 0)
				{
					cbScanned.setSelectedIndex(cbScanned.size() - 1);
				}
				cbScanned.setEnabled(cbScanned.size() > 0);
			}
		}
		
        /// <summary>
        /// Fills the missing list from a not-completed piece list. Items need more than three text
        /// columns, with column 3 equal to this mode's action. Column 0 is shown and objData is
        /// stored, and the first entry is selected.
        /// </summary>
        public virtual void loadMissingPieces()
        {
            if (cbMissingPieces != null)
            {
                cbMissingPieces.deleteAll();
                PieceListHandler pieceListHandler = new PieceListHandler(app, PieceListHandler.FILTER_NOT_COMPLETED);
                Vector vecPieces = pieceListHandler.getPieceList(false);
                for (int i = 0; i < vecPieces.size(); i++)
                {
                    System.Object item = vecPieces.elementAt(i);
                    if (EcUtil.isInstanceOf(EcListItem.type, item))
                    {
                        EcListItem listItem = (EcListItem)item;
                        if (EcUtil.arrayLength(listItem.text) > 3)
                        {
                            System.String missingAction = (scanMode == MODE_SCAN_ON) ? "P" : "D";
                            if (StringExtensions.equals(listItem.text[3], missingAction))
                                cbMissingPieces.append(listItem.text[0], listItem.objData);
                        }
                    }
                }
                if (cbMissingPieces.size() > 0)
                {
                    cbMissingPieces.setSelectedIndex(0);
                }
                cbMissingPieces.setEnabled(cbMissingPieces.size() > 0);
            }
        }
		
		/// <summary>
		/// Appends the piece and drops the oldest entries from the front until the list fits
		/// displayScannedMax. removeFromMissing runs even without a scanned list.
		/// </summary>
		public virtual void  addToScanned(PieceItem piece)
		{
			if (cbScanned != null && piece != null)
			{
				cbScanned.append(piece.Reference, piece);
				while (cbScanned.size() > displayScannedMax)
				{
					cbScanned.delete(0);
				}
				cbScanned.setSelectedIndex(cbScanned.size()-1);
				cbScanned.setEnabled(cbScanned.size() > 0);
			}
            removeFromMissing(piece);
		}
        
        /// <summary>
        /// Finds the entry by object identity and removes only the first one, then selects the
        /// first remaining entry and disables an empty box.
        /// </summary>
        public virtual void removeFromMissing(PieceItem piece)
        {
            if (cbMissingPieces != null && piece != null)
            {
                for (int i = 0; i < cbMissingPieces.size(); i++)
                {
                    if (cbMissingPieces.getObject(i) == piece)
                    {
                        cbMissingPieces.delete(i);
                        break;
                    }
                }
                if (cbMissingPieces.size() > 0)
                {
                    cbMissingPieces.setSelectedIndex(0);
                }
                cbMissingPieces.setEnabled(cbMissingPieces.size() > 0);
            }
        }
		
        /// <summary>
        /// Undoes the selected scan. A piece added on the device is unhashed and removed from the
        /// current stop's job stops; walking backwards keeps the indices valid during removal. Any
        /// other piece is marked unscanned and the missing list is rebuilt. In both cases the entry
        /// leaves the scanned list, and the last entry is selected.
        /// </summary>
        public virtual void unscanSelectedPiece()
        {
            if (cbScanned != null)
            {
                System.Object obj = cbScanned.getSelectedObject();
                if (EcUtil.isInstanceOf(PieceItem.type, obj))
                {
                    try
                    {
                        PieceItem pieceUnscanned = (PieceItem)obj;
                        if (pieceUnscanned.bMobileAdded)
                        {
                            removeHashedPieceReference(pieceUnscanned);
                            for (int x = 0; x < appData.vJobStops.size(); x++)
                            {
                                JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(x);
                                if (jsitem.vStopIndex == appData.iStopIndex)
                                {
                                    for (int y = jsitem.vPieces.size() - 1; y >= 0; y--)
                                    {
                                        PieceItem piece = (PieceItem)jsitem.vPieces.elementAt(y);
                                        if (obj == piece)
                                        {
                                            jsitem.vPieces.removeElementAt(y);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            pieceUnscanned.setScanned(false, false);
                            loadMissingPieces();
                        }
                        cbScanned.delete(cbScanned.getSelectedIndex());
                        if (cbScanned.size() > 0)
                        {
                            cbScanned.setSelectedIndex(cbScanned.size() - 1);
                        }
                    }
                    catch (System.Exception e)
                    {
                        ExceptionExtensions.printStackTrace(e);
                    }
                }
                cbScanned.setEnabled(cbScanned.size() > 0);
            }
        }
		
        /// <summary>
        /// Every piece at the stop with this mode's action must have the done status. A stop with
        /// no such pieces counts as complete. Otherwise the user is warned: OK still continues to
        /// CHECK_SEND_DATA_STATE, and Cancel stays on this screen.
        /// </summary>
        public virtual void checkAllPiecesScanned()
        {
            bool bAllScanned = true;
            for (int i = 0; bAllScanned && i < appData.vJobStops.size(); i++)
            {
                JobStopItem jsitem = (JobStopItem)appData.vJobStops.elementAt(i);
                if (jsitem.vStopIndex == appData.iStopIndex)
                {
                    for (int j = 0; bAllScanned && j < jsitem.vPieces.size(); j++)
                    {
                        PieceItem pieceitem = (PieceItem)jsitem.vPieces.elementAt(j);
                        if (StringExtensions.equals(pieceitem.PieceAction, scanModePieceAction))
                        {
                            bAllScanned = StringExtensions.equals(pieceitem.PieceActionStatus, scanModePieceActionStatus);
                        }
                    }
                }
            }
            if (bAllScanned)
                app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
            else
            {
                ButtonListener listener = new ButtonListener(delegate (System.Object data)
                   {
                       app.transitionState(StateMachine.CHECK_SEND_DATA_STATE);
                       return;
                   });
                System.String msg = "Not all pieces are scanned " + ((scanMode == MODE_SCAN_ON) ? "on" : "off");
                System.String title = (scanMode == MODE_SCAN_ON) ? "Scan On" : "Scan Off";
                app.showDialog(ApplicationData.DIALOG_NOT_ALL_PIECES_SCANNED, title, msg, new ButtonSpec.Ok(listener), ButtonSpec.Cancel.NoOp);
            }
		}
	}
}
