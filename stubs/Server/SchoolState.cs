// Stand-in for the school's web service: its state, loaded from the data file at start and kept
// in memory; the POSTs change it.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolServer
{
    public class SchoolState
    {
        readonly object gate = new object();
        readonly JsonObject data;
        readonly string uploadFolder;

        public SchoolState(string dataFile, string uploadFolder)
        {
            data = JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            this.uploadFolder = uploadFolder;
            data["Devices"] ??= new JsonArray();
            data["Images"] ??= new JsonArray();
        }

        static IResult Answer(JsonNode value) => Results.Json(new JsonObject { ["data"] = value });

        JsonArray Array(string name) => data[name] as JsonArray ?? new JsonArray();

        static int NextId(JsonArray items) => items.Select(item => (int)item["Id"]).DefaultIfEmpty(0).Max() + 1;

        static string Now() => DateTime.Now.ToString("s", CultureInfo.InvariantCulture);

        public IResult List(string name)
        {
            lock (gate)
            {
                return Answer(Array(name).DeepClone());
            }
        }

        /// <summary>The item with the id, or 404.</summary>
        public IResult One(string name, int id)
        {
            lock (gate)
            {
                var item = Array(name).FirstOrDefault(each => (int)each["Id"] == id);
                return item == null ? Results.NotFound() : Answer(item.DeepClone());
            }
        }

        /// <summary>The event list leaves each event's attendees out, as the list needs none.</summary>
        public IResult Events()
        {
            lock (gate)
            {
                var events = new JsonArray();
                foreach (var each in Array("Events"))
                {
                    var copy = each.DeepClone().AsObject();
                    copy.Remove("EventAttendes");
                    events.Add(copy);
                }
                return Answer(events);
            }
        }

        public IResult ApprovedImages()
        {
            lock (gate)
            {
                return Answer(new JsonArray(Array("Images").Where(image => (bool?)image["Approved"] == true)
                    .Select(image => image.DeepClone()).ToArray()));
            }
        }

        /// <summary>Adds a sign-up to its event; null when no event has that id.</summary>
        public JsonNode AddAttende(int eventId, string facebookProfileId, string userName, string profileImageUrl)
        {
            lock (gate)
            {
                var ev = Array("Events").FirstOrDefault(each => (int)each["Id"] == eventId);
                if (ev == null)
                {
                    return null;
                }
                var attendes = ev["EventAttendes"] as JsonArray ?? (JsonArray)(ev["EventAttendes"] = new JsonArray());
                // Attendee ids are unique across all events.
                int id = Array("Events").SelectMany(each => each["EventAttendes"] as JsonArray ?? new JsonArray())
                    .Select(each => (int)each["Id"]).DefaultIfEmpty(0).Max() + 1;
                var attende = new JsonObject
                {
                    ["Id"] = id,
                    ["FacebookProfileId"] = facebookProfileId,
                    ["UserName"] = userName,
                    ["ProfileImageUrl"] = profileImageUrl,
                    ["EventId"] = eventId,
                    ["CreatedDate"] = Now()
                };
                attendes.Add(attende);
                return attende.DeepClone();
            }
        }

        /// <summary>Stores a device by its DeviceId; a second registration replaces the first.</summary>
        public JsonNode SaveDevice(string deviceId, string deviceType, string latitude, string longitude)
        {
            lock (gate)
            {
                var devices = Array("Devices");
                var old = devices.FirstOrDefault(each => (string)each["DeviceId"] == deviceId);
                if (old != null)
                {
                    devices.Remove(old);
                }
                var device = new JsonObject
                {
                    ["DeviceId"] = deviceId,
                    ["DeviceType"] = deviceType,
                    ["Latitude"] = latitude,
                    ["Longitude"] = longitude
                };
                devices.Add(device);
                return device.DeepClone();
            }
        }

        /// <summary>Saves an upload to the server's folder and holds it for approval.</summary>
        public async Task<JsonNode> SaveUploadAsync(string fileName, Stream content, string baseUrl)
        {
            Directory.CreateDirectory(uploadFolder);
            string savedName = Guid.NewGuid().ToString("N") + Path.GetExtension(fileName);
            using (var file = File.Create(Path.Combine(uploadFolder, savedName)))
            {
                await content.CopyToAsync(file);
            }
            lock (gate)
            {
                var images = Array("Images");
                var image = new JsonObject
                {
                    ["Id"] = NextId(images),
                    ["FileUrl"] = baseUrl + "/uploads/" + savedName,
                    ["ThumbFileUrl"] = "",
                    ["FileType"] = 1,
                    ["CreatedDate"] = Now(),
                    ["Approved"] = false
                };
                images.Add(image);
                return image;
            }
        }

        /// <summary>A copy of one collection, as the server holds it now.</summary>
        public JsonArray Snapshot(string name)
        {
            lock (gate)
            {
                return (JsonArray)Array(name).DeepClone();
            }
        }
    }
}
