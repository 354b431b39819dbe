// Stand-in for the game's server (http://www.sapling-server.example/thesapling/, not available here): a local
// HTTP proxy that the game reaches through the http_proxy setting (stubs/GameServer/serve starts it so). It
// answers only the paths the game calls: ping.php and report_error.php append their query or posted form to
// FOLDER/server.log, test.php?random_number=N writes FOLDER/test_logs/N.log holding OK, and test_logs/N.log
// serves that file (404 when there is none). Usage: GameServer.exe FOLDER; it prints the port it listens on.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

static class GameServer {
	static void Main(string[] args) {
		string folder = args[0];
		Directory.CreateDirectory(Path.Combine(folder, "test_logs"));
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Console.WriteLine(((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
			using (TcpClient client = listener.AcceptTcpClient()) Answer(client.GetStream(), folder);
	}

	// A request to a proxy names the absolute URI: "GET http://HOST/thesapling/ping.php?QUERY HTTP/1.1".
	static void Answer(NetworkStream stream, string folder) {
		var reader = new StreamReader(stream, Encoding.UTF8);
		string requestLine = reader.ReadLine();
		if (requestLine == null) return; // closed without a request (the game quit during a ping): drop it
		var uri = new Uri(requestLine.Split(' ')[1]);
		int length = 0;
		for (string line; (line = reader.ReadLine()) != "";)
			if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15));
		var form = new char[length];
		reader.ReadBlock(form, 0, length);
		string path = Regex.Replace(uri.AbsolutePath, "/+", "/"), status = "200 OK", text = "";
		Match number = Regex.Match(uri.Query, @"^\?random_number=(-?\d+)$"), logFile = Regex.Match(path, @"^/thesapling/test_logs/(-?\d+\.log)$");
		string logPath = Path.Combine(folder, "test_logs", logFile.Groups[1].Value);
		if (path == "/thesapling/ping.php" || path == "/thesapling/report_error.php")
			File.AppendAllText(Path.Combine(folder, "server.log"), DateTime.Now.ToString("HH:mm:ss ") + path.Substring(12) + " "
				+ Uri.UnescapeDataString((uri.Query.TrimStart('?') + new string(form)).Replace('+', ' ')) + "\n");
		else if (path == "/thesapling/test.php" && number.Success)
			File.WriteAllText(Path.Combine(folder, "test_logs", number.Groups[1].Value + ".log"), "OK");
		else if (logFile.Success && File.Exists(logPath))
			text = File.ReadAllText(logPath);
		else status = "404 Not Found";
		byte[] body = Encoding.UTF8.GetBytes(text), head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write(head, 0, head.Length);
		stream.Write(body, 0, body.Length);
	}
}
