// Stand-in for the online store's server (the real one cannot be had): answers POST .../api/{Method} from a store kept in memory.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using OnlineStoreServer;

var json = new JsonSerializerOptions
{
    PropertyNameCaseInsensitive = true,
    NumberHandling = JsonNumberHandling.AllowReadingFromString,
    ReadCommentHandling = JsonCommentHandling.Skip,
    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
    Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
};
var store = new Store(JsonSerializer.Deserialize<StoreData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "store.json")), json));

var builder = WebApplication.CreateBuilder(args);
// warnings and errors only: the head's screen shares the terminal
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

// {anything}/api/{Method}; SetFavourite takes ADD or REM as a last segment (api/SetFavourite/ADD)
app.MapPost("/{**path}", async (HttpContext ctx, string path) =>
{
    var parts = (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
    int i = Array.FindLastIndex(parts, p => p.Equals("api", StringComparison.OrdinalIgnoreCase));
    if (i < 0 || i + 1 >= parts.Length) return Results.NotFound();
    string method = parts[i + 1].ToLowerInvariant();
    string action = i + 2 < parts.Length ? parts[i + 2] : null;
    string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();

    Req<T> R<T>() => string.IsNullOrWhiteSpace(body) ? new() : JsonSerializer.Deserialize<Req<T>>(body, json) ?? new();
    Res res;
    try
    {
        lock (store)
            res = method switch
            {
                "gettoken" => store.GetToken(),
                "getcontent" => store.GetContent(R<oscontent>().data),
                "getproductcategorylist" => store.GetCategories(),
                "getproducts" or "getproductslist" => store.GetProducts(R<ositeminfo>().data),
                "getfavouriteproductslist" => store.GetFavourites(R<ositeminfo>()),
                "setfavourite" => store.SetFavourite(R<ositeminfo>(), action),
                "getuserlogin" => store.Login(R<osauth_data>().data),
                "setuserregister" => store.Register(R<osclientinfo>().data),
                "getuserprofile" => store.GetProfile(R<osclientinfo>()),
                "setuserprofile" => store.SetProfile(R<osclientinfo>()),
                "setplaceorder" => store.PlaceOrder(R<oplacesorder>(), false),
                "setconfirmorder" => store.PlaceOrder(R<oplacesorder>(), true),
                "getsaleshistory" => store.History(R<osorder>()),
                "getsaleshistorydetail" => store.HistoryDetail(R<osorder>()),
                _ => null,
            };
    }
    catch (JsonException e)
    {
        return Results.BadRequest(e.Message);
    }
    return res == null ? Results.NotFound() : Results.Json(res, json);
});

app.Run();
