// Stand-in for the game's account server: users, skins, squares, rooms and notices in memory, over HTTP on port 8081,
// and over HTTPS through the proxy on port 8443 (its certificate is written to gameserver.pem beside the program).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class GameServer
{
    public class User
    {
        public string deviceId;
        public string pin;
        public int userId;
        public string nickName;
        public int integral;
        public int userType;
        public int danGrading;
        public int headImg;
        public int skinCode;
        public int square;
        public int liansheng;
        public List<int> bag = new List<int>();
    }

    public class Good
    {
        public int code;
        public int price;
        public int discountPrice;
        public string goodImg;
        public int goodType;
    }

    public class Notice
    {
        public string title;
        public string content;
    }

    public class Data
    {
        public List<User> users;
        public User newUser;
        public List<Notice> notices;
        public List<Good> goods;
        public Dictionary<string, int> products;
        public int reward;
        public int winIntegral;
    }

    private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
    private static Data data;
    private static Dictionary<string, List<User>> rooms = new Dictionary<string, List<User>>();
    private static HttpListener listener;
    private static TcpListener proxy;
    private static X509Certificate2 certificate;

    public static List<User> Users
    {
        get { return data.users; }
    }

    public static List<Notice> Notices
    {
        get { return data.notices; }
    }

    // The rooms whose game begin was reported, with their players.
    public static Dictionary<string, List<User>> Rooms
    {
        get { return rooms; }
    }

    public static User FindUser(string deviceId)
    {
        return data.users.Find(u => u.deviceId == deviceId);
    }

    // Loads a fresh state from the data file; starts listening unless already listening.
    public static void Start(string dataFile)
    {
        data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), options);
        rooms.Clear();
        if (proxy == null)
        {
            StartProxy();
        }
        if (listener != null)
        {
            return;
        }
        listener = new HttpListener();
        listener.Prefixes.Add("http://+:8081/");
        listener.Start();
        HttpListener l = listener;
        Thread thread = new Thread(() => Serve(l));
        thread.IsBackground = true;
        thread.Start();
    }

    public static void Stop()
    {
        if (listener != null)
        {
            listener.Close();
            listener = null;
        }
    }

    public static void Main()
    {
        Start(Path.Combine(AppContext.BaseDirectory, "data.json"));
        Console.WriteLine("Game server stand-in listening on http://127.0.0.1:8081/ and as an https proxy on 127.0.0.1:8443");
        Thread.Sleep(Timeout.Infinite);
    }

    // The https side: a proxy that takes the client's CONNECT, speaks TLS for the game's hosts with a certificate of its
    // own, which the client is to trust, and hands the requests on to port 8081.
    private static void StartProxy()
    {
        using (RSA key = RSA.Create(2048))
        {
            CertificateRequest request = new CertificateRequest("CN=app.gameserver.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("app.gameserver.example");
            names.AddDnsName("update.gameserver.example");
            request.CertificateExtensions.Add(names.Build());
            certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        }
        File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "gameserver.pem"), certificate.ExportCertificatePem());
        proxy = new TcpListener(IPAddress.Loopback, 8443);
        proxy.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                Tunnel(await proxy.AcceptTcpClientAsync());
            }
        });
    }

    private static async void Tunnel(TcpClient client)
    {
        using (client)
        using (TcpClient server = new TcpClient())
        {
            try
            {
                // The CONNECT request ends with an empty line.
                NetworkStream stream = client.GetStream();
                string head = "";
                byte[] one = new byte[1];
                while (!head.EndsWith("\r\n\r\n") && await stream.ReadAsync(one, 0, 1) == 1)
                {
                    head += (char)one[0];
                }
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                SslStream tls = new SslStream(stream);
                await tls.AuthenticateAsServerAsync(certificate);
                await server.ConnectAsync(IPAddress.Loopback, 8081);
                NetworkStream plain = server.GetStream();
                await Task.WhenAny(tls.CopyToAsync(plain), plain.CopyToAsync(tls));
            }
            catch (Exception)
            {
                // The client or port 8081 went away: the connection is closed.
            }
        }
    }

    private static void Serve(HttpListener l)
    {
        while (true)
        {
            HttpListenerContext c;
            try
            {
                c = l.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                string body = new StreamReader(c.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = Regex.Replace(c.Request.Url.AbsolutePath, "/+", "/");
                string reply = Answer(path, HttpUtility.ParseQueryString(body));
                c.Response.StatusCode = reply == null ? 404 : 200;
                c.Response.ContentType = "application/json; charset=UTF-8";
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("game server: " + e.Message);
            }
        }
    }

    private static string Json(object value)
    {
        return JsonSerializer.Serialize(value, options);
    }

    private static object Info(User u)
    {
        return new { u.pin, u.userId, u.nickName, u.integral, u.userType, u.danGrading, u.headImg, u.skinCode, u.square, u.liansheng };
    }

    private static object Bag(User u, Good g)
    {
        return new
        {
            goodCode = g.code, g.goodImg, g.goodType, isTake = u.skinCode == g.code ? 1 : 0,
            g.price, g.discountPrice, has = u.bag.Contains(g.code)
        };
    }

    private static User NewUser(string deviceId)
    {
        User u = JsonSerializer.Deserialize<User>(Json(data.newUser), options);
        int pin = 0;
        foreach (User other in data.users)
        {
            u.userId = Math.Max(u.userId, other.userId + 1);
            pin = Math.Max(pin, int.Parse(other.pin) + 1);
        }
        u.deviceId = deviceId;
        u.pin = pin.ToString();
        u.nickName = data.newUser.nickName + u.userId;
        data.users.Add(u);
        return u;
    }

    private static string Answer(string path, NameValueCollection f)
    {
        string[] parts = path.Split('/');
        string key = parts.Length < 2 ? "" : parts[parts.Length - 2] + "/" + parts[parts.Length - 1];
        if (key == "notice/get")
        {
            return Json(data.notices);
        }
        if (key == "user/getUserInfos")
        {
            List<object> list = new List<object>();
            foreach (string pin in (f["deviceIds"] ?? "").Split(','))
            {
                User known = data.users.Find(u => u.pin == pin);
                if (known != null)
                {
                    list.Add(Info(known));
                }
            }
            return Json(list);
        }
        if (key == "user/login")
        {
            User u = FindUser(f["deviceId"]) ?? NewUser(f["deviceId"]);
            return Json(new { userInfo = Info(u), bagList = data.goods.ConvertAll(g => Bag(u, g)) });
        }
        User user = FindUser(f["deviceId"]);
        if (user == null)
        {
            return null;
        }
        Good good = data.goods.Find(g => g.code.ToString() == f["code"]);
        string room = f["roomId"] ?? "";
        switch (key)
        {
            case "user/getUserInfo":
                return Json(Info(user));
            case "user/updateNickName":
                string name = f["nickName"];
                if (data.users.Exists(u => u != user && u.nickName == name))
                {
                    return Json(new { result = false, nickName = user.nickName, msg = "The name " + name + " is already taken" });
                }
                user.nickName = name;
                return Json(new { result = true, nickName = name, msg = "Name changed to " + name });
            case "user/changeHead":
                int head;
                if (!int.TryParse(f["headNum"], out head))
                {
                    return "0";
                }
                user.headImg = head;
                return "1";
            case "user/buySkin":
                bool bought = false;
                if (good != null && !user.bag.Contains(good.code))
                {
                    int cost = good.discountPrice > 0 ? good.discountPrice : good.price;
                    if (user.square >= cost)
                    {
                        user.square -= cost;
                        user.bag.Add(good.code);
                        bought = true;
                    }
                }
                return Json(new { result = bought, leftSquare = user.square });
            case "user/takeSkin":
                bool taken = good != null && user.bag.Contains(good.code);
                if (taken)
                {
                    user.skinCode = good.code;
                }
                return Json(new { result = taken, leftSquare = user.square });
            case "user/gameBeginInfo":
                if (!rooms.ContainsKey(room))
                {
                    rooms[room] = new List<User>();
                }
                if (!rooms[room].Contains(user))
                {
                    rooms[room].Add(user);
                }
                return Json(Info(user));
            case "user/gameOverInfo":
                user.integral += data.winIntegral;
                user.liansheng = user.liansheng >= 3 ? 1 : user.liansheng + 1;
                if (rooms.ContainsKey(room))
                {
                    foreach (User other in rooms[room])
                    {
                        if (other != user)
                        {
                            other.liansheng = 0;
                        }
                    }
                    rooms.Remove(room);
                }
                return Json(Info(user));
            case "user/buySquareTest":
                int plus;
                if (!data.products.TryGetValue(f["type"] ?? "", out plus))
                {
                    return Json(new { result = false, user.square, plusSquare = 0 });
                }
                user.square += plus;
                return Json(new { result = true, user.square, plusSquare = plus });
            case "user/rewardPlayerTest":
                user.square += data.reward;
                return Json(new { result = true, user.square, plusSquare = data.reward });
        }
        return null;
    }
}
