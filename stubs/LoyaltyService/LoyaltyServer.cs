// Stand-in for the loyalty service: answers the plug-in's POSTs to v1/loyalty/check-guest and
// v1/loyalty/send-transaction on a local HttpListener prefix, with the guests of guests.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace LoyaltyService;

public sealed record Guest(string Card, string Name, decimal Balance);

public sealed record Transaction(Guid OrderId, decimal Total, string Card);

public sealed class LoyaltyServer : IDisposable
{
    /// <summary>
    /// The access key that FrontHost's App.config gives the plug-in.
    /// </summary>
    public const string DefaultKey = "demo-api-key";

    private readonly HttpListener listener = new();
    private readonly string key;
    private readonly TextWriter output;

    public LoyaltyServer(string prefix, string key, TextWriter output)
    {
        listener.Prefixes.Add(prefix);
        this.key = key;
        this.output = output;
        var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "guests.json"));
        Guests = JsonSerializer.Deserialize<List<Guest>>(json, new JsonSerializerOptions(JsonSerializerDefaults.Web)).ToDictionary(g => g.Card);
    }

    public Dictionary<string, Guest> Guests { get; }
    public List<Transaction> Transactions { get; } = new();

    public void Start()
    {
        listener.Start();
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                Answer(context);
            }
        });
    }

    private void Answer(HttpListenerContext context)
    {
        var path = context.Request.Url.AbsolutePath;
        var body = context.Request.HttpMethod == "POST" ? JsonNode.Parse(context.Request.InputStream) : null;
        var (status, reply) = body is null ? (404, null)
            : (string)body["access_token"] != key ? (401, null)
            : path.EndsWith("/v1/loyalty/check-guest") ? (200, CheckGuest(body))
            : path.EndsWith("/v1/loyalty/send-transaction") ? (200, SendTransaction(body))
            : (404, null);
        context.Response.StatusCode = status;
        if (reply != null)
        {
            var bytes = Encoding.UTF8.GetBytes(reply.ToJsonString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes);
        }
        context.Response.Close();
    }

    /// <summary>
    /// An unknown card gets an empty body.
    /// </summary>
    private JsonObject CheckGuest(JsonNode body)
    {
        lock (Guests)
            return Guests.TryGetValue((string)body["qr_hash"], out var guest)
                ? new JsonObject { ["name"] = guest.Name, ["bucks_balance"] = guest.Balance }
                : null;
    }

    private JsonObject SendTransaction(JsonNode body)
    {
        var card = (string)body["qr_code"];
        bool known;
        lock (Guests)
            known = Guests.ContainsKey(card);
        if (!known)
            return new JsonObject { ["status"] = "unknown_card" };
        var transaction = new Transaction((Guid)body["order"]["Id"], (decimal)body["order"]["ResultSum"], card);
        lock (Transactions)
            Transactions.Add(transaction);
        output.WriteLine($"transaction: order {transaction.OrderId}, total {transaction.Total}, card {card}");
        return new JsonObject { ["status"] = "success" };
    }

    public void Dispose()
    {
        listener.Close();
    }
}
