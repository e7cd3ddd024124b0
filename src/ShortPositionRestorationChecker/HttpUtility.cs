/*
 * Wraps HttpWebRequest for the program's HTTP work: fetching a page by GET or form POST, reading a
 * file's size with HEAD, and streaming a file to disk. Every method sends the same fixed
 * User-Agent and the caller's referer. Where a CookieContainer is passed in, cookies the server
 * sets are kept in it and sent with later calls that share it. Errors while exchanging data with
 * the server are caught, so callers get an empty string, zero or false instead of an exception.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Net.Cache;
using System.Windows;

namespace ShortPositionRestorationChecker
{
	/// <summary>
	/// HTTP関連の汎用処理クラス
	/// </summary>
	public static class HttpUtility
	{
		/// <summary>
		/// Sent as the User-Agent header by every request method here, so the server sees the same
		/// browser string on each call.
		/// </summary>
		public static readonly string USER_AGENT = @"Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/27.0.1453.116 Safari/537.36";

		/// <summary>
		/// HTTP GET メソッドで通信して渡したURLのHTMLを取得し返却します。
		/// </summary>
		public static string GetHtml(string url, string referer, string encoding)
		{
			// A fresh container means cookies the server sets live only for this one request and
			// are not handed back to the caller.
			var cookie = new CookieContainer();
			return GetHtml(url, referer, ref cookie, encoding);
		}

		/// <summary>
		/// HTTP GET メソッドで通信して渡したURLのHTMLを取得し返却します。
		/// </summary>
		public static string GetHtml(string url, string referer, ref CookieContainer cookieContainer, string encoding, int timeout = 10000, Action<HttpWebResponse> responseNotify = null)
		{
			// Resolved before the try, so an unknown encoding name throws to the caller instead of
			// producing an empty result.
			Encoding enc = Encoding.GetEncoding(encoding);
			var html = string.Empty;
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(url);
				req.Referer = referer;
				req.UserAgent = USER_AGENT;
				// Cookies from the response are added to this container, which lets them go out
				// with the next call that shares it.
				req.CookieContainer = cookieContainer;
				// NoCacheNoStore makes each call go to the server rather than reuse a cached copy,
				// and keeps the reply out of the local cache.
				req.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
				req.Timeout = timeout;
				using (WebResponse res = req.GetResponse())
				using (Stream st = res.GetResponseStream())
				using (var sr = new StreamReader(st, enc))
				{
					// The whole body is decoded with the chosen encoding before the callback runs,
					// so the callback gets the still-open response only for its status and
					// headers.
					html = sr.ReadToEnd();
					if (responseNotify != null)
					{
						responseNotify(res as HttpWebResponse);
					}
				}
			}
			catch (Exception)
			{
				// 例外はbreakpointで作るのでcatch文の中身は空
			}
			// Stays empty when any step in the try throws, including a timeout after the given
			// milliseconds or a non-success status, which GetResponse raises as a WebException.
			return html;
		}

		/// <summary>
		/// HttpWebRequestでPOSTメソッドでHTMLを取得し返却します。
		/// </summary>
		public static string PostHtml(string url, string referer, ref CookieContainer cookieContainer, string postData, string encoding, Action<HttpWebResponse> action = null)
		{
			// Forwards with no credentials, so no Credentials are set on the request.
			return PostHtml(url, referer, ref cookieContainer, postData, encoding, null, action);
		}

		/// <summary>
		/// HttpWebRequestでPOSTメソッドでHTMLを取得し返却します。
		/// </summary>
		public static string PostHtml(string url, string referer, ref CookieContainer cookieContainer, string postData, string encoding, NetworkCredential credential, Action<HttpWebResponse> action)
		{
			Encoding enc = Encoding.GetEncoding(encoding);
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
			req.Method = "POST";
			req.Referer = referer;
			req.UserAgent = USER_AGENT;
			req.ContentType = "application/x-www-form-urlencoded";
			// With Expect100Continue off, the body goes out with the headers instead of waiting
			// for a 100 Continue reply; the setting belongs to the ServicePoint for this host.
			req.ServicePoint.Expect100Continue = false;
			req.CookieContainer = cookieContainer;
			req.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
			if (credential != null)
			{
				req.Credentials = credential;
			}

			// postData must already be URL-encoded; ASCII encoding turns any non-ASCII character
			// into '?' in the bytes sent.
			byte[] postDataBytes = Encoding.ASCII.GetBytes(postData);

			try
			{
				using (Stream reqStream = req.GetRequestStream())
				{
					// リクエストのストリームに対してPOST データを書き込む
					reqStream.Write(postDataBytes, 0, postDataBytes.Length);
				}
			}
			catch (Exception)
			{
				// 例外はbreakpointで作るのでcatch文の中身は空
			}


			// HTTPサーバからの応答を受信するためのWebResponseオブジェクトを取得
			string html = string.Empty;
			// Runs even if writing the body failed above; any error here leaves html empty.
			try
			{
				using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
				using (Stream st = res.GetResponseStream())
				using (var sr = new StreamReader(st, enc))
				{
					// HTTPサーバからの応答データ文字列を表示
					html = sr.ReadToEnd();
					if (action != null)
					{
						action(res);
					}
				}
			}
			catch (Exception)
			{
			}
			return html;
		}

		/// <summary>
		/// ファイルのサイズを取得
		/// </summary>
		public static long GetFileSize(string url, string referer, ref CookieContainer cookieContainer)
		{
			long size = 0;
			try
			{
				var req = (HttpWebRequest)WebRequest.Create(url);
				// HEAD asks for headers only, so the length is read without downloading the body.
				req.Method = "HEAD";
				req.Referer = referer;
				req.UserAgent = USER_AGENT;
				req.CookieContainer = cookieContainer;
				req.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
				using (WebResponse res = req.GetResponse())
				{
					size = res.ContentLength;
				}
			}
			catch (Exception)
			{
			}
			// Zero on any error; ContentLength is -1 when the server sends no length, so callers
			// can also see -1.
			return size;
		}


		/// <summary>
		/// url指定のファイルをfilePathにダウンロードして保存する
		/// </summary>
		public static bool DownloadFile(string fileUrl, string referer, ref CookieContainer cookieContainer, string filePath, Func<long, bool> action = null)
		{
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			var req = (HttpWebRequest)WebRequest.Create(fileUrl);
			req.Method = "GET";
			req.Referer = referer;
			req.UserAgent = USER_AGENT;
			req.Accept = @"image/jpeg, application/x-ms-application, image/gif, application/xaml+xml, image/pjpeg, application/x-ms-xbap, application/x-shockwave-flash, application/msword, application/vnd.ms-excel, application/vnd.ms-powerpoint, */*";
			req.CookieContainer = cookieContainer;
			var bufferFile = new byte[8196];
			var res = false;
			try
			{
				// FileMode.Create truncates an existing file, and the file is opened before the
				// request is sent, so a failed request leaves an empty file at filePath.
				using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
				using (WebResponse webRes = req.GetResponse())
				using (Stream st = webRes.GetResponseStream())
				{
					// The loop ends in two ways: Read returns 0 at the end of the stream, the only
					// path that sets res to true, or the callback returns true after a chunk.
					var fin = false;
					while (!fin)
					{
						int nGetByte = st.Read(bufferFile, 0, bufferFile.Length);
						if (nGetByte == 0)
						{
							res = true;
							break;
						}
						fs.Write(bufferFile, 0, nGetByte);
						if (action != null)
						{
							// The callback gets the byte count of the chunk just written;
							// returning true stops the download early, leaving a partial file and
							// a false result.
							fin = action(nGetByte);
						}

					}
				}
			}
			catch (Exception)
			{
			}
			return res;
		}
	}
}
