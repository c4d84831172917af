/*
 * Runs the add-piece screen for scanning pieces on, which uses the pickup settings, and scanning
 * off, which uses the delivery settings. The load methods fill the pickup stop, delivery stop,
 * piece type, package type and container choice boxes from appData.vJobStops and ParameterSet.
 * getUIValues and loadStateInput save and restore that screen state as one positional array.
 * enterButtonPressed runs the GPS, container, piece-type and quantity checks, then dispatches by
 * promptMode. setSelectedDL(bool) reads a ship-to code out of the piece reference to pick the
 * delivery stop, and addPiece builds the PieceItem and attaches it to a job stop. Several paths
 * resume only inside dialog button listeners, and the instance flags below carry state between
 * those callbacks.
 */
namespace com.almevan.mobile.data {
	using System;
	using com.almevan.compatibility.java;
    using com.almevan.mobile.ui;
	
	public class AddPieceHandler : ScanOnOffHandler {
        /// <summary>
        /// addNewContainer compares this text, ignoring case, with the pattern of the new-container
        /// regular expression. When they are equal, a typed name that fails the match is confirmed
        /// by a second entry instead of being rejected.
        /// </summary>
        public const string NEW_CONTAINER_DOUBLE_ENTRY = "double entry";

        /// <summary>
        /// Each entry's object is an Integer index into appData.vJobStops; addPiece reads it in
        /// scan-on mode.
        /// </summary>
        public IChoiceBox cbJobStopPU;
        /// <summary>
        /// In scan-off mode each entry holds an Integer index into vJobStops. In scan-on mode each
        /// entry is an EcListItem whose intData is the vJobStops index and whose objData is the
        /// matching cbJobStopPU index.
        /// </summary>
        public IChoiceBox cbJobStopDL;
        /// <summary>
        /// Holds package descriptions in the order of getPackageTypes(), because addPiece maps the
        /// selected index straight back into that vector.
        /// </summary>
        public IChoiceBox cbPackageType;
        /// <summary>
        /// Index 0 is always "--None--"; when containers are enabled, index 1 is "--New--" and
        /// existing container references follow.
        /// </summary>
        public IChoiceBox cbContainer;
        public ITextField tfPieceAlias;

        public static string AUTOGEN_STRING { get {
            return " [auto-generated]";
        } }

        /// <summary>
        /// Set while the ask-add-piece dialog is up; cleared by its No path and after a Yes adds
        /// the piece.
        /// </summary>
        public bool bDisplayingDialog = false;

        /// <summary>
        /// Piece reference text at the end of the last setSelectedDL(bool) call; the no-match
        /// warnings appear only when the new reference differs from it.
        /// </summary>
        public string previousPieceReference = "";
        /// <summary>
        /// Set when setSelectedDL(bool) picked the delivery stop from a ship-to match; while it is
        /// set, showSelectDeliveryDialog does not ask for a stop.
        /// </summary>
        public bool bDlWasAutomaticallySelected = false;
        
        /// <summary>
        /// True while the "Enter New Container" dialog is open; the dialog's OK and Cancel and
        /// addNewContainer each clear it.
        /// </summary>
        public bool bBarcodeScanIsNewContainer = false;
        /// <summary>
        /// Selection that cbContainer returns to when a new container is cancelled, empty or
        /// rejected.
        /// </summary>
        public int previousContainerIndex = 0;

		public AddPieceHandler(IApplication app, IUI ui, int scanMode, int promptMode) : base(app, ui, scanMode, promptMode) {}
		
		/// <summary>
		/// Accepts two shapes: a string array holding [reference, from-scanner flag], or the object
		/// array laid out by getUIValues. Each slot is applied only if present.
		/// </summary>
		public override void loadStateInput(object stateInput) {
			if(stateInput != null) {
				if(EcUtil.isInstanceOf(Types.StringArray_t, stateInput)) {
					String[] stateInputStr = (String[])stateInput;
					int count = EcUtil.arrayLength(stateInputStr);
					if(count > 0 && tfPieceReference != null) {
						tfPieceReference.setText((String)stateInputStr[0]);
					}
					if(count > 1) {
						bFromBarcodeScanner = EcUtil.parseBoolean(stateInputStr[1]);
					}
				} else if(EcUtil.isInstanceOf(Types.ObjectArray_t, stateInput)) {
					// Slot layout: 0 scanner flag, 1 to 5 choice-box indexes, 6 alias, 7
					// reference, 8 quantity, 9 to 11 more choice-box indexes. Text slots are
					// skipped when the value is not a string or the field is absent.
					object[] inputs = (object[])stateInput;
					int count = EcUtil.arrayLength(inputs);
					if(count > 0) {
						// A non-Boolean first slot leaves bFromBarcodeScanner unchanged.
						if(EcUtil.isInstanceOf(Types.Boolean_t, inputs[0])) {
							bFromBarcodeScanner = ((bool)inputs[0]).booleanValue();
						}
					}
					if(count > 1) { setChoiceboxIndex(cbJobStopPU, inputs[1]); }
					if(count > 2) { setChoiceboxIndex(cbJobStopDL, inputs[2]); }
					if(count > 3) { setChoiceboxIndex(cbPieceType, inputs[3]); }
					if(count > 4) { setChoiceboxIndex(cbPackageType, inputs[4]); }
					if(count > 5) { setChoiceboxIndex(cbContainer, inputs[5]); }
					if(count > 6 && EcUtil.isInstanceOf(Types.String_t, inputs[6]) && tfPieceAlias != null) {
						tfPieceAlias.setText((String)inputs[6]);
					}
					if(count > 7 && EcUtil.isInstanceOf(Types.String_t, inputs[7]) && tfPieceReference != null) {
						tfPieceReference.setText((String)inputs[7]);
					}
					if(count > 8 && EcUtil.isInstanceOf(Types.String_t, inputs[8]) && tfPieceQuantity != null) {
						tfPieceQuantity.setText((String)inputs[8]);
					}
					if(count > 9) { setChoiceboxIndex(cbEventType, inputs[9]); }
					if(count > 10) { setChoiceboxIndex(cbScanned, inputs[10]); }
					if(count > 11) { setChoiceboxIndex(cbMissingPieces, inputs[11]); }
				}
			}
            // Runs even when stateInput is null, so the reference hash is rebuilt on every load.
            hashPieceReferences();
		}
		
		/// <summary>
		/// Order must stay in step with the object-array branch of loadStateInput. Missing choice
		/// boxes yield null and missing text fields yield "".
		/// </summary>
		public override object[] getUIValues() {
			return new Object[]{
				bFromBarcodeScanner ? (object)true : (object)false,
				cbJobStopPU != null ? (object) new Integer(cbJobStopPU.getSelectedIndex()) : (object) null,
				cbJobStopDL != null ? (object) new Integer(cbJobStopDL.getSelectedIndex()) : (object) null,
				cbPieceType != null ? (object) new Integer(cbPieceType.getSelectedIndex()) : (object) null,
				cbPackageType != null ? (object) new Integer(cbPackageType.getSelectedIndex()) : (object) null,
				cbContainer != null ? (object) new Integer(cbContainer.getSelectedIndex()) : (object) null,
				tfPieceAlias != null ? tfPieceAlias.getText() : "",
				tfPieceReference != null ? tfPieceReference.getText() : "",
				tfPieceQuantity != null ? tfPieceQuantity.getText() : "",
				cbEventType != null ? (object) new Integer(cbEventType.getSelectedIndex()) : (object) null,
				cbScanned != null ? (object) new Integer(cbScanned.getSelectedIndex()) : (object) null,
				cbMissingPieces != null ? (object) new Integer(cbMissingPieces.getSelectedIndex()) : (object) null
			};
		}
		
		/// <summary>
		/// Clears and refills cbPieceType, and leaves it empty when getPieceTypeConfig() is 0 or
		/// less. The default is the entry whose PieceTypeID equals the PieceType parameter; if
		/// several match, the last one stays selected.
		/// </summary>
		public virtual void loadPieceType() {
			cbPieceType.deleteAll();
			int iPieceTypeConfig = getPieceTypeConfig();
			if(iPieceTypeConfig > 0) {
				// Int32.MinValue marks that no stop-specific piece type group was found.
				int pieceTypeGroupID = Int32.MinValue;
				if(scanMode == MODE_SCAN_ON) {
					// Only in scan-on mode: uses the group of the first job stop at the current
					// stop whose pieceTypeGroupID is positive.
					for(int i = 0; i < this.appData.vJobStops.size(); ++i) {
						JobStopItem item = (JobStopItem) this.appData.vJobStops.elementAt(i);
						if(item.vStopIndex == this.appData.iStopIndex && item.pieceTypeGroupID > 0) {
							pieceTypeGroupID = item.pieceTypeGroupID;
							break;
						}
					}
				}
				Vector pieceTypes = null;
				if(pieceTypeGroupID != Int32.MinValue) {
					pieceTypes = ParameterSet.getPieceTypes(pieceTypeGroupID, true);
				} else {
					pieceTypes = ParameterSet.getCurrent().getPieceTypes();
				}
				String defaultPieceTypeID = ParameterSet.get(ParameterSet.PieceType);
				bool bDefaultFound = false;
				for(int i = 0; i < pieceTypes.size(); ++i) {
					PieceTypeItem pieceType = (PieceTypeItem) pieceTypes.elementAt(i);
					cbPieceType.append(pieceType);
					if(StringExtensions.equals(defaultPieceTypeID, pieceType.PieceTypeID)) {
						cbPieceType.setSelectedIndex(i);
						bDefaultFound = true;
					}
				}
				// No default found: config 2 inserts a placeholder and selects it; with a group
				// list, the first type is selected; otherwise the selection is left to the choice
				// box.
				if(!bDefaultFound) {
					if(iPieceTypeConfig == 2) {
						// The placeholder is a plain string, not a PieceTypeItem, so addPiece
						// takes no type from it and falls back to the PieceType parameter.
						cbPieceType.insert(0, "--Please Select--");
						cbPieceType.setSelectedIndex(0);
					} else if(pieceTypeGroupID != Int32.MinValue) {
						if(cbPieceType.size() > 0) {
							cbPieceType.setSelectedIndex(0);
						}
					}
				}
			}
		}
		
		public virtual void loadPackageType() {
			cbPackageType.deleteAll();
            // The list is filled only when the display setting for the current mode equals exactly
            // 1; otherwise the box stays empty and addPiece uses the PackageType parameter.
            if((ParameterSet.getInt(ParameterSet.DisplayPackageTypePU) == 1 && scanMode == MODE_SCAN_ON) || (ParameterSet.getInt(ParameterSet.DisplayPackageTypeDL) == 1 && scanMode == MODE_SCAN_OFF)) {
				String defaultPackageTypeID = ParameterSet.get(ParameterSet.PackageType);
				Vector packageTypes = ParameterSet.getCurrent().getPackageTypes();
				for(int i = 0; i < packageTypes.size(); ++i) {
					PackageTypeItem packageType = (PackageTypeItem) packageTypes.elementAt(i);
					cbPackageType.append(packageType.Description);
					if(StringExtensions.equals(defaultPackageTypeID, packageType.PackageTypeID)) {
						cbPackageType.setSelectedIndex(i);
					}
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the container list and always ends with "--None--" selected. With setting 1 it
		/// lists containers of pieces on job stops at the current stop; with setting 2 it lists
		/// those of every job stop. Example: pieces with references "C1", "C1" and "" give
		/// --None--, --New--, C1.
		/// </summary>
		public virtual void loadContainer() {
			cbContainer.deleteAll();
			cbContainer.append("--None--");
			int requireContainer = 0;
            // Any other scan mode keeps requireContainer at 0, so only "--None--" is listed.
            switch(scanMode) {
                case MODE_SCAN_ON:
    				requireContainer = ParameterSet.getInt(ParameterSet.DisplayContainerPickup);
                    break;
                case MODE_SCAN_OFF:
                    requireContainer = ParameterSet.getInt(ParameterSet.DisplayContainerDelivery);
                    break;
            }
			if(requireContainer > 0)
			{
				cbContainer.append("--New--");
				// Ensures each container reference is listed once; empty references are skipped.
				Hashtable found = new Hashtable();
				for(int i = 0; i < this.appData.vJobStops.size(); ++i) {
					JobStopItem item = (JobStopItem) this.appData.vJobStops.elementAt(i);
					if(item.vStopIndex == this.appData.iStopIndex || requireContainer == 2) {
						for(int j = 0; j < item.vPieces.size(); ++j) {
							PieceItem pi = (PieceItem) item.vPieces.elementAt(j);
							if(pi.ContainerReference.length() > 0 && !found.containsKey(pi.ContainerReference)) {
								found.put(pi.ContainerReference,pi.ContainerReference);
								cbContainer.append(pi.ContainerReference);
							}
						}
					}
				}
				found.clear();
			}
			cbContainer.setSelectedIndex(0);
		}
		
		/// <summary>
		/// True only when the container display setting for the current mode is positive and
		/// promptMode is one of the three match-and-add modes.
		/// </summary>
		public override bool showContainer() {
			bool bShowContainer = false;
            if((ParameterSet.getInt(ParameterSet.DisplayContainerPickup) > 0 && scanMode == MODE_SCAN_ON) || (ParameterSet.getInt(ParameterSet.DisplayContainerDelivery) > 0 && scanMode == MODE_SCAN_OFF)) {
    			switch(promptMode) {
    				case PROMPT_MODE_MATCH_ASK_ADD:
    				case PROMPT_MODE_MATCH_AUTO_ADD:
    				case PROMPT_MODE_MATCH_ALWAYS_ADD:
    					bShowContainer = true;
    					break;
    				default:
    					bShowContainer = false;
    					break;
    			}
            }
			return bShowContainer;
		}
		
		/// <summary>
		/// Returns null when the box is absent or hidden. Otherwise it returns the selected text,
		/// which can be a "--None--" or "--New--" placeholder that enterButtonPressed treats as no
		/// container.
		/// </summary>
		public override string getSelectedContainer() {
			String sResult = null;
			if(this.cbContainer != null && showContainer()) {
				sResult = cbContainer.getSelectedString();
			}
			return sResult;
		}
		
		/// <summary>
		/// Acts only when containers are shown and "--New--" is selected. It opens an edit dialog
		/// whose OK hands the text to addNewContainer as typed input, and whose Cancel restores
		/// previousContainerIndex. A non-null scanPressed adds a Scan button wired to that
		/// listener.
		/// </summary>
		public virtual void newContainerSelected(ButtonListener scanPressed) {
			if(showContainer() && StringExtensions.equals("--New--", cbContainer.getSelectedString())) {
                ButtonListener okListener = new ButtonListener(delegate(
                    object data
                ) {
                    bBarcodeScanIsNewContainer = false;
                    // With non-string data the flag is cleared but nothing else changes, so the
                    // box keeps "--New--" selected.
                    if(EcUtil.isInstanceOf(Types.String_t, data)) {
                        String newContainer = EcUtil.trimBarcodeSuffixes((String)data);
                        addNewContainer(newContainer, false);
                    }
                });
                ButtonListener cancelListener = new ButtonListener(delegate(
                    Object data
                ) {
                    bBarcodeScanIsNewContainer = false;
                    cbContainer.setSelectedIndex(previousContainerIndex);
                });
                // Set before the dialog opens so the flag is true for as long as the dialog is
                // shown.
                bBarcodeScanIsNewContainer = true;
                if(scanPressed == null) {
				    app.showDialog(
                        ApplicationData.DIALOG_EDIT,
                        null,
                        "Enter New Container",
                        new ButtonSpec.Ok(okListener),
                        new ButtonSpec.Cancel(cancelListener)
                    );
                } else {
                    app.showDialog(
                        ApplicationData.DIALOG_EDIT,
                        null,
                        "Enter New Container",
                        new ButtonSpec.Ok(okListener),
                        new ButtonSpec.Cancel(cancelListener),
                        new ButtonSpec("Scan", scanPressed),
                        "",
                        null,
                        ApplicationData.ALERT_NONE,
                        -1
                    );
                }
			}
		}

        /// <summary>
        /// Null or empty input restores the previous selection. A name that the configured
        /// expression matches, or any name when no expression is set, is trimmed, appended and
        /// selected. Failing names are rejected, or with the double-entry pattern confirmed by a
        /// second entry.
        /// </summary>
        public virtual void addNewContainer(String containerName, bool bFromScanner) {
            bBarcodeScanIsNewContainer = false;
            if(EcUtil.isNullEmpty(containerName)) {
                cbContainer.setSelectedIndex(previousContainerIndex);
                return;
            }

            /* Only supporting a first entry that is out of character-set validation, and then optional double-entry */

            IRegularExpression newContainerRegExp = ParameterSet.getCurrent().getNewContainerRegExp();
            // A null match means the name failed the expression.
            if(newContainerRegExp == null || newContainerRegExp.match(containerName) != null) {
                // Only this path trims the name; the double-entry paths append the text as given,
                // so "C1 " is stored as "C1" here only.
                int idx = cbContainer.append(StringExtensions.trim(containerName), null);
                cbContainer.setSelectedIndex(idx);

            } else {
                // The pattern text itself is still matched against the name first; only names that
                // fail it reach the double-entry handling.
                if(StringExtensions.equalsIgnoreCase(NEW_CONTAINER_DOUBLE_ENTRY, newContainerRegExp.getPattern())) {
                    // Scanned names skip the second entry and are added directly.
                    if(bFromScanner) {
                        int idx = cbContainer.append(containerName, null);
                        cbContainer.setSelectedIndex(idx);

                    } else {
                        ButtonListener okListener = new ButtonListener(delegate(
                            object data
                        ) {
                            int idx = previousContainerIndex;
                            if(EcUtil.isInstanceOf(Types.String_t, data)) {
                                String validationEntry = EcUtil.trimBarcodeSuffixes((String)data);
                                // The case-sensitive comparison is against the untrimmed first
                                // entry, so "c1" does not confirm "C1".
                                if(StringExtensions.equals(containerName, validationEntry)) {
                                    idx = cbContainer.append(containerName, null);
                                } else {
                                    app.showOkDialog(ApplicationData.DIALOG_INVALID_CONTAINER, "Container NOT added",
                                                 "Container values do not match", "", ApplicationData.ALERT_WARNING, -1);
                                }
                            }
                            // idx is still previousContainerIndex unless both entries were equal,
                            // so a mismatch or non-string data returns to the earlier choice.
                            cbContainer.setSelectedIndex(idx);
                        });
                        ButtonListener cancelListener = new ButtonListener(delegate(
                            Object data
                        ) {
                            cbContainer.setSelectedIndex(previousContainerIndex);
                        });
                        app.showDialog(ApplicationData.DIALOG_EDIT2, "Validate Container",
                                       "Re-enter Container", new ButtonSpec.Ok(okListener),
                                       new ButtonSpec.Cancel(cancelListener), "");
                    }
                } else {
                    // Any other pattern that fails rejects the name outright.
                    app.showOkDialog(ApplicationData.DIALOG_INVALID_CONTAINER, "Invalid Container",
                                 containerName + " is not a valid container value");
                    cbContainer.setSelectedIndex(previousContainerIndex);
                }
            }
        }
		
		public virtual void loadJobStopPUAndDL() {
			if(scanMode == MODE_SCAN_ON) {
				loadJobStopPUAndDL_ScanOn();
			} else {
				loadJobStopPUAndDL_ScanOff();
			}
		}
		
		/// <summary>
		/// Scan off leaves cbJobStopPU empty. cbJobStopDL gets every job stop at the current stop,
		/// each keyed by its Integer vJobStops index, and the first is selected.
		/// </summary>
		private void loadJobStopPUAndDL_ScanOff() {
			cbJobStopPU.deleteAll();
			cbJobStopDL.deleteAll();
            for(int i = 0; i < appData.vJobStops.size(); ++i) {
                JobStopItem item = (JobStopItem) appData.vJobStops.elementAt(i);
                if(item.vStopIndex == appData.iStopIndex) {
                    cbJobStopDL.append(item.getName(), new Integer(i));
                }
            }
            if(cbJobStopDL.size() > 0) {
                cbJobStopDL.setSelectedIndex(0);
            }
		}
		
		/// <summary>
		/// Each job stop at the current stop becomes a pickup entry. Every other job stop of the
		/// same JobID with StopType "D" or "B" becomes a delivery EcListItem that points to its
		/// vJobStops index and back to that pickup entry. The last delivery entry is selected.
		/// </summary>
		private void loadJobStopPUAndDL_ScanOn() {
			cbJobStopPU.deleteAll();
			cbJobStopDL.deleteAll();
			for(int idx = 0; idx < appData.vJobStops.size(); ++idx) {
				JobStopItem item = (JobStopItem) appData.vJobStops.elementAt(idx);
				if(item.vStopIndex == appData.iStopIndex) {
					int idx_PU = cbJobStopPU.append(
						item.getName(),
						new Integer(idx)
					);
                    // Inner scan covers all job stops, including those at other stops, because
                    // deliveries for this job can lie anywhere in vJobStops.
                    for(int j = 0; j < appData.vJobStops.size(); ++j) {
                        JobStopItem jobStopItem = (JobStopItem) appData.vJobStops.elementAt(j);
                        if(j != idx && StringExtensions.equals(jobStopItem.JobID, item.JobID)) {
                            if(StringExtensions.equals(jobStopItem.StopType, "D") || StringExtensions.equals(jobStopItem.StopType, "B")) {
                                String[] dlText = new String[]{
                                    jobStopItem.getName(),
                                    null,
                                    null
                                };
                                // With a Room, the name gets a trailing comma and the room goes in
                                // the second text part.
                                if(jobStopItem.Room.length() > 0) {
                                    switch(app.getPlatform()) {
                                        case ApplicationData.MIDP:
                                        case ApplicationData.WINDOWS_MOBILE:
                                            // On MIDP and WINDOWS_MOBILE the name is cut to 12
                                            // characters before the room is added; "Warehouse
                                            // Receiving" becomes "Warehouse Re,".
                                            dlText[0] = dlText[0].substring(0, com.almevan.compatibility.java.Math.min(dlText[0].length(), 12));
                                            break;
                                        default:
                                            break;
                                    }
                                    dlText[0] = dlText[0] + ",";
                                    dlText[1] = jobStopItem.Room;
                                }
                                // Runs before the append, so the new entry is compared with every
                                // earlier one. When names match ignoring case, both get the
                                // customer name in parentheses; the earlier entry is labelled only
                                // once.
                                for(int k = 0; k < cbJobStopDL.size(); ++k) {
                                    EcListItem listItem = (EcListItem) cbJobStopDL.getObject(k);
                                    if(StringExtensions.equalsIgnoreCase(dlText[0], listItem.text[0])) {
                                        dlText[2] = "(" + jobStopItem.CustomerName + ")";
                                        if(listItem.text[2] == null) {
                                            listItem.text[2] = "(" + ((JobStopItem) appData.vJobStops.elementAt(listItem.intData)).CustomerName + ")";
                                        }
                                    }
                                }
								// objData carries idx_PU, which setSelectedPU uses to keep the
								// pickup box in step with the delivery box.
								cbJobStopDL.append(new EcListItem(
									dlText,
									j,
									new Integer(idx_PU)
								));
                            }
                        }
                    }
				}
			}
            cbJobStopPU.setSelectedIndex(0);
            if(cbJobStopDL.size() > 0) {
                // The last delivery entry is the default, the same index setSelectedDL(bool) falls
                // back to on reset.
                cbJobStopDL.setSelectedIndex(cbJobStopDL.size() - 1);
            }
		}
		
		/// <summary>
		/// Does nothing when cbEventType is absent.
		/// </summary>
		public virtual void loadEventTypes(bool bAddItemNone) {
			if(cbEventType != null) {
				this.getCreateEventHandler().loadEventTypes(cbEventType, false, bAddItemNone);
			}
		}
		
		/// <summary>
		/// Selects the pickup entry whose index is stored in the selected delivery EcListItem's
		/// objData. Only EcListItem entries carry that link.
		/// </summary>
		public virtual void setSelectedPU() {
			if(this.cbJobStopPU != null && this.cbJobStopDL != null) {
				object selectedObject = this.cbJobStopDL.getSelectedObject();
				if(EcUtil.isInstanceOf(EcListItem.type, selectedObject)) {
					EcListItem listItem = (EcListItem)selectedObject;
					if(EcUtil.isInstanceOf(Types.Integer_t, listItem.objData)) {
						int pickupStopIndex = ((Integer)listItem.objData).intValue();
						if(this.cbJobStopPU.getSelectedIndex() != pickupStopIndex) {
							this.cbJobStopPU.setSelectedIndex(pickupStopIndex);
						}
					}
				}
			}
		}

		/// <summary>
		/// Reads a ship-to code from the reference using the first rule that applies, then selects
		/// the delivery stop with that code. Returns false when the caller should stop: a "./"
		/// command was consumed, a required match is missing, or the user must pick a stop.
		/// </summary>
		protected override bool setSelectedDL(bool bResetToDefault) {
			bool bContinue = true;
			String sCustomerShipToCode = "";
			bool bSearchForCustomerShipTo = true;
			this.bDlWasAutomaticallySelected = false;
			String sPieceReference = this.tfPieceReference.getText();
            IRegularExpression shiptoRegExp = ParameterSet.getCurrent().getShiptoRegExp();
			// "./" in scan-on mode is a stop-selection command; for example "./1234" searches for
			// "1234".
			if(scanMode == MODE_SCAN_ON && sPieceReference.startsWith("./")) {
				sCustomerShipToCode = sPieceReference.substring(2);
			} else if(shiptoRegExp != null) {
				// A configured ShiptoRegExp takes precedence over the "CX" and "TL" forms;
				// submatch 1 is the code.
				IRegularExpressionMatch match = shiptoRegExp.match(sPieceReference);
				if(match != null) {
					String sMatch = match.getSubMatch(1);
					if(sMatch != null) {
						sCustomerShipToCode = sMatch;
					}
				}
			} else if(sPieceReference.startsWith("CX")) {
				// "CXab+D1234+I9" yields "1234". Both markers must be found after position 0 of
				// the text they are searched in, so an empty code between them is rejected.
				String s = sPieceReference;
				int index = s.indexOf("+D");
				if(index > 0) {
					s = s.substring(index + 2);
					index = s.indexOf("+I");
					if(index > 0) {
						sCustomerShipToCode = s.substring(0, index);
					}
				}
			} else if(sPieceReference.startsWith("TL")) {
				// "TL567$x" yields "567". A "$" at index 2 or earlier yields no code, which
				// findCustomerShipToCode treats as no match.
				String s = sPieceReference;
				int index = s.indexOf("$");
				if(index > 2) {
					sCustomerShipToCode = s.substring(2,index);
				}
			} else {
				bSearchForCustomerShipTo = false;
			}
			// Any reference that did not fit a rule skips the search and can only reset to the
			// default stop.
			if(bSearchForCustomerShipTo) {
				int index_DL = findCustomerShipToCode(sCustomerShipToCode);
				if(index_DL >= 0) {
					// Remembered so the user is told only when the match moves the selection.
					int currentIndex = this.cbJobStopDL.getSelectedIndex();
					this.setSelectedDL(index_DL);
					this.bDlWasAutomaticallySelected = true;
					// The "./" command only picks a stop: the reference is cleared and no piece is
					// added.
					if(sPieceReference.startsWith("./")) {
						clearReference();
						if(currentIndex != index_DL) {
							String sMsg = "A different delivery stop has been automatically selected.";
                            app.showOkDialog(ApplicationData.DIALOG_DIFF_DL_STOP_SELECTED, null, sMsg);
						}
						bContinue = false;
					}
				} else if(!StringExtensions.equals(sPieceReference, this.previousPieceReference)) {
				    // With RequireShiptoMatch equal to 1, an unmatched new reference is refused
				    // and cleared.
				    if(ParameterSet.getInt(ParameterSet.RequireShiptoMatch) == 1) {
						String sMsg = "No matching ShipTo code found.  Piece will NOT be added.";
                        app.showOkDialog(ApplicationData.DIALOG_NO_MATCHING_SHIPTO, null, sMsg);
						clearReference();
						bContinue = false;
					} else if(ParameterSet.getInt(ParameterSet.AddPickupPieceToAllDeliveryStops) != 1) { 
						// Asks the user to choose, unless the piece goes to every delivery stop
						// anyway.
						String sMsg = "No matching ShipTo code found.  Please select the correct delivery stop.";
                        app.showOkDialog(ApplicationData.DIALOG_NO_MATCHING_SHIPTO, null, sMsg);
						Integer index_PU = (Integer)this.cbJobStopPU.getSelectedObject();
						JobStopItem currentJobStop = index_PU != null ? (JobStopItem)this.appData.vJobStops.elementAt(index_PU.intValue()) : null;
						JobInfo job = currentJobStop != null ? this.appData.getJob(currentJobStop.JobID) : null;
						if(job != null) {
							// When the selected pickup job stop is not the job's first stop, the
							// delivery box moves to its last entry.
							JobStopInfo firstJobStop = job.getFirstJobStop(this.appData);
							if(!StringExtensions.equals(currentJobStop.JobStopID, firstJobStop.JobStopID)) {
								this.cbJobStopDL.setSelectedIndex(this.cbJobStopDL.size()-1);
							}
						}
						this.cbJobStopDL.requestFocus();
						bContinue = false;
					}
				} else {
					// Repeated reference, so no warning is shown and at most the default stop is
					// restored.
					if(bResetToDefault) {
						setSelectedDL(this.cbJobStopDL.size() - 1);
					}
				}
			} else {
				if(bResetToDefault) {
					setSelectedDL(this.cbJobStopDL.size() - 1);
				}
			}
			// Read again rather than reusing sPieceReference, so a reference cleared above is
			// stored in its cleared form.
			this.previousPieceReference = this.tfPieceReference.getText();
			return bContinue;
		}
		
		protected virtual void setSelectedDL(int index) {
			// Out-of-range indexes are ignored, including -1 from a failed search and size()-1 on
			// an empty list.
			if(0 <= index && index < this.cbJobStopDL.size()) {
				int current = cbJobStopDL.getSelectedIndex();
				this.cbJobStopDL.setSelectedIndex(index);
				// A real change turns off bAutoAdd, so auto-add mode asks again for the next stop.
				if(current != index) {
					this.bAutoAdd = false;
				}
				// Scan-on mode keeps the pickup box matched to the chosen delivery.
				if(this.scanMode == MODE_SCAN_ON) {
					setSelectedPU();
				}
			}
		}
		
		/// <summary>
		/// Returns the cbJobStopDL index of the first entry whose job stop carries the code, or -1
		/// for an empty code or no match. Entries whose object is neither EcListItem nor Integer,
		/// or whose index is outside vJobStops, are skipped.
		/// </summary>
		protected virtual int findCustomerShipToCode(String customerShipToCode) {
			int result = -1;
			if(customerShipToCode.length() > 0) {
				IRegularExpression shiptoRegExpDL = ParameterSet.getCurrent().getShiptoRegExpDL();
				for(int i = 0; i < this.cbJobStopDL.size(); ++i) {
					int intDataIndex = -1;
					object objectAtIndex = this.cbJobStopDL.getObject(i);
					if(EcUtil.isInstanceOf(EcListItem.type, objectAtIndex)) {
						EcListItem listItem = (EcListItem)objectAtIndex;
						intDataIndex = listItem.intData;
					} else if(EcUtil.isInstanceOf(Types.Integer_t, objectAtIndex)) {
				    	intDataIndex = ((Integer)objectAtIndex).intValue();
					}
					if(0 <= intDataIndex && intDataIndex < this.appData.vJobStops.size()) {
						JobStopItem checkItem = (JobStopItem)this.appData.vJobStops.elementAt(intDataIndex);
						// Without ShiptoRegExpDL the stop's code must equal the search code
						// exactly.
						if(shiptoRegExpDL == null) {
						    if(!StringExtensions.equals(checkItem.CustomerShipToCode, customerShipToCode)) {
							    continue;
						    }
    						result = i;
						    break;
                        } else {
                            // With ShiptoRegExpDL, submatch 1 of the stop's own code is compared
                            // instead.
                            IRegularExpressionMatch match = shiptoRegExpDL.match(checkItem.CustomerShipToCode);
                            if(match != null) {
                                String sMatch = match.getSubMatch(1);
                                if(sMatch != null && StringExtensions.equals(sMatch, customerShipToCode)) {
                                    result = i;
                                    break;
                                }
                            }
                        }
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Clears the alias as well as the base fields.
		/// </summary>
		protected override void clearReference() {
			base.clearReference();
			if(this.tfPieceAlias != null) {
				this.tfPieceAlias.setText("");
			}
		}
		
		public virtual void enterButtonPressed(bool bFromBarcodeScanner) {
			/* Check for fake GPS locations */
            GPSFix gpsLocation = this.app.getDevice().getGPS() != null ? this.app.getDevice().getGPS().getLastKnownLocation() : null;
            // A fake GPS fix blocks entry unless the GPS allows fake locations.
            if(gpsLocation != null && gpsLocation.bIsFakeLocation && !this.app.getDevice().getGPS().allowFakeLocations()) {
                this.app.showOkDialog(ApplicationData.DIALOG_ENABLE_GPS, "Fake GPS detected", this.app.getDevice().getGPS().getFakeLocationMessage());
				return;
			}

			// An empty reference does nothing.
			if(!EcUtil.isNullEmpty(tfPieceReference.getText())) {
				if(bFromBarcodeScanner) {
					// Remembered so that a later manual enter with the same text still counts as a
					// scan.
					currentBarcodeScan = tfPieceReference.getText();
				}
				/* Container check */
				bool bCheckContainer = false;
                // The container requirement applies only while the container box is shown.
                if(showContainer()) {
                    switch(scanMode) {
                        case MODE_SCAN_ON:
                            bCheckContainer = ParameterSet.getInt(ParameterSet.RequireContainerPickup) > 0;
                            break;
                        case MODE_SCAN_OFF:
                            bCheckContainer = ParameterSet.getInt(ParameterSet.RequireContainerDelivery) > 0;
                            break;
                    }
                }
				if(bCheckContainer) {
					String sContainer = getSelectedContainer();
					if(sContainer != null) {
						sContainer = StringExtensions.trim(sContainer);
						// The "--None--" and "--New--" placeholders and blank text count as no
						// container.
						if(sContainer.length() > 0 && !StringExtensions.equals(sContainer, "--None--")  && !StringExtensions.equals(sContainer, "--New--")) {
							bCheckContainer = false;
						}
					}
				}
				if(bCheckContainer) {
                    app.showOkDialog(ApplicationData.DIALOG_CONTAINER_REQUIRED,
                        "Container Required", "You must select a container");
                    return;
                }
				/* End of Containter check */
				
				if(!checkPieceType()) {
					return;
				}

				if(this.checkPieceQuantity()) {
					// Locks on the reference field object while dispatching.
					lock(this.tfPieceReference) {
						// Text unchanged since the last scan is treated as scanned, even when
						// enter was pressed by hand.
						if(!EcUtil.isNullEmpty(this.currentBarcodeScan)) {
							if(StringExtensions.equals(this.currentBarcodeScan, this.tfPieceReference.getText())) {
								bFromBarcodeScanner = true;
							}
						}
						bDlWasAutomaticallySelected = false;
						object args;
						switch(this.promptMode) {
							// Match-only mode adds the piece, then returns to the scan-match state
							// when scanned or to the menu when typed.
							case PROMPT_MODE_MATCH:
								this.addPiece(false, bFromBarcodeScanner);
								if(bFromBarcodeScanner) {
									args = new int[]{scanMode, promptMode};
									this.app.transitionState(StateMachine.SCAN_MATCH_STATE, args);
								} else {
									this.app.transitionState(StateMachine.MENU_STATE);
								}
								break;
							// These modes leave the rest to processScanOnOff.
							case PROMPT_MODE_ADD:
                            case PROMPT_MODE_CREATE:
                                processScanOnOff(bFromBarcodeScanner);
								/* break out, waiting for button press */
								break;
							// Match-and-add modes first check for the piece-count shortcut.
							case PROMPT_MODE_MATCH_ASK_ADD:
							case PROMPT_MODE_MATCH_AUTO_ADD:
							case PROMPT_MODE_MATCH_ALWAYS_ADD:
								this.interpretPieceReference(bFromBarcodeScanner);
								break;
							// Unknown modes only refocus the reference field.
							default:
								if(this.tfPieceReference != null) {
									this.tfPieceReference.requestFocus();
								}
								break;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// With AutoGeneratePieces set, a short number from 1 to 999 is a piece count:
		/// mode 1 uses the number, mode 2 one piece matched by its Pieces value. Example: "12" in
		/// mode 1 adds or marks 12 pieces. Anything else goes through normal scan processing.
		/// </summary>
		public virtual void interpretPieceReference(bool bFromBarcodeScanner) {
			// Stays 0 unless the shortcut applies; 0 sends the text through normal scan
			// processing.
			int numberOfPieces = 0;
			String sCurrentReference = this.tfPieceReference.getText();
			if(ParameterSet.getInt(ParameterSet.AutoGeneratePieces) > 0) {
				int typedCount = 0;
				// Only references shorter than 4 characters after trimming are parsed; a parse
				// failure gives 0.
				if(sCurrentReference.trim().length() < 4) {
					try {
						typedCount = Integer.parseInt(sCurrentReference);
					} catch(NumberFormatException) {
						typedCount = 0;
					}
				}
				// Zero and negative counts such as "-5" fall outside the range and are treated as
				// references.
				if(1 <= typedCount && typedCount < 1000) {
					switch(ParameterSet.getInt(ParameterSet.AutoGeneratePieces)) {
						case 1:
							/* Match exactly piece count of 1 to 999 */
							numberOfPieces = typedCount;
							break;
						case 2:
							/* Treat as simple piece count */
							numberOfPieces = 1;
							break;
						default:
							break;
					}
				}
			}
			if(numberOfPieces > 0) {
				if(this.scanMode == MODE_SCAN_ON) {
					/* Add pieces on stop */
					for(int i = 0; i < numberOfPieces; ++i) {
						// Each call builds a reference from the stop's piece count at that moment.
						this.addPiece(true, false);
					}
				} else if(this.scanMode == MODE_SCAN_OFF) {
					/* Get pieces off airbill */
					for(int i = 0, countFound = 0; i < this.appData.vJobStops.size() && countFound < numberOfPieces; ++i) {
						JobStopItem item = (JobStopItem) this.appData.vJobStops.elementAt(i);
						if(item.vStopIndex == this.appData.iStopIndex) {
							for(int j = 0; j < item.vPieces.size() && countFound < numberOfPieces; ++j) {
								PieceItem pi = (PieceItem) item.vPieces.elementAt(j);
								if(pi.Reference.endsWith(AUTOGEN_STRING) &&
                                   StringExtensions.equals(pi.PieceAction, "D") && 
                                   StringExtensions.equals(pi.PieceActionStatus, "")) {
									bool bMatch = true;
									// Mode 2 also needs the piece's Pieces value to equal the
									// typed text, which addPiece stored when the piece was
									// generated.
									if(ParameterSet.getInt(ParameterSet.AutoGeneratePieces) == 2) {
										bMatch = StringExtensions.equals(pi.Pieces, sCurrentReference);
									}
									if(bMatch) {
										pi.setScanned(true,false);
										pi.PieceActionStatusSource = "Auto";
										this.createEvent(item, pi);
										appData.bStopDataChanged = true;
										++countFound;
									}
								}
							}
						}
					}
				}
				// The count was consumed, so the reference is cleared rather than processed.
				this.clearReference();
			} else {
				this.processScanOnOff(bFromBarcodeScanner);
			}
		}
		
		protected override void processPieceNotFound(String sPieceReference, bool bFromBarcodeScanner) {
			// Called when the reference matches no existing piece. Add and create modes add at
			// once, ask mode asks each time, and auto-add asks until a Yes has set bAutoAdd.
			switch(this.promptMode) {
				case PROMPT_MODE_ADD:
				case PROMPT_MODE_MATCH_ALWAYS_ADD:
				case PROMPT_MODE_CREATE:
                    addPiece(false, bFromBarcodeScanner, tfPieceReference);
					break;
				case PROMPT_MODE_MATCH_ASK_ADD:
					this.askAddPiece(bFromBarcodeScanner);
					break;
				case PROMPT_MODE_MATCH_AUTO_ADD:
					if(this.bAutoAdd) {
                        addPiece(false, bFromBarcodeScanner, tfPieceReference);
					} else {
						this.askAddPiece(bFromBarcodeScanner);
					}
					break;
				default:
					break;
			}
		}
		
		protected virtual void askAddPiece(bool bFromBarcodeScanner) {
			// Stays true until the No path finishes or askAddPieceReplyYes completes.
			this.bDisplayingDialog = true;
            ButtonListener yesListener = new ButtonListener(delegate(
                object data
            ) {
                // The row is used directly as a cbJobStopDL index because showSelectDeliveryDialog
                // lists the entries in box order.
                ListSelectionListener selectionListener = new ListSelectionListener(delegate(
                    int row,
                    object selectedObject
                ) {
                    this.setSelectedDL(row);
                    askAddPieceReplyYes(bFromBarcodeScanner);
                });
                // When no list is shown, the piece is added to the current delivery stop.
                bool bShownDialog = showSelectDeliveryDialog(selectionListener);
                if(!bShownDialog) {
                    askAddPieceReplyYes(bFromBarcodeScanner);
                }
            });
            ButtonListener noListener = new ButtonListener(delegate(
                Object data
            ) {
                // Sound key includes the mode, for example "MobileNvcfgSoundScanOnPieceNotFound".
                String sSoundFile = "MobileNvcfgSoundScan" + (this.scanMode == MODE_SCAN_ON ? "On" : "Off") + "PieceNotFound";
                this.app.showOkDialog(ApplicationData.DIALOG_PIECE_NOT_FOUND, null, "Piece Not Found", sSoundFile, ApplicationData.ALERT_WARNING, -1);
				this.clearReference();
				this.bDisplayingDialog = false;
				if(this.tfPieceReference != null) {
					this.tfPieceReference.requestFocus();
				}
            });
			String sMsg = "Do you want to add piece '" + this.tfPieceReference.getText() + "' to this stop?";
			// In auto-add mode the question is general, because a Yes also adds later unmatched
			// pieces without asking.
			if(this.promptMode == PROMPT_MODE_MATCH_AUTO_ADD) {
				sMsg = "Do you want to add pieces to this stop?";
			}
			this.app.showDialog(
				ApplicationData.DIALOG_ASK_ADD_PIECE,
				"Piece Not Found",
				sMsg,
				new ButtonSpec.Yes(yesListener),
				new ButtonSpec.No(noListener),
				null,
				(object) bFromBarcodeScanner,
				"MobileNvcfgSoundScan" + (scanMode == MODE_SCAN_ON ? "On" : "Off") + "AskAddPiece", /* Sound file key */
				ApplicationData.ALERT_CONFIRMATION,
				-1
			);
		}
		
		protected virtual void askAddPieceReplyYes(bool bFromBarcodeScanner) {
			// Enables auto-add for later pieces until setSelectedDL(int) changes the delivery
			// stop.
			if(this.promptMode == PROMPT_MODE_MATCH_AUTO_ADD) {
				this.bAutoAdd = true;
			}
            addPiece(false, bFromBarcodeScanner, tfPieceReference);
			this.bDisplayingDialog = false;
		}

		protected virtual bool showSelectDeliveryDialog(ListSelectionListener listener) {
			bool bShownListDialog = false;
			// The list appears only when pieces do not go to every delivery stop, ChooseDelivery
			// is positive, there is more than one delivery stop, and no ship-to match chose it
			// already.
			if(ParameterSet.getInt(ParameterSet.AddPickupPieceToAllDeliveryStops) != 1 && 
			   ParameterSet.getInt(ParameterSet.ChooseDelivery) > 0 &&
			   this.cbJobStopDL.size() > 1 && !this.bDlWasAutomaticallySelected) {
				bShownListDialog = true;
				Vector selectItems = new Vector();
				int i;
				for(i = 0; i < this.cbJobStopDL.size(); ++i) {
			    	selectItems.addElement(this.cbJobStopDL.getString(i));
			    }
			    // Preselects the current delivery, or the last entry when none is selected.
			    int currentIndex = this.cbJobStopDL.getSelectedIndex();
			   	this.app.showListDialog(
			    	"Select Delivery Stop:",
			        selectItems,
			        currentIndex >= 0 ? currentIndex : this.cbJobStopDL.size() - 1,
			        listener
			    );
            }
            return bShownListDialog;
		}

		public virtual void addPiece(bool bAutoGenerateReference, bool bFromBarcodeScanner) {
            // Same as the three-argument form, without moving focus afterwards.
            addPiece(bAutoGenerateReference, bFromBarcodeScanner, null);
        }

		public virtual void addPiece(bool bAutoGenerateReference, bool bFromBarcodeScanner, IFocusable setFocusTo) {
			// Assembles the new piece from the screen, picks its job stop, creates its event,
			// attaches it and clears the input.
			PieceItem item = new PieceItem(this.appData, "");
			item.PieceAction = scanModePieceAction;
			item.Reference = this.tfPieceReference.getText();
			setContainerReference(item);
			// Create mode records the piece as not scanned, with send status "C" and an empty
			// format; other modes mark it scanned.
			if(promptMode == PROMPT_MODE_CREATE) {
                item.PieceActionStatus = "N";
                item.PieceSendStatus = "C";
                item.PieceFormatID = "";
            } else {
				item.setScanned(true,bFromBarcodeScanner);
			}
			item.bMobileAdded = true;
			object selectedObject = null;
			if(cbPieceType != null) {
				selectedObject = cbPieceType.getSelectedObject();
				if(EcUtil.isInstanceOf(PieceTypeItem.type, selectedObject)) {
					PieceTypeItem pieceTypeItem = (PieceTypeItem)selectedObject;
					item.PieceTypeID = pieceTypeItem.PieceTypeID;
					// A scan-off piece type with RequireReturn "1", away from the last stop, only
					// shows a warning; the piece is still added.
					if(scanMode == MODE_SCAN_OFF && StringExtensions.equals(pieceTypeItem.RequireReturn, "1") && this.appData.iStopIndex != (this.appData.vStops.size()-1)) {
                        app.showOkDialog(ApplicationData.DIALOG_REQUIRES_RETURN, null,
							"Requires Return"
						);
					}
				}
			}
			// No PieceTypeItem selected, so the PieceType parameter is used.
			if(EcUtil.isNullEmpty(item.PieceTypeID)) {
				item.PieceTypeID = ParameterSet.get(ParameterSet.PieceType);
			}
			if(cbPackageType != null) {
				int packageTypeIndex = this.cbPackageType.getSelectedIndex();
				if(packageTypeIndex >= 0) {
					Vector packageTypes = ParameterSet.getCurrent().getPackageTypes();
					// Valid only while cbPackageType keeps the getPackageTypes() order that
					// loadPackageType used.
					PackageTypeItem packageTypeItem = (PackageTypeItem) packageTypes.elementAt(packageTypeIndex);
					item.PackageTypeID = packageTypeItem.PackageTypeID;
				}
			}
			if(EcUtil.isNullEmpty(item.PackageTypeID)) {
				item.PackageTypeID = ParameterSet.get(ParameterSet.PackageType);
			}
			// Pickup box in scan-on mode, delivery box in scan-off mode; both hold Integer
			// vJobStops indexes in their own mode.
			IChoiceBox cb = scanMode == MODE_SCAN_ON ? cbJobStopPU : cbJobStopDL;
			int intData = -1;
			selectedObject = null;
			if(cb != null) {
				selectedObject = cb.getSelectedObject();
			}
			if(EcUtil.isInstanceOf(Types.Integer_t, selectedObject)) {
       			intData = ((Integer)selectedObject).intValue();
       		} else {
               	// No Integer selection, so the first job stop at the current stop is used.
               	for(int i = 0 ; i < this.appData.vJobStops.size(); ++i) {
                   	JobStopItem checkItem = (JobStopItem)this.appData.vJobStops.elementAt(i);
					if(checkItem.vStopIndex == this.appData.iStopIndex) {
                       	intData = i;
                       	break;
                   	}
               	}
           	}
           	JobStopItem matchJobStopItem = (JobStopItem)this.appData.vJobStops.elementAt(intData);

            StopItem currentStop = this.appData.getSelectedStop();
            // In scan off at a stop with several job stops, the piece may move to another job. The
            // target is the job stop here of a job that has a piece with this reference at another
            // stop.
            if(scanMode == MODE_SCAN_OFF && currentStop != null && currentStop.numJobStops > 1) {
                // Maps each JobID at the current stop to its first job stop here.
                Hashtable jobIDs = new Hashtable();
                for(int i = 0; i < this.appData.vJobStops.size(); ++i) {
                    JobStopItem jobStopItem = (JobStopItem)this.appData.vJobStops.elementAt(i);
                    if(jobStopItem.vStopIndex == this.appData.iStopIndex) {
                        if(!jobIDs.containsKey(jobStopItem.JobID)) {
                            jobIDs.put(jobStopItem.JobID, jobStopItem);
                        }
                    }
                }
                if(jobIDs.size() > 1) {
                    JobStopItem alternateJobStopItem = null;
                    bool bFoundJob = false;
                    // A match in the selected job keeps the selection and ends the search. A match
                    // in another job records only the first such job, and the search goes on
                    // looking for the selected job.
                    for(int i = 0; !bFoundJob && i < this.appData.vJobStops.size(); ++i) {
                        JobStopItem checkItem = (JobStopItem)this.appData.vJobStops.elementAt(i);
                        if(checkItem.vStopIndex != this.appData.iStopIndex && jobIDs.containsKey(checkItem.JobID)) {
                            for(int j = 0; !bFoundJob && j < checkItem.vPieces.size(); ++j) {
                                PieceItem p = (PieceItem)checkItem.vPieces.elementAt(j);
                                if(StringExtensions.equals(item.Reference, p.Reference)) {
                                    if(StringExtensions.equals(checkItem.JobID, matchJobStopItem.JobID)) {
                                        bFoundJob = true;
                                        break;
                                    }
                                    if(alternateJobStopItem != null) {
                                        break;
                                    }
                                    alternateJobStopItem = (JobStopItem)jobIDs.get(checkItem.JobID);
                                    break;
                                }
                            }
                        }
                    }
                    // Example: the selected job is J1 and the reference appears only at J2's
                    // pickup stop, so the piece goes to J2's job stop here.
                    if(!bFoundJob && alternateJobStopItem != null) {
                        matchJobStopItem = alternateJobStopItem;
                    }
                }
                jobIDs.clear();
            }

            if(scanMode == MODE_SCAN_ON) {
				if(cbJobStopDL != null) {
                    // With AddPickupPieceToAllDeliveryStops at 1, linkedJobStopIDs joins every
                    // delivery entry's JobStopID with ":", as in "JS7:JS9"; otherwise it holds the
                    // selected delivery's ID.
                    if(ParameterSet.getInt(ParameterSet.AddPickupPieceToAllDeliveryStops) == 1) {
                        String sJobStopIDs = "";
                        for(int i = 0; i < cbJobStopDL.size(); ++i) {
                            selectedObject = cbJobStopDL.getObject(i);
                            if(EcUtil.isInstanceOf(EcListItem.type, selectedObject)) {
                    		    int intJobStopIndex = ((EcListItem)selectedObject).intData;
            		    		JobStopItem jobStopItem = (JobStopItem)this.appData.vJobStops.elementAt(intJobStopIndex);
                                if(sJobStopIDs.length() > 0) {
                                    sJobStopIDs = sJobStopIDs + ":";
                                }
                                sJobStopIDs = sJobStopIDs + jobStopItem.JobStopID;
                            }
                        }
                        item.linkedJobStopIDs = sJobStopIDs;
                    } else {
                    	selectedObject = cbJobStopDL.getSelectedObject();
                    	if(EcUtil.isInstanceOf(EcListItem.type, selectedObject)) {
                    		int intJobStopIndex = ((EcListItem)selectedObject).intData;
    		    			JobStopItem jobStopItem = (JobStopItem)this.appData.vJobStops.elementAt(intJobStopIndex);
                            item.linkedJobStopIDs = jobStopItem.JobStopID;
                        }
                    }
                }
				if(bAutoGenerateReference) {
					item.PieceActionStatusSource = "Auto";
					if(matchJobStopItem != null) {
						item.Reference = matchJobStopItem.OrderNumber + "-" 
										+ matchJobStopItem.JobStopSequence + "-" 
										+ matchJobStopItem.vPieces.size() + AUTOGEN_STRING;
					} else {
						item.Reference = AUTOGEN_STRING;
					}
					// Mode 2 stores the typed count in Pieces, which the scan-off branch of
					// interpretPieceReference compares against.
					if(ParameterSet.getInt(ParameterSet.AutoGeneratePieces) == 2) {
						try {
							int typedCount = Integer.parseInt(this.tfPieceReference.getText());
							if(0 < typedCount && typedCount < 1000) {
								item.Pieces = Integer.toString(typedCount);
                            }
                        } catch(NumberFormatException) {
                        }
                    }
				}
			}
			// The alias is kept only when its display setting for the current mode is positive.
			if(this.tfPieceAlias != null && !EcUtil.isNullEmpty(this.tfPieceAlias.getText())) {
				if((scanMode == MODE_SCAN_ON && ParameterSet.getInt(ParameterSet.DisplayPieceAliasPickup) > 0) ||
				   (scanMode == MODE_SCAN_OFF && ParameterSet.getInt(ParameterSet.DisplayPieceAliasDelivery) > 0)) {
					item.PieceAlias = this.tfPieceAlias.getText();
				}
			}
            setPieceQuantity(item);
            // The event is created before the piece is attached to the job stop.
            createEvent(matchJobStopItem, item);
			matchJobStopItem.addPiece(item);
			this.appData.bStopDataChanged = true;
			// Hashing and adding to the scanned list follow the attach, and the input is cleared
			// only after the piece is recorded.
			this.hashPieceReference(item);
			this.addToScanned(item);
            this.clearReference();
            if(setFocusTo != null) {
                setFocusTo.requestFocus();
            }
        }
	}
}
