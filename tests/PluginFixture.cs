using System.Net;
using System.Net.Sockets;
using LoyaltyService;
using Resto.Front.Api;
using Resto.Front.Api.SelmeLix.Properties;
using Xunit;

namespace SelmeLix.Tests;

/// <summary>
/// Loads the plug-in once, as the host does, into the in-memory host, with the loyalty stand-in
/// on a free local port. The plug-in's container is process-wide, so every test shares this load.
/// </summary>
public sealed class PluginFixture : IDisposable
{
    public const string LoyaltyName = "Cydario Loyalty";
    private readonly StringWriter output = new();
    private readonly Resto.Front.Api.SelmeLix.SelmeLix plugin;
    private int lastTable = 100;

    public PluginFixture()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Prefix = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        StartLoyalty();
        Settings.Default["BaseUrl"] = Prefix + "v1/loyalty";
        Settings.Default["APIKey"] = LoyaltyServer.DefaultKey;
        Settings.Default["SendTransactionRetryTimeout"] = TimeSpan.FromMilliseconds(200);
        LogPath = Path.Combine(AppContext.BaseDirectory, "tests.log");
        File.Delete(LogPath);
        File.Delete(Path.Combine(AppContext.BaseDirectory, "SelmeLix.db"));
        Host = new InMemoryHost(TextReader.Null, output, LogPath);
        plugin = new Resto.Front.Api.SelmeLix.SelmeLix();
    }

    public string Prefix { get; }
    public string LogPath { get; }
    public InMemoryHost Host { get; }
    public LoyaltyServer Loyalty { get; private set; }

    public void StartLoyalty()
    {
        Loyalty = new LoyaltyServer(Prefix, LoyaltyServer.DefaultKey, TextWriter.Null);
        Loyalty.Start();
    }

    public int NewTable() => Interlocked.Increment(ref lastTable);

    public Button PaymentButton => Host.Buttons.Single(b => b.OnPaymentScreen);

    /// <summary>
    /// Runs a cashier action with the dialogs' answers, one a line, and returns what the host
    /// showed meanwhile.
    /// </summary>
    public string Act(string answers, Action action)
    {
        Host.Input = new StringReader(answers);
        int mark;
        lock (Host.Output)
            mark = output.GetStringBuilder().Length;
        action();
        lock (Host.Output)
            return output.GetStringBuilder().ToString(mark, output.GetStringBuilder().Length - mark);
    }

    public bool Recorded(Order order)
    {
        lock (Loyalty.Transactions)
            return Loyalty.Transactions.Any(t => t.OrderId == order.Id);
    }

    public static void WaitUntil(Func<bool> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(20);
        while (!condition() && DateTime.UtcNow < deadline)
            Thread.Sleep(50);
        Assert.True(condition());
    }

    /// <summary>
    /// Unloading is the last step of the one load, so it is checked here: a failure fails the run.
    /// </summary>
    public void Dispose()
    {
        plugin.Dispose();
        Loyalty.Dispose();
        Assert.Empty(Host.Buttons);
        Assert.Empty(Host.PaymentSystems);
    }
}

[CollectionDefinition("plug-in")]
public class PluginCollection : ICollectionFixture<PluginFixture>
{
}
