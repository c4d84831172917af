/*
 * Runs the self-assign event screen on top of CreateEventHandler's controls. It fills the
 * container combo with references already used by saved self-assign events, sets the starting
 * focus, and checks each typed or scanned reference against the configured self-assign pattern. A
 * matching entry becomes a SelfAssignEventItem that is added to appData's self-assign list, saved,
 * and appended to the created-events list; a mismatch plays the scanner error sound and clears the
 * field.
 */
using System;

using com.almevan.mobile.ui;
using com.almevan.compatibility.java;

namespace com.almevan.mobile.data
{
    public class SelfAssignHandler : CreateEventHandler
    {
        public SelfAssignHandler(IApplication app) : base(app) {}

        public override bool showContainer()
        {
            // Containers need both the combo control and the SelfAssignSetContainerRef setting
            // above zero.
            return (cbContainer != null && ParameterSet.getInt(ParameterSet.SelfAssignSetContainerRef) > 0);
        }

        /// <summary>
        /// List layout: "--None--" first, then, only when containers are shown, "--New--" and each
        /// distinct non-empty container reference in list order. Example: saved refs "A", "B", "A",
        /// "" give --None--, --New--, A, B. Index 0 is selected at the end.
        /// </summary>
        public override void loadContainer()
        {
            if (cbContainer != null)
            {
                cbContainer.deleteAll();
                cbContainer.append("--None--");

                if (showContainer())
                {
                    cbContainer.append("--New--");

                    // The table only records which refs were already added; it is cleared once the
                    // combo is filled.
                    Hashtable ht = new Hashtable();

                    for (int i = 0; i < appData.vSelfAssign.size(); i++)
                    {
                        SelfAssignEventItem item = (SelfAssignEventItem)appData.vSelfAssign.elementAt(i);
                        string contRef = item.getContainerRef();
                        if (!EcUtil.isNullEmpty(contRef) && contRef.length() > 0 && ht.containsKey(contRef) == false)
                        {
                            ht.put(contRef, contRef);
                            cbContainer.append(contRef);
                        }
                    }
                    ht.clear();
                }
                cbContainer.setSelectedIndex(0);
            }
        }

        public override void loadCreatedEvents()
        {
            // Holding vSelfAssignLock for the whole load keeps code that takes the same lock from
            // changing the list while it is read from index 0.
            lock (appData.vSelfAssignLock)
            {
                loadCreatedEvents(appData.vSelfAssign, 0);
            }
        }

        public override void setInitialFocus()
        {
            // Called first because its result decides focus: the event type combo gets focus only
            // when no default event was set, and an enabled location combo takes priority over
            // both other fields.
            bool event_was_default = setDefaultEvent();
            if (cbLocation != null && cbLocation.isEnabled())
            {
                cbLocation.requestFocus();
            }
            else if (cbEventType != null && cbEventType.isEnabled() && !event_was_default)
            {
                cbEventType.requestFocus();
            }
            else if (tfReference != null)
            {
                tfReference.requestFocus();
            }
        }

        public override bool setDefaultEvent()
        {
            return setDefaultEvent(ParameterSet.get(ParameterSet.SelfAssignEvent));
        }

        public override bool onReadBarcode(string barcodeData)
        {
            bool result = false;

            // In new-container mode the scan becomes a container and the method returns false;
            // otherwise it is entered as a scanned reference.
            if (bBarcodeScanIsNewContainer)
            {
                addNewContainer(barcodeData, true);
            }
            else
            {
                tfReference.setText(barcodeData);
                result = enterButtonPressed(true);
            }
            return result;
        }

        public override bool enterButtonPressed(bool bFromScanner)
        {
            bool result = false;

            IRegularExpression regex = ParameterSet.getCurrent().getSelfAssignRegExp();
            // With no configured pattern every reference is accepted; a non-null match result
            // counts as a match.
            if (regex == null || regex.match(tfReference.getText()) != null)
            {
                result = addEvent(bFromScanner);

                // Positive SelfAssignReset resets location and event type after each event.
                if (ParameterSet.getInt(ParameterSet.SelfAssignReset) > 0)
                {
                    if (cbLocation != null && cbLocation.size() > 0)
                    {
                        cbLocation.setSelectedIndex(0);
                    }
                    setDefaultEvent();
                }

                // When a stop is selected the reference text and focus are left as they are.
                if (!app.getData().isStopSelected() && tfReference != null)
                {
                    tfReference.setText("");
                    tfReference.requestFocus();
                }
            }
            else  //if not match
            {
                app.getDevice().playSound((string)appData.hNvConfig.get("MobileNvcfgSoundBarcodeScannerError") , ApplicationData.ALERT_ERROR);
                tfReference.setText("");
                tfReference.requestFocus();
            }

            return (result);
        }


        public virtual bool addEvent(
            String eventRef,
            String eventType,
            String location,
            String note,
            String containerRef,
            IChoiceBox cbCreatedEvents,
            bool bFromScanner)
        {
            bool result = false; 

            // Needs a manifest, a reference that is not blank after trimming, and a non-null event
            // type; otherwise nothing is added and false is returned. Location, note and container
            // are not checked.
            if (appData.ManifestID.length() > 0 &&
                eventRef.trim().length() > 0 && 
                eventType != null)
            {
                SelfAssignEventItem newEvent = new SelfAssignEventItem(
                    appData.ManifestID, 
                    eventType, 
                    location, 
                    note, 
                    eventRef,
                    (bFromScanner) ? "Scan" : "Man",
                    containerRef);

                appData.addSelfAssign(newEvent);
                result = true;
                appData.saveSelfAssign(); // Save this list to persistent storage.

                if (cbCreatedEvents != null)
                {
                    cbCreatedEvents.append(newEvent.getDisplayString()); // Add to new part of self assign event queue
                    cbCreatedEvents.setSelectedIndex(cbCreatedEvents.size() - 1);
                    // After the append the size is at least one, so the list is enabled here.
                    cbCreatedEvents.setEnabled((cbCreatedEvents.size() > 0) ? true : false); // Show list since we have something to show.
                }
            }

            return (result);
        }

        public virtual bool addEvent(
            bool bFromScanner)
        {
            // get the type
            EventTypeItem eventItem = getEventType(cbEventType);
            String eventType = (eventItem != null) ? eventItem.eventType : null;

            // get the container
            string containerRef = "";
            // The placeholder entries "--None--" and "--New--" map to an empty container
            // reference, as does a hidden container combo.
            if (showContainer())
            {
                string selected = cbContainer.getSelectedString();
                if (!"--None--".equals(selected) && !"--New--".equals(selected))
                {
                    containerRef = selected;
                }
            }

            // A missing location combo passes "", while a selected "--None--" is passed as is and
            // kept out of the update note by getUpdateNote.
            return addEvent(tfReference.getText(), eventType, (cbLocation != null) ? cbLocation.getSelectedString() : "",
                tfNote.getText(), containerRef, cbCreatedEvents, bFromScanner);
        }
    }
}
