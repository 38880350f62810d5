// Replacement for the FirebaseDatabase.net client, which the package registry here does not
// serve: the same calls, made over the Firebase Realtime Database REST protocol.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Firebase.Database.Query;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public class FirebaseClient
    {
        internal static readonly HttpClient Http = new HttpClient();
        internal readonly string BaseUrl;

        public FirebaseClient(string baseUrl)
        {
            BaseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        public ChildQuery Child(string name) => new ChildQuery(this, name, "");
    }

    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }
        public T Object { get; }
    }
}

namespace Firebase.Database.Query
{
    /// <summary>
    /// A path below the database root and the query parameters to send with it.
    /// </summary>
    public class ChildQuery
    {
        readonly FirebaseClient client;
        readonly string path;
        readonly string parameters;

        internal ChildQuery(FirebaseClient client, string path, string parameters)
        {
            this.client = client;
            this.path = path;
            this.parameters = parameters;
        }

        public ChildQuery Child(string name) => new ChildQuery(client, path + "/" + name, parameters);
        public ChildQuery OrderByKey() => With("orderBy", "$key");
        public ChildQuery StartAt(string value) => With("startAt", value);
        public ChildQuery EndAt(string value) => With("endAt", value);

        ChildQuery With(string name, string value)
        {
            string pair = name + "=" + Uri.EscapeDataString(JsonConvert.SerializeObject(value));
            return new ChildQuery(client, path, parameters == "" ? "?" + pair : parameters + "&" + pair);
        }

        string Url => client.BaseUrl + path + ".json" + parameters;

        /// <summary>
        /// A failed request throws HttpRequestException here, whereas FirebaseDatabase.net throws
        /// its own FirebaseException.
        /// </summary>
        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            var response = await FirebaseClient.Http.GetAsync(Url).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var node = JToken.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            if (node.Type == JTokenType.Null)
                return new List<FirebaseObject<T>>();
            return ((JObject)node).Properties().Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>())).ToList();
        }

        /// <summary>
        /// This always POSTs and takes the key from the server's answer, whereas
        /// FirebaseDatabase.net by default makes the key itself and PUTs the data.
        /// </summary>
        public async Task<FirebaseObject<string>> PostAsync(string data)
        {
            var response = await FirebaseClient.Http.PostAsync(Url, new StringContent(data, Encoding.UTF8, "application/json")).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            var answer = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            return new FirebaseObject<string>((string)answer["name"], data);
        }
    }
}
