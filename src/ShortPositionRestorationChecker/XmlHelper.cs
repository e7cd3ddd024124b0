/*
 * Saves an object as password-encrypted XML text and reads it back. SerializeXml serializes to a
 * string, encrypts it with CipherUtility and overwrites the file. DeserializeXml reverses those
 * steps and turns a missing file or any failure into null.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// XML シリアライズしたデータを暗号化してファイルに保存・読込するクラスです。
	/// </summary>
	public static class XmlHelper
	{
		/// <summary>
		/// シリアライズしてパスワードで暗号化し、ファイルに上書き保存する。
		/// </summary>
		public static void SerializeXml(object obj, string filePath, string pass)
		{
			// The serializer is built for the object's runtime type rather than its declared type,
			// and a null obj throws here before any file is touched.
			var serializer = new XmlSerializer(obj.GetType());
			using (var writer = new StringWriter())
			{
				serializer.Serialize(writer, obj);
				File.WriteAllText(filePath, CipherUtility.EncryptString(writer.ToString(), pass));
			}
		}

		/// <summary>
		/// ファイルを復号してデシリアライズする。ファイルが無い、または読めない場合は null。
		/// </summary>
		/// <param name="defaultValue">型を決める既定値</param>
		public static T DeserializeXml<T>(T defaultValue, string filePath, string pass) where T : class
		{
			if (!File.Exists(filePath))
			{
				return null;
			}

			try
			{
				// Calling defaultValue.GetType() is inside the try, so a null defaultValue, a
				// wrong password or malformed XML all end in the catch and return null instead of
				// throwing.
				var serializer = new XmlSerializer(defaultValue.GetType());
				using (var reader = new StringReader(CipherUtility.DecryptString(File.ReadAllText(filePath), pass)))
				{
					// The as-cast gives null when the stored object is not a T.
					return serializer.Deserialize(reader) as T;
				}
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
