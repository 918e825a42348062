using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BookStore.Repository
{
    /// <summary>
    /// JSON over HTTP. A request that fails or answers with a non-success status throws; a JSON
    /// null answer gives null (the type's default).
    /// </summary>
    public class GenericRepository
    {
        static readonly HttpClient client = new HttpClient();

        public async Task<T> GetAsync<T>(string uri, string authToken = "")
        {
            var request = new HttpRequestMessage(HttpMethod.Get, uri);
            return await SendAsync<T>(request);
        }

        public async Task<TR> PostAsync<T, TR>(string uri, T data, string authToken = "")
        {
            var request = new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json")
            };
            return await SendAsync<TR>(request);
        }

        async Task<T> SendAsync<T>(HttpRequestMessage request)
        {
            using (var response = await client.SendAsync(request))
            {
                response.EnsureSuccessStatusCode();
                string json = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<T>(json);
            }
        }
    }
}
