// Stand-ins for the hosts the API reaches and that can't be had on this machine (not the real services):
// - SQL Server: a TDS listener (TdsServer.cs) that runs the called stored procedures on SQLite (Procedures.cs);
// - the ORCID import service (POST /orcid) and the DOI metadata service (GET /doi/{doi}), answering from data/.
// Settings: --urls (HTTP, default http://127.0.0.1:5081), --TdsPort (default 14333), --Database (SQLite file).
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:5081");
var app = builder.Build();

var procedures = new Procedures(app.Configuration["Database"] ?? "standin.db");
_ = new TdsServer(procedures).RunAsync(app.Configuration.GetValue("TdsPort", 14333), app.Lifetime.ApplicationStopping);

JsonObject Load(string name) =>
    JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", name))).AsObject();
var orcidRecords = Load("orcid.json");
var doiRecords = Load("doi.json");

app.MapPost("/orcid", (JsonObject body) =>
{
    var ids = body["orcidIds"]?.AsArray().Select(id => (string)id).ToList() ?? new List<string>();
    if (ids.Count == 0 || ids.Any(id => !orcidRecords.ContainsKey(id)))
        return Results.NotFound();
    return Results.Json(new JsonArray(ids.Select(id => orcidRecords[id].DeepClone()).ToArray()));
});

app.MapGet("/doi/{**doi}", (string doi) =>
    doiRecords.TryGetPropertyValue(doi, out var record) ? Results.Json(record) : Results.NotFound());

app.Run();
