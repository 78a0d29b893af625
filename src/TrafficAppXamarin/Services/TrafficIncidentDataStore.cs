/*
 * Loads the incidents from the feed URL as a JSON array and keeps the last list, which it returns
 * again unless a refresh is forced.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TrafficAppXamarin.Models;

namespace TrafficAppXamarin.Services
{
    public class TrafficIncidentDataStore : IDataStore<TrafficIncident>
    {
        static readonly HttpClient client = new HttpClient();

        List<TrafficIncident> items;

        public async Task<IEnumerable<TrafficIncident>> GetItemsAsync(bool forceRefresh = false)
        {
            if (forceRefresh || items == null)
                items = JsonConvert.DeserializeObject<List<TrafficIncident>>(await client.GetStringAsync(App.FeedUrl));
            return items;
        }
    }
}
