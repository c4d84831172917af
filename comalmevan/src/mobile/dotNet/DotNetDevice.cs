/*
 * Gives the .NET platform a working device: an "appFiles" folder next to the executing assembly
 * holds app data, with Sounds, Documents and Photos subfolders created on demand, and file
 * operations report success as a bool. sendHttpSync drives the HTTP exchange: it checks the
 * network, builds a GET or a form-encoded POST whose length calculateContentLength predicts and
 * writeHttpRequest then produces, and readHttpResponse fills the HttpResult and the application's
 * byte counters. Hardware features report absent, and protected virtual hooks
 * (establishConnection, playSound, beep, logging) do nothing or print, for platform subclasses to
 * replace. The user-agent string is fixed at construction.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;

namespace com.almevan.mobile.dotNet
{
    public abstract class DotNetDevice : Device
    {
        /// <summary>
        /// Counts every call to sendHttpSync process-wide, including calls that stop at the network
        /// check.
        /// </summary>
        public static int gNumberOfSendHttp = 0;

        protected String dataDir;
        protected IBarcodeReader barcodeReader;

        /// <summary>
        /// ASCII is used both to measure and to write string parts, so the predicted Content-Length
        /// matches the bytes sent; .NET's ASCII encoder turns each non-ASCII character into one '?'
        /// byte.
        /// </summary>
        protected readonly System.Text.Encoding encoding = System.Text.Encoding.ASCII;
        protected String manufacturer = "", model = "", revision = "";
        protected String imei = "", imsi = "";
        protected String sUserAgent = "";

        internal DotNetDevice(IApplication app) : base(app)
        {
            // Runs the virtual setDataDir before any subclass constructor body, so an override
            // cannot rely on fields that the subclass constructor sets.
            setDataDir();
            // Built once from the revision, manufacturer and model present when this constructor
            // runs; values a subclass assigns later in its own constructor do not reach this
            // string.
            sUserAgent = "almeVan ecMobile/" + ApplicationData.getVersion() + " (" + app.getData().getPlatformName() + "/" + getRevision() + "; " + getManufacturer() + "/" + getModel() + ")";
        }

        public override void initDevice()
        {
        }

        public override void deinitDevice()
        {
        }

        // Retrieve OS path to directory where application's private data files may be stored.
        public override String getDataDir()
        {
            return getDataDir(null);
        }

        /// <summary>
        /// Appends the trimmed subfolder to the data dir, creates the folder if missing, and always
        /// returns it with a trailing separator. Example: dataDir "C:\app\appFiles" and subDir "
        /// Photos " give "C:\app\appFiles\Photos\". A null or blank subDir returns the data dir
        /// itself.
        /// </summary>
        public virtual String getDataDir(String subDir)
        {
            String path = this.dataDir;
            if (path != null && subDir != null && subDir.Trim().Length > 0)
            {
                path = Path.Combine(path, subDir.Trim());
            }
            // Each call creates the folder when it is missing, so callers can write into the
            // result straight away.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            if (!path.EndsWith("" + Path.DirectorySeparatorChar))
            {
                path = path + Path.DirectorySeparatorChar;
            }
            return path;
        }

        protected virtual void setDataDir()
        {
            // CodeBase is a URI string, so the directory name taken from it still carries a
            // "file:" prefix that the steps below remove.
            String executablePath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase.ToString());
            String path = Path.Combine(executablePath, "appFiles");
            // If running on a desktop under VisualStudio, it prefixes the path with 'file:\'
            if (path.StartsWith(@"file:\"))
            {
                // Drops the six characters of "file:\", e.g. "file:\C:\app\appFiles" becomes
                // "C:\app\appFiles".
                path = path.Substring(6);
            }
            // Under Mono it is a 'file:' URI prefix before the absolute path
            else if (path.StartsWith("file:"))
            {
                // Drops the five characters of "file:", keeping the absolute path that follows.
                path = path.Substring(5);
            }
            this.dataDir = path;
        }

        // Retrieve OS path to directory where application's sound files may be stored.
        public override IFile getSoundsDir()
        {
            String path = getDataDir("Sounds");
            return new FileWrapper(path);
        }

        // Retrieve OS path to directory where application's private document files may be stored.
        public override IFile getDocsDir(bool bUsePublicDirectory)
        {
            String path = getDataDir("Documents");
            return new FileWrapper(path);
        }

        // Retrieve OS path to directory where application's photo files may be stored.
        public override IFile getPhotoDir()
        {
            String path = getDataDir("Photos");
            return new FileWrapper(path);
        }

        /// <summary>
        /// Returns the full path only when the file already exists under the data dir, and null
        /// otherwise, so callers can test null instead of checking existence. Because Path.Combine
        /// returns the second argument when it is rooted, an absolute fileName is checked as given.
        /// </summary>
        public override String getFilePath(String fileName)
        {
            String path = null;
            String dataDir = getDataDir();
            if (dataDir != null && fileName != null)
            {
                String filePath = Path.Combine(dataDir, fileName);
                if (System.IO.File.Exists(filePath))
                {
                    path = filePath;
                }
            }
            return path;
        }

        public override char getDirectorySeparatorChar()
        {
            return Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// Single place where files are opened for writing, so a subclass can change how output
        /// streams are created.
        /// </summary>
        protected virtual FileStream getFileStream(String path, FileMode mode)
        {
            FileStream stream = new FileStream(path, mode);
            return stream;
        }

        /// <summary>
        /// Returns false for null or empty paths or a missing source. FileInfo.CopyTo throws when
        /// the destination exists and bOverwrite is false, and that exception is not caught here,
        /// so callers get an exception rather than false in that case.
        /// </summary>
        public override bool copyFile(String sourcePath, String destPath, bool bOverwrite)
        {
            FileInfo copy = null;
            if (!EcUtil.isNullEmpty(sourcePath) && !EcUtil.isNullEmpty(destPath))
            {
                FileInfo source = new FileInfo(sourcePath);
                if (source.Exists)
                {
                    copy = source.CopyTo(destPath, bOverwrite);
                }
            }
            return (copy != null && copy.Exists);
        }

        public override bool copyFile(FileInfo source, FileInfo dest, bool bOverwrite)
        {
            FileInfo copy = null;
            if (source != null && dest != null && source.Exists)
            {
                copy = source.CopyTo(dest.FullName, bOverwrite);
            }
            return (copy != null && copy.Exists);
        }

        /// <summary>
        /// Converts both files to absolute paths and reuses the string overload, so the same
        /// existence and overwrite rules apply.
        /// </summary>
        public override bool copyFile(IFile source, IFile dest, bool bOverwrite)
        {
            bool copied = false;
            if (source != null && dest != null && source.exists())
            {
                copied = this.copyFile(source.getAbsolutePath(), dest.getAbsolutePath(), bOverwrite);
            }
            return copied;
        }

        /// <summary>
        /// Only "file" scheme URIs are handled; any other scheme, or a URI with an empty path,
        /// returns false without touching the file system.
        /// </summary>
        public override bool deleteFile(Uri uri)
        {
            bool deleted = false;
            if (uri != null && "file".equals(UriExtensions.getScheme(uri)))
            {
                String filepath = UriExtensions.getPath(uri);
                if (!EcUtil.isNullEmpty(filepath))
                {
                    deleted = deleteFile(new FileInfo(filepath));
                }
            }
            return deleted;
        }

        public override bool deleteFile(String filepath)
        {
            bool deleted = false;
            if (!EcUtil.isNullEmpty(filepath))
            {
                deleted = deleteFile(new FileInfo(filepath));
            }
            return deleted;
        }

        /// <summary>
        /// A file that does not exist counts as deleted, so repeated deletes report success; a
        /// delete that throws is printed and reported as false, and a null FileInfo is also false.
        /// </summary>
        public override bool deleteFile(FileInfo file)
        {
            bool deleted = false;
            if (file != null)
            {
                if (file.Exists)
                {
                    try
                    {
                        file.Delete();
                        deleted = true;
                    }
                    catch(Exception e)
                    {
                        e.printStackTrace();
                    }
                }
                else
                {
                    deleted = true; // File already does not exist.
                }
            }
            return deleted;
        }

        public override bool deleteFile(IFile file)
        {
            bool deleted = false;
            if (file != null)
            {
                deleted = deleteFile(file.getAbsolutePath());
            }
            return deleted;
        }

        public override bool moveFile(String sourcePath, String destPath, bool bOverwrite)
        {
            bool moved = false;
            if (!EcUtil.isNullEmpty(sourcePath) && !EcUtil.isNullEmpty(destPath))
            {
                moved = moveFile(new FileInfo(sourcePath), new FileInfo(destPath), bOverwrite);
            }
            return moved;
        }

        /// <summary>
        /// With bOverwrite false and an existing destination nothing is moved and the result is
        /// false. Otherwise an existing destination is deleted first because the two-argument
        /// MoveTo refuses to replace a file. Exceptions from Delete or MoveTo are not caught.
        /// </summary>
        public override bool moveFile(FileInfo source, FileInfo dest, bool bOverwrite)
        {
            bool moved = false;
            if (source != null && dest != null && source.Exists)
            {
                if (bOverwrite || !dest.Exists)
                {
                    if (dest.Exists)
                    {
                        dest.Delete();
                    }
                    source.MoveTo(dest.FullName);
                    // A new FileInfo is read because FileInfo caches existence, and the dest
                    // object would still report its state from before the move.
                    FileInfo copy = new FileInfo(dest.FullName);
                    moved = copy.Exists;
                }
            }
            return moved;
        }

        public override bool moveFile(IFile source, IFile dest, bool bOverwrite)
        {
            bool moved = false;
            if (source != null && dest != null && source.exists())
            {
                moved = this.moveFile(source.getAbsolutePath(), dest.getAbsolutePath(), bOverwrite);
            }
            return moved;
        }

        /// <summary>
        /// Uses the application's configured URL and minimum signal strength and asks for a silent
        /// check, discarding the reason text.
        /// </summary>
        public override int checkNetworkStatus()
        {
            String signalReason = "";
            return checkNetworkStatus(app.getData().getURL(), ParameterSet.getInt(ParameterSet.MinSignalStrength), true, ref signalReason);
        }
        /// <summary>
        /// The base version ignores signal strength and silence and only asks establishConnection;
        /// a subclass can put signal checks here and explain a refusal through signalReason.
        /// </summary>
        protected virtual int checkNetworkStatus(String URL, int minSignalStrength, bool bSilent, ref String signalReason)
        {
            return establishConnection(URL);
        }

        /// <summary>
        /// Always reports connected, so on plain .NET every request goes ahead without a real
        /// connection check.
        /// </summary>
        protected virtual int establishConnection(String URL)
        {
            return HttpResult.RESULT_CONNECTED;
        }

        /// <summary>
        /// A null sRequest becomes a GET and a non-null one a POST; the response is kept as text
        /// because no output file is given.
        /// </summary>
        public override HttpResult sendHttp(String URL, String sRequest)
        {
            return sendHttp(URL, sRequest, null);
        }

        public override HttpResult sendHttp(String URL, Object oRequest, String outputFile)
        {
            // Timeout and minimum signal strength come from ParameterSet on every call, and the
            // request always runs in silent mode.
            int timeout = ParameterSet.getInt(ParameterSet.HttpTimeoutDefault);
            int minSignalStrength = ParameterSet.getInt(ParameterSet.MinSignalStrength);
            return sendHttpSync(URL, oRequest, outputFile, true, timeout, minSignalStrength);
        }

        /// <summary>
        /// Runs one blocking request in three stages: building and sending the request, where
        /// failures are logged and rethrown; getting the response, where failures are stored in
        /// httpResult.httpException and not thrown; and reading the response, where failures are
        /// rethrown after logging. Callers must check both the return value and exceptions.
        /// </summary>
        public virtual HttpResult sendHttpSync(String URL, Object oRequest, String outputFile, bool bSilent, int timeout, int minSignalStrength)
        {
            HttpWebRequest req = null;
            HttpWebResponse response = null;
            HttpResult httpResult = new HttpResult();
            
            bool bNewLogFile = false;

            String signalReason = "";
            ApplicationData data = app.getData();

            gNumberOfSendHttp++;

            // The base HttpLogFileSize always returns 0, so this flag is always set unless a
            // subclass keeps a real log.
            if (HttpLogFileSize() == 0)
            {
                bNewLogFile = true;
            }
            
            bool bHasUserGUID = !EcUtil.isNullEmpty(data.UserGUID);
            bool bHasDrivercode = !EcUtil.isNullEmpty(data.DriverCode);

            // When the network is not available no request is made, and the network status code
            // itself is returned as the HTTP status.
            int networkStatus = checkNetworkStatus(URL, minSignalStrength, bSilent, ref signalReason);
            if (networkStatus != HttpResult.RESULT_CONNECTED)
            {
                httpResult.statusCode = networkStatus;
                return httpResult;
            }

            long tickStart = 0;

            try
            {
                String qryString = HttpHandler.createDiagnosticQueryString(data.UserGUID, oRequest);
                
                req = (HttpWebRequest)WebRequest.Create(URL + qryString);

                NetworkCredential networkCredential = new NetworkCredential("YOUR_USERNAME", "YOUR_PASSWORD", "");
                req.Credentials = networkCredential;

                if (timeout > 0)
                {
                    // The timeout parameter is in seconds and HttpWebRequest wants milliseconds,
                    // e.g. 30 becomes 30000; zero or negative keeps the library default.
                    req.Timeout = timeout * 1000;
                }

                req.KeepAlive = true;

                if (oRequest != null)
                {
                    req.Method = "POST";
                    // Computed before writing because ContentLength must be set before
                    // GetRequestStream; it has to give exactly the bytes writeHttpRequest produces
                    // for the same object.
                    long contentLength = calculateContentLength(oRequest);
                    req.ContentLength = contentLength;
                    req.ContentType = "application/x-www-form-urlencoded";
                    req.AllowWriteStreamBuffering = true;
                    req.UserAgent = sUserAgent;
                    
                    // Timing starts just before the request body is sent, so request setup is not
                    // part of the session duration.
                    tickStart = EcUtil.currentTimeMillis();
                    Stream requestStream = req.GetRequestStream();
                    long requestLength = writeHttpRequest(requestStream, oRequest);
                    requestStream.Close();
                    data.totalBytesSent += requestLength;

                    // A shortfall, such as a file part that failed to stream, is only logged here;
                    // the request is still sent.
                    if (requestLength != contentLength)
                    {
                        HttpLog("Sent " + requestLength + "/" + contentLength + " bytes");
                    }
                }
                else
                {
                    req.Method = "GET";
                    tickStart = EcUtil.currentTimeMillis();
                }
            }
            catch (Exception ex)
            {
                ex.printStackTrace();
                HttpLog("Exception,e.Message=" + ex.Message);
                // Timeouts are counted in the application totals, both through the WebException
                // status and through the message text, which covers timeouts not raised as
                // WebException.
                if (ex is WebException && ((WebException)ex).Status == WebExceptionStatus.Timeout)
                {
                    data.totalHttpTimeouts++;
                    ErrorLog("Can not connect to server at this time", bSilent);
                }
                else if (ex.Message == "The operation has timed-out.")
                {
                    data.totalHttpTimeouts++;
                    ErrorLog("Can not connect to server at this time", bSilent);
                }
                
                String msg = null;
                msg = ex.Message;
                if (ex.InnerException != null)
                {
                    msg = msg + "\n" + ex.InnerException.Message;
                }
                ErrorLog("Error in SendHttp1:" + msg, bSilent);
                // Rethrows after logging, so no HttpResult is returned when the request could not
                // be built or sent.
                throw;
            }

            try
            {
                // HttpWebResponse throws WebException for HTTP error codes, so error responses
                // arrive through the catch below.
                response = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException ex)
            {
                httpResult.httpException = ex;
                HttpLog("Request.GetResponse(),Exception,e.Message=" + ex.Message);
                if (ex.Status == WebExceptionStatus.Timeout)
                {
                    data.totalHttpTimeouts++;
                }

                // A WebException without a response means no HTTP reply came at all (DNS,
                // connection or timeout), and the status code stays at the HttpResult default.
                if (ex.Response == null)
                {
                    ErrorLog("Error in SendHttp2:" + ex.Message, bSilent);
                }
                else if (ex.Response is HttpWebResponse)
                {
                    HttpWebResponse errorResponse = (HttpWebResponse)ex.Response;
                    // For HTTP errors the status code and description from the server are kept, so
                    // callers can tell, for example, 404 apart from 500 even though no exception
                    // is thrown.
                    httpResult.statusCode = (int)errorResponse.StatusCode;
                    httpResult.statusMessage = errorResponse.StatusDescription;
                    switch (errorResponse.StatusCode)
                    {
                        case HttpStatusCode.NotModified: // 304
                            ErrorLog("Error in SendHttp3:" + ex.Message, bSilent);
                            break;
                        case HttpStatusCode.NotFound: // 404
                            ErrorLog("Error in SendHttp4:" + errorResponse.StatusDescription, bSilent);
                            break;
                        default:
                            ErrorLog("Error in SendHttp5:" + ex.Message, bSilent);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any other failure is only stored and logged, and processing carries on with a
                // null response.
                httpResult.httpException = ex;
                HttpLog("Request.GetResponse()Exception,e.Message=" + ex.Message);
            }

            try
            {
                try
                {
                    long tickEnd = EcUtil.currentTimeMillis();
                    long duration = (tickEnd - tickStart);
                    // Duration covers the time from sending the body (or starting a GET) to the
                    // end of the response attempt.
                    httpResult.setSessionDuration((int)duration);
                    EcUtil.println("sendHttp(): HTTP status: " + httpResult.getStatusString() + ", duration=" + EcUtil.valueOf(httpResult.sessionDuration) + " seconds");

                    if (response != null)
                    {
                        // The body is read only for a successful response; error responses keep
                        // only their status code and message.
                        data.totalBytesReceived += readHttpResponse(response, httpResult, outputFile);
                    }

                    if (bNewLogFile)
                    {
                        // When the log was empty before this call, its entries are discarded once
                        // the response stage finishes without an exception, so only logs from
                        // failed reads survive.
                        HttpLogDelete();
                    }
                }
                catch (Exception ex)
                {
                    HttpLog("Response.GetResponseStream(),Exception,e.Message=" + ex.Message);
                    ErrorLog("Error in SendHttp6:" + ex.Message, bSilent);
                    throw;
                }
            }
            finally
            {
                // An error response is a separate object from the success response and must be
                // closed on its own; the comparison avoids closing the same response twice.
                if (httpResult.httpException != null && httpResult.httpException is WebException && ((WebException)httpResult.httpException).Response != null && ((WebException)httpResult.httpException).Response != response)
                {
                    ((WebException)httpResult.httpException).Response.Close();
                }
                if (response != null)
                {
                    response.Close();
                }
            }
            return httpResult;
        }

        /// <summary>
        /// Writes a string as ASCII, or each part of a Vector in order: strings as ASCII and "file"
        /// URIs as the file's contents, optionally Base64-encoded. Other types of object and of
        /// part add nothing. Returns the number of bytes written, which the caller compares with
        /// the precomputed Content-Length.
        /// </summary>
        protected virtual long writeHttpRequest(Stream requestStream, Object oRequest)
        {
            long bytesSent = 0;
            if (requestStream != null && oRequest != null)
            {
                if (oRequest is String)
                {
                    byte[] encodedRequest = encoding.GetBytes((String)oRequest);
                    bytesSent += encodedRequest.Length;
                    requestStream.Write(encodedRequest, 0, encodedRequest.Length);
                }
                else if (oRequest is Vector)
                {
                    Vector requestVect = (Vector)oRequest;
                    for (int i = 0; i < requestVect.size(); i++)
                    {
                        Object item = requestVect.elementAt(i);
                        if (item is String)
                        {
                            byte[] encodedRequest = encoding.GetBytes((String)item);
                            bytesSent += encodedRequest.Length;
                            requestStream.Write(encodedRequest, 0, encodedRequest.Length);
                        }
                        else if (item is Uri && "file".equals(UriExtensions.getScheme((Uri)item)))
                        {
                            Uri file = (Uri)item;
                            // The file is opened through the platform Factory as an IFile, so
                            // platform-specific file access is used for reading.
                            IFile inFile = (IFile)Factory.getInstance(app.getPlatform(), Types.IFile_t, new String[] { UriExtensions.getPath(file) });
                            // A file that is missing at send time is skipped without a log entry,
                            // just as calculateContentLength counts it as zero.
                            if (inFile.exists())
                            {
                                Stream inFileStream = null;
                                FileStream outFileStream = null;
                                try
                                {
                                    HttpLog("Embedding file contents: " + file);
                                    String encoding = HttpHandler.getQueryParameter(file, "currentEncoding");
                                    // Query parameters on the file URI choose the encoding:
                                    // currentEncoding=base64 means the file already holds Base64
                                    // and is sent as is, targetEncoding=base64 on a raw file wraps
                                    // the stream to encode it while sending.
                                    bool bFromBase64 = encoding != null && encoding.equals("base64");
                                    encoding = HttpHandler.getQueryParameter(file, "targetEncoding");
                                    bool bToBase64 = encoding != null && encoding.equals("base64");
                                    inFileStream = inFile.getInputStream();
                                    if (!bFromBase64)
                                    {
                                        if (bToBase64)
                                        {
                                            inFileStream = new Base64InputStream(inFileStream, true);
                                        }
                                    }
                                    byte[] buffer = null;
                                    Object oFile = inFile is IWrapper ? ((IWrapper)inFile).getWrappedObject() : null;
                                    if (oFile is FileInfo)
                                    {
                                        FileInfo fileInfo = (FileInfo)oFile;
                                        // When the stream is Base64-wrapped, the buffer is sized
                                        // for the largest encoded output of the file rather than
                                        // its raw length.
                                        long requestedLength = (inFileStream is Base64InputStream) ? Base64Encoder.getMaxOutputSize(fileInfo.Length) : fileInfo.Length;
                                        // The buffer size cannot exceed Int32.MaxValue
                                        buffer = new byte[System.Math.Min(requestedLength, 3072L)];
                                    }
                                    if (buffer == null)
                                    {
                                        buffer = new byte[3072];
                                    }
                                    int bytesRead;
                                    // Reads until the stream returns 0, and every chunk read is
                                    // counted and written to the request.
                                    while ((bytesRead = inFileStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        bytesSent += bytesRead;
                                        requestStream.Write(buffer, 0, bytesRead);
                                        if (outFileStream != null)
                                        {
                                            outFileStream.Write(buffer, 0, bytesRead);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    // A failure while reading a file part is logged and swallowed,
                                    // so the remaining parts are still written and the byte count
                                    // comes up short.
                                    e.printStackTrace();
                                    HttpLog("Exception,e.Message=" + e.Message);
                                }
                                finally
                                {
                                    if (inFileStream != null)
                                    {
                                        inFileStream.Close();
                                    }
                                    if (outFileStream != null)
                                    {
                                        outFileStream.Flush();
                                        outFileStream.Close();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bytesSent;
        }

        /// <summary>
        /// Copies the status code and description into httpResult, then either keeps the body as
        /// text in httpResult.response or streams it to outputFile. Returns the number of bytes
        /// received, which the caller adds to the application's total.
        /// </summary>
        protected virtual long readHttpResponse(HttpWebResponse response, HttpResult httpResult, String outputFile)
        {
            long receivedByteCount = 0;

            if (response != null && httpResult != null)
            {
                httpResult.statusCode = (int)response.StatusCode;
                httpResult.statusMessage = response.StatusDescription;

                using (Stream responseStream = response.GetResponseStream())
                {
                    if (outputFile == null)
                    {
                        // StreamReader uses its default UTF-8 decoding with byte-order-mark
                        // detection, so the text depends on the body being in one of those
                        // encodings.
                        using (StreamReader sr = new StreamReader(responseStream))
                        {
                            String sResponse = sr.ReadToEnd();
                            httpResult.response = sResponse;
                            // Counts two bytes per character of the decoded string, not the bytes
                            // on the wire; e.g. a 500-character response adds 1000.
                            receivedByteCount = sResponse.Length * 2;
                        }
                    }
                    else
                    {
                        // FileMode.Create replaces an existing file at outputFile with the new
                        // body.
                        using (FileStream outFileStream = getFileStream(outputFile, FileMode.Create))
                        {
                            byte[] bytes = new byte[4096];
                            int numBytes = responseStream.Read(bytes, 0, bytes.Length);
                            while (numBytes > 0)
                            {
                                // In file mode the count is the exact number of body bytes read,
                                // in 4096-byte chunks.
                                receivedByteCount += numBytes;
                                outFileStream.Write(bytes, 0, numBytes);
                                numBytes = responseStream.Read(bytes, 0, bytes.Length);
                            }
                            outFileStream.Flush();
                        }
                    }

                    responseStream.Close();
                }
            }
            return receivedByteCount;
        }

        /// <summary>
        /// Predicts the POST body length with the same rules as writeHttpRequest: ASCII byte count
        /// for strings, file size for raw files, and the real encoded size for files Base64-encoded
        /// on send. Returns -1 for an object that is neither a String nor a Vector.
        /// </summary>
        protected virtual long calculateContentLength(Object oRequest)
        {
            long requestLength = -1;
            if (oRequest is String)
            {
                byte[] encodedRequest = encoding.GetBytes((String)oRequest);
                requestLength = encodedRequest.Length;
            }
            else if (oRequest is Vector)
            {
                requestLength = 0;
                Vector requestVect = (Vector)oRequest;
                for (int i = 0; i < requestVect.size(); i++)
                {
                    Object item = requestVect.elementAt(i);
                    if (item is String)
                    {
                        byte[] encodedRequest = encoding.GetBytes((String)item);
                        requestLength += encodedRequest.Length;
                    }
                    else if (item is Uri && "file".equals(UriExtensions.getScheme((Uri)item)))
                    {
                        Uri file = (Uri)item;
                        FileInfo fileInfo = new FileInfo(UriExtensions.getPath(file));
                        // A missing file adds nothing, matching writeHttpRequest, which skips it.
                        if (fileInfo.Exists)
                        {
                            Stream inFileStream = null;
                            try
                            {
                                String encoding = HttpHandler.getQueryParameter(file, "currentEncoding");
                                bool bFromBase64 = encoding != null && encoding.equals("base64");
                                encoding = HttpHandler.getQueryParameter(file, "targetEncoding");
                                bool bToBase64 = encoding != null && encoding.equals("base64");
                                inFileStream = new FileStream(UriExtensions.getPath((Uri)item), FileMode.Open, FileAccess.Read);

                                // The encoded size is found by reading the whole file through the
                                // encoding stream, so Base64 parts cost one extra full read of the
                                // file before sending; getMaxOutputSize only sizes the buffer.
                                if (!bFromBase64 && bToBase64 == true)
                                {
                                    inFileStream = new Base64InputStream(inFileStream, true);
                                    byte[] buffer = new byte[System.Math.Min(com.almevan.mobile.data.Base64Encoder.getMaxOutputSize(fileInfo.Length), 3072L)];
                                    int bytesRead;
                                    while ((bytesRead = inFileStream.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        requestLength += bytesRead;
                                    }
                                }
                                else
                                {
                                    // A raw file, or one already holding Base64, is sent byte for
                                    // byte, so its length on disk is its contribution.
                                    requestLength += fileInfo.Length;
                                }
                            }
                            catch (Exception e)
                            {
                                e.printStackTrace();
                                HttpLog("calculateContentLength(): Exception,e2.Message=" + e.Message);
                            }
                            finally
                            {
                                if (inFileStream != null)
                                {
                                    inFileStream.Close();
                                }
                            }
                        }
                    }
                }
            }
            return requestLength;
        }

        public override bool hasGPS()
        {
            return false;
        }

        public override IGPS getGPS()
        {
            return null;
        }
        public override void createBarcodeReader()
        {
        }

        public override bool hasBarcodeReader()
        {
            return false;
        }
        /// <summary>
        /// Creates the reader on first use only when the device reports one; with the base
        /// hasBarcodeReader returning false, this returns the field unchanged, normally null.
        /// </summary>
        public override IBarcodeReader getBarcodeReader()
        {
            if (hasBarcodeReader() && barcodeReader == null)
            {
                createBarcodeReader();
            }
            return barcodeReader;
        }
        public override bool hasCamera()
        {
            return false;
        }
        /// <summary>
        /// The existence check uses the full path, but the original name is passed on, so a
        /// relative name is resolved against the current directory in both places. Any failure,
        /// including a missing file or an empty name, falls through to the numbered fallback sound.
        /// </summary>
        public override void playSound(String soundFilename, int fallback)
        {
            bool played = false;
            if (!EcUtil.isNullEmpty(soundFilename))
            {
                String fullPath = Path.GetFullPath(soundFilename);
                if (File.Exists(fullPath))
                {
                    played = playSound(soundFilename);
                }
            }
            if (!played)
            {
                playFallback(fallback);
            }
        }

        /// <summary>
        /// Base version plays nothing and reports false, so every sound request on plain .NET ends
        /// in the fallback chain.
        /// </summary>
        protected virtual bool playSound(string soundFilename)
        {
            return false;
        }

        /// <summary>
        /// Looks up the fallback alert name in application data, resolves it under the "sounds"
        /// folder of the data dir, and beeps if the name is unknown, the file is missing or
        /// playback fails. A missing file makes getFilePath return null, which reaches playSound as
        /// null.
        /// </summary>
        protected virtual void playFallback(int fallback)
        {
            bool played = false;
            String fallbackAlert = this.app.getData().getAlertFallback(fallback);
            if (fallbackAlert != null)
            {
                fallbackAlert = Path.Combine("sounds", fallbackAlert);
                String soundPath = getFilePath(fallbackAlert);
                played = playSound(soundPath);
            }
            if (!played)
            {
                beep();
            }
        }

        protected virtual void beep()
        {
        }

        public override int getOSMajorVersion()
        {
            // Major version of the running operating system as reported by the runtime, e.g. 10
            // for a version 10.0 system.
            return Environment.OSVersion.Version.Major;
        }

        public override String getManufacturer()
        {
            return this.manufacturer;
        }

        public override String getModel()
        {
            return this.model;
        }

        public override String getRevision()
        {
            return this.revision;
        }

        /// <summary>
        /// The device ID is the IMEI value, so it is empty unless a subclass fills in imei.
        /// </summary>
        public override String getDeviceID()
        {
            return getIMEI();
        }

        public override String getIMEI()
        {
            return this.imei;
        }

        public override String getIMSI()
        {
            return this.imsi;
        }

        public override String getScanditID()
        {
            return "";
        }

        public override String getPushMessagingDeviceToken()
        {
            return "";
        }

        /// <summary>
        /// The base version prints every message whatever the silent flag says.
        /// </summary>
        protected virtual void ErrorLog(String msg, bool silent)
        {
            EcUtil.println(msg);
        }
     
        protected virtual void HttpLog(String msg)
        {
            EcUtil.println(msg);
        }

        protected virtual void HttpLogDelete()
        {
        }
        
        /// <summary>
        /// Reporting 0 here makes sendHttpSync treat the log as empty at the start of every call.
        /// </summary>
        protected virtual int HttpLogFileSize()
        {
            return 0;
        }
    }
}
