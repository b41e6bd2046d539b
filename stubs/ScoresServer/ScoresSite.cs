// Stand-in for the scores site (www.scores.example) and the downloads site (downloads.example) that Gems calls:
// an HttpListener that the game reaches as its proxy (http_proxy=http://127.0.0.1:PORT), answering from its own small data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class ScoresSite
{
	public int port;
	public string version = "";
	public string secret = "";
	public List<string> users = new List<string>();
	public List<(int score, string name)> scores = new List<(int, string)>();
	public List<string> winners = new List<string>();

	// Usage: ScoresServer [PORT] [DATA FILE]; port 0, the default, takes a free one. Prints the port, then serves until it is stopped.
	public static void Main(string[] args)
	{
		ScoresSite site = Start(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "site.txt"));
		Console.WriteLine("Scores and downloads sites' stand-in on port " + site.port);
		Thread.Sleep(Timeout.Infinite);
	}

	public static ScoresSite Start(int port, string dataFile)
	{
		ScoresSite site = new ScoresSite();
		foreach (string line in File.ReadAllLines(dataFile).Where(l => !l.StartsWith("#") && l.Contains(' ')))
		{
			string value = line.Substring(line.IndexOf(' ') + 1);
			switch (line.Substring(0, line.IndexOf(' ')))
			{
				case "version": site.version = value; break;
				case "secret": site.secret = value; break;
				case "user": site.users.Add(value); break;
				case "score": site.scores.Add((int.Parse(value.Split(' ')[0]), value.Substring(value.IndexOf(' ') + 1))); break;
			}
		}
		if (port == 0)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
		}
		site.port = port;
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://*:" + port + "/");
		listener.Start();
		new Thread(() => { while (true) site.Answer(listener.GetContext()); }) { IsBackground = true }.Start();
		return site;
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		var query = request.QueryString;
		string answer = null;
		int status = 200;
		lock (this)
			switch (request.Url.Host + request.Url.AbsolutePath)
			{
				case "downloads.example/Gems/downloads/version.txt":
					answer = version;
					break;
				case "www.scores.example/Gems/display.php":
					answer = string.Concat(scores.OrderByDescending(s => s.score).Take(100).Select((s, i) => (i + 1) + " " + s.name + " " + s.score + "\n"));
					break;
				case "www.scores.example/forum/validuser.php":
					string user = request.HasEntityBody ? WebUtility.UrlDecode(new StreamReader(request.InputStream).ReadToEnd().Split('=', 2)[1]) : "";
					answer = users.Contains(user) ? "EXISTS" : "CLEAR";
					break;
				case "www.scores.example/Gems/addscore.php":
					if (Signed(query["name"] + query["score"], query["hash"]))
					{
						scores.Add((int.Parse(query["score"]), query["name"]));
						answer = "OK";
					}
					else
						(status, answer) = (403, "Bad hash");
					break;
				case "www.scores.example/Gems/addwinner.php":
					if (Signed(query["name"] + query["score"], query["hash"]))
					{
						winners.Add(query["email"] + " " + query["name"] + " " + query["score"]);
						Console.WriteLine("Winner: " + winners.Last());
						answer = "OK";
					}
					else
						(status, answer) = (403, "Bad hash");
					break;
			}
		context.Response.StatusCode = answer == null ? 404 : status;
		byte[] body = Encoding.UTF8.GetBytes(answer ?? "Not found");
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// The hash is the MD5 of the fields and the secret that GUIScores holds.
	bool Signed(string fields, string hash)
	{
		return hash == Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(fields + secret)));
	}
}
