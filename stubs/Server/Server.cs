// Stand-in for the game's web server and file host, listening on 127.0.0.1.
// Usage: dotnet run --project stubs/Server -- PORT [FOLDER]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Sticky.Utils;

public static class Server
{
    /// <summary>Requests under this path are answered XORed over Base64, as an octet stream.</summary>
    public const string EncryptedPath = "/encrypted";

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args.Length > 1 ? args[1] : null);
        Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }

    /// <summary>Starts answering on the port, serving the folder's files; it signs with the key in force now.</summary>
    public static HttpListener Start(int port, string folder)
    {
        string key = Configuration.HashKey;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new System.Threading.Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context, folder, key); }
                catch (Exception e) { Console.WriteLine("[Server] " + e.Message); }
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string folder, string key)
    {
        var request = context.Request;
        var response = context.Response;
        string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
        string file = folder == null ? null : Path.Combine(folder, path.TrimStart('/'));
        if (file != null && File.Exists(file))
        {
            Write(response, File.ReadAllBytes(file));
            return;
        }

        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        if (request.HttpMethod == "POST" && request.Headers["Signature"] != Encryption.Hash(body, key, Encryption.Type.SHA256))
        {
            response.Headers["Code"] = "401";
            response.Headers["Response-Message"] = "Invalid signature";
            response.ContentType = "application/json";
            return;
        }

        var parameters = new Dictionary<string, string>();
        if (request.HttpMethod == "POST")
            parameters = JsonConvert.DeserializeObject<Dictionary<string, string>>(body) ?? parameters;
        else
            foreach (string name in request.QueryString.AllKeys)
                if (name != null) parameters[name] = request.QueryString[name];

        string text = JsonConvert.SerializeObject(parameters);
        response.ContentType = "application/json";
        if (path.StartsWith(EncryptedPath))
        {
            text = Encryption.XorCrypt(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)), key);
            response.ContentType = "application/octet-stream";
            response.Headers["Encryption"] = "xor";
        }
        response.Headers["Code"] = "200";
        response.Headers["Signature"] = Encryption.Hash(text, key, Encryption.Type.SHA256);
        Write(response, Encoding.UTF8.GetBytes(text));
    }

    static void Write(HttpListenerResponse response, byte[] data)
    {
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
    }
}
