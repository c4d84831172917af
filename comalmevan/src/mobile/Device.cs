/*
 * Defines the platform-neutral device surface the application talks to: app storage folders, file
 * copy, move and delete in several argument forms, network checks and HTTP sending, GPS, barcode,
 * camera, sound and hardware identity values. It also keeps one process-wide reference to a device
 * so code without an instance at hand can reach it through getDevice. Constructing any subclass
 * stores that object in the shared field, so the device must be built before getDevice is used.
 */
using System;
using System.IO;
using com.almevan.mobile.data;

namespace com.almevan.mobile
{
    public abstract class Device : IDevice
    {
        /// <summary>
        /// Holds the instance most recently built through the Device constructor; it is null until
        /// a subclass is first constructed, and each later construction replaces it.
        /// </summary>
        protected static IDevice device;
        
        protected IApplication app;
        
        protected Device(IApplication app)
        {
            // Registers this object as the shared device before any subclass constructor body
            // runs, so getDevice already returns it while the subclass is still initializing its
            // own fields.
            device = this;
            this.app = app;
        }
        public static IDevice getDevice()
        {
            return device;
        }
        public abstract void initDevice();
        public abstract void deinitDevice();
        public abstract String getDataDir();

        public abstract IFile getSoundsDir();

        public abstract IFile getDocsDir(bool bUsePublicDirectory);

        public abstract IFile getPhotoDir();

        public abstract String getFilePath(String fileName);

        public abstract char getDirectorySeparatorChar();

        public abstract bool copyFile(String sourcePath, String destPath, bool bOverwrite);

        public abstract bool copyFile(FileInfo source, FileInfo dest, bool bOverwrite);

        public abstract bool copyFile(IFile source, IFile dest, bool bOverwrite);

        public abstract bool deleteFile(String filePath);

        public abstract bool deleteFile(FileInfo file);

        public abstract bool deleteFile(Uri uri);

        public abstract bool deleteFile(IFile file);

        public abstract bool moveFile(String sourcePath, String destPath, bool bOverwrite);

        public abstract bool moveFile(FileInfo source, FileInfo dest, bool bOverwrite);

        public abstract bool moveFile(IFile source, IFile dest, bool bOverwrite);

        public abstract int checkNetworkStatus();

        public abstract HttpResult sendHttp(String URL, String sRequest);

        public abstract HttpResult sendHttp(String URL, Object oRequest, String outputFile);

        public abstract bool hasGPS();

        public abstract IGPS getGPS();

        public abstract void createBarcodeReader();

        public abstract bool hasBarcodeReader();
        public abstract IBarcodeReader getBarcodeReader();

        public abstract bool hasCamera();

        public abstract void playSound(String soundFilename, int fallback);

        public abstract String getManufacturer();

        public abstract String getModel();

        public abstract String getRevision();

        public abstract String getDeviceID();

        public abstract String getIMEI();

        public abstract String getIMSI();

        public abstract String getPushMessagingDeviceToken();

        public abstract String getScanditID();

        public abstract int getOSMajorVersion();

        public abstract int getPlatform();
    }
}
