// Stand-in for the game's multiplayer polling service (the server multiplayerSupport reaches at
// renravikMPURL): a plain HTTP server on loopback that hands out player IDs, pairs players at tables
// and relays their messages, answering in the layouts multiplayerSupport reads.
// Usage: MPService [--port 5080]. Serves any path prefix; runs until killed.
using System.Net;
using System.Text;
using System.Web;

int port = 5080;
for (int i = 0; i < args.Length - 1; i++)
	if (args[i] == "--port") port = int.Parse(args[i + 1]);

var service = new Service();
var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("MPService listening on http://127.0.0.1:" + port + "/");
while (true) {
	HttpListenerContext context = listener.GetContext();
	ThreadPool.QueueUserWorkItem(_ => service.Handle(context));
}

class Table {
	public string id, rulesID, creator, joiner;
	public bool done;
	// Messages waiting for each player, keyed by the receiver's ID.
	public Dictionary<string, Queue<string>> inbox = new Dictionary<string, Queue<string>>();
}

class Service {
	const int PollFrequency = 3;
	const int PollFrequencyAutomatch = 3;

	readonly object gate = new object();
	readonly Dictionary<string, string> names = new Dictionary<string, string>();
	readonly Dictionary<string, Table> tables = new Dictionary<string, Table>();
	int playerCount, tableCount;

	public void Handle(HttpListenerContext context) {
		HttpListenerRequest request = context.Request;
		string body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		// The client's WWWForm sends its fields url-encoded.
		var form = HttpUtility.ParseQueryString(body);
		string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
		bool post = request.HttpMethod == "POST";
		string reply;
		lock (gate)
			reply = Route(path, post, request.Headers["playerID"], form);
		Console.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " " + body + " -> " + (reply ?? "404"));

		context.Response.StatusCode = reply == null ? 404 : 200;
		context.Response.ContentType = "application/json";
		byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "{\"status\":0}");
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	// Matches the path's last segments, so the service answers under any base path.
	string Route(string[] path, bool post, string player, System.Collections.Specialized.NameValueCollection form) {
		int n = path.Length;
		if (n >= 4 && path[n - 1] == "msg" && path[n - 4] == "table")
			return post ? PostMessage(path[n - 3], path[n - 2], form["message"] ?? string.Empty) : NextMessage(path[n - 3], path[n - 2]);
		if (n >= 2 && path[n - 2] == "table") {
			if (post && form["tableStatus"] == "done" && tables.TryGetValue(path[n - 1], out Table ended))
				ended.done = true;
			return TableState(path[n - 1], player);
		}
		if (n >= 1 && path[n - 1] == "table" && post)
			return CreateOrJoin(player ?? string.Empty, form["gameRulesID"] ?? string.Empty);
		if (n >= 1 && path[n - 1] == "user" && !post)
			return NewPlayer();
		return null;
	}

	string NewPlayer() {
		string id = Guid.NewGuid().ToString("N");
		string name = Name(id);
		return "{\"status\":1,\"playerID\":\"" + id + "\",\"playerName\":\"" + name + "\",\"pollFrequency\":" + PollFrequency + "}";
	}

	// An ID the service has not issued (cached by a client across restarts) gets a name on first sight.
	string Name(string id) {
		if (!names.TryGetValue(id, out string name)) {
			name = "Player" + (++playerCount);
			names[id] = name;
		}
		return name;
	}

	string CreateOrJoin(string player, string rulesID) {
		// A new search replaces the asker's own tables still waiting for an opponent.
		foreach (Table own in tables.Values)
			if (own.creator == player && own.joiner == null)
				own.done = true;
		foreach (Table waiting in tables.Values) {
			if (!waiting.done && waiting.joiner == null && waiting.rulesID == rulesID && waiting.creator != player) {
				waiting.joiner = player;
				return TableReply(waiting, "joined", Name(waiting.creator));
			}
		}
		var table = new Table { id = (++tableCount).ToString(), rulesID = rulesID, creator = player };
		tables[table.id] = table;
		return TableReply(table, "created", string.Empty);
	}

	string TableState(string id, string player) {
		if (!tables.TryGetValue(id, out Table table))
			return "{\"status\":0,\"tableID\":\"" + HttpUtility.JavaScriptStringEncode(id) + "\",\"tableStatus\":\"none\",\"pollFrequencyAutomatch\":" + PollFrequencyAutomatch + ",\"opponentName\":\"\"}";
		if (table.done)
			return TableReply(table, table.joiner == null ? "none" : "done", string.Empty);
		if (table.joiner == null)
			return TableReply(table, "waiting", string.Empty);
		return TableReply(table, "complete", Name(player == table.creator ? table.joiner : table.creator));
	}

	string TableReply(Table table, string status, string opponentName) {
		return "{\"status\":1,\"tableID\":\"" + table.id + "\",\"tableStatus\":\"" + status + "\",\"pollFrequencyAutomatch\":" + PollFrequencyAutomatch + ",\"opponentName\":\"" + opponentName + "\"}";
	}

	string PostMessage(string id, string sender, string message) {
		if (!tables.TryGetValue(id, out Table table) || table.joiner == null || (sender != table.creator && sender != table.joiner))
			return "{\"status\":0}";
		string receiver = sender == table.creator ? table.joiner : table.creator;
		if (!table.inbox.TryGetValue(receiver, out Queue<string> queue))
			table.inbox[receiver] = queue = new Queue<string>();
		queue.Enqueue(message);
		return "{\"status\":1}";
	}

	// The layout multiplayerSupport.renravikMPcheckForMessages cuts apart by position.
	string NextMessage(string id, string receiver) {
		if (!tables.TryGetValue(id, out Table table))
			return "{\"status\":0,\"timeout\":1}";
		int timeout = table.done ? 1 : 0;
		if (table.inbox.TryGetValue(receiver, out Queue<string> queue) && queue.Count > 0) {
			byte[] data = Encoding.UTF8.GetBytes(queue.Dequeue());
			return "{\"status\":1,\"message\":{\"type\":\"Buffer\",\"data\":[" + string.Join(",", data) + "]},\"timeout\":" + timeout + "}";
		}
		return "{\"status\":0,\"timeout\":" + timeout + "}";
	}
}
