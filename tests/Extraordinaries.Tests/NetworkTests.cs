using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GenericServer;

// The client's messages, their serializer and reply handling, and the game server stand-in through them.
[Collection("Unity host")]
public class NetworkTests
{
	// Runs frames until the callback has given a value (the request goes over real HTTPS meanwhile).
	public static T Frames<T>(Func<T> result) where T : class
	{
		// The limit is wall-clock time rather than a frame count, so a slow machine runs fewer
		// frames in the same 30 seconds.
		Stopwatch watch = Stopwatch.StartNew();
		// Exceptions already recorded before this call are ignored; only ones raised while waiting
		// fail the wait.
		int failures = UnityEngine.Host.Exceptions.Count;
		// The callback runs once per loop and twice more at the end, so a callback that sends a
		// request, as QuickMatchPairsTwoPlayersAndPassesAMoveAcross passes, sends it each time.
		while (result() == null && watch.Elapsed.TotalSeconds < 30)
		{
			UnityEngine.Host.RunFrame();
			// The first new exception becomes the inner exception, so the failing script's own
			// stack is kept.
			if (UnityEngine.Host.Exceptions.Count > failures) throw new Exception("a script failed", UnityEngine.Host.Exceptions[failures]);
			Thread.Sleep(30); // game time about as fast as real time, as the client's ten-second time-out expects
		}
		// After 30 seconds with no value, this assertion is what fails the test.
		Assert.NotNull(result());
		return result();
	}

	// The client's server: a test's own, with nothing left queued for an earlier one.
	public static void PointAt(int port)
	{
		Config.PortOverride = port;
		ConnectionManager.Instance.Initialize();
		ConnectionManager._StopPoll();
		ConnectionManager.ResetSession();
	}

	[Fact]
	public void EveryMessageKindRoundTripsWithItsFields()
	{
		// Without the count floor, a lookup that found no types would let the loop below pass with
		// nothing checked.
		Type[] kinds = typeof(Message).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Message)) && t.IsPublic).ToArray();
		Assert.True(kinds.Length > 80);
		foreach (Type kind in kinds)
		{
			// Depth 0 lets Sample fill nested fields down to depth 3.
			Message sent = (Message)Sample(kind, 0);
			// The error field is cleared here and skipped in the field check below, so an
			// error-free message is what is compared.
			sent.error = null;
			// 17 is a non-default value, so reading it back proves the sequence survives the trip.
			sent.sequence = 17;
			string text = MessageSerializer.serialize(sent);
			Message back = MessageDeserializer.deserialize(text);
			Assert.Equal(kind, back.GetType());
			Assert.Equal(17, back.sequence);
			// Comparing the re-serialized text with the first catches any field that is dropped or
			// changed on the way back, without comparing objects field by field.
			Assert.Equal(text, MessageSerializer.serialize(back));
			foreach (FieldInfo f in kind.GetFields().Where(f => f.Name != "error"))
			{
				// Each public field must show up as text beginning with "<" and its name; for
				// example, the sequence field needs "<sequence".
				Assert.Contains("<" + f.Name, text);
			}
		}
	}

	// A value of the type with every field set (a list or array with one element).
	static object Sample(Type t, int depth)
	{
		// The depth makes nested strings differ: "s0" at the top level and "s1" one level down.
		if (t == typeof(string)) return "s" + depth;
		if (t == typeof(int)) return 7;
		// Convert.ChangeType boxes 1.5 as the field's exact type, which FieldInfo.SetValue
		// requires.
		if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(1.5, t);
		if (t == typeof(bool)) return true;
		if (t == typeof(DateTime)) return new DateTime(2013, 5, 1);
		// Enum.GetValues sorts by numeric value, so index 1 picks the second-lowest value, not the
		// lowest.
		if (t.IsEnum) return Enum.GetValues(t).GetValue(1);
		// A nullable field gets a value of its underlying type, so it is never left null.
		if (Nullable.GetUnderlyingType(t) != null) return Sample(Nullable.GetUnderlyingType(t), depth);
		if (t.IsArray)
		{
			Array array = Array.CreateInstance(t.GetElementType(), 1);
			array.SetValue(Sample(t.GetElementType(), depth + 1), 0);
			return array;
		}
		// Activator.CreateInstance needs a public parameterless constructor; a type without one
		// throws here.
		object o = Activator.CreateInstance(t);
		if (o is IList)
		{
			// The list is taken to have one generic argument. An element of type Message is given
			// a concrete MatchFoundMessage instead of a sampled Message.
			Type item = t.GetGenericArguments()[0];
			((IList)o).Add(item == typeof(Message) ? new MatchFoundMessage() : Sample(item, depth + 1));
			return o;
		}
		// Fields are filled only above depth 3, which ends recursion through nested types; deeper
		// objects keep their constructor defaults.
		if (depth < 3)
		{
			// Only public instance fields are set; properties keep their defaults.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(o, Sample(f.FieldType, depth + 1));
		}
		return o;
	}

	[Fact]
	public void RequestsOverConnectionManagerComeBackToTheirCallbacks()
	{
		// GetRankMessage gets rank 3 and rating 1612; every other message gets an error reply,
		// whose text the rename request below must report.
		using (Listener listener = new Listener(request =>
			request is GetRankMessage ? new GetRankReply { rank = 3, rating = 1612 } : (Message)new ReplyMessage("Username already in use")))
		{
			PointAt(listener.Port);
			object[] rank = null;
			MessageCreator._GetRank((error, r, rating) => rank = new object[] { error, r, rating });
			Assert.Equal(new object[] { null, 3, 1612 }, Frames(() => rank));

			string[] renamed = null;
			MessageCreator._SetUserName(error => renamed = new[] { error }, "Taken", null);
			Assert.Equal("Username already in use", Frames(() => renamed)[0]);
			// Checks that the request itself reached the server with its field, not only that a
			// reply came back.
			Assert.Contains(listener.Received, m => m is SetUserNameMessage && ((SetUserNameMessage)m).username == "Taken");
		}
	}

	// A one-reply-per-connection HTTPS listener on 127.0.0.1 that answers each message with the given reply.
	sealed class Listener : IDisposable
	{
		/// <summary>
		/// Port 0 makes the system pick a free port, which Port reads back once the listener has
		/// started.
		/// </summary>
		readonly TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
		readonly Func<Message, Message> answer;
		readonly X509Certificate2 certificate;
		public readonly List<Message> Received = new List<Message>();
		public int Port { get { return ((IPEndPoint)tcp.LocalEndpoint).Port; } }

		public Listener(Func<Message, Message> answer)
		{
			this.answer = answer;
			using (RSA rsa = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				certificate = X509CertificateLoader.LoadPkcs12(request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)).Export(X509ContentType.Pfx), null);
			}
			tcp.Start();
			// Serve runs on the thread pool and is never awaited; Dispose ends it.
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (true)
			{
				TcpClient client;
				// Once Dispose stops the listener, the pending accept throws, and the loop
				// returns.
				try { client = await tcp.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				using (client)
				using (SslStream ssl = new SslStream(client.GetStream()))
				{
					await ssl.AuthenticateAsServerAsync(certificate);
					MemoryStream head = new MemoryStream();
					while (!Encoding.ASCII.GetString(head.ToArray()).EndsWith("\r\n\r\n")) head.WriteByte((byte)ssl.ReadByte());
					string headers = Encoding.ASCII.GetString(head.ToArray());
					// Substring(15) skips "Content-Length:", which is 15 characters long.
					int length = int.Parse(headers.Split("\r\n").First(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Substring(15).Trim());
					byte[] body = new byte[length];
					// ReadAsync may return fewer bytes than asked for, so it loops until all
					// length bytes have arrived.
					for (int read = 0; read < length;) read += await ssl.ReadAsync(body, read, length - read);
					// The body is form-encoded as "data=" followed by the message, the same shape
					// GameServerProcess.Send posts; the prefix is cut off before URL-decoding.
					Message request = MessageDeserializer.deserialize(WebUtility.UrlDecode(Encoding.UTF8.GetString(body).Substring("data=".Length)));
					// The lock guards Received, which this task fills while the test thread reads
					// it.
					lock (Received) Received.Add(request);
					byte[] reply = Encoding.UTF8.GetBytes(MessageSerializer.serialize(answer(request)));
					// An exact Content-Length plus Connection: close tells the client where the
					// reply ends, and the using block then closes the connection: one reply per
					// connection.
					await ssl.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nConnection: close\r\nContent-Length: " + reply.Length + "\r\n\r\n"));
					await ssl.WriteAsync(reply);
				}
			}
		}

		public void Dispose() { tcp.Stop(); }
	}
}

// The game server stand-in, started as its own process on a free port of 127.0.0.1.
public sealed class GameServerProcess : IDisposable
{
	readonly Process process;
	public readonly int Port;

	public GameServerProcess()
	{
		// The port is found by binding to port 0, then released so the child process can listen on
		// it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// the server built beside the tests (by the solution's build), else built and run from its project
		string built = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Extraordinaries.Tests"), Path.Combine("stubs", "GameServer"))
			.Replace("Extraordinaries.Tests", "GameServer"), "GameServer.dll");
		string root = AppContext.BaseDirectory;
		while (!File.Exists(built) && !File.Exists(Path.Combine(root, "Extraordinaries.sln"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		// The "--" after the project path sends the port option to the server and not to dotnet
		// run itself.
		string command = File.Exists(built) ? "\"" + built + "\"" : "run --project \"" + Path.Combine(root, "stubs", "GameServer") + "\" --";
		ProcessStartInfo start = new ProcessStartInfo("dotnet", command + " --port " + Port) { RedirectStandardOutput = true, UseShellExecute = false };
		process = Process.Start(start);
		TaskCompletionSource<bool> listening = new TaskCompletionSource<bool>();
		// The server counts as started when a line containing "listening" appears on its standard
		// output.
		process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.TrySetResult(true); };
		process.BeginOutputReadLine();
		// Three minutes leaves time for dotnet run to build the project first.
		Assert.True(listening.Task.Wait(TimeSpan.FromMinutes(3)), "the game server did not start");
	}

	/// <summary>
	/// The callback returns true for every certificate, so the server's certificate is not checked.
	/// </summary>
	static readonly HttpClient client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (r, c, ch, e) => true });

	// The test's own seat: the game's messages posted straight to the server.
	public Message Send(Message msg)
	{
		Config config = Config.GetConfig();
		HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "https://127.0.0.1:" + Port + "/" + config.ServerApplicationPath);
		// The credentials are decrypted from the config, joined with a colon and Base64-encoded,
		// as the HTTP Basic scheme expects.
		request.Headers.Add("Authorization", "Basic " + Cryptography.EncodeBase64(Cryptography.Decrypt(config.ServerUsername) + ":" + Cryptography.Decrypt(config.ServerPassword)));
		request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", MessageSerializer.serialize(msg) } });
		// Send blocks the test thread, so no host frames run until the server has answered.
		return MessageDeserializer.deserialize(client.Send(request).Content.ReadAsStringAsync().Result);
	}

	public void Dispose()
	{
		process.Kill(true);
		process.Dispose();
	}
}

[Collection("Unity host")]
public class GameServerTests : IClassFixture<GameServerProcess>
{
	readonly GameServerProcess server;
	/// <summary>
	/// The counter is static because each test gets a new instance; together with the ticks, it
	/// keeps e-mails distinct from accounts the server already holds.
	/// </summary>
	static int accounts;

	public GameServerTests(GameServerProcess server)
	{
		this.server = server;
		NetworkTests.PointAt(server.Port);
	}

	static string[] Result(Action<DelegateResult> call)
	{
		string[] result = null;
		// The error is wrapped in an array, so a null error, which means success, still gives
		// Frames a non-null value.
		call(error => result = new[] { error });
		return NetworkTests.Frames(() => result);
	}

	// An account registered and logged in through the client; returns its e-mail.
	static string LogIn(string password)
	{
		string email = "player" + Interlocked.Increment(ref accounts) + DateTime.Now.Ticks % 100000 + "@example.com";
		string account = null;
		// account gets either the error text or the name; the assertion expects the name to equal
		// the e-mail.
		MessageCreator._Register((error, name) => account = error ?? name, email, password);
		Assert.Equal(email, NetworkTests.Frames(() => account));
		Assert.Null(Result(del => MessageCreator._LogIn(del, email, password))[0]);
		return email;
	}

	// The other seat, played by the test with the game's messages: logged in with its default deck; returns its session.
	int Seat(out DeckData deck)
	{
		string email = "seat" + DateTime.Now.Ticks + "@example.com";
		server.Send(new GenericServer.RegisterMessage { email = email, password = MessageCreator.HashString("other") });
		int seat = ((LoginReply)server.Send(new GenericServer.LoginMessage { email = email, password = MessageCreator.HashString("other") })).sessionId;
		// The seat's deck is built around the hero of the first deck product the server lists.
		int hero = ((GetDeckProductsReply)server.Send(new GetDeckProductsMessage(seat))).products[0].hero;
		deck = ((ChooseDefaultDeckReply)server.Send(new ChooseDefaultDeckMessage(seat) { heroId = hero })).deck;
		return seat;
	}

	// The client logged in with its default deck, through the game's code.
	static DeckData ClientDeck(int hero)
	{
		LogIn("secret");
		DeckData deck = null;
		MessageCreator._ChooseDefaultDeck((error, d, pool) => deck = d, hero);
		return NetworkTests.Frames(() => deck);
	}

	// A quick match: the client queued through the game's code, then the test's seat; returns that seat's session.
	int QuickMatch()
	{
		DeckData seatDeck;
		int seat = Seat(out seatDeck);
		int waited = 0;
		// The client's default deck uses the seat's hero, as ClientDeck is given seatDeck.heroId.
		MessageCreator._QuickMatch((error, wait) => waited = error == null ? wait : -1, ClientDeck(seatDeck.heroId).deckId);
		// waited stays 0 until the callback fires and becomes -1 on an error, so Frames stops on
		// any answer; the next line then requires a positive wait.
		NetworkTests.Frames(() => waited != 0 ? "" : null);
		Assert.True(waited > 0);
		// The seat queues second, so it joins the client that is already waiting.
		server.Send(new WaitForQuickMatchMessage(seat) { deckId = seatDeck.deckId });
		return seat;
	}

	[Fact]
	public void FriendGameIsJoinedByItsCodeAndAWrongCodeIsRefused()
	{
		DeckData seatDeck;
		int seat = Seat(out seatDeck);
		int code = ((CreateFriendGameReply)server.Send(new CreateFriendGameMessage(seat) { deckId = seatDeck.deckId })).gameCode;
		DeckData deck = ClientDeck(seatDeck.heroId);
		// The wrong code is the real one plus one, or 10000 when the real one is 99999, so it
		// never equals the real code.
		Assert.Equal("Invalid game code", Result(del => MessageCreator._JoinFriendGame(del, 0, code == 99999 ? 10000 : code + 1))[0]);
		Assert.Null(Result(del => MessageCreator._JoinFriendGame(del, 0, code))[0]); // the code checked, as FriendMatchMenu does
		Assert.Null(Result(del => MessageCreator._JoinFriendGame(del, deck.deckId, code))[0]);
		// Once the client has joined, the seat's first polled event is the match being found.
		Assert.IsType<MatchFoundMessage>(((PollReply)server.Send(new GenericServer.PollMessage(seat))).events[0]);
		InitPlayerData[] players = null;
		MessageCreator._InitPlayer((error, data, id, grid, seed, layout) => players = data);
		// Row 1 is the seat, whose registered e-mail and hence name begin with "seat".
		Assert.StartsWith("seat", NetworkTests.Frames(() => players)[1].name);
	}

	[Fact]
	public void WrongPasswordIsRefusedAndTheRightOneGivesASession()
	{
		string email = LogIn("right");
		// The session is reset first, so the -1 below shows that the failed login created none.
		ConnectionManager.ResetSession();
		Assert.Equal("Wrong password", Result(del => MessageCreator._LogIn(del, email, "wrong"))[0]);
		Assert.Equal(-1, ConnectionManager.SessionId);
		Assert.Null(Result(del => MessageCreator._LogIn(del, email, "right"))[0]);
		Assert.True(ConnectionManager.SessionId > 0);
	}

	[Fact]
	public void QuickMatchPairsTwoPlayersAndPassesAMoveAcross()
	{
		int seat = QuickMatch();
		Assert.IsType<MatchFoundMessage>(((PollReply)server.Send(new GenericServer.PollMessage(seat))).events[0]);
		object[] init = null;
		MessageCreator._InitPlayer((error, players, id, grid, seed, layout) => init = new object[] { error, players, id, seed, layout });
		NetworkTests.Frames(() => init);
		Assert.Null(init[0]);
		InitPlayerData[] data = (InitPlayerData[])init[1];
		Assert.Equal(MainSupport.playerNick, data[0].name);
		Assert.StartsWith("seat", data[1].name);

		// the client's match, set up as GridTest.InitRemoteGame does
		Player.PLAYER_ID me = (Player.PLAYER_ID)init[2], other = Game.OpponentOfPlayerID(me);
		CardManager.Initialize(File.ReadAllText(Path.Combine(UnityEngine.Resources.folder, "cards.xml")));
		Game.Release();
		Game game = new Game(null, null, Game.GameType.REMOTE);
		RemotePlayController controller = new RemotePlayController(game);
		game.PlayController = controller;
		game.SetPlayerForID(new RemotePlayer(me, game, controller, data[0].deckSize), me);
		game.SetPlayerForID(new RemotePlayer(other, game, controller, data[1].deckSize), other);
		game.LocalPlayerID = me;
		game.LocalPlayer.SetHeroCardWithClass(data[0].heroClass);
		game.OpposingPlayer.SetHeroCardWithClass(data[1].heroClass);
		game.RandomSeed = (int)init[3];
		game.InitGrid((string)init[4]);
		game.InitGame();
		ConnectionManager.lastReceivedSequence = 1; // the client's match-found event, which its deck selection had
		if (me == Player.PLAYER_ID.P1)
		{
			// the client's move reaches the seat's polls; its reply starts the client's own polls
			Assert.True(controller.EndTurn(me));
			// Each loop of Frames posts another poll to the server, until the client's
			// EndTurnMessage shows up among the events.
			NetworkTests.Frames(() => ((PollReply)server.Send(new GenericServer.PollMessage(seat) { sequence = 1 })).events.OfType<EndTurnMessage>().FirstOrDefault());
		}
		else
		{
			// As P2 the client waits out the seat's turn, so it polls to receive the seat's moves.
			MessageCreator._StartPoll();
		}

		// the test's seat deploys a creature of its hand where its rules let it, and ends its turn:
		// the client's polls play both on its game, and the turn is the client's
		CardData[] hand = ((CurrentHandReply)server.Send(new CurrentHandMessage(seat))).cards;
		// Takes the first hand card that is a creature together with the first empty node where
		// the rules let the seat deploy it.
		var deploy = (from c in hand from Node n in game.Grid.GetAllNodes()
			let critter = CardManager.GetCopyOfCard(game, c.cardClass, c.id, other) as Creature
			where critter != null && n.Card == null && Customization.CanDeployToNode(other, critter, n) && Customization.PlayerDeploysCreature(game, other, critter, true)
			select new { c, n }).First();
		KeyValuePair<int, int> xy = game.Grid.GetIndexFromReference(deploy.n);
		server.Send(new DeployCreatureMessage(seat) { card = deploy.c, coordinate = new CoordinateData(xy.Key, xy.Value) });
		server.Send(new EndTurnMessage(seat));
		NetworkTests.Frames(() => game.PlayerIDWithTurn == me ? "" : null);
		// A client playing P1 had turn 1, the seat turn 2, so the client's turn is 3; as P2 the
		// seat had turn 1 and the client's is 2.
		Assert.Equal(me == Player.PLAYER_ID.P1 ? 3 : 2, game.TurnNumber);
		// Assert.Same requires the very node object chosen above, showing the client's game placed
		// the creature where the seat deployed it.
		Assert.Same(deploy.n, ((Creature)game.Grid.GetCardWithID(deploy.c.id)).HostNode);
		Assert.Equal(other, game.Grid.GetCardWithID(deploy.c.id).Owner);
		ConnectionManager._StopPoll();
		NetworkTests.Frames(() => ConnectionManager.isEmptyBuffer() ? "" : null); // the hand asked for at the turn's start
		Game.Release();
		// Both globals are released, so later tests do not start with this match's game or
		// controller.
		PlayController.Release();
	}

	[Fact]
	public void LeaderboardRanksThePlayersAfterAFinishedMatch()
	{
		int seat = QuickMatch();
		// The seat forfeits, so the client wins the finished match.
		server.Send(new ForfeitMessage(seat));
		List<LeaderboardPlayerData> rows = null;
		MessageCreator._GetLeaderboards((error, list) => rows = list, false, 0);
		NetworkTests.Frames(() => rows);
		// The client's row is taken as the list's last one; the winner's rating is expected above
		// 1500, and the seat's below it with a larger rank number.
		LeaderboardPlayerData me = rows[rows.Count - 1];
		Assert.Equal(MainSupport.playerNick, me.name);
		Assert.True(me.rating > 1500);
		Assert.Equal(1, me.matches);
		Assert.Contains(rows, r => r.name.StartsWith("seat") && r.rating < 1500 && r.rank > me.rank);
	}
}
