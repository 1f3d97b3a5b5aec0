using System;
using System.Collections.Generic;
using System.Net.Http;

namespace SoulEngine.Net
{
    public static class HttpMgr
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        /// <summary> Whether the last request failed. </summary>
        public static bool IsError { get; private set; }

        /// <summary> Posts one form field and calls back with the body (the error text on failure). </summary>
        public static void Post(string url, string key, string value, Action<string> callback)
        {
            string body;
            try
            {
                FormUrlEncodedContent form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>(key, value) });
                HttpResponseMessage response = _client.PostAsync(url, form).GetAwaiter().GetResult();
                body = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                IsError = !response.IsSuccessStatusCode;
            }
            catch (Exception e)
            {
                body = e.Message;
                IsError = true;
            }
            callback(body);
        }
    }
}
