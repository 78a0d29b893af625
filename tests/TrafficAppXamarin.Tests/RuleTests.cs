/*
 * The rules the jobs rest on: an incident's update label, colour and map icon, and the data
 * store's held list.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;
using TrafficAppXamarin.Models;
using TrafficAppXamarin.Services;

namespace TrafficAppXamarin.Tests
{
    /// <summary>
    /// Each case builds a TrafficIncident or a data store directly, without the headless platform,
    /// and checks one derived value. The store test reaches TestFeed through the static
    /// App.FeedUrl.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Unit boundaries, traced: 90 s gives 1 minute, 90 min gives 1 hour, 36 h gives 1 day, 100
        /// days gives 3 months and 800 days gives 2 years. A time in the future falls back to
        /// "moments ago".
        /// </summary>
        [Theory]
        [InlineData(30, "Updated moments ago")]
        [InlineData(90, "Updated 1 minute ago")]
        [InlineData(10 * 60, "Updated 10 minutes ago")]
        [InlineData(90 * 60, "Updated 1 hour ago")]
        [InlineData(5 * 3600, "Updated 5 hours ago")]
        [InlineData(36 * 3600, "Updated 1 day ago")]
        [InlineData(5 * 86400, "Updated 5 days ago")]
        [InlineData(30 * 86400, "Updated 1 month ago")]
        [InlineData(100 * 86400, "Updated 3 months ago")]
        [InlineData(800 * 86400, "Updated 2 years ago")]
        [InlineData(-3600, "Updated moments ago")]
        public void LastUpdatedLabelCountsTheTimeSinceTheUpdate(int secondsAgo, string label)
        {
            // secondsAgo is subtracted from the current UTC time, so the -3600 case puts the
            // update one hour ahead.
            var incident = new TrafficIncident { LastUpdated = DateTime.UtcNow.AddSeconds(-secondsAgo) };

            Assert.Equal(label, incident.LastUpdatedLabel);
        }

        /// <summary>
        /// Severity 0 is outside 1 to 3, and the last case shows it gets the orange colour but the
        /// green icon suffix.
        /// </summary>
        [Theory]
        [InlineData(1, "#FFFF0000", "usincidentred.png")]
        [InlineData(2, "#FFFFA500", "usincidentorange.png")]
        [InlineData(3, "#FF008000", "usincidentgreen.png")]
        [InlineData(0, "#FFFFA500", "usincidentgreen.png")]
        public void SeverityGivesTheColourAndIconSuffix(int severity, string colour, string iconName)
        {
            // "Other" matches no named type, so the icon base is "usincident" and only the
            // severity suffix varies.
            var incident = new TrafficIncident { IncidentType = "Other", Severity = severity };

            Assert.Equal(colour, incident.SeverityColour.ToHex());
            Assert.Equal(iconName, incident.IconName);
        }

        /// <summary>
        /// Type matching ignores case ("RoadWork", "ACCIDENT"). The two fire types give different
        /// bases.
        /// </summary>
        [Theory]
        [InlineData("Roadworks", "usroadwork")]
        [InlineData("RoadWork", "usroadwork")]
        [InlineData("ACCIDENT", "usambulance")]
        [InlineData("Vehicle Fire", "uscarfire")]
        [InlineData("Forest Fire", "usfire")]
        [InlineData("Jackknifed lorry", "usincident")]
        public void IncidentTypeGivesTheIconBase(string type, string iconBase)
        {
            // Severity 1 fixes the suffix as "red.png", so only the base varies between cases.
            var incident = new TrafficIncident { IncidentType = type, Severity = 1 };

            Assert.Equal(iconBase + "red.png", incident.IconName);
        }

        [Fact]
        public async Task DataStoreReadsTheFeedOnlyWhenForcedOrEmpty()
        {
            var store = new TrafficIncidentDataStore();
            App.FeedUrl = TestFeed.Url;
            TestFeed.Json = TestFeed.Incidents(("Accident", 1, 51.5));
            // The store holds no list yet, so even an unforced call fetches the feed.
            var first = await store.GetItemsAsync(false);
            Assert.Single(first);

            TestFeed.Json = TestFeed.Incidents(("Flooding", 2, 51.5), ("Fog", 3, 51.6));

            // The feed has changed, but an unforced call returns the same held list instance. Only
            // the forced call reads the two new incidents.
            Assert.Same(first, await store.GetItemsAsync(false));
            Assert.Equal(2, (await store.GetItemsAsync(true)).Count());
        }
    }
}
