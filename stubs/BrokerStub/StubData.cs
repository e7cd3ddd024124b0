// Part of BrokerStub, the stand-in for the broker, quote and licence sites (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BrokerStub
{
	/// <summary>
	/// A broker account: login id, login password and trading password.
	/// </summary>
	public sealed class StubAccount
	{
		public string Broker { get; set; }
		public string LoginId { get; set; }
		public string Password { get; set; }
		public string TradingPassword { get; set; }
	}

	/// <summary>
	/// A stock's state at one broker.
	/// </summary>
	public sealed class StubBrokerStock
	{
		/// <summary>
		/// Shares that can still be sold short.
		/// </summary>
		public int Quantity { get; set; }

		/// <summary>
		/// Trading in the stock is suspended.
		/// </summary>
		public bool Suspended { get; set; }
	}

	public sealed class StubStock
	{
		public int Code { get; set; }
		public string Name { get; set; }
		public int Price { get; set; }

		/// <summary>
		/// State per broker ("sbi", "rakuten", "gmo"); a broker without an entry does not deal in the stock.
		/// </summary>
		public Dictionary<string, StubBrokerStock> Brokers { get; } = new Dictionary<string, StubBrokerStock>();
	}

	/// <summary>
	/// An accepted short-sell order.
	/// </summary>
	public sealed class StubOrder
	{
		public string Broker { get; set; }
		public string LoginId { get; set; }
		public int Code { get; set; }
		public int Quantity { get; set; }
	}

	/// <summary>
	/// Why an order was refused, or Accepted.
	/// </summary>
	public enum StubOrderResult
	{
		Accepted,
		WrongTradingPassword,
		OverQuantity,
		Suspended,
		UnknownStock,
	}

	/// <summary>
	/// Accounts, stocks, sessions and orders of all the stand-in sites; every access takes Lock.
	/// </summary>
	public sealed class StubData
	{
		public object Lock { get; } = new object();

		public List<StubAccount> Accounts { get; } = new List<StubAccount>();

		public List<StubStock> Stocks { get; } = new List<StubStock>();

		public List<StubOrder> Orders { get; } = new List<StubOrder>();

		private readonly Dictionary<string, StubAccount> sessions = new Dictionary<string, StubAccount>();

		/// <summary>
		/// Reads the data file: "account BROKER LOGINID PASSWORD TRADINGPASSWORD" and
		/// "stock CODE PRICE NAME BROKER=QUANTITY|BROKER=suspended ..." lines; '#' starts a comment.
		/// </summary>
		public static StubData Load(string path)
		{
			var data = new StubData();
			foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
			{
				var fields = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (fields.Length == 0 || fields[0].StartsWith("#"))
				{
					continue;
				}
				if (fields[0] == "account" && fields.Length == 5)
				{
					data.Accounts.Add(new StubAccount { Broker = fields[1], LoginId = fields[2], Password = fields[3], TradingPassword = fields[4] });
				}
				else if (fields[0] == "stock" && fields.Length >= 4)
				{
					var stock = new StubStock { Code = int.Parse(fields[1]), Price = int.Parse(fields[2]), Name = fields[3] };
					foreach (var entry in fields.Skip(4).Select(f => f.Split('=')))
					{
						stock.Brokers[entry[0]] = entry[1] == "suspended"
							? new StubBrokerStock { Suspended = true }
							: new StubBrokerStock { Quantity = int.Parse(entry[1]) };
					}
					data.Stocks.Add(stock);
				}
				else
				{
					throw new FormatException("stub data: " + line);
				}
			}
			return data;
		}

		/// <summary>
		/// Checks the id and password at a broker; returns a new session id, or null when refused.
		/// </summary>
		public string Login(string broker, string loginId, string password)
		{
			lock (Lock)
			{
				var account = Accounts.FirstOrDefault(a => a.Broker == broker && a.LoginId == loginId && a.Password == password);
				if (account == null)
				{
					return null;
				}
				var sessionId = Guid.NewGuid().ToString("N");
				sessions[sessionId] = account;
				return sessionId;
			}
		}

		/// <summary>
		/// The account of a session at a broker, or null.
		/// </summary>
		public StubAccount Session(string broker, string sessionId)
		{
			lock (Lock)
			{
				return sessionId != null && sessions.TryGetValue(sessionId, out var account) && account.Broker == broker ? account : null;
			}
		}

		public StubStock Stock(int code)
		{
			lock (Lock)
			{
				return Stocks.FirstOrDefault(s => s.Code == code);
			}
		}

		/// <summary>
		/// A stock's state at a broker, or null when the broker does not deal in it.
		/// </summary>
		public StubBrokerStock State(string broker, int code)
		{
			lock (Lock)
			{
				var stock = Stock(code);
				return stock != null && stock.Brokers.TryGetValue(broker, out var state) ? state : null;
			}
		}

		/// <summary>
		/// Places a short-sell order: checks the trading password, the stock's state and the quantity,
		/// then records the order and lowers the quantity that can be sold short.
		/// </summary>
		public StubOrderResult Order(StubAccount account, int code, int quantity, string tradingPassword)
		{
			lock (Lock)
			{
				if (account.TradingPassword != tradingPassword)
				{
					return StubOrderResult.WrongTradingPassword;
				}
				var state = State(account.Broker, code);
				if (state == null)
				{
					return StubOrderResult.UnknownStock;
				}
				if (state.Suspended)
				{
					return StubOrderResult.Suspended;
				}
				if (quantity <= 0 || quantity > state.Quantity)
				{
					return StubOrderResult.OverQuantity;
				}
				state.Quantity -= quantity;
				Orders.Add(new StubOrder { Broker = account.Broker, LoginId = account.LoginId, Code = code, Quantity = quantity });
				return StubOrderResult.Accepted;
			}
		}
	}
}
