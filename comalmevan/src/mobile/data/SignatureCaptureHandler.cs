/*
 * Supports the proof-of-delivery signature screen. It fills the pieces, weight and order controls
 * from the job stops being completed, collects the order documents that belong to those stops, and
 * decides whether the screen may move on to the POD state. Almost every query walks
 * appData.getJobStopsToSetCompleted() and calls release() on the enumerator once the loop ends,
 * including after an early break. The document list is built once from the persistence store and
 * the pending-send queue, cached in vOrderDocs, and extended by addDocument. transition, which
 * declineToSign also calls, blocks on unviewed and then unedited documents before it stores
 * signatureData in the state output and changes state.
 */
using System;
using System.Collections;
using System.IO;

using Microsoft.WindowsMobile.Status;

using com.almevan.compatibility.java;
using com.almevan.mobile.ui;


namespace com.almevan.mobile.data
{
    /// <summary>Utilities for working with signature capture and POD and COD documents</summary>
    public class SignatureCaptureHandler : PhotoDataHandler
    {
        // Signature Hstate Ui
        public ITextField tfPodName;
        /// <summary>
        /// Each of these controls may be null, and initFields skips the section for any control
        /// that is null.
        /// </summary>
        public ITextField tfPodPieces;
        public ITextField tfPodWeight;
        public IChoiceBox cbWeightNumPieces;
        public IChoiceBox cbOrders;

        /// <summary>
        /// Lazily filled cache of EcListItem-wrapped OrderDocItem objects; see getDocuments().
        /// </summary>
        protected Vector vOrderDocs;

        /// <summary>
        /// A stand-in for signatureData when no signature was drawn; it is never loaded into the
        /// pad.
        /// </summary>
        public const string FAKE_SIGNATURE_GRAPHIC = "FAKE_SIGNATURE_GRAPHIC";

        /// <summary>
        /// Starts empty. clearSignaturePad resets it to empty, and transition assigns it just
        /// before it is copied into the state output.
        /// </summary>
        public string signatureData = "";

        public SignatureCaptureHandler(IApplication app) : base(app)
        {
        }

        public virtual void  initFields()
        {
            // Null edited values make the weight/pieces summary line show the totals computed from
            // the job stops.
            initFields(null, null, null);
        }

        public virtual void  initFields(string editedWeight, string editedPiecesDL, string editedPiecesPU)
        {
            // A per-stop array is only needed for the destination list in cbWeightNumPieces;
            // otherwise null is passed to getPiecesWeight.
            int[] piecesByStopDest = null;
            if (cbWeightNumPieces != null)
                piecesByStopDest = new int[appData.vStops.size()];
            // The code below reads these slots as follows: 0 = picked-up pieces, 1 = delivered
            // pieces, 2 and 3 = weights, 4 = edited flag (1), 5 = has pickup destinations flag
            // (1).
            float[] PiecesWeight = new float[6];
            ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
            while (e.hasMoreElements())
            {
                JobStopItem jsItem = (JobStopItem) e.nextElement();
                appData.getPiecesWeight(jsItem, PiecesWeight, piecesByStopDest, true);
                if (cbOrders != null)
                {
                    // see if order is already in POD screen's orders choiceBox
                    bool found = false;
                    // cbOrders is never cleared here, so this linear scan keeps repeated
                    // initFields calls from adding the same order number twice.
                    for (int i = 0; i < cbOrders.size(); ++i)
                    {
                        if (cbOrders.getString(i).equals(jsItem.OrderNumber))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        cbOrders.append(jsItem.OrderNumber);
                    }
                }
            }
            e.release();
            if (cbOrders != null && cbOrders.size() > 0)
            {
                cbOrders.setSelectedIndex(0);
            }

            int canEditPiecesWeight = this.canEditPiecesWeight();

            if (tfPodPieces != null)
            {
                int pieces = 0;
                // Delivered pieces (slot 1) win whenever they are positive, and picked-up pieces
                // are used only otherwise; e.g. PU=3, DL=0 gives 3, and PU=3, DL=5 gives 5.
                if (PiecesWeight[0] > 0 && PiecesWeight[1] > 0)
                {
                    pieces = (int) PiecesWeight[1];
                }
                else if (PiecesWeight[1] > 0)
                {
                    pieces = (int) PiecesWeight[1];
                }
                else if (PiecesWeight[0] > 0)
                {
                    pieces = (int) PiecesWeight[0];
                }

                // With EditPieces set to 2, a zero count is shown as an empty field rather than
                // "0".
                if (ParameterSet.getInt(ParameterSet.EditPieces) == 2 && pieces == 0)
                {
                    tfPodPieces.setText("");
                }
                else
                {
                    tfPodPieces.setText(EcUtil.valueOf(pieces));
                }

                // The field is editable only when canEditPiecesWeight() yields the pieces bit,
                // which happens only when exactly one job stop is being completed.
                tfPodPieces.setEnabled(EcUtil.isBitSetAtPosition(1, canEditPiecesWeight));
            }

            if (tfPodWeight != null)
            {
                float weight = 0;
                // Same preference as for pieces: slot 3 is used when positive, else slot 2. This
                // differs from originalWeight below, which adds the two slots together.
                if (PiecesWeight[2] > 0 && PiecesWeight[3] > 0)
                {
                    weight = PiecesWeight[3];
                }
                else if (PiecesWeight[3] > 0)
                {
                    weight = PiecesWeight[3];
                }
                else if (PiecesWeight[2] > 0)
                {
                    weight = PiecesWeight[2];
                }

                tfPodWeight.setText(EcUtil.valueOf(weight));
                tfPodWeight.setEnabled(EcUtil.isBitSetAtPosition(2, canEditPiecesWeight));
            }

            if (cbWeightNumPieces != null)
            {
                // populate cbWeightNumPieces with BD's edited, original, etc - per client request
                int originalPiecesPU = (int)PiecesWeight[0];
                int originalPiecesDL = (int)PiecesWeight[1];
                float originalWeight = PiecesWeight[2] + PiecesWeight[3];
                bool piecesWeightHaveBeenEdited = (PiecesWeight[4] == 1);
                bool haveStopsForPiecesPU = (PiecesWeight[5] == 1);
                // The list is rebuilt from scratch on each call, so it holds nothing unless the
                // pieces/weight have been edited.
                cbWeightNumPieces.deleteAll();
                if (piecesWeightHaveBeenEdited)
                {   // edited values
                    // Each part uses the caller's edited string when one is given; e.g.
                    // editedWeight "12.5" with null pieces gives "Weight: 12.5, Pieces DL:
                    // <original>, PU: <original>".
                    var s = "Weight: " + (editedWeight == null ? Float.toString(originalWeight) : editedWeight);
                    var dl = "Pieces DL: " + (editedPiecesDL == null ? Integer.toString(originalPiecesDL) : editedPiecesDL);
                    var pu = "PU: " + (editedPiecesPU == null ? Integer.toString(originalPiecesPU) : editedPiecesPU);
                    cbWeightNumPieces.append(s + ", " + dl + ", " + pu);

                    if (haveStopsForPiecesPU)
                    {
                        cbWeightNumPieces.append("Destinations for Picked Up pieces:");
                        // Skips the current stop (iStopIndex) and stops with no pieces, listing
                        // each remaining destination stop address with its piece count.
                        for (int i = EcUtil.arrayLength(piecesByStopDest), j = 0; j < i; j++)
                        {
                            if (j != appData.iStopIndex && piecesByStopDest[j] > 0)
                            {
                                var stopItem = (StopItem)appData.vStops.elementAt(j);
                                cbWeightNumPieces.append(" - " + stopItem.getAddress() + " (" + piecesByStopDest[j] + ")");
                            }
                        }
                    }
                }

                if (cbWeightNumPieces.size() > 0)
                    cbWeightNumPieces.setSelectedIndex(0);
                // The box is only enabled when it holds more than the single summary line, i.e.
                // when destination lines were appended.
                cbWeightNumPieces.setEnabled(cbWeightNumPieces.size() > 1);
            }
        }

        /// <summary>Determine if we can edit piece & weight for current stop</summary>
        /// <returns>Bit array for possible editing of pieces and weight</returns>
        public virtual int canEditPiecesWeight()
        {
            // Bit 1 marks pieces as editable and bit 2 marks weight as editable.
            int sigCapCanEditPiecesWeight = 0;
            int iNumJobStopsToAddToForm = 0;

            if ((ParameterSet.getInt(ParameterSet.EditPieces) > 0) || (ParameterSet.getInt(ParameterSet.EditWeight) > 0))
            {
                ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
                while (e.hasMoreElements())
                {
                    JobStopItem jsItem = (JobStopItem) e.nextElement();
                    // Counting stops at 2, because any count above one already rules out editing.
                    if ((++iNumJobStopsToAddToForm) > 1)	// note: prefixed increment
                        break;
                }
                e.release();
            }
            // Editing is offered only for exactly one job stop; e.g. with two stops, or none, the
            // mask stays 0 even if both parameters are on.
            if (iNumJobStopsToAddToForm == 1)
            {
                if (ParameterSet.getInt(ParameterSet.EditPieces) > 0)
                {
                    sigCapCanEditPiecesWeight |= 1;
                }
                if (ParameterSet.getInt(ParameterSet.EditWeight) > 0)
                {
                    sigCapCanEditPiecesWeight |= 2;
                }
            }
            return sigCapCanEditPiecesWeight;
        }

        /// <summary>Get the first JobStopItem from the current iterator</summary>
        /// <returns>the JobStopItem object, or null if there are no items</returns>
        public virtual JobStopItem getFirstJobStopAtStop()
        {
            JobStopItem jsItem = null;
            ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
            // Only the first element is taken, but the enumerator is still released.
            if (e.hasMoreElements())
            {
                jsItem = (JobStopItem) e.nextElement();
            }
            e.release();
            return jsItem;
        }

        /// <summary>Get unique service types from the current iterator</summary>
        public virtual Vector getServiceTypes()
        {
            Vector v = new Vector();
            ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
            while (e.hasMoreElements())
            {
                JobStopItem js = (JobStopItem) e.nextElement();
                string service = js.getService();
                // Deduplicates by Vector.contains, so the result keeps first-seen order.
                if (!v.contains(service))
                {
                    v.addElement(service);
                }
            }
            e.release();
            return v;
        }

        /// <summary>Get the order notes for a certain order number from the current iterator</summary>
        /// <param name="orderNumber">The order number to search for</param>
        public virtual string getOrderNotes(string orderNumber)
        {
            string orderNotes = null;
            int orderNotesWhere = ParameterSet.getInt(ParameterSet.DisplayNotes);
            // Notes are only looked up when the DisplayNotes parameter is 1 or 2; any other value
            // returns null without iterating.
            if (orderNotesWhere == 1 || orderNotesWhere == 2)
            {
                if (!EcUtil.isNullEmpty(orderNumber))
                {
                    ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
                    while (e.hasMoreElements())
                    {
                        JobStopItem js = (JobStopItem) e.nextElement();
                        // Returns the notes of the first job stop whose order number matches; if
                        // none matches, the result stays null.
                        if (orderNumber.equals(js.OrderNumber))
                        {
                            orderNotes = js.OrderNotes;
                            break;
                        }
                    }
                    e.release();
                }
            }
            return orderNotes;
        }

        /// <summary>Get unique delivery order numbers from the current iterator</summary>
        /// <returns>a vector of the order numbers</returns>
        public virtual Vector getOrders()
        {
            Vector v = new Vector();
            ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
            while (e.hasMoreElements())
            {
                JobStopItem js = (JobStopItem) e.nextElement();
                if (!v.contains(js.OrderNumber))
                {
                    v.addElement(js.OrderNumber);
                }
            }
            e.release();
            return v;
        }

        /// <summary>Get a string representation of unique order ids from the current iterator</summary>
        /// <returns>a string</returns>
        public virtual string getOrderIDs()
        {
            string orderIds = "";
            // Used only as a set keyed by OrderID, to drop duplicates across job stops that share
            // a job or order.
            com.almevan.compatibility.java.Hashtable orderIdMap = new com.almevan.compatibility.java.Hashtable();
            ApplicationData.JobStopEnumerator e = appData.getJobStopsToSetCompleted();
            while (e.hasMoreElements())
            {
                JobStopItem jsItem = (JobStopItem) e.nextElement();
                JobInfo job = appData.getJob(jsItem.JobID);
                if (job != null && !orderIdMap.containsKey(job.OrderID))
                {
                    orderIdMap.put(job.OrderID, job.OrderID);
                }
            }
            e.release();
            Enumeration k = orderIdMap.keys();
            while (k.hasMoreElements())
            {
                // Joins the ids with "!", e.g. ids A and B become "A!B". The order follows the
                // table's key enumeration, not stop order.
                if (orderIds.length() > 0)
                {
                    orderIds += "!";    // orderId delimiter
                }
                orderIds += k.nextElement().toString();
            }
            orderIdMap.clear();
            return orderIds;
        }

        /// <summary>Does the POD have any documents?</summary>
        public virtual bool haveDocuments()
        {
            // Triggers the lazy load of the cached document list on first use.
            return (getDocuments().size() > 0);
        }

        /// <summary>Get a vector of OrderDocItem objects</summary>
        /// <returns>a vector of EcListItem objects bound to OrderDocItem objects</returns>
        public virtual Vector getDocuments()
        {
            // Built once per handler instance; later changes to the stores are not seen except
            // through addDocument.
            if (vOrderDocs == null)
            {
                vOrderDocs = getDocuments(app);
            }
            return vOrderDocs;
        }

        /// <summary>
        /// Works without an instance so other callers can get the same matched document list from
        /// just the application object.
        /// </summary>
        public static Vector getDocuments(IApplication app)
        {
            var results = new Vector();

            if (app != null)
            {
                // collect the current set of "unique" order numbers and order ids from all the stops.
                // the idea here is to find documents that relate to the loaded set of stops,
                // ignoring those with no relevant order data. a single order can appear in
                // multiple stops to facilitate delivering partially, so order numbers and order
                // ids need to be collected on a per-stop basis, not across the whole list.
                var data = app.getData();
                // One table holds both kinds of key. The "num:" and "id:" prefixes keep an order
                // number and an OrderID with the same text from matching each other.
                var uniqueKeys = new com.almevan.compatibility.java.Hashtable();
                ApplicationData.JobStopEnumerator stops = data.getJobStopsToSetCompleted();
                while (stops.hasMoreElements())
                {
                    JobStopItem stop = (JobStopItem)stops.nextElement();
                    string key = "num:" + stop.OrderNumber;
                    if (!uniqueKeys.containsKey(key))
                    {
                        uniqueKeys.put(key, stop.OrderNumber);
                    }
                    var jstop = data.getJob(stop.JobID);
                    if (jstop != null)
                    {
                        key = "id:" + jstop.OrderID;
                        if (!uniqueKeys.containsKey(key))
                        {
                            uniqueKeys.put(key, jstop.OrderID);
                        }
                    }
                }
                stops.release();

                // scan the app pad for documents attached to those orders:
                var s = "";
                IPersistenceStore ps = null;
                try
                {
                    ps = app.openPersistenceStore(ApplicationData.PERSISTENCE_STORE_ORDER_DOCS, ApplicationData.PERSISTENCE_STORE_READ, true);
                    // The record is a "~"-separated list of serialized documents; a missing record
                    // defaults to "".
                    s = ps.readStringRecord("DownloadedOrderDocs", "");
                }
                catch (Exception ex)
                {
                    // Any failure opening or reading the store just means no downloaded documents
                    // are considered; the store is still closed in finally.
                    s = "";
                    ex.printStackTrace();
                }
                finally
                {
                    if (ps != null)
                        ps.close();
                }
                if (!EcUtil.isNullEmpty(s))
                {
                    // we have documents in the app pad
                    string[] orderDocs = EcUtil.sSplit(s, "~");
                    for (int i = EcUtil.arrayLength(orderDocs), j = 0; j < i; j++)
                    {
                        var itemOrderDoc = new OrderDocItem(orderDocs[j]);
                        // A document carrying an OrderID is matched only by id. Its order number
                        // is tried only when the OrderID is empty.
                        if (!EcUtil.isNullEmpty(itemOrderDoc.orderID))
                        {
                            // A document may list several OrderIDs separated by "!", the same
                            // delimiter getOrderIDs uses.
                            string[] itemOrderIDs = EcUtil.sSplit(itemOrderDoc.orderID, "!");
                            for (int k = EcUtil.arrayLength(itemOrderIDs), l = 0; l < k; l++)
                            {
                                string key = "id:" + itemOrderIDs[l];
                                if (uniqueKeys.containsKey(key))
                                {
                                    results.addElement(new EcListItem(itemOrderDoc.toString(), 0, itemOrderDoc));
                                    // Stops after the first matching id so a document linked to
                                    // several loaded orders is added once.
                                    break;
                                }
                            }
                        }
                        else if (!EcUtil.isNullEmpty(itemOrderDoc.orderNumber))
                        {
                            string key = "num:" + itemOrderDoc.orderNumber;
                            if (uniqueKeys.containsKey(key))
                            {
                                results.addElement(new EcListItem(itemOrderDoc.toString(), 0, itemOrderDoc));
                            }
                        }
                    }
                }

                // scan the pending messages for new documents:
                if (data.vPendingDocsToSend != null)
                {
                    for (int i = 0; i < data.vPendingDocsToSend.size(); i++)
                    {
                        var itemOrderDoc = (OrderDocItem)data.vPendingDocsToSend.elementAt(i);

                        // Only queued documents scanned on the device and carrying an OrderID are
                        // added. Other queued documents are not matched here.
                        if (itemOrderDoc.wasScannedFromDevice() && !EcUtil.isNullEmpty(itemOrderDoc.orderID))
                        {
                            string[] itemOrderIDs = EcUtil.sSplit(itemOrderDoc.orderID, "!");
                            for (int k = EcUtil.arrayLength(itemOrderIDs), l = 0; l < k; l++)
                            {
                                string key = "id:" + itemOrderIDs[l];
                                if (uniqueKeys.containsKey(key))
                                {
                                    results.addElement(new EcListItem(itemOrderDoc.toString(), 0, itemOrderDoc));
                                    break;
                                }
                            }
                        }
                    }
                }
                // Empties the key table once matching is done; the results vector is returned as
                // it stands.
                uniqueKeys.clear();
            }
            return results;
        }

        /// <summary>Method to add an OrderDocItem to the current POD</summary>
        /// <param name="orderDoc">an OrderDocItem to add</param>
        public virtual void addDocument(OrderDocItem orderDoc)
        {
            // Queues the document for sending and appends it to the cached list, so haveDocuments
            // and the checks below see it straight away.
            appData.addToPendingDocsToSend(orderDoc);
            getDocuments().addElement(new EcListItem(orderDoc.toString(), 0, orderDoc));
        }

        /// <summary>Method to get an editable copy of the PDF for an OrderDocItem</summary>
        /// <param name="orderDoc">an OrderDocItem whose PDF we'll copy to be edited</param>
        public virtual IFile getEditPDF(OrderDocItem orderDoc)
        {
            return getEditPDF(null, orderDoc);
        }

        /// <summary>Method to get an editable copy of the PDF for an OrderDocItem in a given directory</summary>
        /// <param name="orderDoc">an OrderDocItem whose PDF we'll copy to be edited</param>
        /// <param name="directory">a directory in which to create the copy</param>
        public virtual IFile getEditPDF(IFile directory, OrderDocItem orderDoc)
        {
            IFile dest = null;
            if (orderDoc != null && !EcUtil.isNullEmpty(orderDoc.filename))
            {
                IFile src = OrderDocItem.getDocFile(orderDoc.filename);
                // The source must exist, be readable and have a .PDF basename in any letter case;
                // otherwise null is returned and no copy is attempted.
                if (src != null && src.exists() && src.canRead()
                      && src.getBasename().toUpperCase().endsWith(".PDF"))
                {
                    IFile doc = orderDoc.getCopyToEdit(directory);
                    // A copy that getCopyToEdit reports but which does not exist on disk is
                    // treated the same as no copy.
                    if (doc != null && doc.exists())
                    {
                        dest = doc;
                    }
                }
            }
            return dest;
        }

        public virtual Vector getExceptions(string delimiter)
        {
            var items = new Vector();
            // A null delimiter becomes empty; it is appended only to the first two columns, never
            // after the event type.
            if (delimiter == null)
                delimiter = "";
            var eventHandler = new CreateEventHandler(app);
            var events = eventHandler.getEventsForStop();
            for (int i = 0; i < events.size(); ++i)
            {
                var evt = (CreateEventItem)events.elementAt(i);
                string[] values = {
                    EcUtil.MobileDecode(evt.getUpdateReference()) + delimiter,
                    EcUtil.MobileDecode(evt.getNewPiece()) + delimiter,
                    EcUtil.MobileDecode(evt.getEventType()),
                };
                // Each row carries its position i as its number and no bound data object.
                var item = new EcListItem(values, i, null);
                items.addElement(item);
            }

            return items;
        }

        public void clearSignaturePad(ISignaturePad signaturePad)
        {
            // The confirmation dialog is shown only when the pad actually holds ink; an empty pad
            // is left as is.
            if (signaturePad != null && signaturePad.hasData())
            {
                // Yes empties signatureData as well as the pad; No closes the dialog with no
                // change.
                app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_SIG, null, "Clear Signature?",
                    new ButtonSpec.Yes(delegate(object data) { signatureData = ""; signaturePad.clear(); return; }),
                    ButtonSpec.No.NoOp);
            }
        }

        public void declineToSign(object stateConfig, object stateOutput, ITabController tabController, ISignaturePad signaturePad)
        {
            // This reuses the clear-signature dialog id for the decline prompt.
            app.showDialog(ApplicationData.DIALOG_CONFIRM_CLEAR_SIG, null, "Do you decline to sign for this shipment?", new ButtonSpec.Yes(delegate(object data)
            {
                signaturePad.clear();
                // After clearing the pad, runs the normal submit path with the embedded constant
                // string below as the signature data. If documents are unviewed or unedited, the
                // user is sent to tab 4 instead and signatureData is left unchanged.
                transition(stateConfig, stateOutput,
"/9j/4AAQSkZJRgABAQEASABIAAD/2wBDAAUDBAQEAwUEBAQFBQUGBwwIBwcHBw8LCwkMEQ8SEhEPERETFhwXExQaFRERGCEYGh0dHx8fExciJCIeJBweHx7/2wBDAQUFBQcGBw4ICA4eFBEUHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh4eHh7/wAARCADwAUADASIAAhEBAxEB/8QAHQABAAMBAAMBAQAAAAAAAAAAAAYHCAUBAgMECf/EADsQAAEDBAECBAQEBAILAAAAAAABAgMEBQYRBxIhCBMUMRUiMkEJFiNhFzNRUhgkNDdWYnV2gZGTsbT/xAAUAQEAAAAAAAAAAAAAAAAAAAAA/8QAFBEBAAAAAAAAAAAAAAAAAAAAAP/aAAwDAQACEQMRAD8A2WAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAY88QfJGQ1HiepOOLnnVzwPDYGwpPX2+b08j+uDzOtZU7oivVI9r8rdKqp7mwzOvOmYcIV2cXDFOYsRq4VtrY20d5fQzOjmjfEyRUjmgTzE057mq3u3bd73tECXcN4hW2jKpr5aOYbtnWKT298CU1wuTa50VQskbmyNlYvSqdKSJrSKm0999oBwPk7KzxRchW2XkLMbrHRNuTnWq6Q9FvokZWxtVYX+qk2jN9Df0mfKqr8v0rW/hUsHT4pK67cYx3r+HMMUzZKqrjexk0aw6bGquROpUmVFai/N0t2v3Pjw5aqu/eJ7nex2+RI6y42rIaSneq66ZJK1jGrv7d1QC+IPFFxvUyXuSho8mrbbZonyT3SC2K6jcqIqtYknV8rnq3pZ1oxHKqJtDpWbxC4XdeGr3ypT2zIG2WzVzaKogkghSpc9ywoisakqtVv67PdyL2d29t5k4Yyuiw/w+8pcYX6x3WLK5o62ZtItBIqpGtK1jnvdrpY2Ly3PVXKnZfl2vY+fHqKn4efI2098kh1/5LcBoKbxX8aw2C032W15Yy33KR8Sz/DGrHTSNcqKyR6P6VdpEf0sV69LmqqJvRYHIHKVnxK2WOuhsmRZOl8ar6GGwUKVUskaMa7zOlXN+XTm9/8AeQx1yDGxv4e3HT2sajnZLMrlRO6r13BP/SJ/2JFzDmWeY/hnC1sor5e8dwutxm1fELlakc2XzFYxsqdbfm6mx9LmtRU2rl9/sGj+L+csMz7KKrFaWmvdkyCmYr32y80Xp51RNdWkRzk2iKi9Kqi6760ilB/4kM7/AMTvw34Pmf5T/wBlPgEHxX/Qur+XrzP5n6v8z6O/t2Inw7HDB487XHSXPJbnTOSV0VZkEjnV1RGtre5r5Fc1rtKmlaitRUZ0IqbQ7/I9zpuPPH/HnOXNqbdjsjGyMrlppJGOatt9PtEaiq7UnZURFVALzz3xFYrg2MY3fcmxXM7f+YPVenoZ7fFFVwene1jvOjfK3p6utrm6VdtXfY7Wf814rhfKeP8AHN0t96mu1+9N6WamhidTs8+d0LOtzpEcmnNVV01e2tbXsUH+IVFLlGEce5rYIZq6xeXUS+rZE5GtZUsp3wucioitRzWO+pE/ovcjHMmX2/OPF9xVfrTTV0Vukks7aaSqpnwrO3171V7WvRF6Uc5zN60qsVU2mlUNG5d4isGxflSr45udvyF12pkbuWno2SwyPdAkzGMRr/Mc5yOaxERnd6ont3Ojk3OeHYvhFrybJ6K/2Sa6vkZR2WtoFZcnqx6sXcO/lRdIqKqoio5v3VEKCljZL+JwjZGNe1HI5EVN90syKi/9FRFP0+PDE78vJOIZ8ymvMuO0UMVPWz2pVSoonRzukdI12l8tytenS9U0jmJv7bC8cB53w3K8wTD5qHIMZyCRnXBb7/QellmTXV8qdTk3ruiKqKqe2y1DIPHGN8M5ry5jN4sfIHK+YX6hnZURVdxV0sNMkHVMkc8stO1WxqqK3TXd1fpNb2a+A/nxLytyBjvieyW4y5TkNZjVgyWqfcKCS4zSU0VCtb6dUSJXK3TfNajU1pF6dexaceX5PJ+Ie3Go8ovD8dciObbW18i0aoto8xFSLq6Pr+f29+/uQrhnGqPMvFPzdi1fr09zo73Tq5U30K64xdL0/drtOT90Qi/hrqrzU+M3HYshYrLpQMntlS1V2qOpbZJTd1+66iTa/wBQNe8hc8YXiGXph7aO/ZHkKN6pLdYqH1U0SdPV8ydTU3099Iqqid1RDzjHO2HZTg91yfF6DIL5NaXRtq7LRUHmXNqvejE1D1acndVVUcqIjXd9poz/AGirThLxh5blXIdNXU9gvjKx1DdW0sk0SJNMyViIrEVdojVjVETaKqfbudvwW2C93LmXPuT0tdZbcau76ptA2oiWPzlmqkmarUX3RjW6VU7bdpPuBy/DL4kM7uP5g/OtnzPO/L9N6T8vWCCX0e/N6/N8pI9demdO9/Q7Wu+9mGGvA1k9n4zzbKcMziWps17vNZQUNBTTUkqrLO18zFYqtaqN+aVmldpO+9m5QMh4NlWd+I3lvIaS25reMQwexa6G2WXyKmdHOc2NVkTv1PRjnLvaNRNInfZojjHCLnhbrjDVZ3keU0dT5S0zL3M2ealVvX16lREVyO6m9lTt0fuZe4gqJ/C/y3lNnzq23CDEr10eivUNM+aHUTnrEq9KKv0yORzU25Ha7Ki7NF2XlW2Z5iOV1vGsdfcqy1W90lFNPQSQw1VQ6OVYmR+YjVfp0adXZNdTf6gRa6eJvE7XC+uuOE8h0tmbOsLbxJZWpRP+bpRzZPM7tX3Tttf6E8yzlHFcf4lk5QSSpumPNhhmY6gY10kjZZWRt017moio56bRVRU0v3TRgy75Lfsv4czKszPNuQK3JqOuha+zdcjLZHTrLEnmVDOnoRUkVWtYitVHdCoipvVvuVXfhjbcqqukTv8A8aAtJ/ir46ZjVtyJbPl/wutldDJUpa0WKjkRzk8uWRH9HWqN60axXL0qi6TeiufFp4hsqsVdj0fGdbdbVQVEMk7rrNa4X0d1Y+OCSNaaSVrury0e5r9I3pc7S7+1ePzmzs8D1t46W13FchulW70DUoZFZUsbXukWZkiJ0u10ui6UXq2ntrueniNwTKse8OPEFPdLbVrJa4rglevQq+ldUSRyxRv/ALVRqK3v7K1UA1ZLzpaqPBMhzG94FyBYaCxem82O62htNLU+fL5SeSjpNP6XKnVtU0jk996PjefELhdq4asnKlRbMgdZbzXOoqeCOCFalr2rMiq9qyo1G/oP9nKvdvb31wOcMns3MnhVzGr45qJ74yN0Mb2MpZY3o+GaCeRiNe1FcqR9+yKi/ZVMu5ll1DcPBdhuIUtLXurLRkMq18zqZ7YInOWrfGzzFTpc5zZVXSKqp0O3rtsNg8j+IXC8DxXEMju9syCekyyhWtoGUsELpI2dET9So6VqI7UzfpVybRe/tvtW3mTE6mxX7I66lvlmx6ztiel2udufBTV7ZFcjXUqr80ybans1F+dmt7Mi+L7/AFIcBf8ALa//ADUJorxs4Zfcr4LWgxailqprbXw1j6Onbt8sLGSMVrWp9WutHaT+3t3A9qDxR8dyzUElwtWW2W03GRY6O83G1eXQzqi6XpkRyqqJ9112++iY8w8xYXxbbqCqyGoqqma4qvoqS3xpNNO1Nbc1FcjenundVTe+2zIOM0vD2T8c2aw5ZnnMNZeaOJjX4tTufUshnY1WfoROgdG1vdUanVtEdpfuS/xZYnV4JyLxVlzaW43TEsapaCgnlc3zXolJP1qsqoiJ1SMVO+kRVavsB45W5YvN88U3GtNjd7yyx2upltcNystS+eiVsjq5/WyeDaIqujczfujmq3uqG0jB/MuVWvM/GNxjfrJT1bLbNUWhtPUVFK+BatqV7tyta9Ed07VWbVE30LrtpTeAAAAAAAAAAAAURk/CHIWQWabGrhzxfKjGp08uWkmtEDqmSP8AtfUtc1zt/fad/uhZ3FeB2DjbDKXFccilbSQK575JnI6WaR31SPVERFVe3siIiIiJ2QlIAAAAAAAAAAAAAAAAAAAAAAAAAEM5twX+JXGF3wr4p8K+I+T/AJv0/neX5c8cv0dTd76Ne6a3v9iZgCGcJYL/AA14wtGFfFPivw7zv836fyfM8yeSX6Op2tdevdd63+xMwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAD/9kA",
tabController);
                return;
            }), ButtonSpec.No.NoOp);
        }

        public void setSignatureDataInStateOutput(object stateOutput)
        {
            // Writes only when the output is an object array with at least seven slots, placing
            // the signature in slot 6; anything else is silently ignored.
            if (EcUtil.isInstanceOf(Types.ObjectArray_t, stateOutput))
            {
                var SCOut = (object[])stateOutput;
                if (EcUtil.arrayLength(SCOut) > 6)
                {
                    SCOut[6] = signatureData;
                }
            }
        }

        /// <summary>Check POD Step 4 View tab to see if there are unviewed documents</summary>
        /// <returns>the number of not viewed documents</returns>
        public int checkUnviewedDocuments()
        {
            // Uses the cached document list, so the count covers documents added through
            // addDocument.
            return checkUnviewedDocuments(app, getDocuments());
        }

        public static int checkUnviewedDocuments(IApplication app, Vector vDocs)
        {
            var notviewed = 0;

            // Runs only when the SigCaptureTabDocs parameter has the bit at position 2 set;
            // otherwise 0 is returned.
            if (app != null && vDocs != null && EcUtil.isBitSetAtPosition(2, ParameterSet.getInt(ParameterSet.SigCaptureTabDocs)))
            {
                // notviewed is superfluous on pc, so only check it on a device
                int platform = app.getPlatform();
                // && binds tighter than ||: ANDROID always qualifies, and IOS only from
                // OS major version 11.
                if (platform == ApplicationData.ANDROID || platform == ApplicationData.IOS && app.getDevice().getOSMajorVersion() >= 11)
                {
                    // Viewed state is kept per stop, so without a selected stop nothing is
                    // counted.
                    var itemStopData = app.getData().getSelectedStop();
                    if (itemStopData != null)
                    {
                        for (int i = 0; i < vDocs.size(); i++)
                        {
                            OrderDocItem itemOrderDoc = null;
                            var o = vDocs.elementAt(i);
                            // List entries may be EcListItem wrappers around OrderDocItem or bare
                            // OrderDocItem objects; anything else is skipped.
                            if (EcUtil.isInstanceOf(EcListItem.type, o))
                            {
                                var evo = (EcListItem)o;
                                if (EcUtil.isInstanceOf(OrderDocItem.type, evo.objData))
                                {
                                    itemOrderDoc = (OrderDocItem)evo.objData;
                                }
                            }
                            else if (EcUtil.isInstanceOf(OrderDocItem.type, o))
                            {
                                itemOrderDoc = (OrderDocItem)o;
                            }
                            if (itemOrderDoc != null)
                            {
                                // Documents scanned on the device are never counted, since only
                                // downloaded documents need to be opened first.
                                if (!itemOrderDoc.wasScannedFromDevice() && !itemStopData.documentHasBeenViewed(itemOrderDoc))
                                {
                                    ++notviewed;
                                }
                            }
                        }
                    }
                }
            }
            return notviewed;
        }

        /// <summary>Check POD Step 4 View tab to see if there are unedited documents</summary>
        /// <returns>the number of unedited documents</returns>
        public int checkUneditedDocuments()
        {
            return checkUneditedDocuments(app, getDocuments());
        }

        public static int checkUneditedDocuments(IApplication app, Vector vDocs)
        {
            var unedited = 0;

            // Gated by the bit at position 1 of SigCaptureTabDocs, while the viewed check uses
            // position 2.
            if (app != null && vDocs != null && EcUtil.isBitSetAtPosition(1, ParameterSet.getInt(ParameterSet.SigCaptureTabDocs)))
            {
                // unedited is superfluous on pc, so only check it on a device
                int platform = app.getPlatform();
                if (platform == ApplicationData.ANDROID || platform == ApplicationData.IOS && app.getDevice().getOSMajorVersion() >= 11)
                {
                    // Stays null, so each editable copy is requested with a null directory.
                    IFile editPDF = null;
                    for (int i = 0; i < vDocs.size(); i++)
                    {
                        OrderDocItem itemOrderDoc = null;
                        var o = vDocs.elementAt(i);
                        if (EcUtil.isInstanceOf(EcListItem.type, o))
                        {
                            var evo = (EcListItem)o;
                            if (EcUtil.isInstanceOf(OrderDocItem.type, evo.objData))
                            {
                                itemOrderDoc = (OrderDocItem)evo.objData;
                            }
                        }
                        else if (EcUtil.isInstanceOf(OrderDocItem.type, o))
                        {
                            itemOrderDoc = (OrderDocItem)o;
                        }

                        if (itemOrderDoc != null && !itemOrderDoc.wasScannedFromDevice())
                        {
                            // checking the file prior to copying it isn't very useful, since scanned files aren't allowed,
                            // and the driver can't modify a file that the server doesn't know about. in other words if it's
                            // on the app pad, it was modified.
                            FileStream editFileStream = null;
                            try
                            {
                                IFile editPDFFile = itemOrderDoc.getCopyToEdit(editPDF);
                                if (editPDFFile != null && editPDFFile.exists())
                                {
                                    editFileStream = editPDFFile.getInputStream();
                                    string md5sum = EcUtil.md5sum(editFileStream);
                                    // A document counts as unedited when its editable copy's MD5
                                    // equals the recorded md5sum, ignoring case; e.g. an unchanged
                                    // copy hashes the same and is counted.
                                    if (!EcUtil.isNullEmpty(md5sum) && md5sum.equalsIgnoreCase(itemOrderDoc.md5sum))
                                    {
                                        ++unedited;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure on one document is logged and that document is not
                                // counted; the loop goes on with the next.
                                e.printStackTrace();
                            }
                            finally
                            {
                                // Each stream is closed in its own try so a close failure cannot
                                // hide the count or stop the loop.
                                if (editFileStream != null)
                                {
                                    try
                                    {
                                        editFileStream.close();
                                    }
                                    catch (Exception e)
                                    {
                                        e.printStackTrace();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return unedited;
        }

        public void transition(object stateConfig, object stateOutput, string _signatureData, ITabController tabController)
        {
            // The unviewed check comes first; the unedited check runs only once every document has
            // been viewed.
            var notViewed = checkUnviewedDocuments();
            if (notViewed > 0)
            {
                // e.g. 1 gives "1 document has not been viewed", and 3 gives "3 documents have not
                // been viewed".
                var message = EcUtil.valueOf(notViewed) + ((notViewed == 1) ? " document has" : " documents have") + " not been viewed";
                app.showOkDialog(ApplicationData.DIALOG_UNVIEWED_DOCS, null, message);
                // Tab 4 is the documents tab the user must return to. The state does not change,
                // and signatureData is not updated.
                tabController.selectTab(4);
            }
            else
            {
                int uneditedCount = checkUneditedDocuments();
                if (uneditedCount > 0)
                {
                    var emessage = EcUtil.valueOf(uneditedCount) + ((uneditedCount == 1) ? " document has" : " documents have") + " not been edited";
                    app.showOkDialog(ApplicationData.DIALOG_UNVIEWED_DOCS, null, emessage);
                    tabController.selectTab(4);
                }
                else
                {
                    // The signature is stored and copied into output slot 6 before the state
                    // change, so the POD state receives it.
                    signatureData = _signatureData;
                    setSignatureDataInStateOutput(stateOutput);
                    app.transitionState(StateMachine.POD_STATE, stateConfig);
                }
            }
        }
    }
}
