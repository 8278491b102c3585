/*
 * These tests drive the menus with script commands ("wait", "tap", "set") against a game service,
 * then check three things: the service's player records, the player data saved on the device, and
 * the text lines the host printed. xUnit builds a new class instance for each test, so every test
 * gets its own service from the constructor, and Dispose stops it. StartAs seeds a fresh data
 * folder with a known player before the game starts. Shown pulls the values printed for one text
 * element, in order.
 */
extern alias svc;
using System;
using System.IO;
using System.Linq;
using Xunit;
using Service = svc::GameService.GameServiceHost;

/// <summary>Register, login, edit profile, leaderboard and messages through the menu against the game service stand-in.</summary>
public class AccountTests : IDisposable
{
	/// <summary>
	/// The tests find these ids with Single(p =&gt; p.Id == ...) in _service.Players, so they must
	/// match players the service already holds.
	/// </summary>
	static readonly Guid Alice = new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), Carol = new Guid("c7e1f0a2-5b3d-4e8f-9a61-2d4c8b0e3f17");
	/// <summary>
	/// When no player is saved, the leaderboard item leads to the login screen, as
	/// AnUnknownPlayerIsLoggedOutToLogin and MenuTests check. The first wait lets the menu come up
	/// before the tap.
	/// </summary>
	static readonly string[] ToLogin = { "wait 4", "tap MenuController.LeaderBoardMenuItemSelected", "wait 3" };
	/// <summary>
	/// Built from ToLogin, so registration is always reached through the login screen.
	/// </summary>
	static readonly string[] ToRegister = ToLogin.Concat(new[] { "tap PlayerLoginController.RegisterButtonSelected", "wait 3" }).ToArray();
	readonly Service _service;

	public AccountTests()
	{
		_service = Play.StartService();
	}

	public void Dispose()
	{
		Play.StopService(_service);
	}

	/// <summary>
	/// Each value follows a space after the field name. An empty argument, such as the empty email
	/// in the first test, sends "set ... " with nothing after it.
	/// </summary>
	static string[] Form(string name, string user, string email, string password, string zip) => new[] {
		"set PlayerRegistrationController.FullNameText " + name, "set PlayerRegistrationController.UsernameText " + user,
		"set PlayerRegistrationController.EmailText " + email, "set PlayerRegistrationController.PasswordText " + password,
		"set PlayerRegistrationController.ZipCode " + zip };

	/// <summary>
	/// The user name goes into the login form's EmailText field. The final wait leaves time for the
	/// service's answer.
	/// </summary>
	static string[] Login(string user, string password) => new[] {
		"set PlayerLoginController.EmailText " + user, "set PlayerLoginController.PasswordText " + password, "tap PlayerLoginController.LoginButtonSelected", "wait 6" };

	/// <summary>A player this device knows from an earlier session.</summary>
	static Host StartAs(Guid id, Action<PlayerData> more = null)
	{
		// A new folder per call keeps players saved by earlier tests out of this one.
		var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// GAME_DATA_DIR is set before PersistenceManager is used, so the read and save below work
		// on the new folder.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// The new folder is empty, so this record has no player; only the Id and the fields set by
		// more are filled in before it is saved.
		var player = PersistenceManager.GetPlayerData();
		player.Id = id;
		more?.Invoke(player);
		PersistenceManager.SavePlayerData(player);
		return Play.Start(dataDir: dir);
	}

	/// <summary>
	/// This picks lines of the form "text Name: value" and keeps the part after the first ": ". For
	/// example, "text MyPosition: 4" gives "4", and the printed order is kept.
	/// </summary>
	static string[] Shown(Host host, string name) => host.Lines.Where(l => l.StartsWith($"text {name}: ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();

	[Fact]
	public void RegisterWithoutAnEmailSavesTheIdAndOpensTheLeaderboard()
	{
		// Bob's email is cleared so that a second player registering with an empty email shows
		// that an empty email does not count as already used.
		_service.Players.Single(p => p.UserName == "bob").Email = "";
		// A single tap of the gender next button is what makes the Gender that the test checks
		// "Female".
		var host = Play.Start().Run(ToRegister).Run("tap PlayerRegistrationController.GenderNextButtonSelected")
			.Run(Form("Zoë Hill", "dave", "", "dave123", "40004")).Run("tap PlayerRegistrationController.RegisterButtonSelected", "wait 6");
		var dave = _service.Players.Single(p => p.UserName == "dave");
		Assert.Equal(("Zoë Hill", "", "Female"), (dave.PlayerName, dave.Email, dave.Gender));
		Assert.Equal(dave.Id, PersistenceManager.GetPlayerData().Id);
		Assert.Equal(new[] { "alice", "bob", "carol", "dave" }, Shown(host, "NameText"));
		// MyPosition may be printed more than once, so only the last value, after registration, is
		// checked.
		Assert.Equal("4", Shown(host, "MyPosition").Last());
		host.NoExceptions();
	}

	[Fact]
	public void LoginSavesTheIdAndOpensTheLeaderboard()
	{
		var host = Play.Start().Run(ToLogin).Run(Login("alice", "alice123"));
		var saved = PersistenceManager.GetPlayerData();
		Assert.Equal((Alice, "alice"), (saved.Id, saved.UserName));
		// The position is printed twice: first "-", then alice's rank.
		Assert.Equal(new[] { "-", "1" }, Shown(host, "MyPosition"));
		host.NoExceptions();
	}

	[Fact]
	public void EditProfileReachesTheServiceAndIsSaved()
	{
		var host = StartAs(Alice, p => { p.UserName = "alice"; p.Password = "alice123"; p.PlayerName = "Alice Fields"; p.Email = "alice@mail.test"; p.ZipCode = "10001"; })
			.Run("wait 4", "tap MenuController.SettingsMenuItemSelected", "wait 3", "tap SettingsController.EditProfileButtonSelected", "wait 3",
				"set PlayerRegistrationController.ZipCode 55555", "set PlayerRegistrationController.EmailText alice@fields.org", "tap PlayerRegistrationController.UpdateProfileButtonSelected", "wait 2");
		var alice = _service.Players.Single(p => p.Id == Alice);
		Assert.Equal(("55555", "alice@fields.org", "alice"), (alice.ZipCode, alice.Email, alice.UserName));
		// Both edited fields must also reach the local save, not only the service.
		Assert.Equal(("55555", "alice@fields.org"), (PersistenceManager.GetPlayerData().ZipCode, PersistenceManager.GetPlayerData().Email));
		host.NoExceptions();
	}

	[Fact]
	public void LeaderboardTakesTheCreditPostsTheScoreAndShowsTheRanking()
	{
		// Carol's 40000 points are already synced, so only this credit is new: 40000 + 1500 =
		// 41500, and the credit drops to 0.
		_service.Credits["carol@mail.test"] = 1500;
		var host = StartAs(Carol, p => { p.Points = 40000; p.LastSyncedPoints = 40000; }).Run("wait 4", "tap MenuController.LeaderBoardMenuItemSelected", "wait 4");
		Assert.Equal(0, _service.Credits["carol@mail.test"]);
		Assert.Equal(41500, _service.Players.Single(p => p.Id == Carol).Points);
		Assert.Equal((41500, 41500), (PersistenceManager.GetPlayerData().Points, Play.Find<LeaderBoardController>().PlayerData.LastSyncedPoints));
		// Ranked by points (50000, 41500, 30000), carol is second, which matches MyPosition "2".
		Assert.Equal(new[] { "alice", "carol", "bob" }, Shown(host, "NameText"));
		Assert.Equal(new[] { "50000", "41500", "30000" }, Shown(host, "PointsText"));
		Assert.Equal("2", Shown(host, "MyPosition").Last());
		host.NoExceptions();
	}

	[Fact]
	public void MessagesAreDownloadedWhenTheMiniViewShows()
	{
		var host = Play.Start().Run("wait 4");
		Assert.Equal(new[] { "Welcome", "New track", "Weekend cup" }, PersistenceManager.GetMessages().Select(m => m.Title));
		Assert.True(Play.Find<MessageMiniViewController>().MessageView.active);
		host.NoExceptions();
	}

	[Fact]
	public void RegisterRefusesAUsedEmailOrUserName()
	{
		// There are two attempts: the first reuses alice's email, the second reuses her user name.
		// Each one alone must be refused.
		var host = Play.Start().Run(ToRegister).Run(Form("Al", "al", "alice@mail.test", "pw", "1")).Run("tap PlayerRegistrationController.RegisterButtonSelected", "wait 1")
			.Run(Form("Al", "alice", "al@example.com", "pw", "1")).Run("tap PlayerRegistrationController.RegisterButtonSelected", "wait 1");
		Assert.Equal(new[] { "Email already exists.", "Username already exists." }, Shown(host, "Message"));
		// The service keeps only its three original players, and no id is saved locally.
		Assert.Equal(3, _service.Players.Count);
		Assert.Equal(Guid.Empty, PersistenceManager.GetPlayerData().Id);
	}

	[Fact]
	public void LoginRefusesAWrongPassword()
	{
		var host = Play.Start().Run(ToLogin).Run(Login("alice", "wrong"));
		Assert.Equal(new[] { "Authentication failed." }, Shown(host, "Message"));
		Assert.Equal(Guid.Empty, PersistenceManager.GetPlayerData().Id);
	}

	[Fact]
	public void AnUnknownPlayerIsLoggedOutToLogin()
	{
		// A random Guid is unknown to the service, so opening the leaderboard must clear the saved
		// id and return to login.
		var host = StartAs(Guid.NewGuid()).Run("wait 4", "tap MenuController.LeaderBoardMenuItemSelected", "wait 5");
		Assert.Equal(Guid.Empty, PersistenceManager.GetPlayerData().Id);
		Assert.True(Play.Find<PlayerLoginController>().LoginScreen.active);
		host.NoExceptions();
	}

	[Fact]
	public void FormChecksShowTheirAlerts()
	{
		// The buttons are tapped with no wait between them because these checks run before any
		// request. The alerts come from empty login fields, then an empty registration form, then
		// an email without a dot-separated domain.
		var host = Play.Start().Run(ToLogin).Run("tap PlayerLoginController.LoginButtonSelected", "tap PlayerLoginController.RegisterButtonSelected", "wait 3",
			"tap PlayerRegistrationController.RegisterButtonSelected").Run(Form("Al", "al", "al@mail", "pw", "1")).Run("tap PlayerRegistrationController.RegisterButtonSelected");
		Assert.Equal(new[] { "Username/Password fields must not be empty.", "Full Name/ Username/ Password/ Zip fields must not be empty.", "Please enter a valid Email address." }, Shown(host, "Message"));
		Assert.Equal(3, _service.Players.Count);
	}

	[Fact]
	public void ServiceDownShowsTheConnectionError()
	{
		// The service is stopped before the game starts, so the login request fails. Dispose still
		// calls StopService afterwards.
		_service.Stop();
		var host = Play.Start().Run(ToLogin).Run(Login("alice", "alice123"));
		Assert.Equal(new[] { "Error connecting to server." }, Shown(host, "Message"));
	}
}
