/*
 * Checks whether the database answers at its AppVer path. GetAppVer sends a plain HTTP GET and
 * returns true only for status 200; any other status, network error or timeout gives false. AppVer
 * holds a single version name string.
 */
using Firebase.Database;
using Firebase.Database.Query;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace TelsaRia
{
    public class AppVer
    {
        public string VerName { get; set; }
    }

    public class AppVerRepo
    {
        readonly FirebaseClient firebaseClient = new FirebaseClient(ConsumerRepository.DatabaseUrl);
        public async Task<bool> GetAppVer()
        {
            try
            {
                // A new client is built on each call and disposed when the call ends.
                using HttpClientHandler httpClientHandler = new HttpClientHandler();
                using HttpClient client = new HttpClient(httpClientHandler);
                // DatabaseUrl must end in a slash, since the path is joined by plain
                // concatenation.
                var response = await client.GetAsync(ConsumerRepository.DatabaseUrl + "AppVer").ConfigureAwait(false);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
