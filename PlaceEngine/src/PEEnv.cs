namespace PlaceEngine
{
	using System;
	using System.Reflection;
	using System.IO;
	using System.Diagnostics;

	using PlaceEngine.Common;

	public class PEEnv
	{

		public static PEEnv I
		{
			get {
				if (instance == null) {
					instance = new PEEnv();
					instance.SetupDefault();
				}
				return instance;
			}
		}

		public static PEEnv Init(string baseDirPath)
		{
			// Replaces any existing instance, so callers holding the old one keep its old paths.
			instance = new PEEnv();
			instance.SetupDefault(baseDirPath);
			return instance;
		}

		private PEEnv()
		{
		}

		public void SetupDefault()
		{
			string baseDirPath = Environment.GetFolderPath(
				Environment.SpecialFolder.Personal
			) + "\\";
			SetupDefault(baseDirPath);
		}

		public void SetupDefault(string baseDirPath)
		{
			// baseDirPath must end in a backslash, because paths are joined by plain string
			// concatenation.
			userConfDirPath = baseDirPath + "PlaceEngine\\";
			userConfIniPath = userConfDirPath + "peconfig.ini";

			pluginDirPath = AppDirPath + "plugins\\";
		}

		public static string AppDirPath
		{
			get {
				// Location is the assembly's file path; GetDirectoryName drops the file name, and
				// the backslash is re-added so names can be appended directly.
				string appPath = Assembly.GetExecutingAssembly().Location;
				appPath = Path.GetDirectoryName(appPath) + "\\";
				return appPath;
			}
		}

		private string userConfDirPath;
		public string UserConfDirPath
		{
			set { userConfDirPath = value; }
			get { return userConfDirPath; }
		}

		private string userConfIniPath;
		public string UserConfIniPath
		{
			set { userConfIniPath = value; }
			get { return userConfIniPath; }
		}

		private string pluginDirPath;
		public string PluginDirPath
		{
			set { pluginDirPath = value; }
			get { return pluginDirPath; }
		}

		public string ServicePrefPath
		{
			get { return AppDirPath + "PlaceEngineServicePref.exe"; }
		}

		/// <summary>
		/// 実行時指定：ini_dir は末尾にバックスラッシュ必要
		/// </summary>
		public string ServicePrefExecCommandArgs
		{
			get { return "userConfigDir=\"" + UserConfDirPath + "\""; }
		}

		/////////////////////////////////////////////////////////////

		/// <summary>
		/// 基本的にユーザ設定ファイル peconfig.ini で置かれる場所
		/// </summary>
		public string DBLogDirPath
		{
			get { return userConfDirPath; }
		}

		/// <summary>
		/// 使用済みの DBLog
		/// </summary>
		public string DBLogUploadedDirPath
		{
			get { return DBLogDirPath + "uploaded\\"; }
		}

		// -----------------------------------

		// バージョン番号 "2.6.32.4" => "w020603"
		public string GetVersionPEFormat()
		{
			FileVersionInfo fileVersionInfo = this.GetFileVersionInfo();
			return FileVersionToPE(fileVersionInfo.FileVersion);
		}

		public static string FileVersionToPE(string fileversion)
		{
			string version;
			try {
				string[] fvs = fileversion.Split(new char[] { '.' });
				if (fvs.Length < 3) {
					version = string.Empty;
				} else {
					version = string.Format("w{0:D2}{1:D2}{2:D2}"
						, int.Parse(fvs[0]), int.Parse(fvs[1]), int.Parse(fvs[2]));
				}
			} catch (Exception) {
				version = string.Empty;
			}
			return version;
		}

		public FileVersionInfo GetFileVersionInfo()
		{
			FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(
				Assembly.GetExecutingAssembly().Location);
			return fileVersionInfo;
		}

		public void CreateNeedDirectories()
		{
			DirUtils.CreateDirIfNotExist(UserConfDirPath);

			DirUtils.CreateDirIfNotExist(DBLogDirPath);
			DirUtils.CreateDirIfNotExist(DBLogUploadedDirPath);
		}

		/// <summary>
		/// singleton
		/// </summary>
		private static PEEnv instance;

	}
}
