namespace PlaceEngine
{
	/// <summary>
	/// アプリケーションのコールバック
	/// </summary>
	public interface IPEApplication
	{
		/// <summary>
		/// 設定ファイルが更新された
		/// </summary>
		void OnUpdatedPEConf();
		/// <summary>
		/// アプリケーションを終了
		/// </summary>
		void OnExitApplication();
	}

	/// <summary>
	/// This is a separate interface, so a class can receive only the exit callback.
	/// </summary>
	public interface IServicePref
	{
		/// <summary>
		/// 描画クラスで終了させる
		/// </summary>
		void OnExitServicePref();
	}
}
