/*
 * Adapts the shared device layer to Windows Mobile. It reports file locations, screen size, and
 * camera and GPS presence, brings up a cellular data connection and grades signal strength, reads
 * phone identity through the telephony line API, and sets the system clock from server time.
 * WindowsMobileDevice holds the app-facing logic. The nested WinCE class holds native
 * declarations, enums and marshaling types, plus one process-wide connection handle that
 * establishConnection keeps across calls. Clock writes are gated by the SetClock parameter and by
 * bShouldSetClock, which setClockFromServerTime arms and setClock atomically consumes, so each
 * arming allows at most one write.
 */
namespace com.almevan.mobile.windowsmobile
{
using System;
using System.Threading;
using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.dotNet;
using IO = System.IO;
using Reflection = System.Reflection;
using Runtime = System.Runtime;
using Win32 = Microsoft.Win32;
using VisualBasic = Microsoft.VisualBasic;

using System.Drawing.Imaging;
using System.Drawing;

public class WindowsMobileDevice : DotNetDevice
{
    /// <summary>
    /// Created only in the constructor and only on Windows CE, so it stays null elsewhere. getGPS
    /// returns it, and setClock reads its haveSetClock to skip the clock write once GPS has done
    /// so.
    /// </summary>
    private GpsWindowsMobile gps = null;
    /// <summary>
    /// One-shot flag where 1 allows a clock write. setClock swaps it to 0 with Interlocked.Exchange
    /// and proceeds only if it was 1, and setClockFromServerTime sets it back to 1 right before
    /// calling setClock. When PARAM_UPDATE_CLOCK is nonzero it is also read to decide whether
    /// server time may be applied at all. It starts at 1, so the first qualifying call can write.
    /// </summary>
    public int bShouldSetClock = 1; //Use an int for atomicity
    /// <summary>
    /// Runs the telephony queries in getDeviceInfo during construction. Because that method is
    /// virtual, a subclass override runs before the subclass constructor body, so it must not rely
    /// on anything set there.
    /// </summary>
    internal WindowsMobileDevice( IApplication app ) : base( app )
    {
        if( Environment.OSVersion.Platform == PlatformID.WinCE )
        {
            gps = new GpsWindowsMobile( app ); 
        }
        getDeviceInfo();
    }
    /// <summary>
    /// Takes the folder of the running assembly from its CodeBase and ends it with a backslash, so
    /// getFilePath can append a bare file name. For example, a CodeBase of \Storage\App\App.exe
    /// gives \Storage\App\.
    /// </summary>
    public override string getDataDir()
    {
        String dataDir = null;
        dataDir = IO.Path.GetDirectoryName( Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase.ToString() );
        // Under Mono CodeBase is a 'file:///' URI, so the folder comes back as 'file:/...'
        if (dataDir.StartsWith("file:"))
        {
            // Drops the five characters of "file:", so "file:/home/app" becomes "/home/app" before
            // the backslash is added.
            dataDir = dataDir.Substring(5);
        }
        dataDir += "\\";
        return dataDir;
    }
    /// <summary>
    /// Plain concatenation, so fileName should be relative with no leading separator: "log.txt"
    /// becomes the data folder followed by log.txt.
    /// </summary>
    public override string getFilePath(string fileName)
    {
        return getDataDir() + fileName;
    }

    /// <summary>
    /// Reports whether the radio is on, has service and meets minSignalStrength, and writes a
    /// reason through signalReason. The reason is "Radio Off", "No Service", or HOME, ROAM or
    /// UNKNOWN followed by ":" and the strength, e.g. "ROAM:45". The threshold is clamped to
    /// 0..100, and a threshold of 0 returns true whatever the radio state and even after an
    /// exception.
    /// </summary>
    private bool checkSignal(int minSignalStrength, bool bSilent, ref string signalReason) 
    {
        bool signalIsGood = true;

        // Clamping makes 150 act as 100 and -5 act as 0; the latter then reaches the always-true
        // case at the end.
        if (minSignalStrength < 0)
            minSignalStrength = 0;
        else if(minSignalStrength > 100 )
            minSignalStrength = 100;
        try
        {
            // Starts pessimistic inside the try and sets the reason before each test. If a status
            // read throws, the result is false and signalReason names the last stage reached.
            signalIsGood = false;
            EcUtil.println("PhoneRadioOff=" + Microsoft.WindowsMobile.Status.SystemState.PhoneRadioOff.ToString());
            signalReason = "Radio Off";
            if (!Microsoft.WindowsMobile.Status.SystemState.PhoneRadioOff) 
            {
                EcUtil.println("PhoneNoService=" + Microsoft.WindowsMobile.Status.SystemState.PhoneNoService.ToString());
                signalReason = "No Service";
                if (!Microsoft.WindowsMobile.Status.SystemState.PhoneNoService) 
                {
                    EcUtil.println("PhoneRoaming=" + Microsoft.WindowsMobile.Status.SystemState.PhoneRoaming.ToString());
                    EcUtil.println("PhoneSignalStrength=" + Microsoft.WindowsMobile.Status.SystemState.PhoneSignalStrength.ToString());
                    if( Microsoft.WindowsMobile.Status.SystemState.PhoneHomeService )
                        signalReason = "HOME";
                    else if( Microsoft.WindowsMobile.Status.SystemState.PhoneRoaming )
                        signalReason = "ROAM";
                    else
                        signalReason = "UNKNOWN";
                    signalReason += ":" + Microsoft.WindowsMobile.Status.SystemState.PhoneSignalStrength.ToString();
                    // The comparison is inclusive. With a threshold of 60, a reading of 60 passes
                    // and 59 fails, and the reason string is filled either way.
                    if ( Microsoft.WindowsMobile.Status.SystemState.PhoneSignalStrength >= minSignalStrength ) 
                    {
                        signalIsGood = true;
                    }
                }
            }
        }
        catch( Exception ex )
        {
            // Failures are printed, sent to the HTTP log and written to the error log; bSilent is
            // passed on to ErrorLog.
            ex.printStackTrace();
            HttpLog("Problem with CheckSignal(), ex.message=" + ex.Message);
            ErrorLog("Problem with CheckSignal(), ex.message=" + ex.Message, bSilent);
        }

        //If the user doesn't need to worry about the strength of the signal, then don't do the checks
        if (minSignalStrength == 0)
        {
            signalIsGood = true;
        }


        return signalIsGood;
    }

    /* Returns:
         1=sucessfuly connectec to minSignalStrenght
        -1=failed to connect (could not setup comm link with the tower)
        -2=signal was weak
    */
    protected override int checkNetworkStatus( String URL, int minSignalStrength, bool bSilent, ref string signalReason)
    {
        // The connect attempt runs before the signal check. A failed connect is returned unchanged
        // even when the signal is also poor.
        int connectRC = establishConnection(URL); //10sep12
        bool signalIsGood = checkSignal( minSignalStrength,bSilent,ref signalReason );
        
        // Downgrades a successful connect to RESULT_WEAK_SIGNAL only when every active connection
        // is cellular. With one cellular link and nothing else (1 of 1), a weak signal counts.
        // With a cellular link plus another link (1 of 2), the result stays RESULT_CONNECTED, and
        // with zero connections it is not downgraded.
        if ((connectRC == HttpResult.RESULT_CONNECTED) && !signalIsGood && (Microsoft.WindowsMobile.Status.SystemState.ConnectionsCellularCount > 0) && (Microsoft.WindowsMobile.Status.SystemState.ConnectionsCellularCount == Microsoft.WindowsMobile.Status.SystemState.ConnectionsCount))
        {
            connectRC = HttpResult.RESULT_WEAK_SIGNAL; //Weak Signal
        }

        return connectRC;
    }

    /// <summary>
    /// Reuses the process-wide WinCE.ConnectionHandle while the connection manager still reports it
    /// Connected. Otherwise it releases that handle, maps URL to a destination network and waits
    /// synchronously for a new connection at user-interactive priority with no proxy. Only a final
    /// Connected status gives RESULT_CONNECTED; any other status gives RESULT_NO_NETWORK.
    /// </summary>
    protected override int establishConnection(String URL ) //10sep12
    {
        // Status stays Unknown when no handle is held yet, which forces the connect path below.
        WinCE.ConnMgrStatus Status = WinCE.ConnMgrStatus.Unknown;
        if (WinCE.ConnectionHandle != IntPtr.Zero)
        {
            WinCE.ConnMgrConnectionStatus(WinCE.ConnectionHandle, ref Status);
        }

        if (Status != WinCE.ConnMgrStatus.Connected)
        {
            if (WinCE.ConnectionHandle != IntPtr.Zero)
            {
                // Releases the stale handle before asking for a new one, passing 1 as the cache
                // argument. It then zeroes the shared field, which the connect call below fills.
                WinCE.ConnMgrReleaseConnection(WinCE.ConnectionHandle, 1);
                WinCE.ConnectionHandle = IntPtr.Zero;
            }

            Guid DestinationGUID = Guid.Empty;
            // Turns the URL into the destination network GUID that the connection request targets.
            int Result = WinCE.ConnMgrMapURL(URL, ref DestinationGUID, 0);

            WinCE.ConnMgrConnectionInfo connInfo = new WinCE.ConnMgrConnectionInfo(DestinationGUID, WinCE.ConnMgrPriority.UserInteractive);
            Status = WinCE.ConnMgrStatus.Unknown;

            // Blocks the calling thread for up to 60000 ms. Status receives the final state, which
            // decides the return value below.
            uint SyncConnectTimeout = 60000; //In milliseconds, this is how long we are willing to wait for a connection
            WinCE.ConnMgrEstablishConnectionSync(connInfo, ref WinCE.ConnectionHandle, SyncConnectTimeout, ref Status);

            if (Status == WinCE.ConnMgrStatus.Connected)
            {
                EcUtil.println("Connect Succeeded; ConnectionHandle=" + WinCE.ConnectionHandle);
            }
            else
            {
                EcUtil.println("Connect Failed; status=" + Status);
            }
        }

        if (Status == WinCE.ConnMgrStatus.Connected)
        {
            return HttpResult.RESULT_CONNECTED;
        }
        else
        {
            return HttpResult.RESULT_NO_NETWORK;
        }
    }

    /// <summary>
    /// A platform check only. It matches the condition under which the constructor creates gps, so
    /// hasGPS and getGPS agree.
    /// </summary>
    public override bool hasGPS()
    {
        return( Environment.OSVersion.Platform == PlatformID.WinCE );
    }
    /// <summary>
    /// Returns null off Windows CE, where gps is never created.
    /// </summary>
    public override IGPS getGPS()
    {
        if( Environment.OSVersion.Platform != PlatformID.WinCE )
        {
            return( null );
        }
        return( gps );
    }
    /// <summary>
    /// No barcode hardware is handled here, so creation does nothing and hasBarcodeReader reports
    /// false.
    /// </summary>
    public override void createBarcodeReader(){}
    public override bool hasBarcodeReader() 
    {
        return( false );
    }
    /// <summary>
    /// Plays only an existing file whose extension is .wav in any letter case, and returns the
    /// native result. A null or empty name, a missing file or another extension returns false
    /// without a native call. The path is first made absolute against the current directory.
    /// </summary>
    protected override bool playSound(String soundFile)
    {
        bool rc = false;
        if (!EcUtil.isNullEmpty(soundFile))
        {
            soundFile = IO.Path.GetFullPath(soundFile);
            if ((IO.File.Exists(soundFile)) && IO.Path.GetExtension(soundFile).ToUpper().Equals(".WAV"))
            {
                // SND_ASYNC makes the call return while the sound plays; SND_FILENAME marks the
                // first argument as a path.
                rc = WinCE.PlaySound(soundFile, IntPtr.Zero, (int)(WinCE.SoundFlags.SND_ASYNC | WinCE.SoundFlags.SND_FILENAME));
            }
        }
        return( rc );
    }

    protected override void beep()
    {
        VisualBasic.Interaction.Beep();
    }

    public override int getPlatform()
    {
        return(EcPlatform.WINDOWS_MOBILE);
    }

    /// <summary>
    /// Falls back to 240 when not on Windows CE version 5 or later, or when reading the primary
    /// screen throws. getScreenHeight pairs it with 320, so the default is a 240 by 320 screen.
    /// </summary>
    public int getScreenWidth()
    {
        int rc = 240; //some reasonable default
        try 
        {
            if (Environment.OSVersion.Platform == System.PlatformID.WinCE && Environment.OSVersion.Version.Major >= 5)
                rc = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        }
        catch (System.Exception ex)
        {
            ex.printStackTrace();
        }
        return(rc);
    }

    public int getScreenHeight()
    {
        int rc = 320; //some reasonable default
        try 
        {
            if (Environment.OSVersion.Platform == System.PlatformID.WinCE && Environment.OSVersion.Version.Major >= 5)
                rc = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
        }
        catch (System.Exception ex)
        {
            ex.printStackTrace();
        }
        return(rc);
    }

    /// <summary>
    /// Returns the shorter side whatever the orientation: 240 x 320 and 320 x 240 both give 240.
    /// getPhotoSize halves this value.
    /// </summary>
    public int getMinWidth()
    {
        return(System.Math.Min(getScreenWidth(), getScreenHeight()));
    }

    /// <summary>
    /// Fills revision from the OS version, then walks the telephony line API in nested steps:
    /// initialize, negotiate a version for device 0, open device 0, read general info. Each step
    /// runs only if the previous one returned 0. On success it sets manufacturer, model, imei and
    /// imsi; on any failure those fields keep their earlier values. Resources are released in
    /// reverse order: the info buffer, then the line, then the line application.
    /// </summary>
    protected virtual void getDeviceInfo()
    {
        this.revision = System.Environment.OSVersion.Version.ToString();

        IntPtr hLine = default(IntPtr);
        int APIVersion = 0x00020000;

        int lineRC = 0;

        int LINE_FUNCTION = 0x00020000;

        // The constructor already sets dwTotalSize and the event option. The lines below restate
        // them, set dwNeededSize to the same marshaled size and supply no event or completion port
        // handle.
        WinCE.LINEINITIALIZEEXPARAMS lcLineInitializeExParams = new WinCE.LINEINITIALIZEEXPARAMS();
        lcLineInitializeExParams.dwTotalSize = System.Runtime.InteropServices.Marshal.SizeOf(lcLineInitializeExParams);
        lcLineInitializeExParams.dwNeededSize = lcLineInitializeExParams.dwTotalSize;
        lcLineInitializeExParams.dwOptions = WinCE.LINEINITIALIZEEXPARAMS.LINEINITIALIZEEXOPTION_USEEVENT;
        lcLineInitializeExParams.hEvent = IntPtr.Zero;
        lcLineInitializeExParams.hCompletionPort = IntPtr.Zero;
        int DeviceCount = 0;

        // hLine receives the line application handle and DeviceCount the number of line devices;
        // only device 0 is used below.
        lineRC = (int)WinCE.lineInitializeEx(ref hLine, IntPtr.Zero, IntPtr.Zero, null, ref DeviceCount, ref APIVersion, lcLineInitializeExParams);
        if (lineRC == 0)
        {
            uint iThisLineAPIVersion = 0U;

            uint luiDeviceID = 0U;
            uint luiAPILowVersion = (uint)0x00010004;
            uint iLINE_FUNCTION = (uint)LINE_FUNCTION;
            WinCE.LINEEXTENSIONID thisLineExtensionId = new WinCE.LINEEXTENSIONID();
            // Negotiates between the low bound above and LINE_FUNCTION as the high bound.
            // iThisLineAPIVersion receives the agreed version that lineOpen needs.
            lineRC = WinCE.lineNegotiateAPIVersion(hLine, luiDeviceID, luiAPILowVersion, iLINE_FUNCTION, ref iThisLineAPIVersion, ref thisLineExtensionId);
            if (lineRC == 0)
            {
                IntPtr lpTapiLine = IntPtr.Zero;
int LINECALLPRIVILEGE_MONITOR = 0x00000002;

luiDeviceID = 0U;
uint iLINECALLPRIVILEGE_MONITOR = (uint)LINECALLPRIVILEGE_MONITOR;
// Opens device 0 with monitor privilege and no media modes; lpTapiLine receives the line handle
// used for the info query and lineClose.
lineRC = WinCE.lineOpen(hLine, luiDeviceID, ref lpTapiLine, iThisLineAPIVersion, 0U, 0U, iLINECALLPRIVILEGE_MONITOR, 0U, IntPtr.Zero);
                if (lineRC == 0)
                {
                    IntPtr lpLineGeneralInfo = IntPtr.Zero;
int LGI_TOTAL_SIZE = 208;
                    WinCE.LINEGENERALINFO lpLineGeneralInfo_expanded = new WinCE.LINEGENERALINFO();
                    // The unmanaged buffer is sized from this fixed byte count. StructureToPtr
                    // also writes the count into the buffer header, so the native call knows how
                    // much room it has.
                    lpLineGeneralInfo_expanded.dwTotalSize = LGI_TOTAL_SIZE;
                    lpLineGeneralInfo = lpLineGeneralInfo_expanded.StructureToPtr();
                    lineRC = WinCE.lineGetGeneralInfo(lpTapiLine, lpLineGeneralInfo);
                    if (lineRC == 0)
                    {
                        // Strings are decoded using the offsets the call wrote, then passed
                        // through EcUtil.stringToAscii before being stored in the device fields.
                        lpLineGeneralInfo_expanded.PtrToStructure(lpLineGeneralInfo);
this.manufacturer = EcUtil.stringToAscii(lpLineGeneralInfo_expanded.manufacturer,true);
this.model = EcUtil.stringToAscii(lpLineGeneralInfo_expanded.model, true);
this.imei = EcUtil.stringToAscii(lpLineGeneralInfo_expanded.IMEI, true);
this.imsi = EcUtil.stringToAscii(lpLineGeneralInfo_expanded.IMSIorSIMId, true);
                    }

                    // Freed whether or not lineGetGeneralInfo succeeded, and before lineClose.
                    lpLineGeneralInfo_expanded.Dispose(lpLineGeneralInfo);

                    WinCE.lineClose(lpTapiLine);
                }
            }
            // Runs whenever initialization succeeded, even if negotiation or open failed, so this
            // method does not leave the line application open.
            WinCE.lineShutdown(hLine);
        }
    }

    #region Camera

    /// <summary>
    /// True only on Windows CE version 5 or later when the system reports a camera; any exception
    /// while reading the state yields false. capturePhoto checks this first.
    /// </summary>
    public override bool hasCamera()
    {
        bool rc = false;
        try
        {
            if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE && System.Environment.OSVersion.Version.Major >= 5)
            {
                rc = Microsoft.WindowsMobile.Status.SystemState.CameraPresent;
            }
        }
        catch (System.Exception ex)
        {
            ex.printStackTrace();
            rc = false;
        }
        return (rc);
    }

    /// <summary>
    /// Same as the two-argument overload with no title, so the dialog keeps its default title.
    /// </summary>
    public Uri capturePhoto(String filename)
    {
        return (capturePhoto(filename, null));
    }
    /// <summary>
    /// Shows the camera dialog for a still photo in the photo folder under the given default name,
    /// blocks until the user finishes, and returns a file URI for the captured file. It returns
    /// null when there is no camera, the name is null or empty, the user does not press OK, or the
    /// file is missing or empty. On an exception its message is shown in a message box. The finally
    /// block closes the streams and disposes the dialog.
    /// </summary>
    public Uri capturePhoto(String filename, String title)
    {
        Uri rc = null;
        if( hasCamera() && !EcUtil.isNullEmpty(filename) )
        {
            bool bTrimPhotoAndCompressToBase64 = false;

            Microsoft.WindowsMobile.Forms.CameraCaptureDialog cameraCaptureDialog = null;
            IO.Stream inputStream = null;
            IO.Stream outputStream = null;
            IO.FileInfo capturedPhotoFile = null;
            bool bDeleteCapturedPhotoFile = false; //We will only delete the file if we have also saved a Base64 version of the file
            try 
            {
                //Photo Capture Parameters
                cameraCaptureDialog = new Microsoft.WindowsMobile.Forms.CameraCaptureDialog();
                cameraCaptureDialog.Owner = null;
                //Set the photo directory and photo name
                cameraCaptureDialog.InitialDirectory = getPhotoDir().getAbsolutePath();
                cameraCaptureDialog.DefaultFileName = filename;
                if (!EcUtil.isNullEmpty(title))
                {
                    cameraCaptureDialog.Title = title;
                }
                // The WinCE enum values are cast to the dialog's enums by number, so the two sets
                // must keep matching numeric values.
                cameraCaptureDialog.VideoTypes = (Microsoft.WindowsMobile.Forms.CameraCaptureVideoTypes) WinCE.CAMERACAPTURE_VIDEOTYPES.CAMERACAPTURE_VIDEOTYPE_STANDARD;
                // A non-positive multiplier is treated as 1. The resolution scales 320 x 240, so a
                // multiplier of 2 requests 640 x 480 and 3 requests 960 x 720.
                int camImageSizeMultiplier = ParameterSet.getInt(ParameterSet.PodPhotoSizeMultiplier);
                if (camImageSizeMultiplier <= 0)
                {
                    camImageSizeMultiplier = 1;
                }
                int photoWidth = 320 * camImageSizeMultiplier;
                int photoHeight = 240 * camImageSizeMultiplier;
                cameraCaptureDialog.Resolution = new System.Drawing.Size(photoWidth, photoHeight);
                cameraCaptureDialog.StillQuality = (Microsoft.WindowsMobile.Forms.CameraCaptureStillQuality) WinCE.CAMERACAPTURE_STILLQUALITY.CAMERACAPTURE_STILLQUALITY_LOW;
                cameraCaptureDialog.VideoTimeLimit = new TimeSpan(0, 00, 01); //1 second
                cameraCaptureDialog.Mode = (Microsoft.WindowsMobile.Forms.CameraCaptureMode) WinCE.CAMERACAPTURE_MODE.CAMERACAPTURE_MODE_STILL;
                if (cameraCaptureDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) //will block till user is done taking the photo
                {
                    // Reads the path from the dialog's FileName after it closes, and accepts it
                    // only if that file exists with at least one byte.
                    capturedPhotoFile = new System.IO.FileInfo(cameraCaptureDialog.FileName);
                    if (capturedPhotoFile.Exists && (capturedPhotoFile.Length > 0))
                    {
                        if (bTrimPhotoAndCompressToBase64)
                        {
                            // Writes a Base64 copy beside the photo with .b64 appended, so
                            // photo.jpg becomes photo.jpg.b64, and returns the copy's URI instead.
                            String base64ENCFileName = capturedPhotoFile.FullName + ".b64";
                            inputStream = capturedPhotoFile.OpenRead();
                            outputStream = new Base64OutputStream(new System.IO.FileStream(base64ENCFileName, IO.FileMode.Create));

                            // The buffer is the file length capped at 3072 bytes. A 1000-byte
                            // photo uses a 1000-byte buffer, and a 10000-byte photo is copied in
                            // reads of up to 3072 bytes.
                            byte[] buffer = new byte[System.Math.Min((int)capturedPhotoFile.Length, 3 * 1024)];
                            int bytesRead = 0;
                            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                outputStream.Write(buffer, 0, bytesRead);
                            }

                            rc = EcUtil.getFileURI(base64ENCFileName,true);
                        }
                        else
                        {
                            rc = EcUtil.getFileURI(capturedPhotoFile.FullName,false); 
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                // Errors go to a message box and are not rethrown, so the caller only sees the
                // returned URI.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            finally
            {
                if (inputStream != null)
                    inputStream.Close();
                if (outputStream != null)
                {
                    outputStream.Flush();
                    outputStream.Close();
                }
                if (cameraCaptureDialog != null)
                {
                    cameraCaptureDialog.Dispose();
                }
                if (bDeleteCapturedPhotoFile && (capturedPhotoFile != null) && capturedPhotoFile.Exists)
                {
                    capturedPhotoFile.Delete();
                }
            }
        }
        return(rc);
    }

    /// <summary>
    /// Picks a longest-side target of half the shorter screen side, no larger than the image width,
    /// and scales with the two-argument overload. On a 240 x 320 screen the target is 120, and a
    /// 100-pixel-wide image lowers it to 100. A null image yields an empty Size.
    /// </summary>
    public Size getPhotoSize(Image image)
    {
        // getMinWidth() / 2 is integer division before conversion to float, so a 241-pixel side
        // gives 120, not 120.5.
        float maxDimension = getMinWidth() / 2; //some reasonable size for our photos
        if (image != null)
        {
            maxDimension = System.Math.Min(maxDimension, image.Size.Width);
        }
        return (getPhotoSize(image, maxDimension));
    }

    /// <summary>
    /// Keeps the aspect ratio and makes the longer side equal maxDimension. For 640 x 480 and 120:
    /// ratio 1.333, width 120, height 90. For 480 x 640: ratio 0.75, width 90, height 120. A square
    /// image takes the second branch and gets maxDimension on both sides. Math.Round rounds halves
    /// to even, so 22.5 becomes 22.
    /// </summary>
    public Size getPhotoSize(Image image, float maxDimension)
    {
        Size rc = new Size();
        if (image != null)
        {
            float ratio = (float)image.Size.Width / (float)image.Size.Height;
            Boolean widthIsMax = ratio > 1;
            float width = widthIsMax ? maxDimension : maxDimension * ratio;
            float height = widthIsMax ? maxDimension / ratio : maxDimension;
            rc.Width = (int)System.Math.Round(width);
            rc.Height = (int)System.Math.Round(height);
        }
        return (rc);
    }

    #endregion Camera

    #region System Info
    /// <summary>
    /// Writes sysTime to the system clock only when SetClock is positive, the one-shot flag was
    /// armed, and GPS has not already set the clock. It returns true once the native write is
    /// issued. The flag is cleared as soon as SetClock is positive, even when the GPS check then
    /// skips the write, so a new arming is needed before the next attempt.
    /// </summary>
    public bool setClock(WinCE.SYSTEMTIME sysTime)
    {
        bool rc = false;
        if (ParameterSet.getInt(ParameterSet.SetClock) > 0)
        {
            if ((Interlocked.Exchange(ref bShouldSetClock, 0) == 1)) //reset bShouldSetClock and return the original value
            {
                if ((gps == null) || !gps.haveSetClock)
                {
                    // SetSystemTime takes UTC fields, which is why setClockFromServerTime fills
                    // sysTime from a UTC DateTime.
                    WinCE.SetSystemTime(ref sysTime);
                    rc = true;
                }
            }
        }
        return (rc);
    }

    /// <summary>
    /// Asks the server for its time and hands the reply to setClockFromServerTime. It returns true
    /// once an OK reply arrives, whether or not the clock was actually changed. Nothing is sent
    /// when SetClock is non-positive or the user GUID is null or empty, and any exception is
    /// printed and yields false.
    /// </summary>
    public bool getTimeFromServer()
    {
        bool rc = false;
        if (ParameterSet.getInt(ParameterSet.SetClock) > 0)
        {
            //Attempt to set the clock using a response from the server
            try 
            {
                ApplicationData dbAppData = app.getData();
                if (EcUtil.isNullEmpty(dbAppData.UserGUID))
                {
                    //Can't do anything since they're not registered
                }
                else
                {
                    // The request body is "gettime|" plus the user GUID. The reply is prefixed
                    // with "|" before it is split, and its session duration becomes the skew
                    // threshold in seconds.
                    String timeRequestMessage = "gettime|" + dbAppData.UserGUID;
                    HttpResult httpResponse = sendHttp(dbAppData.getURL(), timeRequestMessage);
                    if (httpResponse.httpOK())
                    {
                        setClockFromServerTime("|" + httpResponse.response, httpResponse.sessionDuration);
                        rc = true; //we set using the server time
                    }
                }
            } 
            catch (Exception ex)
            {
                ex.printStackTrace();
            }
        }
        return (rc); //we return false by default
    }
    /// <summary>
    /// Splits s on MobileWebGatewayHandler.DELIM and parses the third token as the server time. It
    /// writes that time to the clock when allowed and when the offset from local UTC time exceeds
    /// threshold seconds. Fewer than three tokens, or a time that does not parse, leaves the clock
    /// unchanged; only FormatException is caught.
    /// </summary>
    public void setClockFromServerTime(String s, int threshold)
    {
        // A non-positive SetClock ignores the server time entirely. An empty string is
        // also ignored.
        if (ParameterSet.getInt(ParameterSet.SetClock) > 0)
        {
            if (s.Length > 0)
            {
                // Local time is captured before parsing, and both sides are compared in UTC, so
                // the local time zone does not add to the offset.
                DateTime systemDateTime = DateTime.Now.ToUniversalTime();
                DateTime serverDateTime = DateTime.Now.ToUniversalTime();
                String[] tokens = EcUtil.sSplit(s, MobileWebGatewayHandler.DELIM);
                if (tokens.Length > 2)  //the current server time is in token[2]
                {
                    try 
                    {
                        serverDateTime = DateTime.Parse(tokens[2]).ToUniversalTime();

                        bool shouldSetClock = false;

                        // With PARAM_UPDATE_CLOCK at 0 the server time is always eligible.
                        // Otherwise it applies only while bShouldSetClock is armed, read here
                        // without consuming it.
                        if (ParameterSet.getInt(ParameterSet.PARAM_UPDATE_CLOCK) == 0) //could have a reg value
                        {
                            shouldSetClock = true;
                        }
                        else
                        {
                            shouldSetClock = (bShouldSetClock == 1); //the result of CMD_USSD
                        }

                        // The offset is server minus local time in seconds. A server 90 s ahead
                        // gives 90 and one 90 s behind gives -90; both exceed a threshold of 60,
                        // while 45 in either direction does not.
                        long lngOffsetInSeconds = VisualBasic.DateAndTime.DateDiff(VisualBasic.DateInterval.Second, systemDateTime, serverDateTime, VisualBasic.FirstDayOfWeek.Sunday, VisualBasic.FirstWeekOfYear.Jan1);
                        //Only set the time if it is off by more than some defined threshold
                        if (shouldSetClock && (System.Math.Abs(lngOffsetInSeconds) > threshold))  //threshold represents how long ago we sent the CMD_CLOCK request to the server, we don't want to change the clock if server's time which was sent to this phone is after this phone sends the request (because could have come from the server after the 'set' command was issued)
                        {
                            // Arming just before setClock ensures its exchange sees 1, so only the
                            // SetClock and GPS checks inside setClock can still stop the write.
                            Interlocked.Exchange(ref bShouldSetClock, 1);  //set this to true because the UpdateClock parameter is set to False, and this SetClockFromServerTime is called from the "pingFromServer" method which we don't want to set the flag
                            WinCE.SYSTEMTIME lcSysTime = new WinCE.SYSTEMTIME();
                            // Each DateTime component fits in 16 bits, and DayOfWeek converts with
                            // Sunday as 0, as SYSTEMTIME expects.
                            lcSysTime.year = (Int16)serverDateTime.Year;
                            lcSysTime.month = (Int16)serverDateTime.Month;
                            lcSysTime.dayOfWeek = (Int16)serverDateTime.DayOfWeek;
                            lcSysTime.day = (Int16)serverDateTime.Day;
                            lcSysTime.hour = (Int16)serverDateTime.Hour;
                            lcSysTime.minute = (Int16)serverDateTime.Minute;
                            lcSysTime.second = (Int16)serverDateTime.Second;
                            lcSysTime.millisecond = (Int16)serverDateTime.Millisecond;
                            setClock(lcSysTime); //Set device time vai Native methods
                        }
                    } 
                    catch (FormatException ex)
                    {
                        ex.printStackTrace();
                        serverDateTime = DateTime.MinValue; //represents a bad value
                    }
                }
                else
                {
                    serverDateTime = DateTime.MinValue; //represents a bad value
                }
            }
        }
    }

    /** look at the date build string to determine if it is less than the current date, in which case, we want to reset the clock */
    public bool clockIsWrong()
    {
        bool rc = false;
        // Needs a version string of at least ten characters, and these Substring calls run before
        // the try, so a shorter string throws to the caller. For example, 1209100930 is rebuilt as
        // "09/10/2012 09:30".
        string verString = ApplicationData.getVersion();
        string verDate = verString.Substring(2, 2);
        verDate = verDate + "/" + verString.Substring(4, 2);
        verDate = verDate + "/20" + verString.Substring(0, 2);
        verDate = verDate + " " + verString.Substring(6, 2);
        verDate = verDate + ":" + verString.Substring(8, 2);
        try
        {
            // Parsing uses the current culture, so the built order must suit it. A parse failure
            // is printed and leaves the result false.
            DateTime buildDate = DateTime.Parse(verDate);
            // True only when now is at least one whole minute earlier than the build time, meaning
            // the device clock is set before the build.
            if (VisualBasic.DateAndTime.DateDiff(Microsoft.VisualBasic.DateInterval.Minute, buildDate, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.System, Microsoft.VisualBasic.FirstWeekOfYear.Jan1) < 0)
            {
                rc = true;
            }
        }
        catch (System.Exception ex)
        {
            ex.printStackTrace();
        }

        return (rc);
    }

    public void saveTimeZone()
    {
    }
    public void restoreTimeZone()
    {
    }

    /// <summary>
    /// Turning on first zeroes the two listed values under the Unattended power-state key when they
    /// exist as nonzero DWORDs, logging each change to registry.txt in the data folder. It then
    /// notifies the power manager with 1. Turning off only notifies with 0 and leaves registry
    /// values as they are. A failed notification is printed as an error.
    /// </summary>
    public void setUnattendedMode(bool bOn)
    {
        bool bRC = false;
        if (bOn)
        {
            Win32.RegistryKey registryKey = null;
            try
            {
                // Opened writable. If the key is absent, OpenSubKey returns null and the following
                // GetValue throws; the general catch prints that, and the power notification still
                // runs.
                registryKey = Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Power\State\Unattended", true);
                // Turn off the turn on lights option since it causes problems if this
                // is unattended and the user is not handy to respond  
                String[] valueNamesToCheckAndSet = { @"gpd0:", @"wav1:" };
                foreach (String valueNameToCheckAndSet in valueNamesToCheckAndSet)
                {
                    if (registryKey.GetValue(valueNameToCheckAndSet) != null)
                    {
                        if (registryKey.GetValueKind(valueNameToCheckAndSet) == Win32.RegistryValueKind.DWord)
                        {
                            Object oValue = registryKey.GetValue(valueNameToCheckAndSet);
                            // Only nonzero boxed int values are rewritten, so a value already 0 is
                            // neither logged nor written again.
                            if (oValue is int && (int)oValue != 0)
                            {
                                String sLogEntry = "Changing Registry Key '" + registryKey.Name + @"', Value '" + valueNameToCheckAndSet + "' from " + oValue + " to 0";
                                ((EcMobileWindowsMobile)app).writeLog(getFilePath("registry.txt"), -1, "Registry Change", sLogEntry, true);
                                registryKey.SetValue(valueNameToCheckAndSet, 0, Win32.RegistryValueKind.DWord);
                            }
                        }
                    }
                }
            }
            catch (UnauthorizedAccessException)
            { 
                //This should only happen if running the emulator with a directory that doesn't have write access (i.e. Program files\almeVanMobile
            }
            catch (Exception ex)
            {
                EcUtil.printlnErr("Error: SetUnattendedMode(): " + ex.Message);
            }
            finally
            {
                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }

            // Runs even when the registry step ended in an exception.
            bRC = WinCE.PowerPolicyNotify(WinCE.PPN_UNATTENDEDMODE, 1);
        }
        else
        {
            bRC = WinCE.PowerPolicyNotify(WinCE.PPN_UNATTENDEDMODE, 0);
        }
        if (!bRC)
        {
            EcUtil.printlnErr("SetUnattendedMode(" + bOn + ") Failed");
        }
    }

    #endregion System Info

/*******************************************************************************
 * WinCE - library of native methods
 **********/
    public static class WinCE
    {
        #region Constants
        internal const int SyncConnectTimeout = 60000;
        internal const uint PPN_UNATTENDEDMODE = 0x0003;

        // Event handler
        internal const uint WM_SYSKEYDOWN = 0x0104;

        //Misc
        internal const int SM_CXSCREEN = 0;
        internal const int SM_CYSCREEN = 1;

        #endregion Constants

        /// <summary>
        /// A connection handle shared by every establishConnection call in the process; zero means
        /// no connection is held.
        /// </summary>
        internal static IntPtr ConnectionHandle = IntPtr.Zero;

        #region Native Methods

        // CellCore.dll
        [System.Runtime.InteropServices.DllImport("CellCore.dll")]
        internal static extern int ConnMgrMapURL(String url, ref Guid networkGuid, int passZero);
        [System.Runtime.InteropServices.DllImport("CellCore.dll")]
        internal static extern int ConnMgrEstablishConnection(ConnMgrConnectionInfo connectionInfo, ref IntPtr connectionHandle);
        [System.Runtime.InteropServices.DllImport("CellCore.dll")]
        internal static extern int ConnMgrEstablishConnectionSync(ConnMgrConnectionInfo connectionInfo, ref IntPtr connectionHandle, uint dwTimeout, ref ConnMgrStatus dwStatus);
        [System.Runtime.InteropServices.DllImport("CellCore.dll")]
        internal static extern int ConnMgrReleaseConnection(IntPtr connectionHandle, int cache);
        [System.Runtime.InteropServices.DllImport("CellCore.dll")]
        internal static extern int ConnMgrConnectionStatus(IntPtr connectionHandle, ref ConnMgrStatus status);

        // Device Sound / Multimedia Interaction
        [System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "PlaySound")]
        internal static extern bool PlaySound(String szSound, IntPtr hMod, int flags);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int waveOutGetVolume(IntPtr hWaveOutDevice, ref int pdwVolume);

        //CE API's
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern IntPtr LocalFree(IntPtr hMem);


        /// <summary>
        /// Returns the native result as uint; getDeviceInfo casts it to int and treats 0 as
        /// success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        public static extern uint lineInitializeEx(ref IntPtr hLineApp, IntPtr hAppHandle, IntPtr lCalllBack, String lpszFriendlyAppName, ref int uDevCount, ref int APIVersion, LINEINITIALIZEEXPARAMS lpLineInitializeExParams);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int lineOpen(IntPtr hLineApp, uint dwDeviceID, ref IntPtr hLine, uint dwAPIVersion, uint dwExtVersion, uint dwCallbackInstance, uint dwPrivileges, uint dwMediaModes, IntPtr lpCallParams);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int lineNegotiateAPIVersion(IntPtr hLineApp, uint dwDeviceID, uint dwAPILowVersion, uint dwAPIHighVersion, ref uint lpdwAPIVersion, ref LINEEXTENSIONID thisLineExtensionId);
        /// <summary>
        /// Two overloads of the same export; getDeviceInfo passes its unmanaged buffer through the
        /// IntPtr overload.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("cellcore")]
        public static extern int lineGetGeneralInfo(IntPtr hLine, byte[] bytes);
        [System.Runtime.InteropServices.DllImport("cellcore")]
        public static extern int lineGetGeneralInfo(IntPtr hLine, IntPtr lpLineGeneralInfo);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int lineClose(IntPtr hLine);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int lineShutdown(IntPtr hLineApp);

        [System.Runtime.InteropServices.DllImport("aygshell")]
        public static extern int SHCameraCapture(ref SHCAMERACAPTURE pshcc);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern bool SetSystemTime(ref SYSTEMTIME sysTime);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern uint GetTimeZoneInformation(ref TIME_ZONE_INFORMATION tzi);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern bool SetTimeZoneInformation(ref TIME_ZONE_INFORMATION tzi);

        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern bool PowerPolicyNotify(uint dwMessage, uint dwData);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern void SystemIdleTimerReset();

        [System.Runtime.InteropServices.DllImport("coredll.dll", SetLastError = true)]
        internal static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        [System.Runtime.InteropServices.DllImport("coredll.dll")]
        internal static extern int GetSystemMetrics(int nIndex);
        #endregion Native Methods

        #region Native Methods Management Functions

        /// <summary>
        /// Returns each named ConnMgrStatus as its own name, and "UNDEFINED" for any other numeric
        /// value such as 0x12.
        /// </summary>
        internal static string ConnMgrStatusDescription(ConnMgrStatus status)
        {
            string str = "UNDEFINED";
            switch (status)
            {
                case ConnMgrStatus.Unknown: str = "Unknown"; break;
                case ConnMgrStatus.Connected: str = "Connected"; break;
                case ConnMgrStatus.Suspended: str = "Suspended"; break;
                case ConnMgrStatus.Disconnected: str = "Disconnected"; break;
                case ConnMgrStatus.ConnectionFailed: str = "ConnectionFailed"; break;
                case ConnMgrStatus.ConnectionCanceled: str = "ConnectionCanceled"; break;
                case ConnMgrStatus.ConnectionDisabled: str = "ConnectionDisabled"; break;
                case ConnMgrStatus.NoPathToDestination: str = "NoPathToDestination"; break;
                case ConnMgrStatus.WaitingForPath: str = "WaitingForPath"; break;
                case ConnMgrStatus.WaitingForPhone: str = "WaitingForPhone"; break;
                case ConnMgrStatus.PhoneOff: str = "PhoneOff"; break;
                case ConnMgrStatus.ExclusiveConflict: str = "ExclusiveConflict"; break;
                case ConnMgrStatus.NoResources: str = "NoResources"; break;
                case ConnMgrStatus.ConnectionLinkFailed: str = "ConnectionLinkFailed"; break;
                case ConnMgrStatus.AuthenticationFailed: str = "AuthenticationFailed"; break;
                case ConnMgrStatus.NoPathWithProperty: str = "NoPathWithProperty"; break;
                case ConnMgrStatus.WaitingConnection: str = "WaitingConnection"; break;
                case ConnMgrStatus.WaitingForResource: str = "WaitingForResource"; break;
                case ConnMgrStatus.WaitingForNetwork: str = "WaitingForNetwork"; break;
                case ConnMgrStatus.WaitingDisconnection: str = "WaitingDisconnection"; break;
                case ConnMgrStatus.WaitingConnectionAbort: str = "WaitingConnectionAbort"; break;
            }
            return str;
        }

        #endregion Native Methods Management Functions

        #region Enums
        /// <summary>
        /// Thse are connection statuses reported by the ConnMgr native methods
        /// </summary>
        internal enum ConnMgrStatus
        {
            /// <summary>
            /// Members without a value take the previous value plus one, so Suspended is 0x11,
            /// NoPathWithProperty 0x2C, WaitingForNetwork 0x42 and WaitingConnectionAbort 0x81.
            /// These values are exchanged with native code, so inserting or reordering members
            /// changes what is sent and recognized.
            /// </summary>
            Unknown = 0x00,
            Connected = 0x10,
            Suspended,
            Disconnected = 0x20,
            ConnectionFailed,
            ConnectionCanceled,
            ConnectionDisabled,
            NoPathToDestination,
            WaitingForPath,
            WaitingForPhone,
            PhoneOff,
            ExclusiveConflict,
            NoResources,
            ConnectionLinkFailed,
            AuthenticationFailed,
            NoPathWithProperty,
            WaitingConnection = 0x40,
            WaitingForResource,
            WaitingForNetwork,
            WaitingDisconnection = 0x80,
            WaitingConnectionAbort
        }

        [Flags]
        internal enum ConnMgrParam
        {
            GuidDestNet = 0x0001, // The dwParam contains the network object GUID of a destination network.
            MaxCost = 0x0002, // The dwParam contains the desired maximum cost, an unsigned integer greater than or equal to 00000000, where 00000000 means no cost.
            MinRcvBw = 0x0004, // The dwParam contains the desired minimum receive bandwidth, an unsigned integer greater than or equal to 00000000, where 00000000 means no minimum.
            MaxConnLatency = 0x0008, // The dwParam contains the desired maximum connection latency, an unsigned integer greater than or equal to 00000000, where 00000000 means no maximum.
        }

        internal enum ConnMgrPriority
        {
            UserInteractive = 0x00008000,  // Interactive or highest priority
            HighPriorityBackground = 0x00000200,
            LowPriorityBackground = 0x00000008,  // Background or lowest priority
        }

        [Flags]
        internal enum ConnMgrProxy
        {
            NoProxy = 0x00000000,
            Http = 0x00000001,
            Wap = 0x00000002,
            Socks4 = 0x00000004,
            Socks5 = 0x00000008,
        }

        public enum CAMERACAPTURE_MODE
        {
            CAMERACAPTURE_MODE_STILL,
            CAMERACAPTURE_MODE_VIDEOONLY,
            CAMERACAPTURE_MODE_VIDEOWITHAUDIO
        }

        public enum CAMERACAPTURE_STILLQUALITY
        {
            CAMERACAPTURE_STILLQUALITY_DEFAULT,
            CAMERACAPTURE_STILLQUALITY_LOW,
            CAMERACAPTURE_STILLQUALITY_NORMAL,
            CAMERACAPTURE_STILLQUALITY_HIGH
        }

        public enum CAMERACAPTURE_VIDEOTYPES
        {
            CAMERACAPTURE_VIDEOTYPE_ALL = 0xffff,
            CAMERACAPTURE_VIDEOTYPE_STANDARD = 0x0001,
            CAMERACAPTURE_VIDEOTYPE_MESSAGING = 0x0002
        }

        public enum SoundFlags
        {
            SND_SYNC = 0x0000,
            SND_ASYNC = 0x0001,
            SND_NODEFAULT = 0x0002,
            SND_MEMORY = 0x0004,
            SND_LOOP = 0x0008,
            SND_NOSTOP = 0x0010,
            SND_NOWAIT = 0x00002000,
            SND_ALIAS = 0x00010000,
            SND_ALIAS_ID = 0x00110000,
            SND_FILENAME = 0x00020000,
            SND_RESOURCE = 0x00040004
        }

        #endregion Enums

        #region Structure Definitions
        /// <summary>
        /// Sequential layout lets it marshal as the native connection-info block, so field order
        /// and types must not change. Being a class, it is passed to native code by reference.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        internal class ConnMgrConnectionInfo
        {
            private int cbSize;	// The size of the structure, in bytes.
            ///<summary>Can be ConnMgrParam.GuidDestNet, ConnMgrParam.MaxCost, ConnMgrParam.MinRcvBw, or ConnMgrParam.MaxConnLatency, to denote which of the remaining unions to specify.  Currently, only ConnMgrParam.GuidDestNet is supported with Pocket PC 2003.</summary>
            public ConnMgrParam dwParams;
            public ConnMgrProxy dwFlags;	// Bitwise flag indicating types of proxies.
            public ConnMgrPriority dwPriority; // Requests ConnMgrPriority.UserInteractive, HighPriorityBackground, or LowPriorityBackground.
            public int bExclusive;
            public int bDisabled;
            public Guid guidDestNet = Guid.Empty; // The network object GUID of a destination network.
            public IntPtr hWnd = (IntPtr)0; // The window that sends notifications generated by the connection attempt.
            public uint uMsg;   // The message that is sent to notify the application of changes to the status of the connection attempt.
            public int lParam;	// LPARAM parameter to pass with the window message 
            public uint ulMaxCost; // The maximum cost to connect to the network.
            public uint ulMinRcvBw; // The minimum receive bandwidth to connect to the network
            public uint ulMaxConnLatency; // The maximum connection latency to connect to the network
            /// <summary>
            /// Records the marshaled size of the whole class in cbSize; every other constructor
            /// reaches this one through chaining.
            /// </summary>
            public ConnMgrConnectionInfo()
            {
                this.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ConnMgrConnectionInfo));
            }
            ///<summary>Creates a new ConnectionInfo instance using the specified network destination, priority, and proxy config.</summary>
            public ConnMgrConnectionInfo(Guid destination, ConnMgrPriority priority, ConnMgrProxy proxy)
                : this()
            {
                // Marks the GUID as the only parameter in use, so the cost, bandwidth and latency
                // fields stay 0.
                this.guidDestNet = destination;
                this.dwParams = ConnMgrParam.GuidDestNet;
                this.dwPriority = priority;
                this.dwFlags = proxy;
            }
            ///<summary>Creates a new ConnectionInfo instance using the specified network destination & priority.</summary>
            public ConnMgrConnectionInfo(Guid destination, ConnMgrPriority priority)
                : this(destination, priority, ConnMgrProxy.NoProxy)
            {
            }
            ///<summary>Creates a new ConnectionInfo instance using the specified network destination.</summary>
            public ConnMgrConnectionInfo(Guid destination)
                : this(destination, ConnMgrPriority.UserInteractive)
            {
            }
        }

        /// <summary>
        /// Four pointer-sized fields filled by lineNegotiateAPIVersion through a ref argument.
        /// </summary>
        public struct LINEEXTENSIONID
        {
            public IntPtr dwExtensionID0;
            public IntPtr dwExtensionID1;
            public IntPtr dwExtensionID2;
            public IntPtr dwExtensionID3;
        }

        /// <summary>
        /// Hand-marshals the variable-length general-info block. StructureToPtr allocates
        /// dwTotalSize zero-filled bytes and writes the header sizes, the native call fills the
        /// buffer, PtrToStructure reads the size and offset pairs and decodes the strings, and
        /// Dispose frees the memory. The caller must set dwTotalSize before StructureToPtr and call
        /// Dispose once with the same pointer.
        /// </summary>
        public class LINEGENERALINFO
        {
            const int LMEM_FIXED = 0x0000;
            const int LMEM_ZEROINIT = 0x0040;
            /// <summary>
            /// LPTR combines LMEM_FIXED (0) and LMEM_ZEROINIT (0x40), giving fixed, zero-filled
            /// memory.
            /// </summary>
            const int LPTR = 0x0040;

            /// <summary>
            /// all fields must be initialized before the call is made 
            /// </summary>
            internal int dwTotalSize;
            /// <summary>
            /// The API can change this field to reflect the size of the buffer
            /// needed to report the protocol information.If the function is successful,
            /// this field specifies the size of the data copied to the
            /// variable-sized data area. If the structure was too small to
            /// hold any of the variable-sized data, this field specifies the number of bytes
            /// needed to return the information about the protocol. If the
            /// structure size is adequate, only this field and the following
            /// field are filled in; no variable-sized data is returned. 
            /// </summary>
            internal int dwNeededSize;
            /// <summary>
            /// Each Size and Offset pair is a byte count and a byte position within the buffer;
            /// PtrToStructure reads them from offsets 12 through 48.
            /// </summary>
            internal int dwUsedSize;
            internal int dwManufacturerSize;
            internal int dwManufacturerOffset;
            internal int dwModelSize;
            internal int dwModelOffset;
            internal int dwRevisionSize;
            internal int dwRevisionOffset;
            internal int dwSerialNumberSize;
            internal int dwSerialNumberOffset;
            internal int dwSubscriberNumberSize;
            internal int dwSubscriberNumberOffset;

            /// <summary>
            /// Decoded strings; they start empty and stay empty unless PtrToStructure runs.
            /// </summary>
            public string manufacturer = "";
            public string model = "";
            public string revision = "";
            public string IMEI = "";
            public string IMSIorSIMId = "";
            public string SIMStatus = "";

            /// <summary>
            /// Uses LocalAlloc with LPTR, so the block is zero-filled; a failed allocation returns
            /// zero.
            /// </summary>
            public IntPtr AllocHGlobal(int cb)
            {
                IntPtr pNewMem = default(IntPtr);
                pNewMem = LocalAlloc(LPTR, Convert.ToUInt32(cb));
                return pNewMem;
            }

            /// <summary>
            /// Skips the native call for a zero pointer and returns 1 in that case; otherwise it
            /// returns LocalFree's result.
            /// </summary>
            public IntPtr FreeHGlobal(IntPtr hMemory)
            {
                IntPtr retValue = (IntPtr)1;
                if (hMemory != IntPtr.Zero)
                {
                    retValue = LocalFree(hMemory);
                }
                return retValue;
            }

            /// <summary>
            /// Writes the three 4-byte header fields at offsets 0, 4 and 8, and the rest stays zero
            /// from the allocation. A failed allocation returns zero without writing.
            /// </summary>
            public IntPtr StructureToPtr()
            {
                IntPtr ptr = this.AllocHGlobal(dwTotalSize);
                if (ptr == IntPtr.Zero)
                {
                    return ptr;
                }
                int offset = 0;
                System.Runtime.InteropServices.Marshal.WriteInt32(ptr, offset, dwTotalSize);
                offset += 4;
                System.Runtime.InteropServices.Marshal.WriteInt32(ptr, offset, dwNeededSize);
                offset += 4;
                System.Runtime.InteropServices.Marshal.WriteInt32(ptr, offset, dwUsedSize);
                return ptr;
            }

            /// <summary>
            /// Reads ten 4-byte fields from offset 12, so the last offset field sits at 48. It then
            /// copies dwTotalSize bytes into a buffer one byte larger; that count is the managed
            /// value, not one read back. Each string is decoded as UTF-16: a model at offset 100
            /// with size 20 yields 10 characters, with NULs trimmed from both ends.
            /// </summary>
            public void PtrToStructure(IntPtr ptr)
            {
                // get string lengths and offsets
                int offset = 12;
                dwManufacturerSize = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwManufacturerOffset = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwModelSize = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwModelOffset = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwRevisionSize = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwRevisionOffset = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwSerialNumberSize = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwSerialNumberOffset = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwSubscriberNumberSize = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                offset += 4;
                dwSubscriberNumberOffset = System.Runtime.InteropServices.Marshal.ReadInt32(ptr, offset);
                // get data
                byte[] buffer = new byte[dwTotalSize + 1];
                System.Runtime.InteropServices.Marshal.Copy(ptr, buffer, 0, dwTotalSize);

                manufacturer = System.Text.Encoding.Unicode.GetString(buffer, dwManufacturerOffset, dwManufacturerSize).Trim("\0".ToCharArray());
                model = System.Text.Encoding.Unicode.GetString(buffer, dwModelOffset, dwModelSize).Trim("\0".ToCharArray());
                revision = System.Text.Encoding.Unicode.GetString(buffer, dwRevisionOffset, dwRevisionSize).Trim("\0".ToCharArray());
                IMEI = System.Text.Encoding.Unicode.GetString(buffer, dwSerialNumberOffset, dwSerialNumberSize).Trim("\0".ToCharArray());
                IMSIorSIMId = System.Text.Encoding.Unicode.GetString(buffer, dwSubscriberNumberOffset, dwSubscriberNumberSize).Trim("\0".ToCharArray());
                // SIMStatus depends only on whether the subscriber string is non-empty.
                if (!String.IsNullOrEmpty(IMSIorSIMId))
                {
                    SIMStatus = "Ready";
                }
                else
                {
                    SIMStatus = "Not available";
                }
            }

            /// <summary>
            /// Frees through FreeHGlobal. Clearing ptr only affects the local copy, so the caller's
            /// pointer still holds the freed address and must not be used again.
            /// </summary>
            public void Dispose(IntPtr ptr)
            {
                this.FreeHGlobal(ptr);
                ptr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Sequential class marshaled by reference to lineInitializeEx; its constructor sets the
        /// total size to the marshaled size of the whole class and selects the event option.
        /// </summary>
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        public class LINEINITIALIZEEXPARAMS
        {
            public const int LINEINITIALIZEEXOPTION_USEEVENT = 0x00000002;
            public int dwTotalSize;
            public int dwNeededSize;
            public int dwUsedSize;
            public int dwOptions;
            public IntPtr hEvent;
            public IntPtr hCompletionPort;
            public int dwCompletionKey;

            public LINEINITIALIZEEXPARAMS()
            {
                this.dwTotalSize = System.Runtime.InteropServices.Marshal.SizeOf(this);
                this.dwOptions = LINEINITIALIZEEXOPTION_USEEVENT;
            }

        }
        /// <summary>
        /// Mirrors the native camera-capture parameters passed by ref to SHCameraCapture, so field
        /// order must match the native layout.
        /// </summary>
        public struct SHCAMERACAPTURE
        {
            public int cbSize;
            public IntPtr hwndOwner;
            public string szFile;
            public string pszInitialDir;
            public string pszDefaultFileName;
            public string pszTitle;
            public CAMERACAPTURE_STILLQUALITY StillQuality;
            public CAMERACAPTURE_VIDEOTYPES VideoTypes;
            public int nResolutionWidth;
            public int nResolutionHeight;
            public int nVideoTimeLimit;
            public CAMERACAPTURE_MODE Mode;
        }

        /// <summary>
        /// Eight 16-bit fields in the native order: year, month, day of week, day, hour, minute,
        /// second, millisecond. It is passed by ref to SetSystemTime, so reordering them would
        /// write the wrong clock fields.
        /// </summary>
        public struct SYSTEMTIME
        {
            public Int16 year;
            public Int16 month;
            public Int16 dayOfWeek;
            public Int16 day;
            public Int16 hour;
            public Int16 minute;
            public Int16 second;
            public Int16 millisecond;
        }

        /// <summary>
        /// Each nested buffer struct reserves 64 bytes inline through its StructLayout Size, room
        /// for 32 UTF-16 characters, of which only the first element is named.
        /// </summary>
        public struct TIME_ZONE_INFORMATION
        {
            public Int32 Bias;
            [System.Runtime.CompilerServices.UnsafeValueType]
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
            public struct StandardNameBuffer
            {
                public Char FixedElementField;
            }
            public WinCE.TIME_ZONE_INFORMATION.StandardNameBuffer StandardName;
            public WinCE.SYSTEMTIME StandardDate;
            public Int32 StandardBias;
            [System.Runtime.CompilerServices.UnsafeValueType]
            [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
            public struct DaylightNameBuffer
            {
                public Char FixedElementField;
            }
            public WinCE.TIME_ZONE_INFORMATION.DaylightNameBuffer DaylightName;
            public WinCE.SYSTEMTIME DaylightDate;
            public Int32 DaylightBias;
        }
        #endregion Structure Definitions

    }

}

}
