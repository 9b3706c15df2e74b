// Stand-in for the rewarded-games web server, served on 127.0.0.1 at the port given:
// getRewardedGames.php lists the games of games.txt, one "title;appId;image;link" line a game, leaving
// out the game that asks; trackRewardedGames.php prints the click it is told of; each game's icon is a
// blank placeholder image.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class RewardsServer
{
	public static void Main(string[] args)
	{
		start(int.Parse(args[0]));
		Console.WriteLine("Rewarded-games server on http://127.0.0.1:" + args[0] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public static HttpListener start(int port)
	{
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Task.Run(() =>
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (HttpListenerException) { return; }
				answer(context);
			}
		});
		return listener;
	}

	static void answer(HttpListenerContext context)
	{
		string path = context.Request.Url.AbsolutePath;
		string[] games = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "games.txt"));
		byte[] body;
		if (path.EndsWith("/getRewardedGames.php"))
		{
			StringBuilder list = new StringBuilder();
			foreach (string game in games)
				if (game.Split(';')[1] != context.Request.QueryString["appId"]) list.Append(game + "\n");
			body = Encoding.UTF8.GetBytes(list.ToString());
		}
		else if (path.EndsWith("/trackRewardedGames.php"))
		{
			Console.WriteLine("Rewarded-game click: " + context.Request.Url.Query);
			body = Encoding.UTF8.GetBytes("OK");
		}
		else if (Array.Exists(games, game => new Uri(game.Split(';')[2]).AbsolutePath == path))
			body = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
		else
		{
			context.Response.StatusCode = 404;
			body = new byte[0];
		}
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}
}
