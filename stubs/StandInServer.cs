// Stand-in for the two servers that the menu names, on loopback at a free port: the language-list
// server (GET /api/langs, GET /packs/<id>.zip, zipped from packs/<id>/ when asked) and the activation
// (licence) server (POST /api/activate), which prints what it received and always refuses.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public sealed class StandInServer
{
    static readonly string[] Languages = { "ru", "Russian", "en", "English", "de", "German", "fr", "French", "es", "Spanish" };
    static readonly string Packs = Path.Combine(AppContext.BaseDirectory, "packs");
    readonly HttpListener listener = new HttpListener();

    public readonly string Url;

    // The forms that the activation server received, as sent.
    public readonly List<string> Activations = new List<string>();

    public StandInServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(() => { while (true) Answer(listener.GetContext()); }) { IsBackground = true }.Start();
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath, pack = Path.Combine(Packs, Path.GetFileNameWithoutExtension(path));
        byte[] body;
        if (path == "/api/langs")
        {
            var langs = Enumerable.Range(0, Languages.Length / 2).Select(i => new { id = Languages[2 * i], name = Languages[2 * i + 1], link = Url + "packs/" + Languages[2 * i] + ".zip" });
            body = JsonSerializer.SerializeToUtf8Bytes(new { langs });
        }
        else if (path.StartsWith("/packs/") && Directory.Exists(pack))
        {
            var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(pack, zip);
            body = zip.ToArray();
        }
        else if (path == "/api/activate" && context.Request.HttpMethod == "POST")
        {
            string form = new StreamReader(context.Request.InputStream).ReadToEnd();
            Console.WriteLine("Activation server received: " + form + "; refused");
            lock (Activations) Activations.Add(form);
            body = Encoding.UTF8.GetBytes("{\"status\":\"3\"}");
        }
        else
        {
            context.Response.StatusCode = 404;
            body = Encoding.UTF8.GetBytes("not found");
        }
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
