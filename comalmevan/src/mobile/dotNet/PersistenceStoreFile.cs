/*
 * Stores records as lines of a text file in the device data directory, one file per store name. A
 * thread must call open in read or write mode before anything else; open claims exclusive
 * ownership through an auto-reset event, other threads block inside open, and calls from a thread
 * that does not own the store fail in checkOwner until close releases it. Write mode truncates the
 * file and appends each record as "key<TAB>value" or as a bare value. Read mode walks the file
 * line by line through a RecordEnumerator, so readIntRecord and readStringRecord must be called in
 * the same order the records were written.
 */
using System;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

namespace com.almevan.mobile.dotNet
{
    public class PersistenceStoreFile : IPersistenceStore
    {
        /// <summary>
        /// Separates key from value within one line when keys are in use; the reader splits and
        /// matches on this same tab.
        /// </summary>
        protected const string FIELD_DELIMITER = "\t";
        protected const string NEWLINE = "\n";
        /// <summary>
        /// Appended to the store name to form the file name; the constructor and exists build the
        /// path the same way.
        /// </summary>
        protected const string FILENAME_EXTENSION = ".txt";


        protected IApplication app;
        protected string storeName;
        protected string filePath;
        /// <summary>
        /// Set on each open call; decides whether records are written and read as key-value pairs
        /// or as bare values.
        /// </summary>
        protected bool bUseKeys;
        /// <summary>
        /// Replaced by each openReader and set to null by closeReader, including when the
        /// enumerator reaches end of file.
        /// </summary>
        protected System.IO.StreamReader reader;
        /// <summary>
        /// Created by openWriter; must be non-null for the write and save methods to succeed.
        /// </summary>
        protected System.IO.StreamWriter writer;
        protected object locker;                                // primary lock
        protected System.Threading.AutoResetEvent autoResetEvent;       // secondary lock
        /// <summary>
        /// Thread holding the store between open and close, or null when the store is free;
        /// checkOwner compares the caller against it.
        /// </summary>
        protected System.Threading.Thread owner;
        /// <summary>
        /// Cursor shared by readIntRecord and readStringRecord; created on the first read and
        /// dropped by close.
        /// </summary>
        protected RecordEnumerator readNextRecordEnumerator;
        /// <summary>
        /// Count of lines written by writeStringRecord since the writer was opened; reset by
        /// openWriter and returned as each record's number.
        /// </summary>
        protected int numRecordsWritten;


        /// <summary>
        /// Only computes the file path; nothing is opened until open is called. The event starts
        /// signaled, so the first open proceeds without waiting.
        /// </summary>
        public PersistenceStoreFile(IApplication app, string name)
        {
            this.app = app;
            storeName = name;
            filePath = System.IO.Path.Combine(app.getDevice().getDataDir(), storeName + FILENAME_EXTENSION);


            bUseKeys = false;
            numRecordsWritten = 0;
            locker = new Object();
            autoResetEvent = new System.Threading.AutoResetEvent(true);
        }

        /// <summary>
        /// Returns full file paths from the data directory with their extensions, not bare store
        /// names; with a non-empty prefix, only file names starting with that prefix match.
        /// </summary>
        public static String[] listStoreNames(IApplication app, String prefix)
        {
            string sAppDataPath = app.getDevice().getDataDir();
            if (!EcUtil.isNullEmpty(prefix))
            {
                return System.IO.Directory.GetFiles(sAppDataPath, prefix + "*");
            }
            return System.IO.Directory.GetFiles(sAppDataPath);
        }

        public string getStoreName()
        {
            return storeName;
        }

        public bool supportsKeys()
        {
            // Reports key support even when the current session was opened without keys.
            return true;
        }

        public static bool exists(IApplication app, String name)
        {
            String finalPath = System.IO.Path.Combine(app.getDevice().getDataDir(), name + FILENAME_EXTENSION);
            return System.IO.File.Exists(finalPath);
        }

        /// <summary>
        /// Requires ownership. Closes any previous reader and reopens from the file's first line,
        /// creating an empty file if none exists; returns false if the path is blank or opening
        /// throws.
        /// </summary>
        protected virtual bool openReader()
        {
            bool bOpened = false;
            if (checkOwner())
            {
                closeReader();

                try
                {
                    if (filePath != null && filePath.Trim().Length > 0)
                    {
                        System.IO.FileInfo storeFile = new System.IO.FileInfo(filePath);
                        System.IO.FileStream fs = storeFile.Open(System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
                        if (fs != null)
                        {
                            reader = new System.IO.StreamReader(fs);
                            bOpened = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
            }
            return bOpened;
        }

        /// <summary>
        /// Create mode truncates an existing file, so each write session replaces the whole store.
        /// The record counter is reset even when opening fails.
        /// </summary>
        protected virtual bool openWriter()
        {
            bool bOpened = false;
            if (checkOwner())
            {
                closeWriter();

                try
                {
                    if (filePath != null && filePath.Trim().Length > 0)
                    {
                        System.IO.FileInfo storeFile = new System.IO.FileInfo(filePath);
                        System.IO.FileStream fs = storeFile.Open(System.IO.FileMode.Create, System.IO.FileAccess.Write);
                        if (fs != null)
                        {
                            writer = new System.IO.StreamWriter(fs);
                            bOpened = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
                numRecordsWritten = 0;
            }
            return bOpened;
        }

        /// <summary>
        /// Returns true when there was nothing to close or closing succeeded; the reader is dropped
        /// even if Close throws.
        /// </summary>
        protected virtual bool closeReader()
        {
            bool retVal = (reader == null);
            if (reader != null)
            {
                try
                {
                    reader.Close();
                    retVal = true;
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                    retVal = false;
                }
                reader = null;
            }
            return retVal;
        }

        /// <summary>
        /// Flushes before closing, so records written by writeStringRecord reach the file here at
        /// the latest.
        /// </summary>
        protected virtual bool closeWriter()
        {
            bool retVal = (writer == null);
            if (writer != null)
            {
                try
                {
                    writer.Flush();
                    writer.Close();
                    retVal = true;
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                    retVal = false;
                }
                writer = null;
            }
            return retVal;
        }

        /// <summary>
        /// Claims exclusive use of the store for the calling thread, then opens it for reading or
        /// writing. Ownership is kept even when the mode matches neither case or opening fails, so
        /// the caller must still call close to let other threads in.
        /// </summary>
        public virtual bool open(int mode,
                                 bool bUseKeys)
        {
            bool retVal = false;

            // A free store is claimed by consuming the event's signal; a thread that already owns it
            // re-enters without waiting; any other thread blocks until close sets the event.
            if (owner != System.Threading.Thread.CurrentThread)
            {
                try
                {
                    autoResetEvent.WaitOne();
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                    return false;
                }
            }

            lock (locker)
            {
                try
                {
                    // Set before opening because openReader and openWriter check ownership and
                    // would otherwise throw.
                    owner = System.Threading.Thread.CurrentThread;
                    switch (mode)
                    {
                        case ApplicationData.PERSISTENCE_STORE_READ: // reader
                            retVal = openReader();
                            break;
                        case ApplicationData.PERSISTENCE_STORE_WRITE: // writer
                            retVal = openWriter();
                            break;
                    }
                    this.bUseKeys = bUseKeys;
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                    retVal = false;
                }
            }//end lock

            return retVal;
        }

        /// <summary>
        /// A non-owner gets an exception from checkOwner rather than false. Both handles are closed
        /// even if the first close fails, and the result is false if either failed.
        /// </summary>
        public virtual bool close()
        {
            bool retVal = false;
            if (checkOwner())
            {
                // Dropping the cursor makes the next read session start again from the first line.
                readNextRecordEnumerator = null;
                retVal = true;

                if (!closeReader())
                {
                    retVal = false;
                }
                if (!closeWriter())
                {
                    retVal = false;
                }
                lock (locker)
                {
                    bUseKeys = false;
                    owner = null;
                    // Signals the event, letting one thread blocked in open proceed.
                    autoResetEvent.Set();
                }
            }
            return retVal;
        }


        /// <summary>
        /// Never returns false: it returns true for the owning thread and otherwise throws
        /// IllegalStateException, naming the current owner if there is one.
        /// </summary>
        protected bool checkOwner()
        {
            bool retVal = false;
            lock (locker)
            {
                retVal = (owner == System.Threading.Thread.CurrentThread);
            }
            if (!retVal)
            {
                if (owner != null)
                {
                    throw new IllegalStateException("Persistence Store \"" + storeName + "\" is currently in use by another thread: " + owner);
                }
                else
                {
                    throw new IllegalStateException("Persistence Store \"" + storeName + "\" is not currently owned by this thread");
                }
            }
            return retVal;
        }

        /// <summary>
        /// Consumes one line per call whether or not it matches, so keyed values must be read in
        /// write order. Example: line "count\t5" read with key "count" yields "5"; with key "total"
        /// it yields null and that line is gone for later reads. Returns null at end of file or on
        /// any error, including the ownership exception, which the catch swallows here.
        /// </summary>
        private string readNextRecord(string key)
        {
            string retVal = null;
            try
            {
                if (checkOwner())
                {
                    // Constructing the enumerator reopens the reader at the start of the file.
                    if (readNextRecordEnumerator == null)
                        readNextRecordEnumerator = new RecordEnumerator(this);

                    if (readNextRecordEnumerator.hasMoreElements())
                    {
                        Object nextElement = readNextRecordEnumerator.nextElement();
                        if (nextElement is String)
                        {
                            retVal = (String)nextElement;
                            if (key != null)
                            {
                                // Strips the "key\t" prefix; a line with a different key yields
                                // null.
                                if (retVal.StartsWith(key + FIELD_DELIMITER))
                                    retVal = retVal.Substring(key.Length + FIELD_DELIMITER.Length);
                                else
                                    retVal = null;
                            }
                        }
                        else if (nextElement is string[])
                        {
                            string[] pair = (string[])nextElement;
                            // A keyed line always arrives as a two-element array; pair[1] is null
                            // when the line had no second field, which reads as a missing record.
                            if (pair.Length > 1)
                            {
                                retVal = pair[1];
                                if (key != null && !key.Equals(pair[0]))
                                {
                                    retVal = null;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.printStackTrace();
                retVal = null;
            }
            return retVal;
        }

        /// <summary>
        /// Normalizes the key so reads and writes use the same line format: without keys every
        /// record is a bare value, and with keys a null key becomes an empty key, giving a line
        /// that starts with the tab.
        /// </summary>
        private string checkKey(string key)
        {
            if (!bUseKeys)
            {   // No keys used for this file, always use null
                key = null;
            }
            else if (key == null)
            {   // Keys are used, but none provided: use empty string
                key = "";
            }
            return key;
        }

        /// <summary>
        /// Returns defaultValue when the record is absent, has another key or fails to parse; the
        /// line is consumed in every case.
        /// </summary>
        public int readIntRecord(string key, int defaultValue)
        {
            int retVal = defaultValue;
            key = checkKey(key);
            string valueAsString = readNextRecord(key);
            if (valueAsString != null)
            {
                try
                {
                    retVal = Integer.parseInt(valueAsString);
                }
                catch (Exception)
                {
                    retVal = defaultValue;
                }
            }
            return retVal;
        }

        public string readStringRecord(string key, string defaultValue)
        {
            string retVal = defaultValue;
            key = checkKey(key);
            string valueAsString = readNextRecord(key);
            if (valueAsString != null)
            {
                retVal = valueAsString;
            }
            return retVal;
        }

        /// <summary>
        /// Stores the integer's text form, which readIntRecord parses back.
        /// </summary>
        public int writeIntRecord(string key, int record)
        {
            return writeStringRecord(key, Integer.toString(record));
        }

        /// <summary>
        /// Writes one line, "key\tvalue" with keys or the bare value without. Returns the line's
        /// 1-based number in this write session, or -1 if writing throws, for example when writer
        /// or record is null; non-owners get an exception from checkOwner. Neither key nor value
        /// may contain a line break, since each record is read back as one line.
        /// </summary>
        public int writeStringRecord(string key, string record)
        {
            int retVal = -1;
            if (checkOwner())
            {
                try
                {
                    key = checkKey(key);
                    // Example: key "id" and record "42" give a capacity of 1 + 2 + 1 + 2 = 6 for
                    // the line "id\t42".
                    int bufferCapacity = NEWLINE.Length + ((key == null) ? 0 : key.Length + FIELD_DELIMITER.Length) + record.Length;
                    System.Text.StringBuilder recordString = new System.Text.StringBuilder(bufferCapacity);
                    if (key != null)
                    {
                        recordString.Append(key);
                        recordString.Append(FIELD_DELIMITER);
                    }
                    recordString.Append(record);
                    string s = recordString.ToString();
                    // Not flushed here; the text reaches the file when the writer is flushed or
                    // closed.
                    writer.WriteLine(s);
                    numRecordsWritten++;
                    retVal = numRecordsWritten;

                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes each element's own persistence string as one line, with no key prefix and without
        /// counting toward numRecordsWritten. Every element must implement IPersistable; a failed
        /// cast stops the loop with earlier lines already written, and the method returns false.
        /// </summary>
        private bool persistVectorContents(Vector v)
        {
            bool retVal = false;
            if (checkOwner())
            {
                try
                {
                    if (writer != null)
                    {
                        for (int i = 0; i < v.size(); i++)
                        {
                            string recordString = ((IPersistable)v.elementAt(i)).getPersistenceString();
                            writer.WriteLine(recordString);
                        }
                        writer.Flush();
                        retVal = true;
                    }
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
            }
            return retVal;
        }

        public bool save(Vector v)
        {
            // Returns false when the writer is missing or any element cannot be written.
            bool retVal = false;
            if (checkOwner())
            {
                try
                {
                    retVal = persistVectorContents(v);
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Writes the chosen dictionary entries first, in array order, then the vector's items. A
        /// null dictionary falls back to Dictionary.getInstance(), and a null vector counts as
        /// success once the entries are written.
        /// </summary>
        public bool save(Dictionary d, int[] dictionaryItemsToSave, Vector v)
        {
            bool retVal = false;
            if (checkOwner())
            {
                try
                {
                    if (writer != null)
                    {
                        if (d == null)
                        {
                            d = Dictionary.getInstance();
                        }
                        for (int i = 0; i < dictionaryItemsToSave.Length; i++)
                        {
                            string persistenceString = d.persist(dictionaryItemsToSave[i]);
                            writer.WriteLine(persistenceString);
                        }
                        writer.Flush();
                        retVal = (v != null ? persistVectorContents(v) : true);
                    }
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                }
            }
            return retVal;
        }



        /// <summary>
        /// Removes the whole file rather than emptying it.
        /// </summary>
        public bool deleteAllRecords()
        {
            return delete();
        }

        /// <summary>
        /// Returns true when the file was deleted or did not exist; returns false for a blank path
        /// or when deletion throws.
        /// </summary>
        public virtual bool delete()
        {
            bool retVal = false;
            if (checkOwner())
            {
                try
                {
                    if (filePath != null && filePath.Trim().Length > 0)
                    {
                        System.IO.FileInfo storeFile = new System.IO.FileInfo(filePath);
                        if (storeFile.Exists)
                        {
                            storeFile.Delete();
                        }
                        retVal = true;
                    }
                }
                catch (Exception ex)
                {
                    ex.printStackTrace();
                    retVal = false;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Each call returns a new enumerator, but all enumerators share the store's single reader,
        /// so creating one restarts reading from the first line, also for readNextRecord.
        /// </summary>
        public Enumeration getEnumeration()
        {
            RecordEnumerator retVal = null;
            if (checkOwner())
            {
                retVal = new RecordEnumerator(this);
            }
            return retVal;
        }


        /// <summary>
        /// Iterates the store's lines with one line of lookahead held in pendingLine, reading
        /// through the owning store's reader rather than a stream of its own.
        /// </summary>
        protected class RecordEnumerator : Enumeration
        {
            PersistenceStoreFile persistenceStore;
            string pendingLine = null;

            public RecordEnumerator(PersistenceStoreFile persistenceStore)
            {
                this.persistenceStore = persistenceStore;
                this.persistenceStore.openReader();
            }

            /// <summary>
            /// Fills pendingLine only when it is empty, so repeated calls do not skip lines. At end
            /// of file, or if reading throws, the reader is closed, and later calls then do
            /// nothing.
            /// </summary>
            private void readPendingLine()
            {
                if (persistenceStore.reader != null)
                {
                    try
                    {
                        if (pendingLine == null)
                        {
                            pendingLine = persistenceStore.reader.ReadLine();
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.printStackTrace();
                    }
                    finally
                    {
                        if (pendingLine == null)
                        {
                            persistenceStore.closeReader();
                        }
                    }
                }
            }

            /// <summary>
            /// Peeks without consuming: the line it reads stays pending for nextElement.
            /// </summary>
            public bool hasMoreElements()
            {
                bool retVal = false;
                if (persistenceStore.checkOwner())
                {
                    readPendingLine();
                    retVal = !(pendingLine == null);
                }
                return retVal;
            }

            /// <summary>
            /// Consumes the pending line. With keys it returns a two-element array of key and
            /// value, leaving missing parts null; without keys it returns the raw line.
            /// </summary>
            public Object nextElement()
            {
                Object retVal = null;
                if (persistenceStore.checkOwner())
                {
                    readPendingLine();
                    if (persistenceStore.bUseKeys)
                    {
                        retVal = new string[2];
                        string[] fields = EcUtil.sSplit(pendingLine, FIELD_DELIMITER);
                        if (fields.Length > 0)
                        {
                            ((string[])retVal)[0] = fields[0];
                            if (fields.Length > 1)
                                ((string[])retVal)[1] = fields[1];
                        }
                    }
                    else
                    {
                        retVal = pendingLine;
                    }
                    pendingLine = null;
                }
                return retVal;
            }
        }
    }
}
