// Stand-in for OWIN self-hosting (Owin.IAppBuilder, UseWebApi, Microsoft.Owin.Hosting.WebApp.Start),
// which is not served: the Web API configuration is run by System.Web.Http.HttpServer and fed from
// System.Net.HttpListener. Only the members the project calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Web.Http;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    public static class WebApiAppBuilderExtensions
    {
        internal const string CHAVE = "webapi.HttpConfiguration";

        /// <summary>
        /// The real UseWebApi adds Web API middleware to the OWIN pipeline; this stub only stores
        /// the configuration, so a second call replaces the first.
        /// </summary>
        public static IAppBuilder UseWebApi(this IAppBuilder app, HttpConfiguration configuration)
        {
            app.Properties[CHAVE] = configuration;
            return app;
        }
    }

    internal class AppBuilder : IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>Runs TStartup.Configuration(IAppBuilder) and serves the Web API it set up on url ("http://*:port/").</summary>
        public static IDisposable Start<TStartup>(string url)
        {
            var app = new global::Owin.AppBuilder();
            object startup = Activator.CreateInstance(typeof(TStartup));
            typeof(TStartup).GetMethod("Configuration").Invoke(startup, new object[] { app });
            object cfg;
            // The real WebApp.Start serves whatever pipeline Configuration built; this one throws
            // unless UseWebApi was called.
            if (!app.Properties.TryGetValue(global::Owin.WebApiAppBuilderExtensions.CHAVE, out cfg))
                throw new InvalidOperationException("Startup did not call UseWebApi.");
            return new Servidor(url, (HttpConfiguration)cfg);
        }

        private class Servidor : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpMessageInvoker _invoker;

            public Servidor(string url, HttpConfiguration config)
            {
                _invoker = new HttpMessageInvoker(new HttpServer(config));
                _listener.Prefixes.Add(url);
                _listener.Start();
                new Thread(Loop) { IsBackground = true, Name = "OwinHttpListener" }.Start();
            }

            private void Loop()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); }
                    catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Atender(ctx));
                }
            }

            private void Atender(HttpListenerContext ctx)
            {
                try
                {
                    var req = new HttpRequestMessage(new HttpMethod(ctx.Request.HttpMethod), ctx.Request.Url);
                    var corpo = new MemoryStream();
                    ctx.Request.InputStream.CopyTo(corpo);
                    req.Content = new ByteArrayContent(corpo.ToArray());
                    foreach (string nome in ctx.Request.Headers.AllKeys)
                    {
                        string[] valores = ctx.Request.Headers.GetValues(nome);
                        if (!req.Headers.TryAddWithoutValidation(nome, valores))
                            req.Content.Headers.TryAddWithoutValidation(nome, valores);
                    }

                    HttpResponseMessage resp = _invoker.SendAsync(req, CancellationToken.None).GetAwaiter().GetResult();
                    ctx.Response.StatusCode = (int)resp.StatusCode;
                    foreach (var h in resp.Headers)
                        if (h.Key != "Transfer-Encoding") ctx.Response.AddHeader(h.Key, string.Join(", ", h.Value));
                    byte[] bytes = resp.Content == null ? new byte[0] : resp.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (resp.Content != null && resp.Content.Headers.ContentType != null)
                        ctx.Response.ContentType = resp.Content.Headers.ContentType.ToString();
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    try { ctx.Response.StatusCode = 500; Console.Error.WriteLine("Owin stand-in: " + ex.Message); } catch { }
                }
                finally
                {
                    try { ctx.Response.Close(); } catch { }
                }
            }

            public void Dispose()
            {
                try { _listener.Stop(); _listener.Close(); } catch { }
                _invoker.Dispose();
            }
        }
    }
}
