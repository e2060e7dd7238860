/*
 * Runs a handler on its own thread each time a named auto-reset system event is signaled, until an
 * abort event is set. Start stores the handler, clears the abort event, opens the named event and
 * starts the loop. The loop waits on both handles and checks the abort handle first. BeginAbort
 * only sets the abort event. WaitAbort also sets it, then polls the thread for a bounded time and
 * aborts it if it is still alive. Both abort methods take the same lock, so they never run at
 * once.
 */
using System;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Threading;
using PlaceEngine.Properties;
using PlaceEngine.Common;

namespace PlaceEngine.Common
{
	public class EventThread
	{
		private Thread eventThread;
		private EventHandlerDelegate handler;
		private System.Threading.EventWaitHandle signalEvent;
		private object threadAbortingLockObj = new object();

		private ManualResetEvent abortEvent = new ManualResetEvent(false);

		public delegate void EventHandlerDelegate();

		public void Start(EventHandlerDelegate handler, string event_name)
		{
			this.handler = handler;
			// A start after an abort runs again.
			abortEvent.Reset();
			// The named event starts unsignaled, and AutoReset makes each signal release exactly
			// one wait, so one signal runs the handler once.
			this.signalEvent = new System.Threading.EventWaitHandle(false, EventResetMode.AutoReset, event_name);
			this.eventThread = new Thread(new ThreadStart(loop));
			this.eventThread.Start();
		}

		public void BeginAbort()
		{
			lock(threadAbortingLockObj) {
				abortEvent.Set();
			}
		}

		public void WaitAbort()
		{
			WaitAbort(5000);
		}

		public void WaitAbort(int maxWaitMillisec)
		{
			lock(threadAbortingLockObj) {
				try {
					abortEvent.Set();
					// With the default 5000 ms this gives 50 polls of 100 ms. A value under 100
					// gives no polls at all, so a live thread is aborted at once.
					int maxloop = maxWaitMillisec / 100;
					for (int n = 0; n < maxloop; n++) {
						if (this.eventThread == null) {
							break;
						}
						if (!this.eventThread.IsAlive) {
							eventThread = null;
							break;
						}
						Thread.Sleep(100);
					}
					if (eventThread != null) {
						eventThread.Abort();
					}
				}
				catch (Exception) {
				}
			}
		}

		private void loop()
		{
			WaitHandle[] handles = new WaitHandle[2];
			handles[0] = abortEvent;
			handles[1] = this.signalEvent;
			try {
				while (true) {
					// WaitAny returns the lowest signaled index, so a set abort event wins over a
					// pending signal and the handler does not run again.
					int n = WaitHandle.WaitAny(handles);
					if (n == 0) {
						break;
					}
					this.handler();
				}
			}
			catch (ThreadAbortException) {
			}
			finally {
				// The named event that Start opened is closed when the thread ends.
				handles[1].Close();
			}
		}
	}
}
