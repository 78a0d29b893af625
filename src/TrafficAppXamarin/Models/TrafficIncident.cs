/*
 * Holds one road incident for display and works out its labels, colour and map icon from the
 * stored fields each time they are read. Call CalculateDistanceFromUser with the user's position
 * before reading DistanceLabel, because the label only formats the stored DistanceFromUser.
 * IconName asks GetIconBaseName for an icon name based on the incident type, then adds a suffix
 * based on severity.
 */
using System;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace TrafficAppXamarin.Models
{
    public class TrafficIncident
    {
        public Guid ID { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string IncidentType { get; set; }

        public string IncidentTypeDisplay { get; set; }

        public string Location { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }

        public DateTime LastUpdated { get; set; }

        public double DistanceFromUser { get; set; }

        public void CalculateDistanceFromUser(double userLatitude, double userLongitude)
        {
            // Math.Round uses its default round-half-to-even rule, so 2.5 miles becomes 2 and
            // anything under half a mile shows as 0.
            DistanceFromUser = Math.Round(Xamarin.Essentials.Location.CalculateDistance(userLatitude, userLongitude, Latitude, Longitude, DistanceUnits.Miles));
        }

        public string LastUpdatedLabel
        {
            get
            {
                // LastUpdated is subtracted from UtcNow without conversion, so it is treated as a
                // UTC time. A future value gives a negative difference and falls into the first
                // branch.
                double timeDiff = (DateTime.UtcNow - LastUpdated).TotalSeconds;

                if (timeDiff < 60)
                    return "Updated moments ago";
                if (timeDiff < 120)
                    return "Updated 1 minute ago";
                // Covers 2 to under 60 minutes. For example, 150 seconds gives 2.5, which rounds
                // to even as 2 minutes.
                if (timeDiff < 60.0 * 60)
                    return $"Updated {Math.Round(timeDiff / 60)} minutes ago";
                if (timeDiff < 2 * 60.0 * 60)
                    return "Updated 1 hour ago";
                if (timeDiff < 24 * 60.0 * 60)
                    return $"Updated {Math.Round(timeDiff / 3600)} hours ago";
                if (timeDiff < 2 * 24 * 60 * 60)
                    return "Updated 1 day ago";
                if (timeDiff < 30 * 24 * 60 * 60)
                    return $"Updated {Math.Round(timeDiff / 86400)} days ago";
                // Uses thirty-day months: from 30 days up to 365 days, the count is the difference
                // divided by 2,592,000 seconds, so exactly 30 days gives 1 and the singular text.
                if (timeDiff < 365 * 24 * 60 * 60)
                {
                    var months = Math.Round(timeDiff / 2592000);
                    if (months == 1)
                        return "Updated 1 month ago";
                    return $"Updated {months} months ago";
                }

                // Any difference of 365 days or more is counted in 365-day years.
                return $"Updated {Math.Round(timeDiff / 31536000)} years ago";
            }
        }

        public int Severity { get; set; }

        public double DistanceFromCurrentLocation { get; set; }

        public string DistanceLabel
        {
            get
            {
                // The exact comparison works because DistanceFromUser is stored already rounded to
                // whole miles.
                if (this.DistanceFromUser == 1)
                    return "1 mile away";
                return $"{this.DistanceFromUser} miles away";
            }
        }

        public Color SeverityColour
        {
            get
            {
                // Severity 1 is red, 3 is green, and every other value, including 2, is orange.
                if (Severity == 1)
                    return Color.Red;
                if (Severity == 3)
                    return Color.Green;
                return Color.Orange;
            }
        }

        public string IconName
        {
            get
            {
                string iconBase = GetIconBaseName();
                if (Severity == 1)
                    return iconBase + "red.png";
                if (Severity == 2)
                    return iconBase + "orange.png";
                // Every value other than 1 and 2 gets the green suffix, so a severity of 0 gets an
                // orange colour but a green icon.
                return iconBase + "green.png";
            }
        }

        private string GetIconBaseName()
        {
            // Every test runs on the lowercased type, so "Roadworks" matches too. A null
            // IncidentType throws at ToLower.
            string type = IncidentType.ToLower();

            if (type == "roadworks" || type == "roadwork")
                return "usroadwork";

            if (type == "accident")
                return "usambulance";
            if (type == "signal failure")
                return "ustrafficlight";
            if (type.Contains("chain control"))
                return "uschains";
            if (type.Contains("foggy"))
                return "usfog";
            if (type.Contains("closure"))
                return "usclosure";
            // This must come before the plain "fire" test: "vehicle fire" gives uscarfire, while
            // "forest fire" reaches usfire below.
            if ((type.Contains("car") && type.Contains("fire")) || (type.Contains("vehicle") && type.Contains("fire")))
                return "uscarfire";
            if (type.Contains("fire"))
                return "usfire";
            if (type.Contains("animal"))
                return "usanimal";
            if (type.Contains("congestion"))
                return "uscongestion";
            if (type.Contains("event"))
                return "usevent";
            if (type.Contains("breakdown"))
                return "usbreakdown";
            if (type.Contains("flood"))
                return "usflood";
            if (type.Contains("weather"))
                return "usweather";
            if (type.Contains("roadconditions") || type.Contains("snow"))
                return "ussnow";
            if (type.Contains("collision"))
                return "uscrash";
            return "usincident";
        }
    }
}
