/*
 * Stands in for a barcode reader that is present but cannot be switched on: it reports attached
 * and never enabled, yields no scan data, and ignores listeners.
 */
using System;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
    public class BarcodeReaderDummy : IBarcodeReader
    {
        public bool isAttached()
        {
            return true;
        }
        public bool isEnabled()
        {
            return false;
        }
        /// <summary>
        /// Enabling always fails and changes no state, so isEnabled still reports false afterwards.
        /// </summary>
        public bool enable()
        {
            return false;
        }
        public bool disable()
        {
            return true;
        }
        public String scan()
        {
            return "";
        }
        public void addBarcodeListener(IBarcodeListener listener)
        {
        }

        public void removeBarcodeListener(IBarcodeListener listener)
        {
        }

        public void notifyBarcodeListeners(String barcodeData)
        {
        }
    }
}
