/*
 * Exercises the loyalty plug-in end to end through the in-memory host: each test creates orders on
 * fresh tables, drives button clicks, payments and closings, and reads what the plug-in showed
 * from fixture.Act. The collection fixture keeps one host, one loyalty server and one plug-in
 * database for every test, so tests stay apart through new tables and orders. Tests that change
 * shared state, such as the API key, the guest list or the running server, put it back before they
 * end.
 */
using LoyaltyService;
using Resto.Front.Api;
using Resto.Front.Api.SelmeLix.DAL;
using Resto.Front.Api.SelmeLix.Properties;
using Xunit;
using static SelmeLix.Tests.PluginFixture;

namespace SelmeLix.Tests;

/// <summary>
/// Each job of the plug-in, then the rules and error paths they rest on, as the host and the
/// loyalty service see them. Cards and balances are those of the stand-in's guests.json.
/// </summary>
[Collection("plug-in")]
public class PluginTests
{
    /// <summary>
    /// Shared by every test in the "plug-in" collection, so a change made through it outlives the
    /// test unless that test undoes it.
    /// </summary>
    private readonly PluginFixture fixture;
    private readonly InMemoryHost host;

    public PluginTests(PluginFixture fixture)
    {
        this.fixture = fixture;
        host = fixture.Host;
    }

    [Fact]
    public void Loading_AddsOneButtonOnEachScreenAndRegistersThePaymentSystem()
    {
        // Assert.Single with a predicate needs exactly one match, so a second button on either
        // screen fails the test as surely as a missing one.
        Assert.Single(host.Buttons, b => b.OnPaymentScreen);
        Assert.Single(host.Buttons, b => !b.OnPaymentScreen);
        Assert.Equal(LoyaltyName, Assert.Single(host.PaymentSystems).PaymentSystemName);
    }

    [Fact]
    public void OrderButton_StoresTheCardAndShowsTheGuest()
    {
        var order = host.CreateOrder(fixture.NewTable(), 85);

        // The input is the scanned card followed by the menu choice "1". The Remove test picks "2"
        // from the same menu to detach the guest instead.
        var shown = fixture.Act("1111\n1\n", () => host.ClickOrderButton(order));

        Assert.Equal("1111", order.ExternalData["loyalty_card"]);
        Assert.Contains("Имя гостя: Анна Смирнова\nДоступно 120 баксов.", shown);
        // Linking from the order screen also checks the payment-screen button, because the card is
        // now stored for this order's table.
        Assert.True(fixture.PaymentButton.IsChecked);
    }

    [Fact]
    public void PaymentButton_LinksTheGuest_AndItsCheckedStateFollowsTheTable()
    {
        var order = host.CreateOrder(fixture.NewTable(), 85);
        var other = host.CreateOrder(fixture.NewTable(), 10);

        fixture.Act("2222\n1\n", () => host.ClickPaymentButton(order));
        Assert.True(fixture.PaymentButton.IsChecked);

        // The checked state is worked out again on each navigation from the shown order's table:
        // the other order has no card, so it is unchecked, and going back turns it on again.
        host.NavigateToPaymentScreen(other);
        Assert.False(fixture.PaymentButton.IsChecked);
        host.NavigateToPaymentScreen(order);
        Assert.True(fixture.PaymentButton.IsChecked);

        // An order with a null table has nothing to link to. The click must not end in an ERROR
        // line, and the button stays unchecked.
        var noTable = fixture.Act("", () =>
        {
            var delivery = host.CreateOrder(null, 10);
            host.NavigateToPaymentScreen(delivery);
            host.ClickPaymentButton(delivery);
        });
        Assert.DoesNotContain("ERROR", noTable);
        Assert.False(fixture.PaymentButton.IsChecked);
    }

    [Fact]
    public void NewOrderWithAStoredCard_GetsItsGuestByItself()
    {
        // The third argument stores the card on the new order, so adding the loyalty payment finds
        // the guest with no click.
        var order = host.CreateOrder(fixture.NewTable(), 85, "3333");

        var shown = fixture.Act("", () => host.AddPayment(order, LoyaltyName));

        Assert.Contains("Olga Ivanova", shown);
    }

    [Fact]
    public void LoyaltyPayment_IsTheSmallerOfBalanceAndOrderTotal()
    {
        var poor = host.CreateOrder(fixture.NewTable(), 85, "2222");
        var rich = host.CreateOrder(fixture.NewTable(), 85, "1111");

        // The guest on card 2222 has 40 and the order costs 85, so the payment is min(40, 85) =
        // 40. Card 1111 holds 120, so its order pays the full 85. Only the first call's output is
        // captured.
        var shown = fixture.Act("", () => host.AddPayment(poor, LoyaltyName));
        host.AddPayment(rich, LoyaltyName);

        Assert.Equal(40, Assert.Single(poor.Payments).Sum);
        Assert.Equal(85, Assert.Single(rich.Payments).Sum);
        Assert.Contains("Иван Петров\nДоступно 40 баксов.", shown);
    }

    [Fact]
    public void PaidOrder_IsRecordedOnce_AndTheGuestUnlinked()
    {
        var order = host.CreateOrder(fixture.NewTable(), 30, "1111");
        host.AddPayment(order, LoyaltyName);

        host.CloseOrder(order);

        Assert.True(order.IsClosed);
        // The server's Transactions list is read under its lock. The predicate must match exactly
        // one record for this order, carrying the sum 30 and the card.
        lock (fixture.Loyalty.Transactions)
            Assert.Equal(new Transaction(order.Id, 30, "1111"), Assert.Single(fixture.Loyalty.Transactions, t => t.OrderId == order.Id));
        // Closing the order unlinks the guest, so coming back to the order leaves the button
        // unchecked.
        host.NavigateToPaymentScreen(order);
        Assert.False(fixture.PaymentButton.IsChecked);
    }

    [Fact]
    public void CashCheque_IsReportedOnlyWithALinkedGuest()
    {
        var withGuest = host.CreateOrder(fixture.NewTable(), 50, "2222");
        var withoutGuest = host.CreateOrder(fixture.NewTable(), 50);
        foreach (var order in new[] { withGuest, withoutGuest })
        {
            // Both orders are paid in cash only. The order with a stored card is still reported to
            // the loyalty service, and the other is not.
            host.AddPayment(order, "Cash");
            host.CloseOrder(order);
            Assert.True(order.IsClosed);
        }

        Assert.True(fixture.Recorded(withGuest));
        Assert.False(fixture.Recorded(withoutGuest));
    }

    [Fact]
    public void UnsentReport_IsStoredAndResent_WhileAReportForAnUnknownOrderStaysPending()
    {
        var order = host.CreateOrder(fixture.NewTable(), 60, "3333");
        host.AddPayment(order, LoyaltyName);
        var unknown = Guid.NewGuid();
        // Writes a pending row for an order the service never saw straight into the plug-in
        // database, so the resend loop has to deal with it too.
        using (var db = new PluginDbContext())
        {
            db.Transations.Add(new() { OrderId = unknown, QRHash = "3333", CreatedAt = DateTime.UtcNow });
            db.SaveChanges();
        }

        // With the server stopped, the report cannot be sent. The close still succeeds with a
        // 15-second warning, and the row stays stored until the server is back.
        fixture.Loyalty.Dispose();
        var shown = fixture.Act("", () => host.CloseOrder(order));
        fixture.StartLoyalty();

        Assert.True(order.IsClosed);
        Assert.Contains("WARNING (Cydario Loyalty, 15 s): Нет связи с системой лояльности.", shown);
        // Polls until the order's row is sent, succeeded and has a try time, while the unknown
        // order's row was tried but is still unsent. A failed resend keeps a row pending rather
        // than dropping it.
        var resent = fixture.Act("", () => WaitUntil(() =>
        {
            using var db = new PluginDbContext();
            var sent = db.Transations.Single(t => t.OrderId == order.Id);
            var pending = db.Transations.Single(t => t.OrderId == unknown);
            return sent.IsSent && sent.IsSuccess && sent.LastTryAt != null && !pending.IsSent && pending.LastTryAt != null;
        }));
        Assert.True(fixture.Recorded(order));
        Assert.DoesNotContain("Отправка данных о транзакции не удалась", resent);
    }

    [Fact]
    public void Scan_OfAnUnknownCardEndsInGuestNotFound_AndAnEmptyOneStoresNothing()
    {
        var order = host.CreateOrder(fixture.NewTable(), 20);

        // An empty scan stores nothing and opens no popup, while an unknown card number ends in
        // the guest-not-found error.
        var empty = fixture.Act("\n", () => host.ClickOrderButton(order));
        Assert.Empty(order.ExternalData);
        Assert.DoesNotContain("POPUP", empty);

        var unknown = fixture.Act("9999\n", () => host.ClickOrderButton(order));
        Assert.Contains("ERROR: Гость не найден", unknown);
    }

    [Fact]
    public void Remove_DetachesCardAndGuest_ButNotFromAnOrderWithAnOrigin()
    {
        var order = host.CreateOrder(fixture.NewTable(), 20, "1111");
        var delivery = host.CreateOrder(fixture.NewTable(), 20, "1111", "Delivery");

        // Choice "2" detaches the card. An order with an origin, here "Delivery", is refused with
        // a popup and keeps its card. After detaching, a loyalty payment adds nothing.
        fixture.Act("2\n", () => host.ClickOrderButton(order));
        var denied = fixture.Act("2\n", () => host.ClickOrderButton(delivery));

        Assert.Empty(order.ExternalData);
        Assert.Contains("POPUP Ошибка!: Плагин не дает снять чек с оплатой бакcами.\nУдалите оплату бакcами", denied);
        Assert.Equal("1111", delivery.ExternalData["loyalty_card"]);
        host.AddPayment(order, LoyaltyName);
        Assert.Empty(order.Payments);
    }

    [Fact]
    public void WrongKey_IsRefusedWithANon2xxAnswer()
    {
        var order = host.CreateOrder(fixture.NewTable(), 20);
        // Settings.Default is shared, so the finally block restores the key even when the
        // assertion fails.
        Settings.Default["APIKey"] = "wrong-key";
        try
        {
            var shown = fixture.Act("1111\n", () => host.ClickOrderButton(order));
            Assert.Contains("ERROR: Ответ содержит ошибку", shown);
        }
        finally
        {
            Settings.Default["APIKey"] = LoyaltyServer.DefaultKey;
        }
    }

    [Fact]
    public void StatusOtherThanSuccess_AbortsThePayment()
    {
        var order = host.CreateOrder(fixture.NewTable(), 20, "4444");
        host.AddPayment(order, LoyaltyName);
        Guest guest;
        // The guest is removed after the payment is added, so the close meets a status other than
        // success. The finally block puts the guest back for later tests.
        lock (fixture.Loyalty.Guests)
            fixture.Loyalty.Guests.Remove("4444", out guest);
        try
        {
            var shown = fixture.Act("", () => host.CloseOrder(order));
            Assert.Contains("ERROR: Не удалось оплатить заказ бакcами", shown);
        }
        finally
        {
            lock (fixture.Loyalty.Guests)
                fixture.Loyalty.Guests.Add("4444", guest);
        }
        // The aborted payment leaves the order open and stores no transaction row for it.
        Assert.False(order.IsClosed);
        using var db = new PluginDbContext();
        Assert.False(db.Transations.Any(t => t.OrderId == order.Id));
    }

    [Fact]
    public void LoyaltyPayment_IsRefusedForAnOrderWithoutTableOrGuest()
    {
        // One order has no table and the other has a table but no card; both refuse the loyalty
        // payment and keep no payment.
        foreach (var order in new[] { host.CreateOrder(null, 10), host.CreateOrder(fixture.NewTable(), 10) })
        {
            var shown = fixture.Act("", () => host.AddPayment(order, LoyaltyName));
            Assert.Contains("ERROR: Не удалось выполнить запрос. Гость не определен", shown);
            Assert.Empty(order.Payments);
        }
    }

    [Fact]
    public void Log_MasksTheAccessToken()
    {
        // Creating an order with a stored card makes a request that is logged. The log must show
        // the token masked and never contain the key.
        host.CreateOrder(fixture.NewTable(), 10, "2222");

        var log = File.ReadAllText(fixture.LogPath);

        Assert.Contains("\"access_token\":\"***\"", log);
        Assert.DoesNotContain(LoyaltyServer.DefaultKey, log);
    }
}
