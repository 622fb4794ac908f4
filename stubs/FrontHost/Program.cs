// The start: plays the host POS program's part on the console. It makes the in-memory host,
// loads the plug-in as the host does, turns each typed cashier command into the host's events,
// and unloads the plug-in at quit.
using System;
using System.Globalization;
using System.IO;
using Resto.Front.Api;

var host = new InMemoryHost(Console.In, Console.Out, Path.Combine(AppContext.BaseDirectory, "FrontHost.log"));
var plugin = new Resto.Front.Api.SelmeLix.SelmeLix();
Console.WriteLine($"buttons: {host.Buttons.Count}, payment systems: {string.Join(", ", host.PaymentSystems.ConvertAll(p => p.PaymentSystemName))}");
Console.WriteLine("commands: order <table|-> <sum> [card] | orderbutton <order> | paymentscreen <order> | paybutton <order> | add <order> loyalty|cash | close <order> | quit");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    var order = words.Length > 1 && words[0] != "order" && int.TryParse(words[1], out var number) && number >= 1 && number <= host.Orders.Count
        ? host.Orders[number - 1] : null;
    switch (words[0])
    {
        case "order" when words.Length >= 3:
            host.CreateOrder(words[1] == "-" ? null : int.Parse(words[1]), decimal.Parse(words[2], CultureInfo.InvariantCulture), words.Length > 3 ? words[3] : null);
            break;
        case "orderbutton" when order != null:
            host.ClickOrderButton(order);
            break;
        case "paymentscreen" when order != null:
            host.NavigateToPaymentScreen(order);
            break;
        case "paybutton" when order != null:
            host.ClickPaymentButton(order);
            break;
        case "add" when order != null && words.Length == 3:
            host.AddPayment(order, words[2] == "loyalty" ? "Cydario Loyalty" : "Cash");
            break;
        case "close" when order != null:
            host.CloseOrder(order);
            break;
        default:
            Console.WriteLine("unknown command or order");
            break;
    }
}
plugin.Dispose();
Console.WriteLine($"unloaded; buttons: {host.Buttons.Count}, payment systems: {host.PaymentSystems.Count}");
