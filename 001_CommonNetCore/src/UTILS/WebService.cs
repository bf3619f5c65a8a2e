namespace CommonNetCore.UTILS
{
    public static class WebService
    {
        public static async Task<string> GetHTMLOfURL(string p_Url)
        {
            using HttpClient client = new();
            return await client.GetStringAsync(p_Url);
        }
    }
}
