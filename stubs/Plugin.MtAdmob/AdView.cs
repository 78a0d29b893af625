/*
 * Stand-in for the Plugin.MtAdmob banner ad view, which NuGet does not serve here: a view with the
 * bindable ad unit id and personalisation flag. It stands in for an ad service and shows no ad.
 */
using Xamarin.Forms;

namespace MarcTron.Plugin.Controls
{
    public class AdView : View
    {
        public static readonly BindableProperty AdsIdProperty = BindableProperty.Create(nameof(AdsId), typeof(string), typeof(AdView));

        public static readonly BindableProperty PersonalizedAdsProperty = BindableProperty.Create(nameof(PersonalizedAds), typeof(bool), typeof(AdView));

        public string AdsId
        {
            get => (string)GetValue(AdsIdProperty);
            set => SetValue(AdsIdProperty, value);
        }

        public bool PersonalizedAds
        {
            get => (bool)GetValue(PersonalizedAdsProperty);
            set => SetValue(PersonalizedAdsProperty, value);
        }
    }
}
