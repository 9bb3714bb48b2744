// Stand-in for the school's web service: the endpoints that src/DataAccess calls, answered from an
// in-memory copy of data.json that the POSTs change. Every GET answers {"data": ...}.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SchoolServer
{
    public static class SchoolService
    {
        public const string DefaultUrl = "http://localhost:5080";

        public static WebApplication Build(string[] args, string dataFile = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args,
                ContentRootPath = AppContext.BaseDirectory
            });
            builder.Logging.ClearProviders();
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
            {
                builder.WebHost.UseUrls(DefaultUrl);
            }
            var state = new SchoolState(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"),
                Path.Combine(AppContext.BaseDirectory, "uploads"));
            builder.Services.AddSingleton(state);

            var app = builder.Build();

            app.MapGet("/Welcome/GetWelcomeDetails", () => state.List("WelcomeTexts"));
            app.MapGet("/Welcome/GetAboutUsDetails", () => state.List("AboutUs"));
            app.MapGet("/Welcome/GetBirthdayPartyDetails", () => state.List("BirthdayParties"));
            app.MapGet("/Curriculum/GetCurriculumDetails", () => state.List("Curriculum"));
            app.MapGet("/Document/GetDocumentDetails", () => state.List("Documents"));
            app.MapGet("/Contact/GetContactDetails", () => state.List("Locations"));
            app.MapGet("/KoreanTerm/GetKoreanTermDetails", () => state.List("KoreanTerms"));
            app.MapGet("/Notification/GetMessageDetails", () => state.List("Messages"));
            app.MapGet("/Notification/GetNotificationDetails", () => state.List("Notifications"));
            app.MapGet("/Dynamic/GetDetails", () => state.List("DynamicPages"));
            app.MapGet("/Dynamic/GetDetailsById/{id:int}", (int id) => state.One("DynamicPages", id));
            app.MapGet("/Event/GetEventDetails", () => state.Events());
            app.MapGet("/Event/GetEventDetailsById/{id:int}", (int id) => state.One("Events", id));
            app.MapGet("/UploadImage/GetImages", () => state.ApprovedImages());

            app.MapPost("/Event/AddEventAttendesDetails", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                int.TryParse(form["EventId"], NumberStyles.Integer, CultureInfo.InvariantCulture, out var eventId);
                var attende = state.AddAttende(eventId, form["FacebookProfileId"], form["UserName"], form["ProfileImageUrl"]);
                Console.WriteLine($"POST /Event/AddEventAttendesDetails EventId={eventId} UserName={form["UserName"]} -> {(attende == null ? 404 : 200)}");
                return attende == null ? Results.NotFound() : Results.Json(new JsonObject { ["data"] = attende });
            });

            app.MapPost("/UserDevice/AddUserDeviceDetails", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                var device = state.SaveDevice(form["DeviceId"], form["DeviceType"], form["Latitude"], form["Longitude"]);
                Console.WriteLine($"POST /UserDevice/AddUserDeviceDetails DeviceId={form["DeviceId"]} DeviceType={form["DeviceType"]} Latitude={form["Latitude"]} Longitude={form["Longitude"]}");
                return Results.Json(new JsonObject { ["data"] = device });
            });

            app.MapPost("/UploadImage/UploadData", async (HttpRequest request) =>
            {
                var form = await request.ReadFormAsync();
                if (form.Files.Count == 0)
                {
                    Console.WriteLine("POST /UploadImage/UploadData no file -> 400");
                    return Results.BadRequest();
                }
                var file = form.Files[0];
                using var content = file.OpenReadStream();
                var image = await state.SaveUploadAsync(file.FileName, content, $"{request.Scheme}://{request.Host}");
                Console.WriteLine($"POST /UploadImage/UploadData {file.FileName} ({file.Length} bytes) held for approval as {image["FileUrl"]}");
                return Results.Json(new JsonObject { ["data"] = image.DeepClone() });
            });

            return app;
        }
    }
}
