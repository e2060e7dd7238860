/*
 * Runs one location lookup on a background thread and reports its progress to the parent form as a
 * sequence of statuses. Begin starts the worker unless one is already running. The worker scans
 * through Rtagd, asks the location COM component for a position and stores the results as strings.
 * When it finishes, it clears the thread field that IsWorking, Begin and Abort read. Abort raises
 * a flag that the worker checks between steps and while polling. The public properties parse the
 * stored strings on every read.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;
using PlaceEngine.Win32;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using PlaceEngine.Properties;
using System.ServiceProcess;
using PlaceEngine.Common;
using PlaceEngineServiceLib;

namespace PlaceEngine.Service
{
	/// <summary>
	/// 位置の更新
	/// </summary>
	public class LocationUpdater
	{
		private DateTime lastUpdatedAt = DateTime.MinValue;

		/// <summary>
		/// 位置を更新したときの時刻
		/// </summary>
		public DateTime LastUpdatedAt {
			get {
				return lastUpdatedAt;
			}
		}
		

		private FormXP form;
		private Thread thread;
		/// <summary>
		/// Written by Abort on the calling thread and read by the worker thread.
		/// </summary>
		private bool isAborting;

		// 以下、座標検出スレッドからデータを返すときに使用する
		private int loc_err;
		/// <summary>
		/// These start empty, so LatF, LonF, LAT and LON throw FormatException until loc has stored
		/// coordinates.
		/// </summary>
		private string storedAddr = "";
		private string storedMsg = "";
		private string storedLat = "";
		private string storedLon = "";

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="form">親画面</param>
		public LocationUpdater(FormXP form)
		{
			this.form = form;
		}

		/// <summary>
		/// 位置更新処理をバックグラウンドで開始する。
		/// </summary>
		public void Begin()
		{
			// A second Begin while a worker is running is ignored.
			if (this.thread != null) {
				return;
			}

			this.isAborting = false;
			ThreadStart threadStart = new ThreadStart(this.processAsync);
			this.thread = new Thread(threadStart);
			this.thread.Start();
		}

		/// <summary>
		/// 位置更新を実行しているかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsWorking()
		{
			return this.thread != null;
		}

		/// <summary>
		/// 位置更新を中断する。
		/// </summary>
		public void Abort()
		{
			this.isAborting = true;
			// Waits up to ten seconds, polling once per second, for the worker to clear the field
			// by itself before it is aborted.
			for (int n = 0; n < 10; ++n) {
				if (this.thread == null) {
					break;
				}
				System.Threading.Thread.Sleep(1000);
			}
			// Read once: the worker clears the field when it finishes.
			Thread worker = this.thread;
			if (worker != null && worker.IsAlive) {
				worker.Abort();
			}
			this.isAborting = false;
		}

		private void processAsync()
		{
			processAsyncImpl();
			// Clearing the field marks the lookup as finished.
			this.thread = null;
		}

		private void processAsyncImpl()
		{
			ServiceTransaction transaction = new ServiceTransaction(Program.MainForm, Program.Service);
			transaction.Execute(delegate(ComPEServiceFuncs service) {
				Rtagd rtagd = Rtagd.I;

				// 現在の検出状況を問い合わせる。
				form.BeginTSetStatus(Status.NowSpotting);
				LanraVioDetailInfo lanravioDetail = rtagd.ScanLanraVio();
				// Without a scan result the work ends here, and no further status is posted.
				if (lanravioDetail == null) {
					return;
				}

				// 座標検出処理の前に、データベース側の検出状態を
				// 座標検出実行中にセットしておく。
				form.BeginTSetStatus(Status.Update);
				if (isAborting) {
					return;
				}

				// The NoWifi and negative scan results skip the lookup. They post Valid and then
				// the specific status, and fall through to the final Update.
				if (lanravioDetail.Result == RuleResult.NoWifi) {
					form.BeginTSetStatus(Status.Valid);
					form.BeginTSetStatus(Status.NoWiFi);
				}
				else if (lanravioDetail.Result < 0) {
					form.BeginTSetStatus(Status.Valid);
					form.BeginTSetStatus(Status.NoRTAGs);
				}
				else {
					if (isAborting) {
						return;
					}

					// 位置検出開始
					form.BeginTSetStatus(Status.NowLookupAddress);

					// Fills the stored fields and loc_err, which the classification below reads
					// through the properties.
					this.loc(lanravioDetail);

					if (isAborting) {
						return;
					}

					form.BeginTSetStatus(Status.Valid);

					// 座標検出がエラーかどうかを確認する
					// LOC_ERRが-3の場合、サーバに接続できていない
					// LOC_ERRが-100の場合、緯度経度が設定されていない
					// 条件: LOC_ERR<0
					string addr = ADDRESS;
					int locerr = this.LOC_ERR;
					// Checked in order. A server-access failure or a null address gives
					// NoConnection. A code of -100 or an empty address gives NoAddress with the
					// message. Any other result posts the address and "LAT LON".
					if (locerr == (int)RuleResult.FailedAccessToPEServer || addr == null) {
						// サーバに接続できていない
						form.BeginTSetStatus(Status.NoConnection);
					}
					else if (locerr == -100 || addr == "") {
						// 緯度経度が設定されていない
						form.BeginTSetStatus(Status.NoAddress);
						form.BeginTSetStatus(Status.Message, MESSAGE);
					}
					else {
						form.BeginTSetStatus(Status.Address, addr);
						form.BeginTSetStatus(Status.Location, LAT + " " + LON);
						
						if (ADDRESS.Length != 0) {
							form.BeginTSetStatus(Status.Message, MESSAGE);
						}
					}
				}

				// RTAG探索の後に状態を更新させる。
				form.BeginTSetStatus(Status.Update);
			});
		}
		
		/// <summary>
		/// PlaceEngine APIから位置情報を取得します
		/// </summary>
		private void loc(LanraVioDetailInfo lanravioDetail)
		{
			ComPEGetLocation loc = null;
			ComPELocInfo locInfo = null;

			try {
				// Only an Allow result queries the server. Any other result stores a resource
				// message and uses the result code itself as loc_err.
				if (lanravioDetail.Result == RuleResult.Allow) {
					loc = new ComPEGetLocationClass();
					// PlaceEngineに(仮想)RTAGを渡す
					if (loc.BeginAsync(lanravioDetail.RTag, Resources.StringLang)) {
						// Polls EndAsync every 100 ms until it returns a result or an abort is
						// requested. Nothing else ends this loop.
						while (true) {
							if (isAborting) {
								loc.AbortAsync();
								break;
							}
							locInfo = loc.EndAsync();
							if (locInfo != null) {
								break;
							}
							Thread.Sleep(100);
						}
					}

					if (locInfo != null) {
						this.storedLon = Convert.ToString(locInfo.Lng);
						this.storedLat = Convert.ToString(locInfo.Lat);
						// 住所文字列を取得
						this.storedAddr = locInfo.GetOptionalInfoValue("addr") +
											locInfo.GetOptionalInfoValue("name") +
											locInfo.GetOptionalInfoValue("floor");
						this.storedMsg = locInfo.GetOptionalInfoValue("msg");
						// Range is kept as the error value, and a negative value counts as an
						// error below.
						this.loc_err = locInfo.Range;
					}
					else {
						this.storedLon = "135.0001";
						this.storedLat = "35.011";
						this.storedAddr = "";
						this.loc_err = (int)RuleResult.FailedAccessToPEServer;
					}

					// A negative error with no server message gets the no-connection text, so the
					// form always has a message to show.
					if (this.loc_err < 0 && this.storedMsg.Length == 0) {
						// メッセージが返ってこなかった場合は、通信できていないとみなす
						this.storedMsg = Resources.StringNoConnection;
					}
				}
				else {
					if (lanravioDetail.Result == RuleResult.NoWifi) {
						// WiFi電波なし
						this.storedMsg = Resources.StringNoWiFi;
					}
					else if (lanravioDetail.Result == RuleResult.NoAccessPoint) {
						// Hotspotなし
						this.storedMsg = Resources.StringNoAP;
					}
					else {
						this.storedMsg = Resources.StringLocErr;
					}
					// The enum value cast to int becomes LOC_ERR, the same code the caller
					// compares.
					this.loc_err = (int)lanravioDetail.Result;
				}
			}
			finally {
				// Releasing the objects in finally frees them even if the polling is interrupted
				// by an exception.
				if (locInfo != null) {
					Marshal.ReleaseComObject(locInfo);
				}
				if (loc != null) {
					Marshal.ReleaseComObject(loc);
				}
			}
		}

		/// <summary>
		/// 緯度(double型)
		/// </summary>
		public double LatF {
			get {
				// Convert.ToString in loc and double.Parse here both use the current culture.
				return double.Parse(this.storedLat);
			}
		}
		public double LonF {
			get {
				return double.Parse(this.storedLon);
			}
		}

		/// <summary>
		/// 住所文字列を取得
		/// </summary>
		public string ADDRESS {
			get {
				return this.storedAddr;
			}
		}

		/// <summary>
		/// メッセージを取得
		/// </summary>
		public string MESSAGE {
			get {
				return this.storedMsg;
			}
		}

		/// <summary>
		/// 経度を取得
		/// </summary>
		public string LON {
			get {
				// The text is parsed as float before it is formatted, so the value is narrowed to
				// single precision.
				float n = float.Parse(this.storedLon);
				return LocFormatter.FormatPELng(n);
			}
		}

		/// <summary>
		/// 緯度を取得
		/// </summary>
		public string LAT {
			get {
				float n = float.Parse(this.storedLat);
				return LocFormatter.FormatPELat(n);
			}
		}
		
		/// <summary>
		/// エラー値
		/// </summary>
		public int LOC_ERR {
			get {
				return this.loc_err;
			}
		}
	}
}
