// Stand-in for the app's backend: the design, community and file routes that the scripts call,
// answered from a data folder (first argument; the rest go to the web host, such as --urls). The
// scripts reach it as their proxy, so the absolute-form requests keep the backend's own URLs.
using System.Text.Json;

var data = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
var builder = WebApplication.CreateBuilder(args.Skip(1).ToArray());
builder.Logging.ClearProviders();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var app = builder.Build();

JsonElement[] Designs() => JsonSerializer.Deserialize<JsonElement[]>(File.ReadAllText(Path.Combine(data, "designs.json")));
bool Same(JsonElement a, JsonElement b, string key) => a.GetProperty(key).ToString() == b.GetProperty(key).ToString();
IResult Serve(params string[] parts) {
	var path = Path.Combine([data, .. parts]);
	return File.Exists(path) ? Results.File(path) : Results.NotFound();
}

app.MapPost("/api/DesignService/getU3dFile", (JsonElement ids) => new {
	ResultStatus = "Success",
	Result = Designs().Where(d => Same(d, ids, "shopId") && Same(d, ids, "apartmentId")).Select(d => new { fileName = d.GetProperty("fileName").GetString() })
});
app.MapPost("/api/CommunityService/getCommunityName", (JsonElement ids) =>
	Designs().Where(d => Same(d, ids, "apartmentId"))
		.Select(d => (object)new { ResultStatus = "Success", Result = new { communityName = d.GetProperty("communityName").GetString() } })
		.FirstOrDefault() ?? new { ResultStatus = "NotFound" });
app.MapGet("/images/u3d/{fileName}", (string fileName) => Serve("u3d", fileName));
app.MapGet("/picture/tour/3d/{file}/{name}", (string file, string name) => Serve("tour", file, name));
app.Run();
