using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace LORVIMEX.NetworkLib.Hamradio.ApiHelper
{
    public static class ApiWebRequestHelper
    {
        /// <summary>
        /// GETs url and reads its JSON body as T; a failed request or bad JSON throws.
        /// </summary>
        public static T GetJsonRequest<T>(string url)
        {
            using (var client = new WebClient() { Encoding = Encoding.UTF8 })
            {
                return JsonConvert.DeserializeObject<T>(client.DownloadString(url));
            }
        }
    }
}
