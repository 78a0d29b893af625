/*
 * Code-behind for a page that lists traffic incidents from one shared view model. The constructor
 * creates that view model, stores it in App.viewModel and binds the page to it. The refresh
 * button, OnAppearing and the UPDATE message all use that shared instance. Selecting a row opens a
 * detail page for that incident.
 */
using System;
using Xamarin.Forms;
using System.Linq;
using TrafficAppXamarin.Models;
using TrafficAppXamarin.Views;
using TrafficAppXamarin.ViewModels;

namespace TrafficAppXamarin.Views
{   
    public partial class ItemsPage : ContentPage
    {
        public ItemsPage()
        {
            InitializeComponent();

            TrafficIncidentsViewModel viewModel = new TrafficIncidentsViewModel();
            App.viewModel = viewModel;
            BindingContext = viewModel;

            MessagingCenter.Subscribe<TrafficIncidentsViewModel>(this, "UPDATE", sender => {
                ItemsListView.BindingContext = App.viewModel;

            });

            MessagingCenter.Subscribe<MapPage>(this, "READY", sender => {
            });

        }

        void Refresh_Clicked(object sender, EventArgs e)
        {
            App.viewModel.LoadItemsCommand.Execute(null);
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var item = args.SelectedItem as TrafficIncident;
            // Clearing SelectedItem below raises this event again with null, and this check ends
            // that second call.
            if (item == null)
                return;
            

            await Navigation.PushAsync(new ItemDetailPage(new TrafficIncidentDetailViewModel(item)));

            // Manually deselect item.
            ItemsListView.SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Items load only while the list is empty, so coming back from a detail page keeps the
            // current list.
            if (App.viewModel.Items.Count() == 0)
                App.viewModel.LoadItemsCommand.Execute(null);
        }
    }

}
