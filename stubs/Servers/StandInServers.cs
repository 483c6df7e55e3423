// Stand-in for the game's servers (asset bundle host, coupon server, billing server): an HTTP proxy target on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public sealed class StandInServers : IDisposable
{
    static readonly Dictionary<string, string> Coupons = new()
    {
        ["GOLD1000"] = "{\"compIdx\":0,\"compCnt\":1000,\"compDesc\":\"gold\"}",
        ["ITEMBOX"] = "{\"compIdx\":1,\"compCnt\":1,\"compDesc\":\"item box\"}",
    };
    static readonly string Products = string.Join(",", new[] { (1, "gold_100", 1200, 100, 0), (2, "gold_500", 5900, 500, 50), (3, "gold_1000", 11000, 1000, 150) }
        .Select(p => $"{{\"product_idx\":{p.Item1},\"product_id\":\"{p.Item2}\",\"product_type\":0,\"product_cost\":{p.Item3},\"product_give_cash\":{p.Item4},\"product_bonus\":{p.Item5}}}"));

    readonly TcpListener listener;
    readonly X509Certificate2 cert;
    readonly HashSet<string> users = new();
    readonly Dictionary<string, string> usedBy = new();
    public int Port { get; }

    StandInServers(int port)
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        using var self = new CertificateRequest("CN=stand-in servers", key, HashAlgorithmName.SHA256)
            .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        cert = X509CertificateLoader.LoadPkcs12(self.Export(X509ContentType.Pfx), null);
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        _ = Accept();
    }

    public static StandInServers Start(int port = 0) => new StandInServers(port);

    public static void Main(string[] args)
    {
        int i = Array.IndexOf(args, "--port");
        using var servers = Start(i >= 0 ? int.Parse(args[i + 1]) : 8080);
        Console.WriteLine($"stand-in servers on 127.0.0.1:{servers.Port}");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Dispose()
    {
        listener.Stop();
        cert.Dispose();
    }

    async Task Accept()
    {
        while (true) _ = Serve(await listener.AcceptTcpClientAsync());
    }

    async Task Serve(TcpClient client)
    {
        using (client)
        {
            Stream s = client.GetStream();
            var (head, body) = await Read(s);
            if (head[0].StartsWith("CONNECT "))
            {
                await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
                var ssl = new SslStream(s);
                await ssl.AuthenticateAsServerAsync(cert);
                s = ssl;
                (head, body) = await Read(s);
            }
            string target = head[0].Split(' ')[1];
            var uri = new Uri(target.StartsWith('/') ? "http://" + Header(head, "Host") + target : target);
            var args = new Dictionary<string, string>();
            Parse(uri.Query.TrimStart('?'), args);
            Parse(body, args);
            byte[] reply = Route(uri.Host, uri.AbsolutePath, args);
            string h = $"HTTP/1.1 {(reply == null ? "404 Not Found" : "200 OK")}\r\nContent-Length: {reply?.Length ?? 0}\r\nConnection: close\r\n\r\n";
            await s.WriteAsync(Encoding.ASCII.GetBytes(h));
            await s.WriteAsync(reply ?? []);
            await s.FlushAsync();
        }
    }

    static async Task<(string[], string)> Read(Stream s)
    {
        var b = new List<byte>();
        var one = new byte[1];
        while (!(b.Count >= 4 && b[^4] == 13 && b[^3] == 10 && b[^2] == 13 && b[^1] == 10) && await s.ReadAsync(one) == 1) b.Add(one[0]);
        var head = Encoding.ASCII.GetString(b.ToArray()).Split("\r\n");
        var body = new byte[int.Parse(Header(head, "Content-Length") ?? "0")];
        await s.ReadExactlyAsync(body);
        return (head, Encoding.UTF8.GetString(body));
    }

    static string Header(string[] head, string name) =>
        head.FirstOrDefault(l => l.StartsWith(name + ":", StringComparison.OrdinalIgnoreCase))?[(name.Length + 1)..].Trim();

    static void Parse(string text, Dictionary<string, string> into)
    {
        foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split('=', 2);
            into[Uri.UnescapeDataString(kv[0].Replace('+', ' '))] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
        }
    }

    byte[] Route(string host, string path, Dictionary<string, string> args)
    {
        if (host == "assetbundle.game-content.example" && path.StartsWith("/project/Android/"))
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Bundles", Path.GetFileName(Uri.UnescapeDataString(path[17..])));
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
        var json = host == "coupon.example" ? Coupon(path, args) : host == "billing.example" ? Billing(path, args) : null;
        return json == null ? null : Encoding.UTF8.GetBytes(json);
    }

    static string Answer(string code, string desc, string data = null) =>
        $"{{\"code\":\"{code}\",\"desc\":\"{desc}\"{(data == null ? "" : ",\"data\":[" + data + "]")}}}";

    string Coupon(string path, Dictionary<string, string> a)
    {
        lock (users)
        {
            if (path == "/becomeCoupon/init/excuteGenerateUser.ctv")
            {
                if (string.IsNullOrEmpty(a.GetValueOrDefault("packageNm"))) return Answer("N", "no package name");
                var id = Guid.NewGuid().ToString("N");
                users.Add(id);
                return Answer("Y", id);
            }
            if (!path.StartsWith("/becomeCoupon/couponUs/")) return null;
            string user = a.GetValueOrDefault("userId"), code = a.GetValueOrDefault("couponNum") ?? "";
            if (!users.Contains(user ?? "")) return Answer("NEU", "unknown user");
            if (!Coupons.TryGetValue(code, out var reward)) return Answer("NEC", "no such coupon");
            var by = usedBy.GetValueOrDefault(code);
            switch (path[23..])
            {
                case "excuteChkCoupon.ctv":
                    return by != null ? Answer("AUC", "coupon already used") : Answer("NUC", "coupon can be used", reward);
                case "excuteUseCoupon.ctv":
                    if (by != null) return Answer("AUC", "coupon already used");
                    if (a.GetValueOrDefault("certFlag") != "Y") return Answer("N", "use not certified");
                    usedBy[code] = user;
                    return Answer("Y", "coupon used");
                case "excuteUseCouponConf.ctv":
                    return by == user ? Answer("Y", "use confirmed") : Answer("N", "coupon not used by this user");
            }
            return null;
        }
    }

    // A package it does not serve gets a reply without "Item".
    static string Billing(string path, Dictionary<string, string> a) =>
        a.GetValueOrDefault("packageName", "com.example.decogirl") != "com.example.decogirl" ? "{\"error\":\"unknown package\"}" : path switch
    {
        "/ProductList" => "{\"Item\":[{\"msgcode\":\"10000\",\"productlist\":[" + Products + "]}]}",
        "/UserBillLogList" => "{\"Item\":[{\"msgcode\":\"10000\",\"billLogList\":[]}]}",
        "/v3/PurchaseVerification" => "{\"Item\":[{\"msgcode\":\"20000\"}]}",
        _ => null,
    };
}
