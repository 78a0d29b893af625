/*
 * Contract for loading a collection of items asynchronously, optionally forcing a refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TrafficAppXamarin.Services
{
    public interface IDataStore<T>
    {
        Task<IEnumerable<T>> GetItemsAsync(bool forceRefresh = false);
    }
}
