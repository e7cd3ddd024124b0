// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace BrokerStub
{
	/// <summary>
	/// One site served under a path prefix, such as /sbi.
	/// </summary>
	public abstract class StubSite
	{
		/// <summary>
		/// Path prefix without a trailing slash, such as "/sbi".
		/// </summary>
		public abstract string Prefix { get; }

		/// <summary>
		/// Encoding of the pages and of the URL-encoded form values.
		/// </summary>
		public virtual Encoding Encoding => Encoding.UTF8;

		/// <summary>
		/// Answers one request; returns the page.
		/// </summary>
		public abstract string Handle(StubRequest request, StubResponse response, StubData data);

		/// <summary>
		/// A page in this site's encoding around the given body.
		/// </summary>
		protected string Page(string body)
		{
			return "<html><head><meta charset=\"" + Encoding.WebName + "\"></head><body>\n" + body + "\n</body></html>";
		}

		/// <summary>
		/// A hidden form field.
		/// </summary>
		protected static string Hidden(string name, string value)
		{
			return "<input type=\"hidden\" name=\"" + name + "\" value=\"" + value + "\"/>\n";
		}

		/// <summary>
		/// The short-sale restriction page's table of this broker's stocks.
		/// </summary>
		protected static string RestrictionTable(StubData data, string broker)
		{
			var html = new StringBuilder("<table class=\"restriction\">\n");
			lock (data.Lock)
			{
				foreach (var stock in data.Stocks)
				{
					stock.Brokers.TryGetValue(broker, out var state);
					html.AppendFormat("<tr><td>{0}</td><td>{1}</td><td>{2}</td></tr>\n", stock.Code, stock.Name, state == null ? "-" : state.Suspended ? "suspended" : state.Quantity.ToString("#,0"));
				}
			}
			return html.Append("</table>").ToString();
		}
	}

	/// <summary>
	/// What a site sees of a request.
	/// </summary>
	public sealed class StubRequest
	{
		public StubRequest(HttpListenerRequest raw, string siteUrl, string path, Encoding encoding)
		{
			Method = raw.HttpMethod;
			SiteUrl = siteUrl;
			Path = path;
			Query = System.Web.HttpUtility.ParseQueryString(raw.Url.Query, encoding);
			Cookies = raw.Cookies;
			var body = "";
			if (raw.HasEntityBody)
			{
				using (var reader = new StreamReader(raw.InputStream, Encoding.ASCII))
				{
					body = reader.ReadToEnd();
				}
			}
			Form = System.Web.HttpUtility.ParseQueryString(body, encoding);
		}

		public string Method { get; }

		/// <summary>
		/// The site's own base address, such as http://127.0.0.1:8080/sbi.
		/// </summary>
		public string SiteUrl { get; }

		/// <summary>
		/// The path after the site's prefix, such as /ETGate/.
		/// </summary>
		public string Path { get; }

		public NameValueCollection Query { get; }

		public NameValueCollection Form { get; }

		public CookieCollection Cookies { get; }

		public string Cookie(string name)
		{
			return Cookies[name]?.Value;
		}
	}

	/// <summary>
	/// Status and cookies that a site sets on its answer.
	/// </summary>
	public sealed class StubResponse
	{
		public int Status { get; set; } = 200;

		public string Body { get; set; }

		public Dictionary<string, string> Cookies { get; } = new Dictionary<string, string>();
	}
}
