using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace MelsaLor
{
    public class RestService
    {
        static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// The status server's address: MELSALOR_STATUS_URL, else the built-in one.
        /// </summary>
        static string StatusURL =>
            Environment.GetEnvironmentVariable("MELSALOR_STATUS_URL") ?? "https://status.example/api/status";

        /// <summary>
        /// Fetches the current status, or null when the request fails or the server answers with an error.
        /// </summary>
        public async Task<OPStatus> GetCurrentStatusAsync()
        {
            try
            {
                var response = await client.GetAsync(StatusURL);
                if (!response.IsSuccessStatusCode)
                    return null;
                return JsonConvert.DeserializeObject<OPStatus>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return null;
            }
        }
    }
}
