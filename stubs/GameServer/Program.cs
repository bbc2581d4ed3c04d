// Stands in for the game's server: HTTPS on 127.0.0.1 with a certificate made at start, one POST endpoint for every message.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using GenericServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = 8443;
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
			}
			WebApplication app = Start(port);
			Console.WriteLine("Game server stand-in listening on https://127.0.0.1:" + port + "/" + Settings.ServerApplicationPath);
			app.WaitForShutdown();
		}

		public static Config Settings;

		// Starts the server on 127.0.0.1:port and returns at once; StopAsync on the result ends it.
		public static WebApplication Start(int port)
		{
			string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
			Settings = Config.Parse(File.ReadAllText(Path.Combine(resources, "config.xml")));
			Server server = new Server(File.ReadAllText(Path.Combine(resources, "cards.xml")));
			MessageSerializer.serialize(new ReplyMessage()); // makes the serializer now rather than on the first request
			string auth = "Basic " + Cryptography.EncodeBase64(Cryptography.Decrypt(Settings.ServerUsername) + ":" + Cryptography.Decrypt(Settings.ServerPassword));

			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.Logging.ClearProviders();
			X509Certificate2 certificate = MakeCertificate();
			builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port, l => l.UseHttps(certificate)));
			WebApplication app = builder.Build();
			app.MapPost("/" + Settings.ServerApplicationPath, async (HttpContext context) =>
			{
				if (context.Request.Headers.Authorization.ToString() != auth)
				{
					context.Response.StatusCode = 401;
					return;
				}
				IFormCollection form = await context.Request.ReadFormAsync();
				string answer = server.Answer(form["data"].ToString());
				context.Response.ContentType = "text/xml; charset=utf-8";
				await context.Response.WriteAsync(answer);
			});
			app.StartAsync().Wait();
			return app;
		}

		static X509Certificate2 MakeCertificate()
		{
			using (RSA rsa = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				request.CertificateExtensions.Add(names.Build());
				X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
				return X509CertificateLoader.LoadPkcs12(certificate.Export(X509ContentType.Pfx), null);
			}
		}
	}
}
