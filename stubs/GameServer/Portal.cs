// Stand-in for the game's web portal: guest autoreg, registration and the award list, on 127.0.0.1 only.
// Requests are matched on the path alone, so proxied absolute-URI requests for any host name land here.
using System;
using System.Linq;
using System.Net;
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

        readonly ServerHost host;
        WebApplication app;

        public Portal(ServerHost host)
        {
            this.host = host;
        }

        public int Start(int port)
        {
            WebApplicationBuilder b = WebApplication.CreateSlimBuilder(new WebApplicationOptions());
            b.Logging.ClearProviders();
            b.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            app = b.Build();
            app.Run(Handle);
            app.StartAsync().Wait();
            string addr = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new Uri(addr).Port;
        }

        public void WaitForShutdown()
        {
            app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();
        }

        public void Stop()
        {
            app?.StopAsync().Wait();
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
