// Plain stand-in of a service: the game's version server. It serves the files beside it (api/von.json)
// and answers absolute-form requests as a forward proxy does, so the game's own URL reaches it
// through http_proxy=http://127.0.0.1:PORT.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace VersionServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            Start(port);
            Console.WriteLine("Version server listening on http://127.0.0.1:" + port + "/ (http_proxy=http://127.0.0.1:" + port + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Starts serving on a background thread and returns the listener (Stop or Close ends it).</summary>
        public static HttpListener Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            Thread thread = new Thread(() => Serve(listener));
            thread.IsBackground = true;
            thread.Start();
            return listener;
        }

        static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                // The path alone names the file; the query (the game's cache breaker) is ignored.
                string path = Path.Combine(AppContext.BaseDirectory, context.Request.Url.AbsolutePath.TrimStart('/'));
                using (HttpListenerResponse response = context.Response)
                {
                    if (File.Exists(path))
                    {
                        byte[] body = File.ReadAllBytes(path);
                        response.ContentLength64 = body.Length;
                        response.OutputStream.Write(body, 0, body.Length);
                    }
                    else
                    {
                        response.StatusCode = 404;
                    }
                }
            }
        }
    }
}
