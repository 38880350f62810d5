// Stand-in for the Firebase Realtime Database's REST interface, on 127.0.0.1: the whole tree is
// held in memory, loaded at start from a JSON file.
//   GET  <path>.json   the node as JSON (null when absent); with orderBy="$key", startAt and
//                      endAt only the children whose keys lie between them
//   GET  <path>        the same node (the app's version check asks for it this way)
//   POST <path>.json   stores the body under a new key, unique and increasing in time, and
//                      answers {"name": "<key>"}
// Start: dotnet run --project stubs/FirebaseServer -- <port> [data.json]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace FirebaseServer
{
    public class DatabaseServer : IDisposable
    {
        const string PushChars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        readonly HttpListener listener = new HttpListener();
        readonly JObject root;
        long lastPushTime;
        int pushSequence;

        public string Url { get; }

        public DatabaseServer(int port, JObject data)
        {
            root = data;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public static void Main(string[] args)
        {
            string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            using (var server = new DatabaseServer(int.Parse(args[0]), JObject.Parse(File.ReadAllText(file))))
            {
                Console.WriteLine("Realtime Database stand-in at " + server.Url + " with " + file);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string answer;
                lock (root)
                    answer = Answer(context.Request).ToString(Formatting.None);
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        JToken Answer(HttpListenerRequest request)
        {
            string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToArray();
            if (path.Length > 0 && path[^1].EndsWith(".json"))
                path[^1] = path[^1][..^5];

            if (request.HttpMethod == "POST")
            {
                JObject parent = root;
                foreach (string name in path)
                {
                    if (!(parent[name] is JObject child))
                        parent[name] = child = new JObject();
                    parent = child;
                }
                string key = PushKey();
                using (var reader = new StreamReader(request.InputStream))
                    parent[key] = JToken.Parse(reader.ReadToEnd());
                return new JObject { ["name"] = key };
            }

            JToken node = root;
            foreach (string name in path)
                node = (node as JObject)?[name];
            string startAt = Parameter(request, "startAt"), endAt = Parameter(request, "endAt");
            if (node is JObject children && Parameter(request, "orderBy") == "$key")
            {
                return new JObject(children.Properties().Where(p =>
                    (startAt == null || string.CompareOrdinal(p.Name, startAt) >= 0) &&
                    (endAt == null || string.CompareOrdinal(p.Name, endAt) <= 0)));
            }
            return node ?? JValue.CreateNull();
        }

        static string Parameter(HttpListenerRequest request, string name)
        {
            string value = request.QueryString[name];
            return value == null ? null : JsonConvert.DeserializeObject<string>(value);
        }

        /// <summary>
        /// Eight characters of the time in milliseconds, then four of a sequence within that
        /// millisecond, so that keys sort in the order they were made.
        /// </summary>
        string PushKey()
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            pushSequence = now == lastPushTime ? pushSequence + 1 : 0;
            lastPushTime = now;
            return Encode(now, 8) + Encode(pushSequence, 4);
        }

        static string Encode(long value, int length)
        {
            var chars = new char[length];
            for (int i = length - 1; i >= 0; i--, value /= PushChars.Length)
                chars[i] = PushChars[(int)(value % PushChars.Length)];
            return new string(chars);
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
