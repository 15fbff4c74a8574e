// Stand-in for the engine's WWW: a real HTTP GET that a coroutine can yield on until it is done.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();

        private volatile bool done;
        private string errorText;
        private byte[] data;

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
                    data = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.Message;
                data = new byte[0];
            }
            done = true;
        }

        public bool isDone
        {
            get { return done; }
        }

        public bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? errorText : null; }
        }

        public byte[] bytes
        {
            get { return done ? data : new byte[0]; }
        }

        public string text
        {
            get { return done ? Encoding.UTF8.GetString(data) : ""; }
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }
    }
}
