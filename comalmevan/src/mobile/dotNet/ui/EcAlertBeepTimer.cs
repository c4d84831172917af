/*
 * Plays a configured alert sound on a repeating thread-pool timer until a timeout passes or stop
 * is called. The constructor looks up the sound file by key in the app's config. start arms the
 * timer once, and its callback counts ticks and calls stop when time is up; Dispose also stops.
 */
using System;
using System.Threading;

namespace com.almevan.mobile.dotNet.ui
{
    public class EcAlertBeepTimer : IDisposable
    {
        public const int STATUS_NOT_STARTED = 0;
        public const int STATUS_STARTED = 1;
        public const int STATUS_RUNNING = 2;
        public const int STATUS_FINISHED = 3;

        public const int PERIOD = 5;

        private int status;
        private IApplication app;
        private Timer beepTimer;
        private String soundFile;
        private int fallback;
        private int timeout;
        private int iteration;
        public EcAlertBeepTimer(IApplication _app, String _soundKey, int _fallback, int _timeout)
        {
            app = _app;
            soundFile = (String)app.getData().hNvConfig.get(_soundKey);
            fallback = _fallback;
            timeout = _timeout;
        }
        public void start()
        {
            // Only a fresh instance starts: after stop the status is STATUS_FINISHED, so a later
            // start does nothing.
            if (status == STATUS_NOT_STARTED)
            {
                status = STATUS_STARTED;
                iteration = 0;
                beepTimer = new Timer(state =>
                {
                    status = STATUS_RUNNING;
                    // The timer fires at once and then every 5000 ms, each tick counting PERIOD.
                    // With timeout 12, the ticks at 0, 5 and 10 play and the tick at 15 stops the
                    // timer. A timeout of 0 plays until stop is called.
                    if (timeout == 0 || (iteration * PERIOD) <= timeout)
                    {
                        app.getDevice().playSound(soundFile, fallback);
                    }
                    else
                    {
                        stop();
                    }
                    iteration++;
                }, null, 0, 5000);
                Thread.Sleep(0);
            }
        }
        public void stop()
        {
            if (beepTimer != null)
            {
                beepTimer.Dispose();
            }
            beepTimer = null;
            status = STATUS_FINISHED;
        }
        public int getStatus()
        {
            return status;
        }
        public void Dispose()
        {
            stop();
        }
    }
}
