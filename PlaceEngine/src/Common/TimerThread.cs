namespace PlaceEngine.Common
{
	using System;
	using System.Threading;

	/// <summary>
	/// 使い方：(単発実行のタイマースレッド)
	///   Aborting フラグ設定後で、 loop 処理中の場合、
	///   ずっと終了待ちしてしまうときがあるので注意。
	///   そのため、 IsAlive を定期確認するアボートスレッドを作っています。
	/// </summary>
	public class TimerThread
	{
		/// <param name="loopOne">処理を１回実行するごとに、sleepMillisec 秒処理が止まる。
		/// sleepMillisec秒で何秒かかるかは、loopOne の処理時間に依存する。</param>
		/// <param name="sleepMillisec"></param>
		public void Start(LoopOneDelegate loopOne, int sleepMillisec)
		{
			this.loopOne = loopOne;
			this.sleepMillisec = sleepMillisec;
			// A start after an abort runs again.
			timerThreadAborting = false;

			timerThread = new Thread(new ThreadStart(this.loop));
			timerThread.Start();
		}

		/// <summary>
		/// アボートを指示する（終了は待たない）
		/// </summary>
		public void BeginAbort()
		{
			lock (timerThreadAbortingLockObj) {
				timerThreadAborting = true;
			}
		}

		/// <summary>
		/// アボートを指示して呼び出し元スレッドには終了を待たす
		/// 待ち時間を過ぎても終了しない場合は Abort() する
		/// </summary>
		/// <param name="maxWaitMillisec">最大待ち秒</param>
		public void WaitAbort(int maxWaitMillisec)
		{
			// The lock is held for the whole wait, so BeginAbort on another thread blocks until
			// this returns.
			lock (timerThreadAbortingLockObj) {
				try {
					timerThreadAborting = true;

					// Interrupt よりも isAlive のポーリングループのほうがエレガントそう
					for (int limit = 0; limit < maxWaitMillisec / 100; limit++) {
						if (timerThread == null || timerThread.IsAlive == false) {
							timerThread = null;
							break;
						} else {
							Thread.Sleep(100);
							// ここで待たされる
						}
					}

					if (timerThread != null) {
						timerThread.Abort();
					}
				} catch (Exception) {
				}
			}
		}

		private void loop()
		{
			// The flag is read only between iterations, so the current loopOne call and the sleep
			// after it run to completion first.
			while (timerThreadAborting == false) {
				loopOne();
				Thread.Sleep(sleepMillisec);
			}
		}

		public delegate void LoopOneDelegate();

		private Thread timerThread;
		private bool timerThreadAborting;
		private object timerThreadAbortingLockObj = new object();
		private LoopOneDelegate loopOne;
		private int sleepMillisec = 500;
	}

}
