/*
 * Keeps a local cache of text messages in step with a server by polling, and tracks new jobs, new
 * texts and route optimization notices for alerts. start arms a repeating thread-pool timer and
 * poll fires one immediate run; both end up in pollMessages, which sends any queued outgoing
 * messages with its request, puts returned text messages ahead of the cached ones and adds to the
 * new-item counters. The UI side reads the cache through getMessageList, getMessage and
 * displayMessage and marks entries read or deleted with lowercase status codes. Those changes are
 * reported through getUpdateString followed by markMessagesUpdated. Outgoing texts are appended to
 * the shared ApplicationData.sMessagesToSend under a lock on that data object, and a poll removes
 * from it only what it actually sent.
 */
using System;
using System.Text;
using System.Threading;
using System.Runtime.CompilerServices;
using com.almevan.mobile.ui;
using com.almevan.compatibility.java;
namespace com.almevan.mobile.data
{
    public class MessageHandler
    {
        private IApplication app;
        /// <summary>
        /// Repeating timer created by start and disposed by stop; isRunning reports whether it is
        /// set. The one-shot timers made by poll are not kept here.
        /// </summary>
        private Timer pollTimer;
        /// <summary>
        /// 0 while idle and 1 while a poll runs; it is an int so Interlocked.Exchange can claim and
        /// release it atomically across timer threads.
        /// </summary>
        private int bNowPolling;
        /// <summary>
        /// Cached text messages, newest first, each as id|status|timestamp|text, with the type
        /// field still attached for entries taken from the server. N, U and R statuses come from
        /// the server; lowercase r and x are local changes not yet reported. Null until a poll gets
        /// past the suspend check or zapAllMessages runs.
        /// </summary>
        private string[] aMessages = null;
        /// <summary>
        /// New job, new text and unread text counts summed over all polls since the last
        /// clearNewItems; each poll adds its own local counts to these.
        /// </summary>
        private int nNewJobs = 0;
        private int nNewText = 0;
        private int nUnreadText = 0;
        /// <summary>
        /// Optimization texts from type 6 messages, joined by a blank line, kept until
        /// clearNewItems.
        /// </summary>
        private string sOptimizeMessage = "";
        /// <summary>
        /// Sticky flag: set by any poll that found something new and lowered only by ackNewItems or
        /// clearNewItems.
        /// </summary>
        public bool bNewItems = false;
        /// <summary>
        /// Milliseconds from EcUtil.currentTimeMillis at the start of the last poll, used to drop
        /// polls less than 2 seconds apart when push messaging is off.
        /// </summary>
        public long lastPoll = 0;
        /// <summary>
        /// Stays true until a poll gets past the suspend and user checks; while true it enables the
        /// startup network wait and the full N/U count of the cached list.
        /// </summary>
        public bool bFirstPoll = true;

        /// <summary>
        /// Set when getMessage or deleteMessage changes a status locally, cleared by
        /// markMessagesUpdated.
        /// </summary>
        public bool bMessageStatusChanged = false;

        /// <summary>
        /// Carries the job and text counts found by one poll, not the running totals.
        /// </summary>
        internal class MessagePollFinishedEventArgs : EventArgs
        {
            public readonly int numJobs;
            public readonly int numTexts;
            public MessagePollFinishedEventArgs(int numJobs, int numTexts)
            {
                this.numJobs = numJobs;
                this.numTexts = numTexts;
            }
        }

        internal event EventHandler<MessagePollFinishedEventArgs> MessagePollFinished;
        /// <summary>
        /// Raises MessagePollFinished on the thread that ran pollMessages, which for start and poll
        /// is a thread-pool timer thread.
        /// </summary>
        private void OnMessagePollFinished(MessagePollFinishedEventArgs e)
        {
            if (MessagePollFinished != null)
            {
                MessagePollFinished(this, e);
            }
        }

        public MessageHandler(IApplication app)
        {
            this.app = app;
        }

        /// <summary>
        /// The interval parameter is multiplied by 1000, so it is read as seconds: a value of 60
        /// gives a 60000 ms period. The first poll comes 5 seconds after start. If the product is
        /// 0, System.Threading.Timer fires the callback only once.
        /// </summary>
        public void start()
        {
            long lPollInterval = (ParameterSet.getInt(ParameterSet.MessagesPollInterval) * 1000);
            pollTimer = new Timer(new TimerCallback(pollMessages), null, 5000, lPollInterval);
            Thread.Sleep(0); // yield to allow polling to begin as a thread
        }
        /// <summary>
        /// Disposing stops future callbacks but does not wait for a poll already running.
        /// pollMessages also calls this when the server reports an expired session.
        /// </summary>
        public void stop()
        {
            if (pollTimer != null)
            {
                pollTimer.Dispose();
            }
            pollTimer = null;
        }
        public bool isRunning()
        {
            return (pollTimer != null);
        }

        /// <summary>
        /// Due time 0 and period -1 make a one-shot timer that runs pollMessages once on a pool
        /// thread right away, independent of start and stop. If another poll is running, or without
        /// push one started under 2 seconds ago, this run makes no request.
        /// </summary>
        public void poll()
        {
            new Timer(new TimerCallback(pollMessages), null, 0, -1);
            Thread.Sleep(0); // yield to allow polling to begin as a thread
        }
        /// <summary>
        /// Adapter for the TimerCallback signature; the state argument is ignored.
        /// </summary>
        internal void pollMessages(object data)
        {
            pollMessages();
        }
        /// <summary>
        /// Runs one poll cycle. Nothing happens unless MenuMessages is at least 3 or outgoing
        /// messages are queued, so pending sends still go out when the messages menu is off. Polls
        /// are serialized by bNowPolling: an overlapping call skips rather than waits. The event is
        /// raised only when this call claimed the flag, even if the request then failed.
        /// </summary>
        internal void pollMessages()
        {
            ApplicationData data = app.getData();
            if (ParameterSet.getInt(ParameterSet.MenuMessages) >= 3
                || !EcUtil.isNullEmpty(data.sMessagesToSend))
            {
                // These locals hide the like-named fields and hold only this poll's counts; they
                // are added to the fields near the end and passed to the event.
                int nNewText = 0;
                int nUnreadText = 0;
                int nNewJobs = 0;
                bool bNewOptimization = false;
                // Number of N entries for the iOS badge: those in the cache before the request
                // plus new N texts in the response.
                int nTotalUnread = 0;
                bool bIos = (app.getPlatform() == ApplicationData.IOS);
                // With push messaging on, the first poll waits for a network and the 2-second
                // throttle is skipped.
                bool bAlwayPolling = (ParameterSet.getInt(ParameterSet.PushMessaging) > 0);
                bool fPolled = false;
                if (bFirstPoll)
                {
                    if (bAlwayPolling)
                    {
                        IDevice iDevice = app.getDevice();
                        // Waits up to 12 times 5 seconds, one minute in all, while the device
                        // reports no network; after that the poll goes ahead anyway.
                        for (int retryCount = 0; iDevice.checkNetworkStatus() == HttpResult.RESULT_NO_NETWORK && retryCount < 12; retryCount++)
                        {
                            EcUtil.sleep(5000);
                        }
                    }
                }
                // Without push, a call within 2000 ms of the last poll start is dropped, for
                // example a manual poll 1.5 s after a timer poll.
                if (bAlwayPolling
                    || (EcUtil.currentTimeMillis() - lastPoll) > 2000)
                {
                    // Exchange returns the old value, so only the caller that sees 0 polls; the
                    // finally block sets it back to 0 even after an exception.
                    if (Interlocked.Exchange(ref bNowPolling, 1) == 0)
                    {
                        // Stamped before the request, so the throttle counts from the start of
                        // this poll.
                        lastPoll = EcUtil.currentTimeMillis();
                        fPolled = true;
                        EcUtil.println("MessageHandler.pollMessages(): Polling for new messages; Thread=" + EcUtil.getThreadIdAndName());
                        try
                        {
                            data.checkSuspend("MessageHandler.pollMessages()");
                            // While suspended or without a user GUID the server is not called, but
                            // fPolled is already set, so MessagePollFinished still fires with zero
                            // counts and bFirstPoll stays true.
                            if (data.InSuspend == 0
                                && data.UserGUID.Length > 0)
                            {
                                // Id of the first cached entry, which is the newest since polls
                                // put new entries first; it is sent as the last id seen and
                                // decides below whether the old cache is kept. It stays 0 when the
                                // cache is null or empty or the id does not parse.
                                long lastMessageID = 0;
                                if (aMessages != null)
                                {
                                    int n = EcUtil.arrayLength(aMessages);
                                    for (int i = 0; i < n; i++)
                                    {
                                        string[] bits = EcUtil.sSplit(aMessages[i], "|");
                                        if (i == 0 && bits[0].Length > 0)
                                        {
                                            try
                                            {
                                                lastMessageID = Integer.parseInt(bits[0]);
                                            }
                                            catch (NumberFormatException e)
                                            {
                                                lastMessageID = 0;
                                            }
                                        }
                                        // On the first poll both N and U entries are counted into
                                        // this poll's totals; on later polls the cached entries
                                        // were already counted when they arrived.
                                        if (bFirstPoll)
                                        {
                                            if (bits[1].Equals("N"))
                                            {
                                                nNewText++;
                                                nTotalUnread++;
                                            }
                                            else if (bits[1].Equals("U"))
                                            {
                                                nUnreadText++;
                                            }
                                        }
                                        else
                                        {
                                            // On other platforms the loop stops after reading the
                                            // first entry's id.
                                            if (!bIos) { break; } // only needed for unread messages count for IOS
                                            if (bits[1].Equals("N"))
                                            {
                                                nTotalUnread++;
                                            }
                                        }
                                    }
                                }

                                String response = "";
                                try
                                {
                                    if (data.UserGUID.Length > 0)
                                    {
                                        String url = data.getURL();

                                        // Request is getmessagesq|GUID|DriverID|lastMessageID,
                                        // followed by | and the queued messages when any are
                                        // waiting.
                                        String postData = "getmessagesq|" + data.UserGUID
                                            + "|" + data.DriverID
                                            + "|" + lastMessageID;

                                        // Snapshot of the queue; queueMessageToSend may append to
                                        // data.sMessagesToSend while the request is in flight, and
                                        // only the snapshot is removed afterwards.
                                        String sToSend = String.Copy(data.sMessagesToSend);
                                        if (sToSend.Trim().Length > 0)
                                        {
                                            postData += "|" + sToSend.Trim();
                                        }

                                        HttpResult r = app.getDevice().sendHttp(url, postData);
                                        if (r.httpOK(true))
                                        {
                                            response = r.response;
                                            // The queue is trimmed only after a successful send,
                                            // so after a failure the same messages go out again on
                                            // the next poll.
                                            if (sToSend.Length > 0)
                                            { // for multi-thread safety, remove what we sent
                                                lock (data)
                                                {
                                                    // Three cases: queue unchanged, so it is emptied;
                                                    // snapshot at the start, so only that prefix is cut
                                                    // and later appends stay; snapshot further in, so it
                                                    // is cut from the middle. If the snapshot is not
                                                    // found the queue is left as it is. The Min calls
                                                    // keep Substring within the string length.
                                                    if (sToSend.Equals(data.sMessagesToSend))
                                                    {
                                                        data.sMessagesToSend = "";
                                                    }
                                                    else
                                                    {
                                                        int i = data.sMessagesToSend.IndexOf(sToSend);
                                                        if (i == 0)
                                                        { // beginning of string
                                                            i = System.Math.Min(sToSend.Length, data.sMessagesToSend.Length);
                                                            data.sMessagesToSend = data.sMessagesToSend.Substring(i);
                                                        }
                                                        else if (i > 0)
                                                        { // middle of string
                                                            int nEnd = System.Math.Min(i, data.sMessagesToSend.Length);
                                                            String sNew = data.sMessagesToSend.Substring(0, nEnd);
                                                            if (i + sToSend.Length < data.sMessagesToSend.Length) // not at the end
                                                            {
                                                                sNew += data.sMessagesToSend.Substring(i + sToSend.Length);
                                                            }
                                                            data.sMessagesToSend = sNew;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (r.isSessionExpiredError())
                                        {
                                            response = "";
                                            lastMessageID = 0;
                                            zapAllMessages();
                                            stop();
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    e.printStackTrace();
                                }
                                // Cleared even when the request failed, so the network wait and
                                // full recount happen on at most one cycle that gets this far.
                                bFirstPoll = false;
                                if (response.Length > 0)
                                {
                                    String newAMessages = "";
                                    // The response is ~-separated entries of |-separated fields;
                                    // field 4, when present, is the message type, and a missing or
                                    // non-numeric type becomes -1 and the entry is dropped.
                                    String[] newM = EcUtil.sSplit(response, "~");
                                    for (int i = 0, n1 = EcUtil.arrayLength(newM); i < n1; i++)
                                    {
                                        if (newM[i].Length > 0)
                                        {
                                            String[] msg = EcUtil.sSplit(newM[i], "|");

                                            // msg[1] = "W" for password expired
                                            //          "N" for New/Unread
                                            //          "U" for Unread/Read
                                            //          "R" for Read
                                            //          "X" for temporarily delete from list
                                            //
                                            // msg[2] = ts

                                            int mType = -1;
                                            if (EcUtil.arrayLength(msg) > 4)
                                            {
                                                try
                                                {
                                                    mType = Integer.parseInt(msg[4]);
                                                }
                                                catch (NumberFormatException e)
                                                {
                                                    mType = -1;
                                                }
                                            }
                                            switch (mType)
                                            {
                                                // Only type 2 entries go into the new cache, each as
                                                // the whole raw entry including its type field.
                                                case 2: // standard text message type ID
                                                    if (msg[1].Equals("N"))
                                                    {
                                                        nNewText++;
                                                        nTotalUnread++;
                                                    }
                                                    else if (msg[1].Equals("U"))
                                                    {
                                                        nUnreadText++;
                                                    }

                                                    if (newAMessages.Length > 0)
                                                    {
                                                        newAMessages += "~";
                                                    }
                                                    newAMessages += newM[i];
                                                    break;

                                                // Type 5 entries are only counted; they never enter
                                                // the cache.
                                                case 5: // Works Order Assign Job message type ID
                                                    nNewJobs++;
                                                    break;

                                                // Each type 6 text is appended: with A already
                                                // stored, a new B gives A, a blank line, then B.
                                                case 6:
                                                    bNewOptimization = true;
                                                    sOptimizeMessage = (EcUtil.isNullEmpty(sOptimizeMessage)
                                                        ? msg[3]
                                                        : sOptimizeMessage + "\n\n" + msg[3]);
                                                    break;
                                            }
                                        }
                                    }
                                    response = newAMessages;
                                }

                                String sMsgs = "";
                                // When lastMessageID is 0 the old cache is dropped and the
                                // response alone becomes the cache, which is what empties the list
                                // after zapAllMessages. Otherwise the old non-empty entries, with
                                // their local r and x statuses, follow the new ones, keeping
                                // newest-first order.
                                if (lastMessageID > 0)
                                {
                                    for (int i = 0, n1 = EcUtil.arrayLength(aMessages); i < n1; i++)
                                    {
                                        if (aMessages[i].Length > 0)
                                        {
                                            if (sMsgs.Length > 0)
                                            {
                                                sMsgs += "~";
                                            }
                                            sMsgs += aMessages[i];
                                        }
                                    }
                                }
                                if (sMsgs.Length > 0)
                                {
                                    if (response.Length > 0)
                                    {
                                        response += "~";
                                    }
                                    response += sMsgs;
                                }

                                // The cache is replaced by splitting the merged string on ~.
                                aMessages = null;
                                if (response.Length >= 0)
                                {
                                    aMessages = EcUtil.sSplit(response, "~");
                                }

                                // Running totals grow until clearNewItems; reading them through
                                // getAlertText does not reset them.
                                this.nNewText += nNewText;
                                this.nUnreadText += nUnreadText;
                                this.nNewJobs += nNewJobs;

                                // Same as OR-ing the old flag with new texts, new jobs and a new
                                // optimization, so a quiet poll never lowers it.
                                this.bNewItems = (this.bNewItems || nNewText > 0 || nNewJobs > 0 ? true : bNewOptimization);

                                // Uses the running totals, so jobs from earlier polls not yet
                                // cleared still trigger this, as does an optimization text
                                // containing UPDATE in any case. With ManifestID empty nothing is
                                // flagged.
                                if (this.nNewJobs > 0 || (!EcUtil.isNullEmpty(sOptimizeMessage) && sOptimizeMessage.ToUpper().Contains("UPDATE")))
                                {
                                    if (!EcUtil.isNullEmpty(data.ManifestID)) // not offline
                                    {
                                        data.bNewJobsPending = true;

                                        // UpdateMode 0, or a value with bit position 3 set as
                                        // EcUtil.isBitSetAtPosition reads it, also asks for data
                                        // to be sent.
                                        int nMobileAssignWork = ParameterSet.getInt(ParameterSet.UpdateMode);
                                        if (nMobileAssignWork == 0
                                                || EcUtil.isBitSetAtPosition(3, nMobileAssignWork))
                                        {
                                            data.bSendData = true;
                                        }
                                    }
                                }

                                if (bNewOptimization)
                                {
                                    data.bManifestOptimizationPending = false; // if server sent a new optimization, cancel local optimize in progress
                                }
                                if (bIos)
                                {
                                    // The badge shows the N count gathered on this poll, from the
                                    // old cache and the response together.
                                    app.setBadgeValue(nTotalUnread);
                                }

                                // Uses the sticky field, so the alert check runs after every poll
                                // until ackNewItems or clearNewItems.
                                if (bNewItems)
                                {
                                    data.checkShowMessageAlert();
                                }
                            } //  if ( data.InSuspend == 0 && data.UserGUID.Length > 0 )
                        }
                        catch (Exception e)
                        {
                            e.printStackTrace();
                        }
                        finally
                        {
                            Interlocked.Exchange(ref bNowPolling, 0);
                        }
                    } // if ( Interlocked.Exchange(ref bNowPolling, 1) == 0 )
                }
                // Raised after the flag is released, so a handler that starts another poll is not
                // turned away by it; the args carry this poll's local counts.
                if (fPolled)
                {
                    OnMessagePollFinished(new MessagePollFinishedEventArgs(nNewJobs, nNewText));
                }
            } // if ( ParameterSet.getInt(ParameterSet.MenuMessages) >= 3 || !EcUtil.isNullEmpty(data.sMessagesToSend) ) {
        }
        /// <summary>
        /// Builds the list shown to the user: a first item with index -1 for composing a new
        /// message, then each non-empty cached entry whose status is not X or x, shown as status,
        /// timestamp and shortened text. It also sets the app badge to the number of N entries
        /// listed.
        /// </summary>
        public com.almevan.compatibility.java.Vector getMessageList()
        {
            com.almevan.compatibility.java.Vector list = new com.almevan.compatibility.java.Vector();
            list.addElement(new EcListItem(new string[] { "", " -- New Message -- " }, -1, null));
            int nNewText = 0;
            if (aMessages != null)
            {
                for (int i = 0, n = EcUtil.arrayLength(aMessages); i < n; i++)
                {
                    if (aMessages[i].Length > 0)
                    {
                        string[] bits = EcUtil.sSplit(aMessages[i], "|");
                        // bits[1] = "W" for password expired
                        //           "N" for New/Unread
                        //           "U" for Unread/Read
                        //           "R" for Read
                        //           "X" for temporarily delete from list
                        //
                        // bits[2] = ts

                        if (!bits[1].equalsIgnoreCase("X"))
                        {
                            // The text column is 40 characters on Android and 20 elsewhere; longer
                            // text keeps maxColLen-3 characters plus three dots, so a 25-character
                            // text on MIDP shows 17 characters and "...".
                            int maxColLen = 20;
                            switch (app.getPlatform())
                            {
                                case ApplicationData.ANDROID:
                                    maxColLen = 40;
                                    break;

                                case ApplicationData.MIDP:
                                    maxColLen = 20;
                                    break;

                                default: maxColLen = 20;
                                    break;
                            }
                            string text = bits[3];
                            if (text.Length > maxColLen) text = text.Substring(0, maxColLen - 3) + "...";
                            string[] line = new string[]
                                    {
                                        bits[1].ToUpper(),
                                        bits[2],
                                        text
                                    };
                            // The item keeps the entry's place counted from the end of aMessages,
                            // which a poll keeps as it puts new entries first, so getMessage and
                            // deleteMessage find the entry even when X entries are hidden.
                            list.addElement(new EcListItem(
                                line,
                                n - 1 - i,
                                null));
                            // Only uppercase N counts; locally read r entries are not new.
                            if (bits[1].Equals("N")) nNewText++;
                        }
                    }
                }
            }
            app.setBadgeValue(nNewText);
            return list;
        }

        /// <summary>
        /// Counts cached entries by status: N and U exactly, R in either case, so locally read r
        /// entries count as read; X and x entries are not counted. With no cache it returns an
        /// empty string but still sets the badge, to 0.
        /// </summary>
        public string getMenuText()
        {
            String rStr = "";
            int nNew = 0;
            int nRead = 0;
            int nUnread = 0;
            if (aMessages != null)
            {
                for (int i = 0, n = EcUtil.arrayLength(aMessages); i < n; i++)
                {
                    if (aMessages[i].Length > 0)
                    {
                        string[] bits = EcUtil.sSplit(aMessages[i], "|");
                        // bits[1] = "N" for New/Unread
                        //           "U" for Unread/Read
                        //           "R" for Read
                        if (bits[1].Equals("N"))
                        {
                            nNew++;
                        }
                        else if (bits[1].Equals("U"))
                        {
                            nUnread++;
                        }
                        else if (bits[1].equalsIgnoreCase("R"))
                        {
                            nRead++;
                        }
                    }
                }
                // Detailed or compact form by platform and user preference: 2 new, 1 unread and 3
                // read give "2 New, 1 Unread, 3 Read" or "(2N/1U/3R)".
                if (MenuHandler.showMenuItemDetails(app.getPlatform(), app.getData().UserPrefMenuItemFormat))
                {
                    rStr = (nNew +" New, "+nUnread+" Unread, "+nRead+" Read");
                }
                else
                {
                    rStr = "(" + nNew + "N/" + nUnread + "U/" + nRead + "R)";
                }
            }
            app.setBadgeValue(nNew);
            return rStr;
        }

        /// <summary>
        /// Builds alert text from the running totals: 1 job and 3 texts give "1 New Job" and "3 New
        /// Texts" on separate lines, followed by any optimization text.
        /// </summary>
        public String getAlertText()
        {
            String str = "";
            if (nNewJobs > 0) str += nNewJobs + " New " + (nNewJobs == 1 ? "Job" : "Jobs") + "\n";
            if (nNewText > 0) str += nNewText + " New " + (nNewText == 1 ? "Text" : "Texts") + "\n";
            if (!EcUtil.isNullEmpty(sOptimizeMessage)) str += sOptimizeMessage;
            return str;
        }
        /// <summary>
        /// Lowers only the flag; counts and optimization text stay, so getAlertText and
        /// haveNewItems still report them.
        /// </summary>
        public void ackNewItems()
        {
            bNewItems = false;
        }
        /// <summary>
        /// Full reset of what polls have accumulated; the message cache is not touched.
        /// </summary>
        public void clearNewItems()
        {
            bNewItems = false;
            nNewJobs = 0;
            nNewText = 0;
            nUnreadText = 0;
            sOptimizeMessage = "";
        }
        public bool haveNewJobs()
        {
            return nNewJobs > 0;
        }
        public bool haveNewTexts()
        {
            return nNewText > 0;
        }
        /// <summary>
        /// Looks at the counters and the optimization text, not at bNewItems, so it stays true
        /// after ackNewItems.
        /// </summary>
        public bool haveNewItems()
        {
            return ((nNewJobs + nNewText > 0)
                || !EcUtil.isNullEmpty(sOptimizeMessage));
        }
        /// <summary>
        /// Collects local status changes not yet reported: each r entry adds |readmessage|id! and
        /// each x entry |clearmessage|id!, so message 17 read and 20 deleted give
        /// "|readmessage|17!|clearmessage|20!". Empty when nothing changed or there is no cache.
        /// Call markMessagesUpdated once the string has been delivered, or the same changes are
        /// built again.
        /// </summary>
        public String getUpdateString()
        {
            String sUpdate = "";
            if (aMessages != null)
            {
                StringBuilder sbUpdate = new StringBuilder();
                for (int i = 0, n = EcUtil.arrayLength(aMessages); i < n; i++)
                {
                    if (aMessages[i].Length > 0)
                    {
                        string[] bits = EcUtil.sSplit(aMessages[i], "|");
                        if (bits[1].Equals("r"))
                        { // we have to tell the server, the message has now been viewed
                            sbUpdate.Append("|readmessage|" + bits[0] + "!");
                        }
                        else if (bits[1].Equals("x"))
                        { // message was deleted, we have to tell the server
                            sbUpdate.Append("|clearmessage|" + bits[0] + "!");
                        }
                    }
                }
                sUpdate = sbUpdate.ToString();
            }
            return sUpdate;
        }
        /// <summary>
        /// Turns reported changes into their settled statuses: r becomes R keeping id, timestamp
        /// and text, and x becomes an X entry with empty timestamp and text, which getMessageList
        /// hides. Rewritten entries keep only those four fields. bMessageStatusChanged is cleared
        /// in every case.
        /// </summary>
        public void markMessagesUpdated()
        {
            if (aMessages != null)
            {
                for (int i = 0, n = EcUtil.arrayLength(aMessages); i < n; i++)
                {
                    if (aMessages[i].Length > 0)
                    {
                        string[] bits = EcUtil.sSplit(aMessages[i], "|");
                        if (bits[1].Equals("r"))
                        { // we told the server, we've viewed the message
                            aMessages[i] = bits[0] + "|R|" + bits[2] + "|" + bits[3];
                        }
                        else if (bits[1].Equals("x"))
                        { // we told the server to delete the message, we'll remove it on next poll
                            aMessages[i] = bits[0] + "|X||";
                        }
                    }
                }
            }
            bMessageStatusChanged = false;
        }
        /// <summary>
        /// Takes a list index from getMessageList and turns it into an array position counted from
        /// the end; -1, the new-message item, maps past the end and gives null. With bMarkAsRead,
        /// an N or U entry of at least four fields becomes r both in the cache and in the returned
        /// array, for getUpdateString to report.
        /// </summary>
        public String[] getMessage(int messageIndex, bool bMarkAsRead)
        {
            String[] message = null;
            messageIndex = EcUtil.arrayLength(aMessages) - 1 - messageIndex;
            if (aMessages != null && 0 <= messageIndex && messageIndex < aMessages.Length)
            {
                message = EcUtil.sSplit(aMessages[messageIndex], "|");

                if (bMarkAsRead && EcUtil.arrayLength(message) > 3)
                {
                    // bits[1] = "N" for New/Unread
                    //           "U" for Unread/Read
                    //           "R" for Read
                    if (message[1].Equals("N") || message[1].Equals("U"))
                    {
                        message[1] = "r";
                        aMessages[messageIndex] = message[0] + "|" + message[1] + "|" + message[2] + "|" + message[3];
                        bMessageStatusChanged = true;
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Labels are cleared first so no earlier message stays visible, and null labels are
        /// skipped. Each field is shown only when the split entry has it. On an invalid index the
        /// body shows an error with the caller's list index, since getMessage converts its own
        /// copy.
        /// </summary>
        public void displayMessage(int messageIndex, bool bMarkAsRead,
                            ILabel lblMsgID, ILabel lblTimestamp, ILabel lblMsgBody)
        {
            if (lblMsgID != null) lblMsgID.setText("");
            if (lblTimestamp != null) lblTimestamp.setText("");
            if (lblMsgBody != null) lblMsgBody.setText("");
            String[] message = getMessage(messageIndex, bMarkAsRead);
            if (message != null)
            {
                int msgPartCount = EcUtil.arrayLength(message);
                if (lblMsgID != null && msgPartCount > 0) lblMsgID.setText("Msg " + message[0]);
                if (lblTimestamp != null && msgPartCount > 2) lblTimestamp.setText(message[2]);
                if (lblMsgBody != null&& msgPartCount > 3) lblMsgBody.setText(message[3]);
            }
            else if (lblMsgBody != null)
            {
                lblMsgBody.setText("ERROR: Invalid Message; index=" + messageIndex );
            }
        }

        /// <summary>
        /// An empty array rather than null: the next poll finds no id, sends 0 and replaces the
        /// cache with the response alone.
        /// </summary>
        public void zapAllMessages()
        {
            aMessages = new string[0];
        }

        /// <summary>
        /// Same index conversion as getMessage. The entry becomes x with its first four fields, to
        /// be reported by getUpdateString; it drops out of getMessageList at once since that check
        /// ignores case.
        /// </summary>
        public void deleteMessage(int messageIndex)
        {
            ApplicationData data = app.getData();
            messageIndex = EcUtil.arrayLength(aMessages) - 1 - messageIndex;
            if (aMessages != null && 0 <= messageIndex && messageIndex < aMessages.Length)
            {
                string[] msg = EcUtil.sSplit(aMessages[messageIndex], "|");
                msg[1] = "x"; // mark for deletion, update the server, and clear the list
                aMessages[messageIndex] = msg[0] + "|" + msg[1] + "|" + msg[2] + "|" + msg[3];
                bMessageStatusChanged = true;
            }
        }

        /// <summary>
        /// Queues a message that is not a reply; -1 maps past the end of the cache in
        /// getSendMessageString.
        /// </summary>
        public void queueMessageToSend(String message)
        {
            queueMessageToSend(message, -1);
        }
        /// <summary>
        /// Null or empty text is ignored. Entries in the shared queue are joined with |, and the
        /// next poll sends the whole queue after its own fields.
        /// </summary>
        public void queueMessageToSend(String message, int replyToMessageIndex)
        {
            if (!EcUtil.isNullEmpty(message))
            {
                ApplicationData data = app.getData();
                String sMessageToSend = getSendMessageString(message, replyToMessageIndex);
                // The lock is on data, as in pollMessages: the string itself is replaced by both.
                lock(data)
                {  // multi-thread safety
                    if (data.sMessagesToSend.Length > 0)
                    {
                        data.sMessagesToSend += "|";
                    }
                    data.sMessagesToSend += sMessageToSend;
                }
            }
        }
        public String getSendMessageString(String message)
        {
            return getSendMessageString(message, -1);
        }
        /// <summary>
        /// Builds mobilemessage| plus the encoded text, adding ! and the replied message's id when
        /// the list index maps to a cached entry of at least four fields; with 3 cached entries,
        /// index 0 maps to position 2. An index mapping outside the cache, such as -1, gives a
        /// plain message. Returns null for null or blank text.
        /// </summary>
        public String getSendMessageString(String message, int replyToMessageIndex)
        {
            String sMessageToSend = null;
            if ( message != null && message.Trim().Length > 0 )
            {
                ApplicationData data = app.getData();
                sMessageToSend = "mobilemessage|" + EcUtil.MobileEncode(message);
                replyToMessageIndex = EcUtil.arrayLength(aMessages) - 1 - replyToMessageIndex;
                if (0 <= replyToMessageIndex && replyToMessageIndex < EcUtil.arrayLength(aMessages))
                { // replying to a specific text message, specified by index

                    // msg[0] = msgId
                    // msg[1] = "W" for password expired
                    //          "N" for New/Unread
                    //          "U" for Unread/Read
                    //          "R" for Read
                    //          "X" for temporarily delete from list
                    //
                    // msg[2] = ts
                    String[] msg = EcUtil.sSplit(aMessages[replyToMessageIndex], "|");
                    if ( EcUtil.arrayLength(msg) > 3 )
                    {
                        sMessageToSend += "!" + msg[0];
                    }
                }
            }
            return sMessageToSend;
        }
    }
}
