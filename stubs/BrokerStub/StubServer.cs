// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace BrokerStub
{
	/// <summary>
	/// HttpListener on 127.0.0.1 that hands each request to the site whose prefix it starts with.
	/// </summary>
	public sealed class StubServer : IDisposable
	{
		private readonly HttpListener listener = new HttpListener();

		public StubData Data { get; }

		public IList<StubSite> Sites { get; }

		/// <summary>
		/// http://127.0.0.1:PORT (no trailing slash); a site's base address is this plus its prefix.
		/// </summary>
		public string BaseUrl { get; }

		private StubServer(int port, StubData data)
		{
			Data = data;
			BaseUrl = "http://127.0.0.1:" + port;
			Sites = new List<StubSite> { new SbiSite(), new RakutenSite(), new GmoSite(), new QuoteSite(), new LicenseSite() };
			listener.Prefixes.Add(BaseUrl + "/");
		}

		public static StubServer Start(int port, StubData data)
		{
			var server = new StubServer(port, data);
			server.listener.Start();
			new Thread(server.Listen) { IsBackground = true }.Start();
			return server;
		}

		private void Listen()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Serve(context));
			}
		}

		private void Serve(HttpListenerContext context)
		{
			var path = context.Request.Url.AbsolutePath;
			var site = Sites.FirstOrDefault(s => path.StartsWith(s.Prefix + "/", StringComparison.Ordinal));
			var response = new StubResponse();
			try
			{
				if (site == null)
				{
					response.Status = 404;
					response.Body = "not found";
				}
				else
				{
					var request = new StubRequest(context.Request, BaseUrl + site.Prefix, path.Substring(site.Prefix.Length), site.Encoding);
					response.Body = site.Handle(request, response, Data);
				}
			}
			catch (Exception ex)
			{
				response.Status = 500;
				response.Body = ex.Message;
			}
			Write(context.Response, response, site == null ? null : site.Prefix, site == null ? System.Text.Encoding.UTF8 : site.Encoding);
		}

		private static void Write(HttpListenerResponse raw, StubResponse response, string cookiePath, System.Text.Encoding encoding)
		{
			try
			{
				raw.StatusCode = response.Status;
				raw.ContentType = "text/html; charset=" + encoding.WebName;
				foreach (var cookie in response.Cookies)
				{
					raw.AppendHeader("Set-Cookie", cookie.Key + "=" + cookie.Value + "; path=" + (cookiePath ?? "/"));
				}
				var bytes = encoding.GetBytes(response.Body ?? "");
				raw.ContentLength64 = bytes.Length;
				raw.OutputStream.Write(bytes, 0, bytes.Length);
				raw.OutputStream.Close();
			}
			catch (IOException)
			{
			}
			catch (HttpListenerException)
			{
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
