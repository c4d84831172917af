/*
 * Holds an alert's settings and plays its sound when shown. The constructor looks up a sound file
 * in the NV config by key and limits the fallback to the known alert kinds. show() either plays
 * the sound once or starts a timer whose beep callback replays it every interval until an end
 * time.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using com.almevan.mobile.dotNet;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.dotNet.ui
{
   public class EcAlertDialog
   {
      public const int MINIMUM_INTERVAL = 500;

      private IApplication app;
      private int dialogID;
      private string title;
      private string message;
      private object listener;
      private object data;
      public string soundFile;
      private int fallback;
      private int soundTimeout;
      private bool bPlaySound;
      /// <summary>
      /// Period of the beep timer in milliseconds.
      /// </summary>
      private int interval = 5000;

      private System.Threading.Timer beepTimer;

      public EcAlertDialog(IApplication app, int dialogID, string title, string message, string buttonOneText, string buttonTwoText, string buttonThreeText,
                           object listener, object data, string soundKey, int fallback, int soundTimeout)
      {
         this.app = app;
         this.dialogID = dialogID;
         this.title = title;
         this.message = message;
         this.listener = listener;
         this.data = data;

         //check the NV to see if we have a soundKey
         this.soundFile = (string)app.getData().hNvConfig.get(soundKey);

         // Any value other than the six listed alert kinds becomes ALERT_NONE.
         switch(fallback){
            case com.almevan.mobile.data.ApplicationData.ALERT_NONE:
            case com.almevan.mobile.data.ApplicationData.ALERT_INFO:
            case com.almevan.mobile.data.ApplicationData.ALERT_CONFIRMATION:
            case com.almevan.mobile.data.ApplicationData.ALERT_WARNING:
            case com.almevan.mobile.data.ApplicationData.ALERT_ERROR:
            case com.almevan.mobile.data.ApplicationData.ALERT_ALARM:
               this.fallback = fallback;
               break;
            default:
               this.fallback = com.almevan.mobile.data.ApplicationData.ALERT_NONE;
               break;
         }

         this.soundTimeout = soundTimeout;

         //determine if we should play the given sound
         this.bPlaySound = (soundFile != null || this.fallback != com.almevan.mobile.data.ApplicationData.ALERT_NONE);
      }


      /// <summary>
      /// Passes a null sound key, an ALERT_NONE fallback and a timeout of -1, so sound plays only
      /// if the config lookup returns a file, and then only once.
      /// </summary>
      public EcAlertDialog(IApplication app, int dialogID, string title, string message, string buttonOneText, string buttonTwoText, string buttonThreeText, object listener, object data)
         : this(app, dialogID, title, message, buttonOneText, buttonTwoText, buttonThreeText, listener, data, null, com.almevan.mobile.data.ApplicationData.ALERT_NONE, -1){}


      ~EcAlertDialog()
      {
         if(beepTimer != null)
         {
            beepTimer.Dispose();
            beepTimer = null;
         }
      }


      /// <summary>
      /// Timer callback whose state is the end time given when the timer was made. It plays the
      /// sound only while the current UTC time is before that end time, and does nothing for any
      /// other kind of state.
      /// </summary>
      public void beep(Object endTime)
      {
         if(endTime is DateTime) {
            if(endTime == null | (DateTime.UtcNow).CompareTo(endTime) < 0)
               app.getDevice().playSound(this.soundFile, this.fallback);
         }
      }


      public void show(){
         // For the new-messages dialog, clears the message handler's new items first.
         if(dialogID == com.almevan.mobile.data.ApplicationData.DIALOG_NEW_MESSAGES) {
            app.getData().messageHandler.clearNewItems();
         }
         
         // No dialog holds show() open here, so the timer runs on to its end time; only an
         // earlier show's timer is stopped, and the finalizer disposes the last one.
         if(beepTimer != null) {
            this.beepTimer.Dispose();
            beepTimer = null;
         }

         if(this.bPlaySound)  {
            // A negative timeout plays the sound once on this thread and starts no timer.
            if (this.soundTimeout < 0){
               this.app.getDevice().playSound(this.soundFile, this.fallback);
            } else {
               //create the DateTime upon which this timer should stop
               DateTime endTime = DateTime.UtcNow.AddMilliseconds(-1);
               // A timeout of 0 repeats for a day. For example, a timeout of 12000 with the 5000
               // interval beeps at 0, 5000 and 10000 ms, and then stays silent from 15000 ms on.
               if(this.soundTimeout == 0)
                  endTime = DateTime.UtcNow.AddDays(1);
               else if(this.soundTimeout > 0)
                  endTime = DateTime.UtcNow.AddMilliseconds(this.soundTimeout);

               //create TimerCallback to cause beep of sound
               TimerCallback tcb = new TimerCallback(beep);

               // A due time of 0 makes the first beep immediate on a thread-pool thread. The timer
               // keeps firing after the end time, because beep only checks the time.
               beepTimer = new System.Threading.Timer(tcb, endTime, 0, this.interval);

               // Yields the rest of this thread's time slice.
               Thread.Sleep(0);
            }
         }
      }
   }
}
