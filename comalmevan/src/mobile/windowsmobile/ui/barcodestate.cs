/*
 * Gives form states barcode scanning: entering a state enables the device's barcode reader and
 * registers the state as its listener, and leaving unregisters it and disables the reader before
 * FormState's own handling. Subclasses override onReadBarcode to receive scanned text, which can
 * also come from pressing Enter in a chosen text or combo box. Two exception classes map Java
 * names onto .NET exceptions.
 */
using System;
using System.Windows.Forms;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.windowsmobile.ui {
    public abstract class BarcodeState : FormState,IBarcodeListener {

        public override void enterState(object stateInput){
            IDevice device = app.getDevice();
            if(device.hasBarcodeReader()){

                IBarcodeReader barcodeReader=device.getBarcodeReader();
                if(barcodeReader!=null){
                    barcodeReader.enable();
                    barcodeReader.addBarcodeListener(this);
                }
            } 
            // Devices without a reader, or returning a null reader, still enter the state
            // normally.
            base.enterState(stateInput);
        }

        public override Object exitState(){
            IDevice device = app.getDevice();
            if(device.hasBarcodeReader()){

                IBarcodeReader barcodeReader=device.getBarcodeReader();
                if(barcodeReader!=null){
                    // Undoes enterState in reverse order: the listener is removed first, then the
                    // reader is disabled.
                    barcodeReader.removeBarcodeListener(this);
                    barcodeReader.disable();
                }
            } 
            return base.exitState();
        }



        /// <summary>
        /// Empty by default, so states that ignore scans need no override.
        /// </summary>
        public virtual void onReadBarcode(String barcodeData) {
        }

        protected void treatCarriageReturnAsScan(TextBox textBox){
            // The handler is attached only when the parameter under ParameterSet.Key is 1 and the
            // device is not a SymbolDevice. Each call adds another handler.
            if(com.almevan.mobile.data.ParameterSet.getInt(com.almevan.mobile.data.ParameterSet.Key)==1 && !(app.getDevice() is SymbolDevice)){
                textBox.KeyUp += new KeyEventHandler(triggerScanOnCR);
            }
        }

        protected void treatCarriageReturnAsScan(ComboBox comboBox) {
            // The combo box must also be editable (DropDown style).
            if (com.almevan.mobile.data.ParameterSet.getInt(com.almevan.mobile.data.ParameterSet.Key) == 1 && !(app.getDevice() is SymbolDevice) && comboBox.DropDownStyle==ComboBoxStyle.DropDown) {
                comboBox.KeyUp += new KeyEventHandler(triggerScanOnCR);
            }
        }


        private void triggerScanOnCR(Object sender,KeyEventArgs e){
            if(e.KeyCode==Keys.Enter){
                String barcode="";
                if(sender is TextBox){
                    barcode=((TextBox)sender).Text.Trim();
                }else if(sender is ComboBox && ((ComboBox)sender).DropDownStyle==ComboBoxStyle.DropDown){
                    barcode=((ComboBox)sender).Text.Trim();
                }
                // Text is trimmed first, so "  123 " reports "123", and whitespace-only input
                // reports nothing.
                if(barcode.Length>0){
                    onReadBarcode(barcode);
                }
            }
        }

        
    }

} //namespace com.almevan.mobile.windowsmobile.ui

namespace com.almevan.compatibility.java {
    public class IllegalStateException : System.InvalidOperationException {

        public IllegalStateException() :base() {
        }
        public IllegalStateException(String message) : base(message) {
        }
    }

    public class ArrayIndexOutOfBoundsException : System.ArgumentOutOfRangeException {

        /// <summary>
        /// The parameter name is left null. Index 5 gives the message "Invalid index: 5".
        /// </summary>
        public ArrayIndexOutOfBoundsException(int index) : base(null, "Invalid index: " + index) {
        }
    }
}
