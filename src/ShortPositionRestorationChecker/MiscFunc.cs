/*
 * Reads machine identifiers through WMI and the network interfaces and folds them into one MD5 hex
 * string. It hashes files the same way, and it checks the computer system's manufacturer and model
 * for signs of a virtual machine. GetHardwareHash reads the processor, then the disk, then the
 * network adapters, in that order. It stops at the first source that yields nothing and returns
 * that source's negative code, with hash still empty. The methods share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// その他色々処理するクラスです。
	/// </summary>
	public static class MiscFunc
	{
		/// <summary>
		/// ハードのユニーク値を取得 正の値はそれぞれ取得可能、負の値はそれぞれ取得失敗
		/// </summary>
		/// <param name="hash">ハードMD5ハッシュ値</param>
		/// <returns>
		/// 0 正常終了
		/// -1 プロセッサID取得失敗
		/// -2 ボリュームシリアルナンバー取得失敗
		/// -3 MACアドレス取得失敗
		/// </returns>
		public static int GetHardwareHash(out string hash)
		{
			hash = "";
			var processId = "";
			var volumeSerialNo = "";
			var macAddress = new List<string>();

			try
			{
				var wmi = new ManagementClass("Win32_Processor");
				var moc = wmi.GetInstances();
				// Only the first processor instance is read; an exception, or a null or blank id,
				// falls through to -1.
				foreach (ManagementObject mo in moc)
				{
					processId = (string)mo["ProcessorId"];
					break;
				}
			}
			catch (Exception) { }

			if (String.IsNullOrWhiteSpace(processId))
				return -1;
			try
			{
				var wmi = new ManagementClass("Win32_LogicalDisk");
				var moc = wmi.GetInstances();
				// Only the first logical disk is tried, so a disk without a serial number gives -2
				// even if a later disk has one.
				foreach (ManagementObject mo in moc)
				{
					volumeSerialNo = (string)mo["VolumeSerialNumber"];
					break;
				}
			}
			catch (Exception) { }
			if (String.IsNullOrWhiteSpace(volumeSerialNo))
				return -2;

			try
			{
				var oNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
				foreach (var oInterface in oNetworkInterfaces)
				{
					if (oInterface.OperationalStatus != OperationalStatus.Up)
						continue;

					//デフォルトゲートウェイが設定されていないNICは対象外
					var forGateways = new List<string>();
					var oIPProperty = oInterface.GetIPProperties();
					foreach (var oGatewayInterface in oIPProperty.GatewayAddresses)
						forGateways.Add(oGatewayInterface.Address.ToString());

					if (forGateways.Count <= 0)
						continue;

					// MACs are collected in enumeration order, but only the first one enters the
					// hash, so the hash changes if adapter order or gateway settings change.
					macAddress.Add(oInterface.GetPhysicalAddress().ToString());
				}
			}
			catch (Exception) { }
			if (macAddress.Count <= 0)
				return -3;

			hash = HashText(string.Format(@"{0}:{1}:{2}", processId, macAddress[0], volumeSerialNo));
			return 0;
		}

		/// <summary>
		/// MD5ハッシュ値の取得、文字コードはASCII決め打ち
		/// </summary>
		/// <param name="source">文字列</param>
		/// <returns>ハッシュ値</returns>
		private static string HashText(string source)
		{
			var md5 = new MD5CryptoServiceProvider();
			var hash = md5.ComputeHash(Encoding.ASCII.GetBytes(source));
			md5.Clear();

			var result = new StringBuilder();
			foreach (byte b in hash)
				result.Append(b.ToString("x"));

			return result.ToString();
		}

		/// <summary>
		/// MD5ハッシュ値の取得
		/// </summary>
		/// <param name="filePath">ファイルパス</param>
		/// <returns>ハッシュ値</returns>
		public static string MD5Hash(string filePath)
		{
			var md5 = new MD5CryptoServiceProvider();
			var hash = md5.ComputeHash(File.ReadAllBytes(filePath));
			md5.Clear();

			var result = new StringBuilder();
			foreach (byte b in hash)
				result.Append(b.ToString("x"));

			return result.ToString();
		}

		public static bool RunInVM()
		{
			using (var searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
			{
				using (var items = searcher.Get())
				{
					foreach (var item in items)
					{
						var manufacturer = item["Manufacturer"].ToString().ToLower();
						// Values are lowercased first. A match needs a Microsoft manufacturer with
						// "virtual" in the model, a manufacturer containing "vmware", or a model
						// that is exactly "virtualbox".
						if ((manufacturer == "microsoft corporation" && item["Model"].ToString().ToLower().Contains("virtual"))
							|| manufacturer.Contains("vmware")
							|| item["Model"].ToString().ToLower() == "virtualbox")
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
