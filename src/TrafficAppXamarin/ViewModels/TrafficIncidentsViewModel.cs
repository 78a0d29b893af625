/*
 * View model of the incident list: loads the incidents from the feed, works out each one's
 * distance from the user, and sends "UPDATE" once the list and its last-update text are set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;
using TrafficAppXamarin.Models;
using TrafficAppXamarin.Services;

namespace TrafficAppXamarin.ViewModels
{
    /// <summary>
    /// Loading runs in a fixed order: fetch the incidents from the store, get the user's position,
    /// set Items, set LastUpdate, then send the message. The first failure at any step is caught
    /// and logged, and the later steps are skipped, so bound views keep their previous rows and
    /// text.
    /// </summary>
    public class TrafficIncidentsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each view model builds its own store, so the store's cached list is not shared between
        /// instances.
        /// </summary>
        readonly IDataStore<TrafficIncident> dataStore = new TrafficIncidentDataStore();

        /// <summary>
        /// Items starts as an empty list, not null, so code that loops over it before the first
        /// load succeeds (the map tab's pins, for one) gets no rows instead of an exception.
        /// </summary>
        IEnumerable<TrafficIncident> items = new List<TrafficIncident>();
        string lastUpdate;

        public event PropertyChangedEventHandler PropertyChanged;

        public TrafficIncidentsViewModel()
        {
            // Command takes an Action, so this lambda is async void and Execute returns before the
            // load ends; nothing escapes it because ExecuteLoadItemsCommand catches everything.
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());
        }

        public string Title => "Traffic Incidents";

        public bool BannerAdIsVisible => true;

        public string BannerAdID => "YOUR_ADMOB_BANNER_AD_UNIT_ID";

        public ICommand LoadItemsCommand { get; }

        public IEnumerable<TrafficIncident> Items
        {
            get => items;
            // There is no equality check here, so assigning the same list again still raises
            // PropertyChanged.
            set { items = value; OnPropertyChanged(); }
        }

        public string LastUpdate
        {
            get => lastUpdate;
            set { lastUpdate = value; OnPropertyChanged(); }
        }

        async System.Threading.Tasks.Task ExecuteLoadItemsCommand()
        {
            try
            {
                // Passing true makes every run fetch the feed again and skip the store's cached
                // list.
                var incidents = (await dataStore.GetItemsAsync(true)).ToList();
                // If this step throws, the store has already replaced its list, but Items keeps
                // the old rows.
                var location = await App.GetUserLocation();
                foreach (var incident in incidents)
                    incident.CalculateDistanceFromUser(location.Latitude, location.Longitude);

                // Items and LastUpdate are set before the message is sent, so an "UPDATE"
                // subscriber already sees the new list and text.
                Items = incidents;
                LastUpdate = $"Last updated {DateTime.Now:HH:mm}";
                MessagingCenter.Send(this, "UPDATE");
            }
            catch (Exception ex)
            {
                // An unreachable feed leaves the list as it was.
                Debug.WriteLine(ex);
            }
        }

        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
