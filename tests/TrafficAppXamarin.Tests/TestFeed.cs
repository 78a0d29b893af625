/*
 * The traffic feed for the tests: serves whatever Json holds at the time of each request on a
 * free port of this machine.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TrafficAppXamarin.Tests
{
    static class TestFeed
    {
        public static string Json = "[]";

        public static readonly string Url = $"http://127.0.0.1:{FreePort()}/";

        static TestFeed()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(Json));
                    context.Response.Close();
                }
            });
        }

        // A port that nothing listens on once this returns.
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // A feed of incidents of the given types, severities and latitudes, all at longitude -0.12.
        public static string Incidents(params (string type, int severity, double latitude)[] incidents) =>
            JsonConvert.SerializeObject(incidents.Select(incident => new
            {
                Title = $"{incident.type} at {incident.latitude}",
                IncidentType = incident.type,
                incident.severity,
                incident.latitude,
                Longitude = -0.12,
                LastUpdated = System.DateTime.UtcNow
            }));
    }
}
