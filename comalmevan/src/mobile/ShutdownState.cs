/*
 * Saves application data on entry and, when no UserGUID is set, stops and clears GPS, messages and
 * the auto-send timer before deinitializing the device and exiting.
 */
using System;

using com.almevan.compatibility.java;
using com.almevan.mobile.data;
using com.almevan.mobile.ui;

namespace com.almevan.mobile
{
	public class ShutdownState:AbstractState
	{
		public override void  enterState(Object stateInput)
		{
			base.enterState(stateInput);
			ApplicationData ad = app.getData();
			ad.saveData();
			// With a UserGUID set, these services are neither stopped nor cleared.
			if (EcUtil.isNullEmpty(ad.UserGUID))
			{
				if (ad.gps != null)
				{
					ad.gps.stop();
					ad.gps = null;
				}
				if (ad.messageHandler != null)
				{
					ad.messageHandler.stop();
					ad.messageHandler.zapAllMessages();
					ad.messageHandler = null;
				}
				if (ad.autoSendEventTimer != null)
				{
					ad.autoSendEventTimer.Dispose();
					ad.autoSendEventTimer = null;
				}
			}
			app.getDevice().deinitDevice();
			app.exit();
		}
	}
}
