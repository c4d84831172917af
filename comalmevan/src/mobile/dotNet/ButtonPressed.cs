/*
 * Forwards alert button presses to internal delegates. Each listener class passes the press and
 * its data to a delegate field, and each subclass adds one more button to those of its base.
 */
using com.almevan.mobile.dotNet;
using System;
using com.almevan.mobile.ui;

namespace com.almevan.mobile.dotNet
{
   internal delegate void ButtonPressed(Object data);


   public class OneButtonAlertListener : IOneButtonAlertListener
   {
      public void buttonOnePressed(Object data)
      {
         delegateButtonOnePressed(data);
      }

      /// <summary>
      /// Starts as an empty method, so buttonOnePressed can run before any handler is set; setting
      /// this field to null would make that call throw.
      /// </summary>
      internal ButtonPressed delegateButtonOnePressed = delegate(Object data) {
      };
   }


   public class TwoButtonAlertListener : OneButtonAlertListener, ITwoButtonAlertListener
   {
      public void buttonTwoPressed(Object data)
      {
         delegateButtonTwoPressed(data);
      }

      internal ButtonPressed delegateButtonTwoPressed = delegate(Object data) {

      };
   }


   public class ThreeButtonAlertListener : TwoButtonAlertListener, IThreeButtonAlertListener
   {
      public void buttonThreePressed(Object data)
      {
         delegateButtonThreePressed(data);
      }

      internal ButtonPressed delegateButtonThreePressed = delegate(Object data) {

      };

   
   }
}
