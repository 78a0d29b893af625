/*
 * View model of the detail page: one incident, titled by the incident's own title.
 */
using TrafficAppXamarin.Models;

namespace TrafficAppXamarin.ViewModels
{
    public class TrafficIncidentDetailViewModel
    {
        public TrafficIncidentDetailViewModel(TrafficIncident item)
        {
            Item = item;
        }

        public TrafficIncident Item { get; }

        public string Title => Item.Title;
    }
}
