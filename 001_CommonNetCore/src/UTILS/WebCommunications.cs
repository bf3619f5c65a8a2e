/*
 * Fetches a URL and returns the whole response body as a string, or null when any step throws.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace CommonNetCore.UTILS
{
    public static class WebCommunications
    {
        public static async Task<string> MakeRequestAsync(string url)
        {
            string responseText = null;
            try
            {
                var request = WebRequest.Create(url) as HttpWebRequest;
                using (WebResponse response = await request.GetResponseAsync())
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseText = reader.ReadToEnd();
                        return responseText;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, such as a non-success HTTP status, a bad URL or a read error, is
                // only written to the console, so callers get null and must check for it.
                Console.WriteLine("Error: " + e.Message);
            }
            return responseText;
        }
    }
}
