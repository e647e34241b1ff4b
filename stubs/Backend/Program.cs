// Stand-in for the app's web API (the index.php that BackPressHandler.basePath names): a small HTTP
// server on loopback that answers the app's form posts by their field "type" (SetUser,
// AddRemoveCredit, SetWatermark, SetPurshase, getNotification, MapNotification) and keeps each
// device's credits, watermark, purchases and read notifications in memory. Its starting data is
// data.json beside it. Any other GET is answered, as the network answers the connectivity check.
// Start: dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080 [--data FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

public sealed class Backend
{
    public class Device
    {
        public int credits;
        public string watermark;
        public readonly List<JsonObject> purchases = new List<JsonObject>();
        public readonly HashSet<string> read = new HashSet<string>();
    }

    public const string ApiPath = "/api/index.php";
    /// <summary>The devices this server keeps, by device id.</summary>
    public readonly Dictionary<string, Device> devices = new Dictionary<string, Device>();
    readonly JsonNode data;
    readonly WebApplication app;

    public static void Main(string[] args)
    {
        int at = Array.IndexOf(args, "--data");
        new Backend(args, at >= 0 ? args[at + 1] : Path.Combine(AppContext.BaseDirectory, "data.json")).app.WaitForShutdown();
    }

    /// <summary>Starts listening on the --urls given, by default http://127.0.0.1:5080.</summary>
    public Backend(string[] args, string dataFile)
    {
        data = JsonNode.Parse(File.ReadAllText(dataFile));
        WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        if (builder.Configuration["urls"] == null)
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        app = builder.Build();
        app.Run(Serve);
        app.StartAsync().Wait();
    }

    public string Url => app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
    public void Stop() => app.StopAsync().Wait();

    async Task Serve(HttpContext context)
    {
        HttpRequest request = context.Request;
        if (!request.HasFormContentType)
        {
            await context.Response.WriteAsync("OK");
            return;
        }
        if (request.Path != ApiPath)
        {
            context.Response.StatusCode = 404;
            return;
        }
        IFormCollection form = await request.ReadFormAsync();
        JsonObject reply;
        lock (devices)
            reply = Answer(form);
        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync(reply.ToJsonString());
    }

    static JsonObject Fail(string message) => new JsonObject { ["status"] = "fail", ["message"] = message };
    static JsonObject Success(JsonNode body) => new JsonObject { ["status"] = "success", ["data"] = body };

    JsonObject Answer(IFormCollection form)
    {
        string id = form["device"], type = form["type"];
        if (string.IsNullOrEmpty(id))
            return Fail("no device");
        bool registered = !devices.ContainsKey(id);
        if (type == "SetUser" && registered)
            devices[id] = new Device { credits = (int)data["startingCredits"] };
        if (!devices.TryGetValue(id, out Device device))
            return Fail("unknown device");
        JsonNode[] Unread() => data["notifications"].AsArray().Where(n => !device.read.Contains((string)n["id"])).Select(n => n.DeepClone()).ToArray();
        switch (type)
        {
            case "SetUser":
                return Success(new JsonObject
                {
                    ["registered"] = registered,
                    ["credits"] = device.credits,
                    ["notification"] = Unread().Length,
                    ["version"] = (string)data["latestVersion"],
                    ["fUpdate"] = (bool)data["forcedUpdate"] ? "true" : "false",
                    ["watermark"] = device.watermark,
                });
            case "AddRemoveCredit":
                if (!int.TryParse(form["credit"], out int credit) || credit < 0)
                    return Fail("bad credit");
                if (form["cType"] == "1")
                    device.credits += credit;
                else if (credit > device.credits)
                    return Fail("not enough credits");
                else
                    device.credits -= credit;
                return Success(new JsonObject { ["credits"] = device.credits });
            case "SetWatermark":
                device.watermark = form["watermark"];
                return Success(new JsonObject { ["watermark"] = device.watermark });
            case "SetPurshase":
                JsonObject purchase = new JsonObject();
                foreach (string field in new[] { "orderid", "amount", "credits", "currency" })
                    purchase[field] = (string)form[field];
                device.purchases.Add(purchase);
                return Success(purchase.DeepClone());
            case "getNotification":
                return Success(new JsonArray(Unread()));
            case "MapNotification":
                device.read.Add(form["noti_id"]);
                return Success(new JsonObject { ["noti_id"] = (string)form["noti_id"], ["notification"] = Unread().Length });
            default:
                return Fail("unknown type");
        }
    }
}
