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
using GenericServer;

// The client's messages, their serializer and reply handling (issue 7), and the game server stand-in through them (issue 8).
[Collection("Unity host")]
public class NetworkTests
{
	// Runs frames until the callback has given a value (the request goes over real HTTPS meanwhile).
	public static T Frames<T>(Func<T> result) where T : class
	{
		Stopwatch watch = Stopwatch.StartNew();
		int failures = UnityEngine.Host.Exceptions.Count;
		while (result() == null && watch.Elapsed.TotalSeconds < 30)
		{
			UnityEngine.Host.RunFrame();
			if (UnityEngine.Host.Exceptions.Count > failures) throw new Exception("a script failed", UnityEngine.Host.Exceptions[failures]);
			Thread.Sleep(10);
		}
		Assert.NotNull(result());
		return result();
	}

	public static void PointAt(int port)
	{
		Config.PortOverride = port;
		ConnectionManager.Instance.Initialize();
	}

	[Fact]
	public void EveryMessageKindRoundTripsWithItsFields()
	{
		Type[] kinds = typeof(Message).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(Message)) && t.IsPublic).ToArray();
		Assert.True(kinds.Length > 80);
		foreach (Type kind in kinds)
		{
			Message sent = (Message)Sample(kind, 0);
			sent.error = null;
			sent.sequence = 17;
			string text = MessageSerializer.serialize(sent);
			Message back = MessageDeserializer.deserialize(text);
			Assert.Equal(kind, back.GetType());
			Assert.Equal(17, back.sequence);
			Assert.Equal(text, MessageSerializer.serialize(back));
			foreach (FieldInfo f in kind.GetFields().Where(f => f.Name != "error"))
			{
				Assert.Contains("<" + f.Name, text);
			}
		}
	}

	// A value of the type with every field set (a list or array with one element).
	static object Sample(Type t, int depth)
	{
		if (t == typeof(string)) return "s" + depth;
		if (t == typeof(int)) return 7;
		if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(1.5, t);
		if (t == typeof(bool)) return true;
		if (t == typeof(DateTime)) return new DateTime(2013, 5, 1);
		if (t.IsEnum) return Enum.GetValues(t).GetValue(1);
		if (Nullable.GetUnderlyingType(t) != null) return Sample(Nullable.GetUnderlyingType(t), depth);
		if (t.IsArray)
		{
			Array array = Array.CreateInstance(t.GetElementType(), 1);
			array.SetValue(Sample(t.GetElementType(), depth + 1), 0);
			return array;
		}
		object o = Activator.CreateInstance(t);
		if (o is IList)
		{
			Type item = t.GetGenericArguments()[0];
			((IList)o).Add(item == typeof(Message) ? new MatchFoundMessage() : Sample(item, depth + 1));
			return o;
		}
		if (depth < 3)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) f.SetValue(o, Sample(f.FieldType, depth + 1));
		}
		return o;
	}

	[Fact]
	public void RequestsOverConnectionManagerComeBackToTheirCallbacks()
	{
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
			Assert.Contains(listener.Received, m => m is SetUserNameMessage && ((SetUserNameMessage)m).username == "Taken");
		}
	}

	// A one-reply-per-connection HTTPS listener on 127.0.0.1 that answers each message with the given reply.
	sealed class Listener : IDisposable
	{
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
			Task.Run(Serve);
		}

		async Task Serve()
		{
			while (true)
			{
				TcpClient client;
				try { client = await tcp.AcceptTcpClientAsync(); }
				catch (Exception) { return; }
				using (client)
				using (SslStream ssl = new SslStream(client.GetStream()))
				{
					await ssl.AuthenticateAsServerAsync(certificate);
					MemoryStream head = new MemoryStream();
					while (!Encoding.ASCII.GetString(head.ToArray()).EndsWith("\r\n\r\n")) head.WriteByte((byte)ssl.ReadByte());
					string headers = Encoding.ASCII.GetString(head.ToArray());
					int length = int.Parse(headers.Split("\r\n").First(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)).Substring(15).Trim());
					byte[] body = new byte[length];
					for (int read = 0; read < length;) read += await ssl.ReadAsync(body, read, length - read);
					Message request = MessageDeserializer.deserialize(WebUtility.UrlDecode(Encoding.UTF8.GetString(body).Substring("data=".Length)));
					lock (Received) Received.Add(request);
					byte[] reply = Encoding.UTF8.GetBytes(MessageSerializer.serialize(answer(request)));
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
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		// the server built beside the tests (by the solution's build), else built and run from its project
		string built = Path.Combine(AppContext.BaseDirectory.Replace(Path.Combine("tests", "Extraordinaries.Tests"), Path.Combine("stubs", "GameServer"))
			.Replace("Extraordinaries.Tests", "GameServer"), "GameServer.dll");
		string root = AppContext.BaseDirectory;
		while (!File.Exists(built) && !File.Exists(Path.Combine(root, "Extraordinaries.sln"))) root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		string command = File.Exists(built) ? "\"" + built + "\"" : "run --project \"" + Path.Combine(root, "stubs", "GameServer") + "\" --";
		ProcessStartInfo start = new ProcessStartInfo("dotnet", command + " --port " + Port) { RedirectStandardOutput = true, UseShellExecute = false };
		process = Process.Start(start);
		TaskCompletionSource<bool> listening = new TaskCompletionSource<bool>();
		process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.Contains("listening")) listening.TrySetResult(true); };
		process.BeginOutputReadLine();
		Assert.True(listening.Task.Wait(TimeSpan.FromMinutes(3)), "the game server did not start");
	}

	// The test's own seat: the game's messages posted straight to the server.
	public Message Send(Message msg)
	{
		Config config = Config.GetConfig();
		HttpClient client = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (r, c, ch, e) => true });
		HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "https://127.0.0.1:" + Port + "/" + config.ServerApplicationPath);
		request.Headers.Add("Authorization", "Basic " + Cryptography.EncodeBase64(Cryptography.Decrypt(config.ServerUsername) + ":" + Cryptography.Decrypt(config.ServerPassword)));
		request.Content = new FormUrlEncodedContent(new Dictionary<string, string> { { "data", MessageSerializer.serialize(msg) } });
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
	static int accounts;

	public GameServerTests(GameServerProcess server)
	{
		this.server = server;
		NetworkTests.PointAt(server.Port);
	}

	static string[] Result(Action<DelegateResult> call)
	{
		string[] result = null;
		call(error => result = new[] { error });
		return NetworkTests.Frames(() => result);
	}

	// An account registered and logged in through the client; returns its e-mail.
	static string LogIn(string password)
	{
		string email = "player" + Interlocked.Increment(ref accounts) + DateTime.Now.Ticks % 100000 + "@example.com";
		string account = null;
		MessageCreator._Register((error, name) => account = error ?? name, email, password);
		Assert.Equal(email, NetworkTests.Frames(() => account));
		Assert.Null(Result(del => MessageCreator._LogIn(del, email, password))[0]);
		return email;
	}

	// A quick match: the client's deck chosen and queued through the game's code, the other seat played by the test; returns that seat's session.
	int QuickMatch()
	{
		string email = "seat" + DateTime.Now.Ticks + "@example.com";
		server.Send(new GenericServer.RegisterMessage { email = email, password = MessageCreator.HashString("other") });
		int seat = ((LoginReply)server.Send(new GenericServer.LoginMessage { email = email, password = MessageCreator.HashString("other") })).sessionId;
		int hero = ((GetDeckProductsReply)server.Send(new GetDeckProductsMessage(seat))).products[0].hero;

		LogIn("secret");
		DeckData deck = null;
		MessageCreator._ChooseDefaultDeck((error, d, pool) => deck = d, hero);
		int waited = 0;
		MessageCreator._QuickMatch((error, wait) => waited = error == null ? wait : -1, NetworkTests.Frames(() => deck).deckId);
		NetworkTests.Frames(() => waited != 0 ? "" : null);
		Assert.True(waited > 0);

		DeckData seatDeck = ((ChooseDefaultDeckReply)server.Send(new ChooseDefaultDeckMessage(seat) { heroId = hero })).deck;
		server.Send(new WaitForQuickMatchMessage(seat) { deckId = seatDeck.deckId });
		return seat;
	}

	[Fact]
	public void WrongPasswordIsRefusedAndTheRightOneGivesASession()
	{
		string email = LogIn("right");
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
		MessageCreator._InitPlayer((error, players, id, grid, seed, layout) => init = new object[] { error, players, id, layout });
		NetworkTests.Frames(() => init);
		InitPlayerData[] players = (InitPlayerData[])init[1];
		Assert.Null(init[0]);
		Assert.Equal(MainSupport.playerNick, players[0].name);
		Assert.StartsWith("seat", players[1].name);
		Assert.False(string.IsNullOrEmpty((string)init[3]));

		if ((GarbeRio.GameEngine.Player.PLAYER_ID)init[2] == GarbeRio.GameEngine.Player.PLAYER_ID.P2)
		{
			server.Send(new EndTurnMessage(seat));
		}
		Assert.Null(Result(del => MessageCreator._EndTurn(del))[0]);
		List<Message> events = ((PollReply)server.Send(new GenericServer.PollMessage(seat) { sequence = 1 })).events;
		Assert.IsType<EndTurnMessage>(Assert.Single(events));
		ConnectionManager._StopPoll();
	}

	[Fact]
	public void LeaderboardRanksThePlayersAfterAFinishedMatch()
	{
		int seat = QuickMatch();
		server.Send(new ForfeitMessage(seat));
		List<LeaderboardPlayerData> rows = null;
		MessageCreator._GetLeaderboards((error, list) => rows = list, false, 0);
		NetworkTests.Frames(() => rows);
		LeaderboardPlayerData me = rows[rows.Count - 1];
		Assert.Equal(MainSupport.playerNick, me.name);
		Assert.True(me.rating > 1500);
		Assert.Equal(1, me.matches);
		Assert.Contains(rows, r => r.name.StartsWith("seat") && r.rating < 1500 && r.rank > me.rank);
	}
}
