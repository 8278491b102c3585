// Stand-in for the game's SOAP web service: the 11 operations over HttpListener, state in memory seeded from data.json.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

namespace GameService;

public class Player { public Guid Id; public string UserName, PlayerName, Email, Password, Gender, AgeGroup, ZipCode, AllowCommunication; public long Points; }
public class Message { public long Id; public string Title, Text; public int SerialNumber; }
public class Ad { public long Id; public string Title, Customer, GameLevel, Location, ActiveFrom, ActiveTo, LastModified, Image; }
public class Transaction { public Guid PlayerId; public string OrderId, ProductId, PurchaseTime, PurchaseState, DeveloperPayload; }

public class GameServiceHost
{
	static readonly XNamespace Ns = "http://tempuri.org/", Soap = "http://schemas.xmlsoap.org/soap/envelope/";

	public List<Player> Players = new();
	/// <summary>Pending credit points by e-mail, handed out by GetCreditPoints and consumed by NotifyCreditPoints.</summary>
	public Dictionary<string, long> Credits = new();
	public List<Message> Messages = new();
	public List<Ad> Ads = new();
	public List<Transaction> Transactions = new();
	HttpListener _listener = new();

	public static GameServiceHost Start(int port, string dataJsonPath)
	{
		var opts = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
		var host = JsonSerializer.Deserialize<GameServiceHost>(File.ReadAllText(dataJsonPath), opts);
		host.Credits = new Dictionary<string, long>(host.Credits, StringComparer.OrdinalIgnoreCase);
		host._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
		host._listener.Start();
		Task.Run(host.Serve);
		return host;
	}

	public void Stop() => _listener.Close();

	async Task Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = await _listener.GetContextAsync(); } catch { return; }
			try
			{
				XElement op = XDocument.Load(ctx.Request.InputStream).Descendants(Soap + "Body").Elements().First();
				object content;
				int code;
				lock (this) code = Answer(op, out content);
				byte[] reply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(Soap + "Envelope",
					new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", E(op.Name.LocalName + "Response",
					E(op.Name.LocalName + "Result", E("ResponseCode", code), content)))).ToString(SaveOptions.DisableFormatting));
				ctx.Response.ContentType = "text/xml; charset=utf-8";
				ctx.Response.OutputStream.Write(reply);
			}
			catch (Exception) { ctx.Response.StatusCode = 500; }
			ctx.Response.Close();
		}
	}

	static XElement E(string name, params object[] content) => new XElement(Ns + name, content);

	int Answer(XElement op, out object content)
	{
		string P(string name) => op.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
		IEnumerable<XElement> List(string name) => op.Descendants().Where(e => e.Name.LocalName == name);
		Player player = ById(P("playerId"));
		content = null;
		switch (op.Name.LocalName)
		{
			case "AuthenticatePlayer":
			{
				string user = Encryption.Decrypt(P("userName")), password = Encryption.Decrypt(P("password"));
				player = Players.Find(p => (SameMail(p.Email, user) || p.UserName == user) && p.Password == password);
				if (player == null) return 102;
				content = E("PlayerId", Encryption.Encrypt(player.Id.ToString()));
				return 0;
			}
			case "RegisterPlayer":
			case "EditPlayer":
			{
				bool register = op.Name.LocalName == "RegisterPlayer";
				if (!register && player == null) return 103;
				string user = Encryption.Decrypt(P("userName"));
				if (Players.Exists(p => p != player && SameMail(p.Email, P("email")))) return 101;
				if (Players.Exists(p => p != player && p.UserName == user)) return 104;
				if (register) Players.Add(player = new Player { Id = Guid.NewGuid() });
				player.UserName = user;
				player.PlayerName = P("playerName");
				player.Email = P("email");
				player.Password = Encryption.Decrypt(P("password"));
				player.Gender = P("gender");
				player.AgeGroup = P("ageGroup");
				player.ZipCode = P("zipCode");
				player.AllowCommunication = P("allowCommunication");
				if (register) content = E("PlayerId", Encryption.Encrypt(player.Id.ToString()));
				return 0;
			}
			case "GetAllMessages":
				content = E("Messages", Messages.Select(m => E("MessageEntry", E("MessageId", m.Id), E("MessageTitle", m.Title), E("Message", m.Text), E("SerialNumber", m.SerialNumber))));
				return 0;
			case "GetActiveAdvertisements":
			{
				long[] ids = List("long").Select(e => long.Parse(e.Value)).ToArray();
				string[] stamps = List("string").Select(e => e.Value).ToArray();
				Ad Find(long id) => Ads.Find(a => a.Id == id);
				bool Expired(Ad a) => DateTime.Parse(a.ActiveTo, CultureInfo.InvariantCulture) < DateTime.Now;
				XElement Entry(string name, Ad a) => E(name, E("AdvertisementId", a.Id), E("AdvTtitle", a.Title), E("AdvCustomer", a.Customer), E("AdvGameLevel", a.GameLevel),
					E("AdvLocation", a.Location), E("AdvActiveFrom", a.ActiveFrom), E("AdvActiveTo", a.ActiveTo), E("AdvLastModified", a.LastModified));
				content = new[] {
					E("DeletedAdvertisements", ids.Where(id => Find(id) == null).Select(id => E("DeletedAdvertisementIDResult", E("AdvertisementID", id)))),
					E("ExpiredAdvertisements", ids.Where(id => Find(id) is Ad a && Expired(a)).Select(id => E("ExpiredAdvertisementIDResult", E("AdvertisementID", id)))),
					E("ModifiedAdvertisements", ids.Select((id, i) => Find(id)).Where((a, i) => a != null && !Expired(a) && a.LastModified != stamps.ElementAtOrDefault(i)).Select(a => Entry("ModifiedAdvertisement", a))),
					E("AddedAdvertisements", Ads.Where(a => !Expired(a) && !ids.Contains(a.Id)).Select(a => Entry("AddedAdvertisement", a)))
				};
				return 0;
			}
			case "GetActiveAdvertisementImageByID":
			{
				Ad ad = Ads.Find(a => a.Id.ToString() == P("advertisementId"));
				if (ad == null) return 103;
				content = new[] { E("AdvertisementID", ad.Id), E("AdvertisementImage", ad.Image) };
				return 0;
			}
		}
		if (player == null) return 103;
		switch (op.Name.LocalName)
		{
			case "GetLeaderBoard":
			{
				List<Player> board = Players.OrderByDescending(p => p.Points).ThenBy(p => p.UserName, StringComparer.Ordinal).ToList();
				content = new[] { E("PlayerRanking", board.IndexOf(player) + 1), E("PlayerPoints", player.Points),
					E("LeaderboardEntries", board.Take(int.Parse(P("resultLimit"))).Select(p => E("LeaderboardEntryV2", E("PlayerUsername", p.UserName), E("Points", p.Points)))) };
				return 0;
			}
			case "PostScore":
				player.Points = long.Parse(Encryption.Decrypt(P("points")));
				return 0;
			case "GetCreditPoints":
				content = E("PlayerCreditPoints", Encryption.Encrypt(Credits.GetValueOrDefault(player.Email).ToString()));
				return 0;
			case "NotifyCreditPoints":
				Credits[player.Email] = Math.Max(0, Credits.GetValueOrDefault(player.Email) - long.Parse(Encryption.Decrypt(P("creditPoints"))));
				return 0;
			case "AndroidInAppTransaction":
				foreach (XElement t in List("AndroidInAppTransactionData"))
				{
					string V(string name) => t.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
					if (!Transactions.Exists(x => x.OrderId == V("OrderId")))
						Transactions.Add(new Transaction { PlayerId = player.Id, OrderId = V("OrderId"), ProductId = V("ProductId"), PurchaseTime = V("PurchaseTime"), PurchaseState = V("PurchaseState"), DeveloperPayload = V("DeveloperPayload") });
				}
				return 0;
		}
		throw new NotSupportedException(op.Name.LocalName);
	}

	Player ById(string encryptedId)
	{
		try { Guid id = new Guid(Encryption.Decrypt(encryptedId)); return Players.Find(p => p.Id == id); }
		catch (Exception) { return null; }
	}

	static bool SameMail(string a, string b) => !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
