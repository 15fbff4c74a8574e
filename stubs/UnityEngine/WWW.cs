// Stand-in for the engine's WWW: a real HTTP GET that a coroutine can yield on until it is done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;

        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception)
            {
            }
            done = true;
        }

        public bool keepWaiting
        {
            get { return !done; }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
