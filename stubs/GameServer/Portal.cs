// Stand-in for the game's web portal: guest autoreg, registration and the award list, on 127.0.0.1 only.
// The client reaches it as its http_proxy: each CONNECT is tunnelled to an HTTPS listener whose self-signed
// certificate names the portal's host (CertFile, PEM: the client trusts it through SSL_CERT_FILE).
// Requests are matched on the path alone.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GameServer
{
    public class Portal
    {
        const string AwardXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><awards>"
            + "<award id=\"1\" name=\"每日登录\" coin=\"500\" desc=\"每天第一次登录送500金币\" />"
            + "<award id=\"2\" name=\"对局奖励\" coin=\"200\" desc=\"每天完成10局送200金币\" />"
            + "<award id=\"3\" name=\"首次充值\" coin=\"5000\" desc=\"首次充值送5000金币\" /></awards>";

        const string Host = "static.gameportal.example";

        readonly ServerHost host;
        WebApplication app;
        TcpListener proxy;
        int httpsPort;
        public string CertFile;

        public Portal(ServerHost host)
        {
            this.host = host;
        }

        public int Start(int port)
        {
            WebApplicationBuilder b = WebApplication.CreateSlimBuilder(new WebApplicationOptions());
            b.Logging.ClearProviders();
            X509Certificate2 cert = MakeCert();
            b.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, 0, l => l.UseHttps(cert)));
            app = b.Build();
            app.Run(Handle);
            app.StartAsync().Wait();
            string addr = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            httpsPort = new Uri(addr).Port;
            proxy = new TcpListener(IPAddress.Loopback, port);
            proxy.Start();
            port = ((IPEndPoint)proxy.LocalEndpoint).Port;
            CertFile = Path.Combine(Path.GetTempPath(), "gameportal-" + port + ".pem");
            File.WriteAllText(CertFile, cert.ExportCertificatePem());
            Task.Run(AcceptLoop);
            return port;
        }

        static X509Certificate2 MakeCert()
        {
            using (RSA rsa = RSA.Create(2048))
            {
                CertificateRequest r = new CertificateRequest("CN=" + Host, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                SubjectAlternativeNameBuilder san = new SubjectAlternativeNameBuilder();
                san.AddDnsName(Host);
                r.CertificateExtensions.Add(san.Build());
                using (X509Certificate2 c = r.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                {
                    return X509CertificateLoader.LoadPkcs12(c.Export(X509ContentType.Pfx), null);
                }
            }
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = await proxy.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Tunnel(c));
            }
        }

        // one proxied connection: "CONNECT host:port", then the bytes both ways to the HTTPS listener
        async Task Tunnel(TcpClient c)
        {
            using (c)
            using (TcpClient t = new TcpClient())
            {
                try
                {
                    NetworkStream s = c.GetStream();
                    StringBuilder head = new StringBuilder();
                    while (!head.ToString().EndsWith("\r\n\r\n"))
                    {
                        int b = s.ReadByte();
                        if (b < 0) return;
                        head.Append((char)b);
                    }
                    if (!head.ToString().StartsWith("CONNECT "))
                    {
                        await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 405 Method Not Allowed\r\nContent-Length: 0\r\n\r\n"));
                        return;
                    }
                    await t.ConnectAsync(IPAddress.Loopback, httpsPort);
                    await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    NetworkStream u = t.GetStream();
                    await Task.WhenAny(s.CopyToAsync(u), u.CopyToAsync(s));
                }
                catch (Exception) { }
            }
        }

        public void WaitForShutdown()
        {
            app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();
        }

        public void Stop()
        {
            try { proxy?.Stop(); } catch (Exception) { }
            app?.StopAsync().Wait();
            if (CertFile != null) File.Delete(CertFile);
        }

        async Task Handle(HttpContext ctx)
        {
            HttpRequest q = ctx.Request;
            IFormCollection f = q.HasFormContentType ? await q.ReadFormAsync() : null;
            Func<string, string> get = k => f != null && f.ContainsKey(k) ? f[k].ToString() : q.Query[k].ToString();
            string path = q.Path.Value ?? string.Empty;
            string text = null;
            string type = "text/plain; charset=utf-8";
            lock (host.Sync)
            {
                if (path.EndsWith("autoreg.php"))
                {
                    text = host.Guest();
                }
                else if (path.IndexOf("reg", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    text = host.Register(get("userid"), get("pwd"), get("nick"));
                }
                else if (path.EndsWith("award.xml"))
                {
                    text = AwardXml;
                    type = "text/xml; charset=utf-8";
                }
            }
            host.Print("http " + q.Method + " " + path + " -> " + (text == null ? "404" : text.Length > 40 ? text.Substring(0, 40) + "..." : text));
            if (text == null)
            {
                ctx.Response.StatusCode = 404;
                return;
            }
            ctx.Response.ContentType = type;
            await ctx.Response.WriteAsync(text);
        }
    }
}
