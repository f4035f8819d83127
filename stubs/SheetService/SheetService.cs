// Stand-in for the spreadsheet web service that GoogleDocFetcher talks to: an HTTP server on 127.0.0.1 that answers
// action=GetData with data/<sheet>.json (404 when the sheet is missing) and records each action=SetData request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class SheetService : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string dataDir;
	public readonly List<string> committed = new List<string>();
	public string Url { get; private set; }

	public SheetService(string dataDir)
	{
		this.dataDir = dataDir;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); } catch (Exception) { return; }
			var query = context.Request.QueryString;
			string sheet = query["sheet"] ?? "", file = Path.Combine(dataDir, Path.GetFileName(sheet) + ".json");
			byte[] body;
			if (query["action"] == "SetData")
			{
				lock (committed) committed.Add(sheet);
				Console.Error.WriteLine("SheetService: SetData sheet=" + sheet + " ssid=" + query["ssid"]);
				body = Encoding.UTF8.GetBytes("OK");
			}
			else if (query["action"] == "GetData" && File.Exists(file)) body = File.ReadAllBytes(file);
			else
			{
				context.Response.StatusCode = 404;
				body = Encoding.UTF8.GetBytes("no sheet " + sheet);
			}
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	public void Dispose() { listener.Close(); }
}
