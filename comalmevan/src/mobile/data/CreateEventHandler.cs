/*
 * Runs the create-event screen. It fills the location, event type, reason, piece, order,
 * container, created-events and missing-references choice boxes from the stop data and
 * configuration, builds event records from the current selections, and stores them through
 * appData. When no stop is selected and validation is on, a downloaded reference list is parsed
 * into hValidReferences and vValidReferences. Events are then checked against that list, and
 * events added through the created-events box mark their reference so loadMissingRefs stops
 * listing it. The screen has three modes: a normal form, a simple form that returns to the menu
 * after Enter, and a step mode where setStep shows one group of controls at a time. Enter, a
 * barcode scan and container entry all lead into enterButtonPressed or addNewContainer, which
 * validate input, call addEvent, and then reset the form.
 */
using System;

using com.almevan.compatibility.java;

using com.almevan.mobile.ui;

namespace com.almevan.mobile.data
{
	/// <summary>
	/// Extends PhotoDataHandler, whose photoURIs, getNumPhotos, commitPhotosToSend and
	/// removeAllPhotos are used here to attach photos to created events.
	/// </summary>
	public class CreateEventHandler : PhotoDataHandler
	{
		/// <summary>
		/// Mode values compared against the CreateEventMode parameter. NORMAL_MODE and STEP_MODE
		/// are also passed to getDisplayString to choose how created events are listed.
		/// </summary>
		public const int NORMAL_MODE = 0;
		public const int STEP_MODE = 1;
		public const int SIMPLE_MODE = 2;
		/// <summary>
		/// Highest step index in step mode. setStep clamps step into 0..LAST_STEP, and this last
		/// step is where the reference is entered or scanned.
		/// </summary>
		public const int LAST_STEP = 3;
		/// <summary>
		/// Order-box entry that stands for every job at the stop. When it is selected and no piece
		/// is chosen, addEvent creates one event per listed order.
		/// </summary>
		public const System.String SELECTION_ALL_JOBS = "--All Jobs at Stop--";
		/// <summary>
		/// Kinds stored in ValidReference.refType. A container's vItems holds piece
		/// ValidReferences, while a piece's vItems holds the event type ID strings it already has
		/// events for.
		/// </summary>
		public const int REF_TYPE_UNKNOWN = 0;
		public const int REF_TYPE_PIECE = 1;
		public const int REF_TYPE_CONTAINER = 2;

		
		
		public IChoiceBox cbLocation;
		public IChoiceBox cbEventType;
		public IChoiceBox cbEventReason;
		public IChoiceBox cbPiece;
		public IChoiceBox cbContainer;
		public IChoiceBox cbOrderNumber;
		public ITextField tfNote;
		public ILabel lblReference;
		public ITextField tfReference;
		public IChoiceBox cbCreatedEvents;
		public IChoiceBox cbMissingRefs;
		public ILabel btnBack;
		public ILabel btnEnter;
		public ILabel btnScan;
		public ILabel btnPhoto;

		public System.String sFilter = null;
		
		/// <summary>
		/// Set while the new-container dialog is open, so onReadBarcode sends the next scan to
		/// addNewContainer instead of the reference field. Either dialog button and addNewContainer
		/// clear it.
		/// </summary>
		public bool bBarcodeScanIsNewContainer = false;
		/// <summary>
		/// Container selection to fall back to when a new container is cancelled, empty or
		/// rejected.
		/// </summary>
		public int previousContainerIndex;

		
		/// <summary>
		/// Current step-mode step, 0 to LAST_STEP. btnEnterPressed and btnBackPressed move it, and
		/// it is reset to 0 after a step-mode entry.
		/// </summary>
		protected int step = 0;
		/// <summary>
		/// Maps a reference string to its ValidReference, holding both containers and pieces. It
		/// stays null until a reference list has been processed, and addEvent treats null as no
		/// validation.
		/// </summary>
		private Hashtable hValidReferences = null;
		/// <summary>
		/// Piece references only, in parse order. loadMissingRefs walks this list to find pieces
		/// still lacking the selected event type.
		/// </summary>
		private Vector vValidReferences = null;
		
		public CreateEventHandler(IApplication app):base(app)
		{
		}
		
		/// <summary>
		/// Drops both reference collections; a later processValidReferences call recreates them.
		/// </summary>
		public virtual void  deinit()
		{
			if (hValidReferences != null)
			{
				hValidReferences.clear();
				hValidReferences = null;
			}
			if (vValidReferences != null)
			{
				vValidReferences.removeAllElements();
				vValidReferences = null;
			}
		}
		
		/// <summary>
		/// Dispatches on runtime type: a Uri is read as a file, a String is parsed directly, and
		/// anything else is ignored.
		/// </summary>
		public virtual void  processValidReferences(System.Object stateInput)
		{
			if (EcUtil.isInstanceOf(Types.URI_t, stateInput))
			{
				processValidReferences((System.Uri) stateInput);
			}
			else if (EcUtil.isInstanceOf(Types.String_t, stateInput))
			{
				processValidReferences((System.String) stateInput);
			}
		}
		
		/// <summary>
		/// Reads the whole file behind the Uri into a string and parses it, but only when
		/// validation is on and no stop is selected. Whenever the Uri has a non-empty path, the
		/// file is deleted afterwards, whether or not it was read.
		/// </summary>
		private void  processValidReferences(System.Uri uri)
		{
			if (uri != null && !EcUtil.isNullEmpty(UriExtensions.getPath(uri)))
			{
				IFile file = null;
				if (ParameterSet.getInt(ParameterSet.CreateEventValidate) > 0 && !appData.isStopSelected())
				{
					System.IO.StreamReader isr = null;
					try
					{
						file = (IFile) Factory.getInstance(app.getPlatform(), Types.IFile_t, new System.String[] { UriExtensions.getPath(uri) });
						if (file != null)
						{
							long size = file.length();
							// Presizes the builder to the file length, capped at Int32.MaxValue so
							// the cast to int cannot wrap for very large files.
							System.Text.StringBuilder jsonBuilder = new System.Text.StringBuilder(size > System.Int32.MaxValue?System.Int32.MaxValue:(int) size);
							isr = new System.IO.StreamReader(file.getInputStream());
							char[] buffer = new char[8192];
							int bufsz = EcUtil.arrayLength(buffer);
							int numRead = 0;
							// Reads 8192-character chunks until read returns 0 or less, appending
							// only the numRead characters actually filled in each pass.
							while ((numRead = StreamExtensions.read(isr, buffer, 0, bufsz)) > 0)
							{
								StringBufferExtensions.append(jsonBuilder, buffer, 0, numRead);
							}
							
							// Hands the full text to the string overload, which repeats the
							// validation and stop checks before parsing.
							processValidReferences(StringBufferExtensions.toString(jsonBuilder));
						}
					}
					catch (System.Exception e)
					{
						// Read failures are only printed; the deletion below still runs.
						ExceptionExtensions.printStackTrace(e);
					}
					finally
					{
						if (isr != null)
						{
							try
							{
								StreamExtensions.close(isr);
							}
							catch (System.Exception e)
							{
								ExceptionExtensions.printStackTrace(e);
							}
						}
					}
				}
				
				// Deletes through the IFile when one was created, otherwise by Uri. If the factory
				// call threw, the download is still removed by its Uri.
				if (file != null)
				{
					app.getDevice().deleteFile(file);
				}
				else
				{
					app.getDevice().deleteFile(uri);
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the validation state from the text. Both collections and the missing-refs box
		/// are emptied first, so a null or empty string leaves empty, non-null tables and no valid
		/// references.
		/// </summary>
		private void  processValidReferences(System.String data)
		{
			if (ParameterSet.getInt(ParameterSet.CreateEventValidate) > 0 && !appData.isStopSelected())
			{
				if (hValidReferences == null)
				{
					hValidReferences = new Hashtable();
				}
				hValidReferences.clear();
				
				if (vValidReferences == null)
				{
					vValidReferences = new Vector();
				}
				vValidReferences.removeAllElements();
				
				if (cbMissingRefs != null)
				{
					cbMissingRefs.deleteAll();
				}
				
				try
				{
					if (!EcUtil.isNullEmpty(data))
					{
						// Tables are separated by "^". Only table 0, the piece references, is
						// parsed; any later tables are skipped by the default case.
						System.String[] dataTables = EcUtil.sSplit(data, "^");
						int tablesSize = EcUtil.arrayLength(dataTables);
						for (int i = 0; i < tablesSize; i++)
						{
							switch (i)
							{
								case 0: 
									// piece references
									parseValidPieceRefs(dataTables[0]);
									break;
								
								default: 
									break;
								
							}
						}
					}
					
					// Replays events already stored in appData, so references that already have an
					// event of their type are not listed as missing. Nothing is removed from
					// cbMissingRefs here because loadMissingRefs rebuilds it right after.
					if (appData.vEvents != null)
					{
						for (int i = 0; i < appData.vEvents.size(); i++)
						{
							CreateEventItem eventItem = (CreateEventItem) appData.vEvents.elementAt(i);
							flagEventCreatedForRef(eventItem.getEventRef(), eventItem.getEventTypeID(), false);
						}
					}
					
					loadMissingRefs();
				}
				catch (System.Exception e)
				{
					ExceptionExtensions.printStackTrace(e);
				}
			}
		}
		
		/// <summary>
		/// Parses the piece table. Entries are split by "~", and each entry's fields by "|": field
		/// 0 is a container reference and each later field is a piece. For example, "C1|P1!E1|P2"
		/// registers container C1 whose vItems holds pieces P1 and P2, and P1's list holds event
		/// type ID E1. Both server formats give this result.
		/// </summary>
		private void  parseValidPieceRefs(System.String data)
		{
			System.String[] aData = EcUtil.sSplit(data, "~");
			int numElements = EcUtil.arrayLength(aData);
			for (int i = 0; i < numElements; i++)
			{
				Vector subList = null;
				System.String[] innerData = EcUtil.sSplit(aData[i], "|");
				int size = EcUtil.arrayLength(innerData);
				for (int j = 0; j < size; j++)
				{
					if (j == 0)
					{
						// subList is reset for every entry. An empty container field leaves it
						// null, so that entry's pieces are still registered but belong to no
						// container.
						subList = null;
						System.String containerRef = EcUtil.MobileDecode(innerData[0]);
						if (!EcUtil.isNullEmpty(containerRef))
						{
							subList = new Vector();
							ValidReference container = new ValidReference(containerRef, REF_TYPE_CONTAINER, subList);
							hValidReferences.put(containerRef, container);
						}
					}
					else if (appData.ServerVersion < 2004090000)
					{
						// Older server format: after the piece reference at position 0, every
						// further "!" field is an event type ID, and empty fields are skipped.
						System.String pieceRef = null;
						Vector pieceList = null;
						System.String[] innerInnerData = EcUtil.sSplit(innerData[j], "!");
						int innerSize = EcUtil.arrayLength(innerInnerData);
						for (int k = 0; k < innerSize; k++)
						{
							if (k == 0)
							{
								pieceList = null;
								pieceRef = EcUtil.MobileDecode(innerInnerData[0]);
								if (!EcUtil.isNullEmpty(pieceRef))
								{
									pieceList = new Vector();
									ValidReference piece = new ValidReference(pieceRef, REF_TYPE_PIECE, pieceList);
									hValidReferences.put(pieceRef, piece);
									vValidReferences.addElement(piece);
									if (subList != null)
									{
										subList.addElement(piece);
									}
								}
							}
							else if (pieceList != null && !EcUtil.isNullEmpty(innerInnerData[k]))
							{
								pieceList.addElement(innerInnerData[k]);
							}
						}
					}
                    else
                    {
                        // Newer server format with fixed positions after the piece reference: 1
                        // holds event type IDs joined by "+", 2 routes, 3 manifests and 4 drivers.
                        // Missing trailing positions leave the ValidReference defaults of empty
                        // strings.
                        System.String[] innerInnerData = EcUtil.sSplit(innerData[j], "!");
                        int innerSize = EcUtil.arrayLength(innerInnerData);
                        if (innerSize > 0)
                        {
                            System.String pieceRef = EcUtil.MobileDecode(innerInnerData[0]);
                            if (!EcUtil.isNullEmpty(pieceRef))
                            {
                                Vector pieceList = new Vector();
                                ValidReference piece = new ValidReference(pieceRef, REF_TYPE_PIECE, pieceList);
                                hValidReferences.put(pieceRef, piece);
                                vValidReferences.addElement(piece);
                                if (subList != null)
                                {
                                    subList.addElement(piece);
                                }
                                if (innerSize > 1)
                                {
                                    System.String[] eventTypeIDs = EcUtil.sSplit(innerInnerData[1], "+");
                                    int eventTypeCount = EcUtil.arrayLength(eventTypeIDs);
                                    for (int k = 0; k < eventTypeCount; k++)
                                    {
                                        if (!EcUtil.isNullEmpty(eventTypeIDs[k]))
                                        {
                                            pieceList.addElement(eventTypeIDs[k]);
                                        }
                                    }
                                }
                                if (innerSize > 2)
                                {
                                    if (!EcUtil.isNullEmpty(innerInnerData[2]))
                                    {
                                        // In routes the "+" separators are replaced by "," before
                                        // the value is passed to MobileDecode; drivers below are
                                        // treated the same way.
                                        piece.routes = EcUtil.MobileDecode(StringExtensions.replace(innerInnerData[2], '+', ','));
                                    }
                                }
                                if (innerSize > 3)
                                {
                                    if (!EcUtil.isNullEmpty(innerInnerData[3]))
                                    {
                                        // Manifests also have ":" replaced by "-" before decoding.
                                        piece.manifests = EcUtil.MobileDecode(StringExtensions.replace(StringExtensions.replace(innerInnerData[3], '+', ','), ':', '-'));
                                    }
                                }
                                if (innerSize > 4)
                                {
                                    if (!EcUtil.isNullEmpty(innerInnerData[4]))
                                    {
                                        piece.drivers = EcUtil.MobileDecode(StringExtensions.replace(innerInnerData[4], '+', ','));
                                    }
                                } 
                            }
                        }
                    }
				}
			}
		}
		
		/// <summary>
		/// Records that an event of eventTypeID now exists for the reference. It adds the ID to the
		/// piece's vItems, or to every piece under a container. With bRemoveFromMissingRefs those
		/// pieces are also dropped from cbMissingRefs. It does nothing before references are loaded
		/// or while cbEventType is null, and an unknown reference is ignored.
		/// </summary>
		private void  flagEventCreatedForRef(System.String reference, System.String eventTypeID, bool bRemoveFromMissingRefs)
		{
			if (hValidReferences != null && cbEventType != null)
			{
				// An empty ID falls back to the type selected in cbEventType. If a placeholder is
				// selected, no ID results and the call has no effect.
				if (EcUtil.isNullEmpty(eventTypeID))
				{
					EventTypeItem eventType = getEventType();
					if (eventType != null)
					{
						eventTypeID = eventType.eventTypeID;
					}
				}
				
				System.Object obj = hValidReferences.get(reference);
				if (EcUtil.isInstanceOf(ValidReference.type, obj))
				{
					ValidReference validRef = (ValidReference) obj;
					if (!EcUtil.isNullEmpty(eventTypeID))
					{
						Vector list = null;
						switch (validRef.refType)
						{
							
							case REF_TYPE_CONTAINER: 
								Vector sublist = validRef.vItems;
								if (sublist != null)
								{
									for (int i = 0; i < sublist.size(); i++)
									{
										obj = sublist.elementAt(i);
										if (EcUtil.isInstanceOf(ValidReference.type, obj))
										{
											ValidReference subref = (ValidReference) obj;
											if (subref.refType == REF_TYPE_PIECE)
											{
												list = subref.vItems;
												// The contains check keeps each event type ID at
												// most once per piece.
												if (list != null && !list.contains(eventTypeID))
												{
													list.addElement(eventTypeID);
												}
											}
											// For a container, every ValidReference in its sublist
											// is removed from missing refs, whatever its type.
											if (bRemoveFromMissingRefs)
											{
												removeFromMissingRefs(subref);
											}
										}
									}
								}
								break;
							
							
							case REF_TYPE_PIECE: 
								list = validRef.vItems;
								if (list != null && !list.contains(eventTypeID))
								{
									list.addElement(eventTypeID);
								}
								if (bRemoveFromMissingRefs)
								{
									removeFromMissingRefs(validRef);
								}
								break;
							
							
							default: 
								break;
							
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Removes each entry whose object is this exact ValidReference instance. It walks
		/// backwards so deletions do not shift indexes not yet visited, then selects the first
		/// remaining entry and disables the box when it is empty.
		/// </summary>
		private void  removeFromMissingRefs(ValidReference validRef)
		{
			if (validRef != null && cbMissingRefs != null)
			{
				for (int i = cbMissingRefs.size() - 1; i >= 0; i--)
				{
					if (validRef == cbMissingRefs.getObject(i))
					{
						cbMissingRefs.delete(i);
					}
				}
				if (cbMissingRefs.size() > 0)
				{
					cbMissingRefs.setSelectedIndex(0);
				}
				cbMissingRefs.setEnabled(cbMissingRefs.size() > 0);
			}
		}
		
		/// <summary>
		/// With a stop selected, the only location is the stop's address, so the single entry
		/// leaves the box disabled. Otherwise "--None--" is followed by the configured hubs, and
		/// the box is enabled when at least one hub exists.
		/// </summary>
		public virtual void  loadLocations()
		{
			if (cbLocation != null)
			{
				cbLocation.deleteAll();

				if (appData.isStopSelected())
				{
					StopItem stop = appData.getSelectedStop();
					cbLocation.append(stop.getAddress());
				}
				else
				{
					cbLocation.append("--None--", null);
					
					Vector vHubs = ParameterSet.getCurrent().getHubs();
					
					for (int i = 0; i < vHubs.size(); i++)
					{
						cbLocation.append(JavaObjectExtensions.toString(vHubs.elementAt(i)));
					}
				}
				
				if (cbLocation.size() > 0)
				{
					cbLocation.setSelectedIndex(0);
				}
				cbLocation.setEnabled(cbLocation.size() > 1);
			}
		}
		
		public virtual void  loadEventTypes(bool bAddItemSelect, bool bAddItemNone)
		{
			loadEventTypes(this.cbEventType, bAddItemSelect, bAddItemNone);
		}
		
		/// <summary>
		/// Fills the box with optional placeholders, then the driver-creatable types. Each entry's
		/// object is the type's index in the full ParameterSet list, not its position in the box;
		/// getEventType and loadEventReasons depend on that. With only one entry the box is
		/// disabled.
		/// </summary>
		public virtual void  loadEventTypes(IChoiceBox _cbEventType, bool bAddItemSelect, bool bAddItemNone)
		{
			if (_cbEventType != null)
			{
				_cbEventType.deleteAll();
				
				if (bAddItemSelect)
				{
					_cbEventType.append("--Please Select--", null);
				}
				
				if (bAddItemNone)
				{
					_cbEventType.append("--None--", null);
				}
				
				Vector vECEventTypes = ParameterSet.getCurrent().getEventTypes();
				for (int i = 0; i < vECEventTypes.size(); i++)
				{
					EventTypeItem eventType = (EventTypeItem) vECEventTypes.elementAt(i);
					if (StringExtensions.equals(eventType.driverCreateable, "1"))
					{
						_cbEventType.append(eventType.eventType, new Integer(i));
					}
				}
				
				if (_cbEventType.size() > 0)
				{
					_cbEventType.setSelectedIndex(0);
				}
				_cbEventType.setEnabled(_cbEventType.size() > 1);
			}
		}
		
		/// <summary>
		/// Selects the event type given by the CreateEventTypeDefault parameter.
		/// </summary>
		public virtual bool setDefaultEvent()
		{
			return setDefaultEvent(ParameterSet.get(ParameterSet.CreateEventTypeDefault));
		}
		
		/// <summary>
		/// Returns whether a selection was made. The value "-1" selects the "--Please Select--"
		/// entry when present. Otherwise the first loop leaves selectIndex on the first real entry,
		/// and the second loop counts driver-creatable types in the same order loadEventTypes
		/// appended them.
		/// </summary>
		protected virtual bool setDefaultEvent(System.String defaultEventID)
		{
			bool bSuccess = false;
			if (cbEventType != null && !EcUtil.isNullEmpty(defaultEventID))
			{
				int selectIndex = 0;
				for (; selectIndex < cbEventType.size(); selectIndex++)
				{
					System.String item = cbEventType.getString(selectIndex);
					if (StringExtensions.equals("--Please Select--", item))
					{
						if (StringExtensions.equals(defaultEventID, "-1"))
						{
							cbEventType.setSelectedIndex(selectIndex);
							bSuccess = true;
							break;
						}
						else
						{
							continue;
						}
					}
					else if (StringExtensions.equals("--None--", item))
					{
						continue;
					}
					else
					{
						break;
					}
				}

				// Example: types A, B and C, where B is not driver-creatable, give the box
				// ["--Please Select--", "--None--", A, C]. For C's ID, selectIndex starts at 2; A
				// does not match, so it becomes 3; B is skipped without counting; C matches and
				// index 3 is selected.
				if (!bSuccess)
				{
					Vector vECEventTypes = ParameterSet.getCurrent().getEventTypes();
					for (int i = 0; i < vECEventTypes.size(); i++)
					{
						EventTypeItem eventType = (EventTypeItem) vECEventTypes.elementAt(i);
						if (StringExtensions.equals(eventType.driverCreateable, "1"))
						{
							if (StringExtensions.equals(eventType.eventTypeID, defaultEventID) && selectIndex < cbEventType.size())
							{
								cbEventType.setSelectedIndex(selectIndex);
								bSuccess = true;
								break;
							}
							selectIndex++;
						}
					}
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// Runs only with a stop index set and both boxes present. It lists "--None--" plus every
		/// piece of every job at the stop, each carrying its PieceItem, and one order entry per
		/// such job carrying its JobStopItem.
		/// </summary>
		public virtual void  loadPiecesAndOrders()
		{
			if (appData.iStopIndex >= 0 && cbPiece != null && cbOrderNumber != null)
			{
				cbPiece.deleteAll();
				cbOrderNumber.deleteAll();
				
				cbPiece.append("--None--", null);
				
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem job = (JobStopItem) appData.vJobStops.elementAt(i);
					if (job.vStopIndex == appData.iStopIndex)
					{
						for (int j = 0; j < job.vPieces.size(); j++)
						{
							PieceItem piece = (PieceItem) job.vPieces.elementAt(j);
							cbPiece.append(piece.Reference, piece);
						}
						
						cbOrderNumber.append(job.OrderNumber, job);
					}
				}
				
				if (cbPiece.size() > 0)
				{
					cbPiece.setSelectedIndex(0);
				}
				// With more than one order, an all-jobs entry is inserted at the top, and in
				// normal mode "--None--" goes above it. Example: orders O1 and O2 in normal mode
				// give ["--None--", all jobs, O1, O2]; preload yes selects index 1 and any other
				// value index 0. In step or simple mode the box is [all jobs, O1, O2], and preload
				// no selects O1 at index 1.
				if (cbOrderNumber.size() > 1)
				{
					cbOrderNumber.insert(0, SELECTION_ALL_JOBS, null);
					
					bool bNoneOption = !inStepMode() && !inSimpleMode();
					if (bNoneOption)
					{
						cbOrderNumber.insert(0, "--None--", null);
					}
					
					int defaultSelection = ParameterSet.getInt(ParameterSet.CreateEventJobsDefault);
					switch (defaultSelection)
					{
						case ParameterSet.ALL_JOBS_PRELOAD_YES: 
							cbOrderNumber.setSelectedIndex(bNoneOption ? 1 : 0);
							break;
						case ParameterSet.ALL_JOBS_PRELOAD_NO: 
						default: 
							cbOrderNumber.setSelectedIndex(bNoneOption ? 0 : 1);
							break;
						
					}
				}
				else if (cbOrderNumber.size() > 0)
				{
					cbOrderNumber.setSelectedIndex(0);
				}
			}
		}
		
		/// <summary>
		/// Entry 0 is "--None--". When containers are shown, "--New--" follows, then each distinct
		/// container reference from the created events, then from the stop's pieces. The Hashtable
		/// only serves to skip duplicates. The selection returns to index 0.
		/// </summary>
		public virtual void  loadContainer()
		{
			if (cbContainer != null)
			{
				cbContainer.deleteAll();
				
				cbContainer.append("--None--");
				
				if (showContainer())
				{
					cbContainer.append("--New--");
					
					Hashtable containerRefs = new Hashtable();
					for (int i = 0; i < appData.vEvents.size(); i++)
					{
						CreateEventItem eventItem = (CreateEventItem) appData.vEvents.elementAt(i);
						System.String containerRef = eventItem.getContainerRef();
						if (!EcUtil.isNullEmpty(containerRef) && StringExtensions.length(containerRef) > 0 && containerRefs.containsKey(containerRef) == false)
						{
							containerRefs.put(containerRef, containerRef);
							cbContainer.append(containerRef);
						}
					}
					
					if (appData.isStopSelected())
					{
						for (int i = 0; i < appData.vJobStops.size(); i++)
						{
							JobStopItem job = (JobStopItem) appData.vJobStops.elementAt(i);
							if (job.vStopIndex == appData.iStopIndex)
							{
								for (int j = 0; j < job.vPieces.size(); j++)
								{
									PieceItem piece = (PieceItem) job.vPieces.elementAt(j);
									if (StringExtensions.length(piece.ContainerReference) > 0 && containerRefs.containsKey(piece.ContainerReference) == false)
									{
										containerRefs.put(piece.ContainerReference, piece.ContainerReference);
										cbContainer.append(piece.ContainerReference);
									}
								}
							}
						}
					}
					containerRefs.clear();
				}
				
				cbContainer.setSelectedIndex(0);
			}
		}
		
		/// <summary>
		/// Finds the selected event type through the index stored as the entry's object and reloads
		/// its reasons. Placeholder entries carry null and are skipped. The reason box is enabled
		/// only when it offers more than one entry.
		/// </summary>
		public virtual void  loadEventReasons()
		{
			if (cbEventType != null)
			{
				System.Object selectedObj = cbEventType.getSelectedObject();
				if (EcUtil.isInstanceOf(Types.Integer_t, selectedObj))
				{
					int index = ((Integer) selectedObj).intValue();
					if (index >= 0)
					{
						Vector vECEventTypes = ParameterSet.getCurrent().getEventTypes();
						EventTypeItem eventType = (EventTypeItem) vECEventTypes.elementAt(index);
						loadEventReasons(eventType);
						
						if (cbEventReason != null)
						{
							cbEventReason.setEnabled(cbEventReason.size() > 1);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Clears the reason box and fills it with the type's reasons for the current appData. Step
		/// mode adds "--Other--", which toggleNoteStepMode uses to show the free-text note at step
		/// 2.
		/// </summary>
		public virtual void  loadEventReasons(EventTypeItem eventTypeItem)
		{
			if (cbEventReason != null)
			{
				cbEventReason.deleteAll();
				
				if (eventTypeItem != null)
				{
					EventReason[] reasons = eventTypeItem.getReasons(appData);
					int numReasons = EcUtil.arrayLength(reasons);
					for (int j = 0; j < numReasons; j++)
					{
						cbEventReason.append(reasons[j]);
					}
				}
				
				if (inStepMode())
				{
					cbEventReason.append("--Other--");
				}
				
				if (cbEventReason.size() > 0)
				{
					cbEventReason.setSelectedIndex(0);
				}
			}
		}
		
		/// <summary>
		/// Holds vEventsLock while the list is rebuilt, so other code taking the same lock cannot
		/// change the event vector during the walk.
		/// </summary>
		public virtual void  loadCreatedEvents()
		{
			lock (this.appData.vEventsLock)
			{
				if (inStepMode())
				{
					loadCreatedEvents(appData.vEvents, STEP_MODE);
				}
				else
				{
					loadCreatedEvents(appData.vEvents, NORMAL_MODE);
				}
			}
		}
		
		/// <summary>
		/// Shows every item by its mode-specific display string and selects the newest, which is
		/// the last one appended.
		/// </summary>
		protected virtual void  loadCreatedEvents(Vector v, int mode)
		{
			if (cbCreatedEvents != null)
			{
				cbCreatedEvents.deleteAll();
				
				for (int i = 0; i < v.size(); i++)
				{
					IEventItem eventItem = (IEventItem) v.elementAt(i);
					cbCreatedEvents.append(eventItem.getDisplayString(mode), eventItem);
				}
				
				if (cbCreatedEvents.size() > 0)
				{
					cbCreatedEvents.setSelectedIndex(cbCreatedEvents.size() - 1);
				}
				cbCreatedEvents.setEnabled(cbCreatedEvents.size() > 0);
			}
		}
		
		/// <summary>
		/// Lists each valid piece whose vItems lacks the ID of the selected event type. With a
		/// placeholder selected or no references loaded, the box stays empty and disabled.
		/// </summary>
		protected virtual void  loadMissingRefs()
		{
			if (cbMissingRefs != null)
			{
				cbMissingRefs.deleteAll();
				
				if (vValidReferences != null)
				{
					EventTypeItem eventType = getEventType();
					if (eventType != null && !EcUtil.isNullEmpty(eventType.eventTypeID))
					{
						for (int i = 0; i < vValidReferences.size(); i++)
						{
							System.Object obj = vValidReferences.elementAt(i);
							if (EcUtil.isInstanceOf(ValidReference.type, obj))
							{
								ValidReference validRef = (ValidReference) obj;
								switch (validRef.refType)
								{
									
									case REF_TYPE_PIECE: 
										if (cbEventType != null)
										{
											bool eventTypeFound = false;
											Vector list = validRef.vItems;
											if (list != null)
											{
												for (int j = 0; !eventTypeFound && j < list.size(); j++)
												{
													if (StringExtensions.equals(eventType.eventTypeID, (System.String) list.elementAt(j)))
													{
														eventTypeFound = true;
														break;
													}
												}
											}
											if (!eventTypeFound)
											{
												cbMissingRefs.append(validRef);
											}
										}
										break;
									
									
									default: 
										break;
									
								}
							}
						}
					}
				}
				
				bool bEnable = cbMissingRefs.size() > 0;
				if (bEnable)
				{
					cbMissingRefs.setSelectedIndex(0);
				}
				cbMissingRefs.setEnabled(bEnable);
			}
		}
		
		protected virtual EventTypeItem getEventType()
		{
			return getEventType(cbEventType);
		}
		
		/// <summary>
		/// Maps the selected entry back to an EventTypeItem through its stored index. Returns null
		/// for placeholders, a missing box or a non-Integer object.
		/// </summary>
		protected virtual EventTypeItem getEventType(IChoiceBox _cbEventType)
		{
			EventTypeItem eventType = null;
			if (_cbEventType != null)
			{
				System.String selectedEventTypeString = _cbEventType.getSelectedString();
				if (!StringExtensions.equals("--Please Select--", selectedEventTypeString) && !StringExtensions.equals("--None--", selectedEventTypeString))
				{
					System.Object selectedObj = _cbEventType.getSelectedObject();
					if (EcUtil.isInstanceOf(Types.Integer_t, selectedObj))
					{
						int index = ((Integer) selectedObj).intValue();
						if (index >= 0)
						{
							Vector vECEventTypes = ParameterSet.getCurrent().getEventTypes();
							eventType = (EventTypeItem) vECEventTypes.elementAt(index);
						}
					}
				}
			}
			return eventType;
		}
		
		/// <summary>
		/// Called after the event type changes; cbEventReason and tfNote must be set. Reasons are
		/// reloaded only at a stop, while missing refs are recomputed for the new type every time.
		/// In normal mode the reason box and note field swap, so the note shows only when the type
		/// offers no reasons.
		/// </summary>
		public virtual void  eventTypeChanged()
		{
			bool bReasons = false;
			if (appData.isStopSelected())
			{
				loadEventReasons();
				bReasons = cbEventReason.size() > 0;
			}
			
			loadMissingRefs();
			
			if (!inStepMode() && !inSimpleMode())
			{
				cbEventReason.setVisible(bReasons);
				tfNote.setVisible(!bReasons);
			}
		}
		
		/// <summary>
		/// Gathers the current form values for the full addEvent. The container text is used only
		/// when it names a real container rather than a placeholder. At a stop, the job comes from
		/// the selected piece if one is chosen, otherwise from the selected order; pieceRef stays
		/// null when no piece is selected.
		/// </summary>
		public virtual bool addEvent(System.String eventRef, System.String newPiece, System.String note, System.String eventRefSource)
		{
			System.String jobStopID = "";
			System.String pieceRef = null;
			System.String location = cbLocation != null?cbLocation.getSelectedString():"";
			System.String containerRef = "";
			System.String container = showContainer()?cbContainer.getSelectedString():null;
			if (!EcUtil.isNullEmpty(container) && !StringExtensions.equals("--None--", container) && !StringExtensions.equals("--New--", container))
			{
				containerRef = container;
			}
			
			if (appData.iStopIndex >= 0)
			{
				System.Object selectedObj = null;
				if (cbPiece != null)
				{
					selectedObj = cbPiece.getSelectedObject();
				}
				
				if (EcUtil.isInstanceOf(PieceItem.type, selectedObj))
				{
					jobStopID = ((PieceItem) selectedObj).JobStopID;
					pieceRef = cbPiece.getSelectedString();
				}
				else if (cbOrderNumber != null)
				{
					selectedObj = cbOrderNumber.getSelectedObject();
					
					if (EcUtil.isInstanceOf(JobStopItem.type, selectedObj))
					{
						jobStopID = ((JobStopItem) selectedObj).JobStopID;
					}
				}
			}
			
			return addEvent(eventRef, newPiece, cbEventType, location, note, jobStopID, pieceRef, containerRef, cbCreatedEvents, eventRefSource);
		}
		
		/// <summary>
		/// Creates and stores one event, or one per order when the all-jobs entry is selected and
		/// no piece is given. It then commits photos and queues an optional text message. It needs
		/// a selected stop or a non-empty eventRef, plus a real event type; otherwise, or when
		/// validation rejects the reference, it returns false.
		/// </summary>
		public virtual bool addEvent(System.String eventRef, System.String newPiece, IChoiceBox _cbEventType, System.String location, System.String note, System.String jobStopID, System.String pieceRef, System.String containerRef, IChoiceBox _cbCreatedEvents, System.String eventRefSource)
		{
			bool bSuccess = false;
			bool bStop = appData.isStopSelected();
			if (bStop || StringExtensions.length(eventRef) > 0)
			{
				EventTypeItem eventType = getEventType(_cbEventType);
				if (eventType != null)
				{
					bool bValidateReferences = true;
					// Validation applies only away from a stop, with CreateEventValidate on and a
					// reference table loaded. In that case eventRef must be a key of
					// hValidReferences, which may be a piece or a container.
					if (!bStop && ParameterSet.getInt(ParameterSet.CreateEventValidate) > 0 && hValidReferences != null && !hValidReferences.containsKey(eventRef))
					{
						bValidateReferences = false;
					}
					
					if (!bValidateReferences)
					{
						app.showOkDialog(ApplicationData.DIALOG_PIECE_NOT_FOUND, "Invalid Reference", "No matching reference found", "MobileNvcfgSoundScanOnPieceNotFound", ApplicationData.ALERT_WARNING, - 1);
					}
					else
					{
						// When the type asks for a message, the text starts with the type and
						// note, e.g. "EventType: X\nNote: y". Later lines append order, job, name
						// and location details.
						System.String sendMessage = (eventType.sendMessage > 0)?("EventType: " + eventType.eventType + "\n" + "Note: " + note):null;
						System.String tempIDs = "";
						
						System.String jobStop = null;
						if (cbOrderNumber != null)
						{
							jobStop = cbOrderNumber.getSelectedString();
						}
						
						if (StringExtensions.equals(SELECTION_ALL_JOBS, jobStop) && EcUtil.isNullEmpty(pieceRef))
						{
							for (int i = 0; i < cbOrderNumber.size(); i++)
							{
								jobStop = cbOrderNumber.getString(i);
								if (!StringExtensions.equals(SELECTION_ALL_JOBS, jobStop) && !StringExtensions.equals("--None--", jobStop))
								{
									System.Object obj = cbOrderNumber.getObject(i);
									if (EcUtil.isInstanceOf(JobStopItem.type, obj))
									{
										JobStopItem jobItem = (JobStopItem) obj;
										CreateEventItem eventItem;
										// Servers below VERSION_1_8_12_0 get the photo URIs inside
										// the event. Newer servers get a photo count, and the
										// photos are committed separately after success.
										if (appData.ServerVersion < ApplicationData.VERSION_1_8_12_0)
										{
											eventItem = new CreateEventItem(jobItem.JobStopID, pieceRef, eventType, location, note, eventRef, newPiece, (appData.iStopIndex >= 0), eventRefSource, photoURIs);
										}
										else
										{
											eventItem = new CreateEventItem(jobItem.JobStopID, pieceRef, containerRef, eventType, location, note, eventRef, newPiece, (appData.iStopIndex >= 0), eventRefSource, getNumPhotos());
										}
										// The created-events box is passed only until the first
										// success. Each event is stored and saved, but only the
										// first is listed and has its reference flagged.
										bSuccess |= addEvent(eventItem, bSuccess?null:_cbCreatedEvents);
										
										// Temp IDs of all events made here are joined with "!",
										// e.g. "T1!T2", so the single photo commit below covers
										// each one.
										if (StringExtensions.length(tempIDs) > 0)
										{
											tempIDs += "!";
										}
										tempIDs += eventItem.getTempID();

										// Each job adds a line such as "Order: O1, JobStopID: J1"
										// to the message.
										if (sendMessage != null)
										{
											if (!EcUtil.isNullEmpty(jobStop) || !EcUtil.isNullEmpty(jobItem.JobStopID))
											{
												sendMessage += "\n";
												if (!EcUtil.isNullEmpty(jobStop))
												{
													sendMessage += "Order: " + jobStop + ", ";
												}
												if (!EcUtil.isNullEmpty(jobItem.JobStopID))
												{
													sendMessage += "JobStopID: " + jobItem.JobStopID;
												}
											}
										}
									}
								}
							}
						}
						else
						{
							CreateEventItem eventItem;
							if (appData.ServerVersion < ApplicationData.VERSION_1_8_12_0)
							{
								eventItem = new CreateEventItem(jobStopID, pieceRef, eventType, location, note, eventRef, newPiece, (appData.iStopIndex >= 0), eventRefSource, photoURIs);
							}
							else
							{
								eventItem = new CreateEventItem(jobStopID, pieceRef, containerRef, eventType, location, note, eventRef, newPiece, (appData.iStopIndex >= 0), eventRefSource, getNumPhotos());
							}
							bSuccess = addEvent(eventItem, _cbCreatedEvents);
							
							if (StringExtensions.length(tempIDs) > 0)
							{
								tempIDs += "!";
							}
							tempIDs += eventItem.getTempID();

							if (sendMessage != null)
							{
								// Placeholder order texts are dropped, so the order number can be
								// taken from the matching job instead.
								if (jobStop == null || StringExtensions.equals(SELECTION_ALL_JOBS, jobStop) || StringExtensions.equals("--None--", jobStop))
								{
									jobStop = null;
								}
								
								System.String name = null;
								System.String address = null;
								
								// Finds the job with this ID for its name and address, and takes
								// its order number when no order was selected.
								if (!EcUtil.isNullEmpty(jobStopID))
								{
									// find order number and name
									for (int i = 0; i < appData.vJobStops.size(); i++)
									{
										JobStopItem jobItem = (JobStopItem) appData.vJobStops.elementAt(i);
										if (StringExtensions.equals(jobItem.JobStopID, jobStopID))
										{
											name = jobItem.getName();
											address = jobItem.getAddrString();
											
											if (jobStop != null)
											{
												break;
											}
											else
											{
												jobStop = jobItem.OrderNumber;
												break;
											}
										}
									}
								}
								
								if (!EcUtil.isNullEmpty(name))
								{
									sendMessage += "\nName: " + name;
								}
								// A real location wins over the job address; only one of the two
								// lines is added.
								if (!EcUtil.isNullEmpty(location) && !StringExtensions.equals("--None--", location))
								{
									sendMessage += "\nLocation: " + location;
								}
								else if (!EcUtil.isNullEmpty(address))
								{
									sendMessage += "\nAddress: " + address;
								}
								if (!EcUtil.isNullEmpty(jobStop) || !EcUtil.isNullEmpty(jobStopID))
								{
									sendMessage += "\n";
									if (!EcUtil.isNullEmpty(jobStop))
									{
										sendMessage += "Order: " + jobStop + ", ";
									}
									if (!EcUtil.isNullEmpty(jobStopID))
									{
										sendMessage += "JobStopID: " + jobStopID;
									}
								}
							}
						}
						
						// After success, photos are committed for newer servers, and the pending
						// photo URIs are cleared either way. The message is queued only when a
						// message handler exists.
						if (bSuccess)
						{
							if (appData.ServerVersion >= ApplicationData.VERSION_1_8_12_0)
							{
								commitPhotosToSend(PhotoInfo.EVENT_PHOTO, tempIDs, true);
							}
							photoURIs = null;
							
							if (!EcUtil.isNullEmpty(sendMessage) && appData.messageHandler != null)
							{
								appData.messageHandler.queueMessageToSend(sendMessage);
							}
						}
					}
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// Stores the event in appData and saves all events at once. When a box is given, it
		/// appends and selects the new entry and flags its reference, which removes the covered
		/// pieces from missing refs. Null input returns false.
		/// </summary>
		protected virtual bool addEvent(CreateEventItem eventItem, IChoiceBox _cbCreatedEvents)
		{
			bool bSuccess = false;
			if (eventItem != null)
			{
				appData.addEvent(eventItem);

				appData.saveEvents();
				
				bSuccess = true;
				
				if (_cbCreatedEvents != null)
				{
					int mode = inStepMode()?STEP_MODE:NORMAL_MODE;
					
					_cbCreatedEvents.append(eventItem.getDisplayString(mode), eventItem);
					_cbCreatedEvents.setSelectedIndex(_cbCreatedEvents.size() - 1);
					_cbCreatedEvents.setEnabled(_cbCreatedEvents.size() > 0);
					
					flagEventCreatedForRef(eventItem.getEventRef(), null, true);
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// Removes the selected created event from appData under the events lock and from the list,
		/// selects the newest remaining entry, and saves. The removed event's reference text is
		/// appended back to the missing-refs box. An exception is printed and skips the steps after
		/// it.
		/// </summary>
		public virtual void  removeSelectedEvent()
		{
			if (cbCreatedEvents != null)
			{
				System.Object obj = cbCreatedEvents.getSelectedObject();
				if (obj != null)
				{
					try
					{
						lock (appData.vEventsLock)
						{
							appData.vEvents.removeElement(obj);
						}
						
						cbCreatedEvents.delete(cbCreatedEvents.getSelectedIndex());
						
						if (cbCreatedEvents.size() > 0)
						{
							cbCreatedEvents.setSelectedIndex(cbCreatedEvents.size() - 1);
						}
						cbCreatedEvents.setEnabled(cbCreatedEvents.size() > 0);
						
						if (cbMissingRefs != null && EcUtil.isInstanceOf(CreateEventItem.type, obj))
						{
							cbMissingRefs.append(((CreateEventItem) obj).getEventRef());
							cbMissingRefs.setSelectedIndex(0);
						}
						
						appData.saveEvents();
					}
					catch (System.Exception ex)
					{
						ExceptionExtensions.printStackTrace(ex);
					}
				}
			}
		}
		
		public virtual Vector getEventsForStop()
		{
			return getEventsForStop(appData.iStopIndex);
		}
		
		/// <summary>
		/// Returns the events whose JobStopID belongs to a job at the given stop, using a Hashtable
		/// of that stop's job IDs as a set. An index outside 0..vJobStops.size()-1 yields an empty
		/// vector.
		/// </summary>
		public virtual Vector getEventsForStop(int stopIndex)
		{
			Vector events = new Vector();
			
			if (- 1 < stopIndex && stopIndex < appData.vJobStops.size())
			{
				Hashtable jobs = new Hashtable();
				for (int i = 0; i < appData.vJobStops.size(); i++)
				{
					JobStopItem job = (JobStopItem) appData.vJobStops.elementAt(i);
					if (job.vStopIndex == stopIndex)
					{
						jobs.put(job.JobStopID, "");
					}
				}
				
				lock (appData.vEventsLock)
				{
					for (int i = 0; i < appData.vEvents.size(); i++)
					{
						CreateEventItem eventItem = (CreateEventItem) appData.vEvents.elementAt(i);
						if (!EcUtil.isNullEmpty(eventItem.getJobStopID()) && jobs.get(eventItem.getJobStopID()) != null)
						{
							events.addElement(eventItem);
						}
					}
				}

				jobs.clear();
			}
			return events;
		}
		
		/// <summary>
		/// Lays out the controls for the mode; the controls used here must be set. Step mode defers
		/// to setStep. Simple mode hides location, piece, order, reason and reference. Normal stop
		/// mode shows piece and order and labels the reference as a new piece. Without a stop, the
		/// reference is the event's own, and piece, order and reasons are hidden. Every path ends
		/// by applying the default event and focus.
		/// </summary>
		public virtual void  initializeUI()
		{
			if (appData.isStopSelected())
			{
				if (inStepMode())
				{
					setStep();
				}
				else if (inSimpleMode())
				{
					cbLocation.setEnabled(false);
					cbLocation.setVisible(false);
					
					cbPiece.deleteAll();
					cbPiece.setEnabled(false);
					cbPiece.setVisible(false);
					
					cbOrderNumber.setEnabled(false);
					cbOrderNumber.setVisible(false);
					
					cbEventReason.setEnabled(false);
					cbEventReason.setVisible(false);
					
					tfReference.setEnabled(false);
					tfReference.setVisible(false);
					
					cbCreatedEvents.setEnabled(cbCreatedEvents.size() > 0);
					
					tfNote.setVisible(true);
					
					btnBack.setText("Back");
					btnEnter.setText("Enter");
				}
				else
				{
					lblReference.setText("New Piece:");
					
					cbPiece.setVisible(true);
					cbPiece.setEnabled(true);
					
					cbOrderNumber.setVisible(true);
					cbOrderNumber.setEnabled(true);
					
					btnBack.setText("Done");
					btnEnter.setText("Enter");
				}
			}
			else
			{
				lblReference.setText("Reference:");
				
				cbEventReason.setVisible(false);
				
				tfNote.setVisible(true);
				
				cbPiece.deleteAll();
				cbPiece.setEnabled(false);
				cbPiece.setVisible(false);
				
				cbOrderNumber.deleteAll();
				cbOrderNumber.setEnabled(false);
				cbOrderNumber.setVisible(false);
				
				btnBack.setText("Done");
				btnEnter.setText("Enter");
			}
			setInitialFocus();
		}
		
		/// <summary>
		/// Applies the default event type, then focuses the first enabled input for the mode. In
		/// step mode, focus is left to setStep.
		/// </summary>
		public virtual void  setInitialFocus()
		{
			setDefaultEvent();
			if (inSimpleMode())
			{
				if (cbEventType != null && cbEventType.isEnabled())
				{
					cbEventType.requestFocus();
				}
				else if (tfNote != null)
				{
					tfNote.requestFocus();
				}
			}
			else if (!inStepMode())
			{
				if (cbLocation != null && cbLocation.isEnabled())
				{
					cbLocation.requestFocus();
				}
				else if (cbEventType != null && cbEventType.isEnabled())
				{
					cbEventType.requestFocus();
				}
				else if (tfReference != null)
				{
					tfReference.requestFocus();
				}
			}
		}
		
		/// <summary>
		/// Both mode checks need a non-negative stop index; without one neither mode applies and
		/// the normal form is used.
		/// </summary>
		public virtual bool inSimpleMode()
		{
			return appData.iStopIndex >= 0 && (ParameterSet.getInt(ParameterSet.CreateEventMode) == SIMPLE_MODE);
		}
		
		public virtual bool inStepMode()
		{
			return appData.iStopIndex >= 0 && (ParameterSet.getInt(ParameterSet.CreateEventMode) == STEP_MODE);
		}
		
		/// <summary>
		/// At step 2 the note field appears only when "--Other--" is the chosen reason; otherwise
		/// it is hidden.
		/// </summary>
		public virtual void  toggleNoteStepMode()
		{
			if (inStepMode())
			{
				if (step == 2 && StringExtensions.equals("--Other--", cbEventReason.getSelectedString()))
				{
					tfNote.setVisible(true);
					tfNote.requestFocus();
				}
				else
				{
					tfNote.setVisible(false);
				}
			}
		}
		
		public virtual int getStep()
		{
			return step;
		}
		
		/// <summary>
		/// Clamps step to 0..LAST_STEP and shows one group per step: 0 event type and created
		/// events, 1 container and piece, 2 reason, 3 reference with scan and photo buttons.
		/// Location and order stay hidden in every step. Back reads "Done" at step 0, and Enter
		/// reads "Next" until the last step.
		/// </summary>
		protected virtual void  setStep()
		{
			if (step < 0)
			{
				step = 0;
			}
			else if (step > LAST_STEP)
			{
				step = LAST_STEP;
			}
			
			cbLocation.setVisible(false);
			
			cbOrderNumber.setVisible(false);
			
			cbEventType.setVisible(step == 0);
			
			cbCreatedEvents.setVisible(step == 0);
			cbCreatedEvents.setEnabled(step == 0 && cbCreatedEvents.size() > 0);
			
			if (cbContainer != null)
			{
				cbContainer.setVisible(step == 1);
			}
			
			cbPiece.setVisible(step == 1);
			
			cbEventReason.setVisible(step == 2);
			toggleNoteStepMode();
			
			tfReference.setVisible(step == 3);
			if (step == LAST_STEP)
			{
				tfReference.requestFocus();
			}
			
			btnBack.setText(step == 0?"Done":"Back");
			btnEnter.setText(step == LAST_STEP?"Enter":"Next");
			
			if (btnScan != null)
			{
				btnScan.setVisible(step == LAST_STEP);
			}
			if (btnPhoto != null)
			{
				btnPhoto.setVisible(step == LAST_STEP);
			}
		}
		
		/// <summary>
		/// Builds the popup text for a validated reference away from a stop, from whichever of
		/// routes, manifests and drivers their parameters enable. Returns null when none has a
		/// value. A single value gives one title and message pair.
		/// </summary>
		public virtual System.String[][] getToastMessage(System.String reference)
		{
			System.String[][] toastMessages = null;
			if (!EcUtil.isNullEmpty(reference) && ParameterSet.getInt(ParameterSet.CreateEventValidate) > 0 && !appData.isStopSelected())
			{
				System.Object obj = hValidReferences != null?hValidReferences.get(reference):null;
				if (EcUtil.isInstanceOf(ValidReference.type, obj))
				{
					System.String routes = ParameterSet.getInt(ParameterSet.CreateEventShowRoute) > 0?((ValidReference) obj).routes:"";
					System.String manifests = ParameterSet.getInt(ParameterSet.CreateEventShowManifest) > 0?((ValidReference) obj).manifests:"";
					System.String drivers = ParameterSet.getInt(ParameterSet.CreateEventShowDriver) > 0?((ValidReference) obj).drivers:"";
					
					System.String title = null;
					System.String message = null;
					int numElements = 0;
					
					if (!EcUtil.isNullEmpty(routes))
					{
						numElements++;
						title = "Route for \"" + reference + "\": \n\n";
						message = routes;
					}
					
					if (!EcUtil.isNullEmpty(manifests))
					{
						numElements++;
						title = "Manifest for \"" + reference + "\": \n\n";
						message = manifests;
					}
					
					if (!EcUtil.isNullEmpty(drivers))
					{
						numElements++;
						title = "Driver for \"" + reference + "\": \n\n";
						message = drivers;
					}
					
					if (numElements == 1)
					{
						toastMessages = new System.String[][] { new System.String[] { title, message } };
					}
					else if (numElements > 0)
					{
						// With several values, the rows are a header plus one labelled row each.
						// The pre-increment runs only for a non-empty value, so a newline follows
						// every value but the last. Example: routes and drivers set, manifests
						// empty, numElements 2. Routes gets "\n" because index 1 < 2, manifests
						// stays "", and drivers gets none because index 2 is not < 2.
						int index = 0;
						toastMessages = new System.String[][]
						{
							new System.String[] { "Reference \"" + reference + "\": \n\n", "" },
							new System.String[] { "Route: ", routes + ((!EcUtil.isNullEmpty(routes) && (++index) < numElements)?"\n":"") },
							new System.String[] { "Manifest: ", manifests + ((!EcUtil.isNullEmpty(manifests) && (++index) < numElements)?"\n":"") },
							new System.String[] { "Driver: ", drivers + ((!EcUtil.isNullEmpty(drivers) && (++index) < numElements)?"\n":"") }
						};
					}
				}
			}
			return toastMessages;
		}
		
		/// <summary>
		/// Containers are offered only when the box exists, the screen is not in simple mode, and
		/// CreateEventSetContainerRef is on.
		/// </summary>
		public virtual bool showContainer()
		{
			return cbContainer != null && !inSimpleMode() && ParameterSet.getInt(ParameterSet.CreateEventSetContainerRef) > 0;
		}
		
		/// <summary>
		/// When "--New--" is selected, opens an edit dialog for the container name and sets
		/// bBarcodeScanIsNewContainer so a scan goes to addNewContainer. OK trims barcode suffixes
		/// from the text before adding it; Cancel returns to previousContainerIndex. A Scan button
		/// is added only when a scan listener is given.
		/// </summary>
		public virtual void  newContainerSelected(ButtonListener scanPressed)
		{
			if (showContainer() && StringExtensions.equals("--New--", cbContainer.getSelectedString()))
			{
				ButtonListener okListener = new com.almevan.mobile.ui.ButtonListener((object data) =>
				{
					bBarcodeScanIsNewContainer = false;
					if (EcUtil.isInstanceOf(Types.String_t, data))
					{
                        System.String containerName = EcUtil.trimBarcodeSuffixes((System.String)data);
						addNewContainer(containerName, false);
					}
				});
				
				ButtonListener cancelListener = new com.almevan.mobile.ui.ButtonListener((object data) =>
				{
					bBarcodeScanIsNewContainer = false;
					cbContainer.setSelectedIndex(this.previousContainerIndex);
				});
				
				bBarcodeScanIsNewContainer = true;
				if (scanPressed == null)
				{
					app.showDialog(ApplicationData.DIALOG_EDIT, null, "Enter New Container", new ButtonSpec.Ok(okListener), new ButtonSpec.Cancel(cancelListener));
				}
				else
				{
					app.showDialog(ApplicationData.DIALOG_EDIT, null, "Enter New Container", new ButtonSpec.Ok(okListener), new ButtonSpec.Cancel(cancelListener), new ButtonSpec("Scan", scanPressed), "", null);
				}
			}
		}
		
		/// <summary>
		/// Adds a container name to the box and selects it, checked against the configured regular
		/// expression. Empty and rejected names restore previousContainerIndex. A pattern whose
		/// text equals "double entry", ignoring case, is handled specially when it does not match:
		/// scanned names are accepted as they are, and typed names must be entered a second time.
		/// </summary>
		public virtual void  addNewContainer(System.String containerName, bool bFromScanner)
		{
			bBarcodeScanIsNewContainer = false;
			
			if (EcUtil.isNullEmpty(containerName))
			{
				cbContainer.setSelectedIndex(this.previousContainerIndex);
				return ;
			}
			
			IRegularExpression containerRegExp = ParameterSet.getCurrent().getNewContainerRegExp();
			if (containerRegExp == null || containerRegExp.match(containerName) != null)
			{
				// With no pattern or a match, the name is trimmed before it is appended.
				int index = cbContainer.append(StringExtensions.trim(containerName), null);
				cbContainer.setSelectedIndex(index);
			}
			else if (StringExtensions.equalsIgnoreCase("double entry", containerRegExp.getPattern()))
			{
				if (bFromScanner)
				{
					// Scanned names on the double-entry path are appended untrimmed and without a
					// second entry.
					int index = cbContainer.append(containerName, null);
					cbContainer.setSelectedIndex(index);
				}
				else
				{
					ButtonListener okListener = new com.almevan.mobile.ui.ButtonListener((object data) =>
					{
						int index = this.previousContainerIndex;
						if (EcUtil.isInstanceOf(Types.String_t, data))
						{
							System.String reenteredContainerName = EcUtil.trimBarcodeSuffixes((System.String) data);
							// The re-entered text, with barcode suffixes trimmed, must equal the
							// first entry exactly. Otherwise a warning shows and the previous
							// selection is restored.
							if (StringExtensions.equals(containerName, reenteredContainerName))
							{
								index = cbContainer.append(containerName, null);
							}
							else
							{
								app.showOkDialog(ApplicationData.DIALOG_INVALID_CONTAINER, "Container NOT added", "Container values do not match", "", ApplicationData.ALERT_WARNING, - 1);
							}
						}
						cbContainer.setSelectedIndex(index);
					});
					
					ButtonListener cancelListener = new com.almevan.mobile.ui.ButtonListener((object data) =>
					{
						cbContainer.setSelectedIndex(this.previousContainerIndex);
					});
					
					app.showDialog(ApplicationData.DIALOG_EDIT2, "Validate Container", "Re-enter Container", new ButtonSpec.Ok(okListener), new ButtonSpec.Cancel(cancelListener), "");
				}
			}
			else
			{
				app.showOkDialog(ApplicationData.DIALOG_INVALID_CONTAINER, "Invalid Container", containerName + " is not a valid container value");
				cbContainer.setSelectedIndex(this.previousContainerIndex);
			}
		}
		
		/// <summary>
		/// Validates and submits the form, returning whether an event was stored. The checks run in
		/// order and the first failure wins: a fake GPS fix the device does not allow, no event
		/// type, a reference that fails the create-event pattern, and, at a stop, neither piece nor
		/// order chosen. Only the event type and job checks clear bValidInput, so after the GPS or
		/// pattern failure the fields are still reset below.
		/// </summary>
		public virtual bool enterButtonPressed(bool bFromScanner)
		{
			bool bSuccess = false;
			bool bValidInput = true;
			
			System.String eventRefSource = bFromScanner?"Scan":"Man";

			IRegularExpression createEventRegExp = ParameterSet.getCurrent().getCreateEventRegExp();

			IGPS device = this.app.getDevice().getGPS();
			GPSFix fix = device != null?device.getLastKnownLocation():null;
			if (fix != null && fix.bIsFakeLocation && !device.allowFakeLocations())
			{
				this.app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", device.getFakeLocationMessage());
			}
			else if (StringExtensions.equals("--Please Select--", cbEventType.getSelectedString()) || cbEventType.getSelectedString() == null)
			{
				this.app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please select an event");
				cbEventType.requestFocus();
				bValidInput = false;
			}
			else if (createEventRegExp != null && createEventRegExp.match(tfReference.getText()) == null)
			{
				this.app.showOkDialog(ApplicationData.DIALOG_BARCODE_ERROR, null, "Invalid Reference", "MobileNvcfgSoundBarcodeScannerError", ApplicationData.ALERT_ERROR, - 1);
				tfReference.setText("");
			}
			else if (appData.isStopSelected())
			{
				if ((StringExtensions.equals("--None--", cbPiece.getSelectedString()) || cbPiece.getSelectedString() == null) && (StringExtensions.equals("--None--", cbOrderNumber.getSelectedString()) || cbOrderNumber.getSelectedString() == null))
				{
					this.app.showOkDialog(ApplicationData.DIALOG_SELECT_JOB, null, "Please select the job that this event applies to");
					cbOrderNumber.requestFocus();
					bValidInput = false;
				}
				else
				{
					// At a stop the event's reference is empty and the typed text becomes the
					// new-piece value. The note comes from the reason box in step mode unless
					// "--Other--" is chosen, and in normal mode whenever the reason box is
					// visible.
					System.String note = tfNote.getText();
					if (inStepMode())
					{
						if (!StringExtensions.equals("--Other--", cbEventReason.getSelectedString()))
						{
							note = cbEventReason.getSelectedString();
						}
					}
					else if (cbEventReason.isVisible())
					{
						note = cbEventReason.getSelectedString();
					}

					bSuccess = addEvent("", tfReference.getText(), note, eventRefSource);
				}
			}
			else
			{
				// Away from a stop, the typed or scanned text is the event reference itself, which
				// addEvent checks against the valid references.
				bSuccess = addEvent(tfReference.getText(), "", tfNote.getText(), eventRefSource);
			}
			
			if (bValidInput)
			{
				// The event type and piece type are read before the fields are reset, to look up
				// any supplemental form set up for this event.
				EventTypeItem eventType = getEventType(cbEventType);
				System.String selectedEventTypeID = eventType != null?eventType.eventTypeID:null;
				
				System.Object pieceObj = cbPiece.getSelectedObject();
				System.String selectedPieceTypeID = EcUtil.isInstanceOf(PieceItem.type, pieceObj)?((PieceItem) pieceObj).PieceTypeID:null;
				
				// With CreateEventTypeReset on, the default type is restored; otherwise step mode
				// goes back to the first event type entry.
				if (ParameterSet.getInt(ParameterSet.CreateEventTypeReset) > 0)
				{
					setDefaultEvent();
				}
				else if (inStepMode() && cbEventType.size() > 0)
				{
					cbEventType.setSelectedIndex(0);
				}
				if (cbPiece.size() > 0)
				{
					cbPiece.setSelectedIndex(0);
				}
				tfNote.setText("");
				tfReference.setText("");
				
				System.Object supplForm = SupplementalFormHandler.getConfig(SupplementalForm.TRIGGER_CREATE_EVENT, selectedEventTypeID, selectedPieceTypeID);
				// A supplemental form opens only after a successful event and when forms exist.
				// Otherwise step mode returns to step 0, and the normal form refocuses the
				// reference field.
				if (bSuccess && supplForm != null && SupplementalForm.vAllForms.size() > 0)
				{
					app.transitionState(StateMachine.SUPPLEMENTAL_FORM_STATE, supplForm);
				}
				else if (inStepMode())
				{
					step = 0;
					setStep();
				}
				else if (!inSimpleMode())
				{
					tfReference.requestFocus();
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// Scans are ignored in simple mode. While the new-container dialog is pending, the scan
		/// becomes a container name. Otherwise, outside step mode or at the last step, it fills the
		/// reference and is submitted as a scanned entry.
		/// </summary>
		public virtual bool onReadBarcode(System.String barcodeData)
		{
			bool bSuccess = false;
			if (!inSimpleMode())
			{
				if (bBarcodeScanIsNewContainer)
				{
					addNewContainer(barcodeData, true);
				}
				else if (!inStepMode() || step == LAST_STEP)
				{
					tfReference.setText(barcodeData);
					bSuccess = enterButtonPressed(true);
				}
			}
			return bSuccess;
		}
		
		/// <summary>
		/// At step 0 or outside step mode, discards pending photos and returns to the menu;
		/// otherwise moves back one step.
		/// </summary>
		public virtual bool btnBackPressed()
		{
			bool bSuccess = false;
			if (!inStepMode() || step == 0)
			{
				this.removeAllPhotos(true);
				
				bSuccess = true;
				app.transitionState(StateMachine.MENU_STATE);
			}
			else
			{
				step--;
				setStep();
			}
			return bSuccess;
		}
		
		/// <summary>
		/// In simple mode, once an event type is chosen, the form is submitted and the screen
		/// returns to the menu whatever the result. Outside step mode, or at the last step, Enter
		/// submits. Earlier steps need an event type before advancing one step.
		/// </summary>
		public virtual bool btnEnterPressed()
		{
			bool bSuccess = false;
			if (inSimpleMode())
			{
				if (StringExtensions.equals("--Please Select--", cbEventType.getSelectedString()) || cbEventType.getSelectedString() == null)
				{
					app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please select an event");
					cbEventType.requestFocus();
				}
				else
				{
					bSuccess = enterButtonPressed(false);
					app.transitionState(StateMachine.MENU_STATE);
				}
			}
			else if (!inStepMode() || step == LAST_STEP)
			{
				bSuccess = enterButtonPressed(false);
			}
			else if (StringExtensions.equals("--Please Select--", cbEventType.getSelectedString()) || cbEventType.getSelectedString() == null)
			{
				app.showOkDialog(ApplicationData.DIALOG_INPUT_REQUIRED, null, "Please select an event");
				cbEventType.requestFocus();
			}
			else
			{
				step++;
				setStep();
				bSuccess = true;
			}
			return bSuccess;
		}
		
		/// <summary>
		/// An entry from the validation list. For a container, vItems holds piece ValidReferences;
		/// for a piece, it holds event type ID strings that already have events. Routes, manifests
		/// and drivers stay empty unless the newer server format supplies them.
		/// </summary>
		protected class ValidReference
		{
			public static readonly System.Type type = typeof(ValidReference);
			
			public System.String reference = "";
			public int refType;
			public Vector vItems;

			public System.String routes = "";
			public System.String manifests = "";
			public System.String drivers = "";
			
			public ValidReference(System.String reference, int refType, Vector v)
			{
				this.reference = reference;
				this.refType = refType;
				vItems = v;
			}

			/// <summary>
			/// Both toString and ToString return the reference string.
			/// </summary>
			public System.String toString()
			{
				return reference;
			}
			
			public override System.String ToString()
			{
				return toString();
			}
		}
	}
}
