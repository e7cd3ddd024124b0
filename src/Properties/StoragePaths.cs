/*
 * Builds the app's storage paths under the user's local application data folder, and each folder
 * path ends in a backslash. Every call to a folder getter also creates that folder. The log and
 * debug getters go through the base getter, so the base folder is created first. The settings file
 * path is only built; the file itself is never created.
 */
namespace Properties
{
	using System;
	using System.IO;

	/// <summary>
	/// 保存先のパスを提供するクラスです。
	/// </summary>
	internal static class StoragePaths
	{
		/// <summary>
		/// ベースパス
		/// </summary>
		public static string GetAppDataFolder()
		{
			var basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SPRobot") + "\\";
			try
			{
				// Any error is swallowed, so the path is returned even when the folder could not
				// be made; a folder that already exists is left as it is.
				Directory.CreateDirectory(basePath);
			}
			catch(Exception)
			{ }
			return basePath;
		}

		/// <summary>
		/// ログフォルダパス
		/// </summary>
		public static string GetLogFolder()
		{
			var logFolderPath = Path.Combine(GetAppDataFolder(), "log") + "\\";
			try
			{
				Directory.CreateDirectory(logFolderPath);
			}
			catch(Exception)
			{ }

			return logFolderPath;
		}

		/// <summary>
		/// デバッグ出力フォルダパス
		/// </summary>
		public static string GetDebugFolder()
		{
			var debugFolderpath = Path.Combine(GetAppDataFolder(), "debug") + "\\";
			try
			{
				Directory.CreateDirectory(debugFolderpath);
			}
			catch(Exception)
			{ }

			return debugFolderpath;
		}

		/// <summary>
		/// 最新バージョンパス
		/// </summary>
		public static string GetSettingsFilePath()
		{
			return Path.Combine(GetAppDataFolder(), "Latest.txt");
		}
	}
}
