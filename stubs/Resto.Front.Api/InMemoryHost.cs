// Stand-in for the host POS program: a plain in-memory host that keeps orders, buttons, external
// data and payment systems, raises the host's notifications for the cashier's actions, shows
// messages on a text writer, answers dialogs from a text reader and writes the log to a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public sealed class InMemoryHost : ILog, INotificationService, IOperationService, IViewManager
    {
        /// <summary>
        /// The external data key under which an order created with a card carries it.
        /// </summary>
        public const string LoyaltyCardKey = "loyalty_card";

        private readonly object sync = new();
        private readonly string logPath;
        private readonly Dictionary<int, Table> tables = new();
        private readonly Subject<(IOrder, IReadOnlyCollection<IPaymentItem>, IOperationService, IViewManager)> beforeDoCheque = new();
        private readonly Subject<(IOrder, IOperationService, IViewManager)> navigatingToPaymentScreen = new();
        private readonly Subject<EntityChangedEventArgs<IOrder>> orderChanged = new();

        public InMemoryHost(TextReader input, TextWriter output, string logPath)
        {
            Input = input;
            Output = TextWriter.Synchronized(output);
            this.logPath = logPath;
            PluginContext.Log = this;
            PluginContext.Notifications = this;
            PluginContext.Operations = this;
        }

        public TextReader Input { get; set; }
        public TextWriter Output { get; }
        public List<Order> Orders { get; } = new();
        public List<Button> Buttons { get; } = new();
        public List<IPaymentProcessor> PaymentSystems { get; } = new();

        #region Cashier actions

        public Order CreateOrder(int? table, decimal sum, string card = null, string originName = null)
        {
            var order = new Order(Orders.Count + 1, table is null ? new List<ITable>() : new List<ITable> { GetTable(table.Value) }, sum, originName);
            if (card != null)
                order.ExternalData[LoyaltyCardKey] = card;
            lock (sync)
                Orders.Add(order);
            Output.WriteLine($"order {order.Number}: table {table?.ToString() ?? "none"}, sum {sum}");
            Perform(() => orderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order, EntityEventType.Created)));
            return order;
        }

        public void ClickOrderButton(Order order)
        {
            foreach (var button in Buttons.Where(b => !b.OnPaymentScreen).ToList())
                Perform(() => button.Click(order));
        }

        public void NavigateToPaymentScreen(Order order)
        {
            Perform(() => navigatingToPaymentScreen.OnNext((order, this, this)));
        }

        public void ClickPaymentButton(Order order)
        {
            foreach (var button in Buttons.Where(b => b.OnPaymentScreen).ToList())
                Perform(() => button.Click(order));
        }

        /// <summary>
        /// A registered payment system's type calls its OnPaymentAdded; any other type is cash.
        /// </summary>
        public void AddPayment(Order order, string typeName)
        {
            var system = FindPaymentSystem(typeName);
            var item = new PaymentItem(system?.PaymentSystemName ?? "Cash", order.ResultSum - order.Payments.Sum(p => p.Sum));
            order.Payments.Add(item);
            if (system != null && !Perform(() => system.OnPaymentAdded(order, item, null, this, null, this, null)))
            {
                order.Payments.Remove(item);
                return;
            }
            Output.WriteLine($"order {order.Number}: payment {item.Type.Name} {item.Sum}");
        }

        /// <summary>
        /// Pays each payment of a registered system, then prints the cheque; any refusal keeps the
        /// order open.
        /// </summary>
        public void CloseOrder(Order order)
        {
            Perform(() =>
            {
                foreach (var item in order.Payments)
                    FindPaymentSystem(item.Type.Name)?.Pay(item.Sum, order, item, Guid.NewGuid(), null, null, this, null, this, null);
                beforeDoCheque.OnNext((order, order.Payments.ToList(), this, this));
                order.IsClosed = true;
                Output.WriteLine($"order {order.Number}: closed");
            });
        }

        private bool Perform(Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Output.WriteLine($"ERROR: {e.Message}");
                Info(e.ToString());
                return false;
            }
        }

        private IPaymentProcessor FindPaymentSystem(string name)
        {
            lock (sync)
                return PaymentSystems.FirstOrDefault(p => p.PaymentSystemName == name);
        }

        private Table GetTable(int number)
        {
            if (!tables.TryGetValue(number, out var table))
                tables[number] = table = new Table(number);
            return table;
        }

        #endregion

        #region ILog

        public void Info(string message) => WriteLog("INFO", message);

        public void Error(string message) => WriteLog("ERROR", message);

        public void ErrorFormat(string format, params object[] args) => WriteLog("ERROR", string.Format(format, args));

        private void WriteLog(string level, string message)
        {
            lock (sync)
                File.AppendAllText(logPath, $"{DateTime.Now:O} {level} {message}{Environment.NewLine}");
        }

        #endregion

        #region INotificationService

        public IObservable<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque => beforeDoCheque;

        public IObservable<(IOrder order, IOperationService operationService, IViewManager viewManager)> NavigatingToPaymentScreen => navigatingToPaymentScreen;

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => orderChanged;

        #endregion

        #region IOperationService

        /// <summary>
        /// The isEnabled argument is ignored here, so ClickPaymentButton clicks the button even
        /// when it was created disabled; the real host does not let the cashier press a disabled
        /// button.
        /// </summary>
        public (Guid buttonId, IDisposable button) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            Action<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry) buttonState)> callback,
            string iconGeometry)
        {
            var button = new Button(caption, true, isChecked);
            button.Click = order => callback((order, this, this, (button.Id, button.Caption, button.IsChecked, iconGeometry)));
            return (button.Id, AddButton(button));
        }

        public IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry)
        {
            return AddButton(new Button(caption, false, false) { Click = order => callback((order, this, this)) });
        }

        private IDisposable AddButton(Button button)
        {
            lock (sync)
                Buttons.Add(button);
            return Disposable.Create(() => { lock (sync) Buttons.Remove(button); });
        }

        /// <summary>
        /// The isEnabled and iconGeometry arguments are ignored here, while the real host applies
        /// them to the button it shows.
        /// </summary>
        public void UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool isChecked, bool isEnabled, string iconGeometry)
        {
            var button = Buttons.Single(b => b.Id == buttonId);
            button.Caption = caption;
            button.IsChecked = isChecked;
            Output.WriteLine($"payment-screen button \"{caption}\": {(isChecked ? "checked" : "unchecked")}");
        }

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            lock (sync)
                PaymentSystems.Add(paymentProcessor);
            return Disposable.Create(() => { lock (sync) PaymentSystems.Remove(paymentProcessor); });
        }

        public void AddOrderExternalData(string key, string value, bool isPublic, IOrder order, ICredentials credentials)
        {
            ((Order)order).ExternalData[key] = value;
        }

        public void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials)
        {
            ((Order)order).ExternalData.Remove(key);
        }

        public string TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            return ((Order)order).ExternalData.TryGetValue(key, out var value) ? value : null;
        }

        public IOrder TryGetOrderById(Guid orderId)
        {
            lock (sync)
                return Orders.FirstOrDefault(o => o.Id == orderId);
        }

        public void ChangePaymentItemSum(decimal sum, decimal processedSum, decimal printedSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials)
        {
            ((PaymentItem)paymentItem).Sum = sum;
        }

        /// <summary>
        /// The duration is only printed here; the real host keeps the message on the terminal's
        /// screen for that time.
        /// </summary>
        public void AddWarningMessage(string message, string source, TimeSpan duration)
        {
            Output.WriteLine($"WARNING ({source}, {duration.TotalSeconds} s): {message}");
        }

        public void AddErrorMessage(string message, string source, TimeSpan duration)
        {
            Output.WriteLine($"ERROR ({source}, {duration.TotalSeconds} s): {message}");
        }

        #endregion

        #region IViewManager

        public void ShowOkPopup(string title, string message)
        {
            Output.WriteLine($"POPUP {title}: {message}");
        }

        /// <summary>
        /// Any line but 2 picks the first button here, and so do an empty line and the end of
        /// input; the real view manager waits for the cashier to press one.
        /// </summary>
        public bool ShowOkCancelPopup(string title, string message, string okButtonText, string cancelButtonText)
        {
            Output.WriteLine($"POPUP {title}: {message} [1: {okButtonText}, 2: {cancelButtonText}]");
            return Input.ReadLine()?.Trim() != "2";
        }

        /// <summary>
        /// The card slider and barcode flags are ignored here: a reply is always a string result,
        /// or null at the end of input. The real dialog can also return a card or barcode result
        /// when those are enabled.
        /// </summary>
        public IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool enableCardSlider, int maxTextLength,
            bool capitalize, bool isMultiline, bool enableBarcode)
        {
            Output.WriteLine($"DIALOG {title}");
            var line = Input.ReadLine();
            return line is null ? null : new StringInputDialogResult(line.Trim());
        }

        #endregion
    }

    public sealed class Button
    {
        public Button(string caption, bool onPaymentScreen, bool isChecked)
        {
            Caption = caption;
            OnPaymentScreen = onPaymentScreen;
            IsChecked = isChecked;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public string Caption { get; set; }
        public bool OnPaymentScreen { get; }
        public bool IsChecked { get; set; }
        public Action<Order> Click { get; set; }
    }

    public sealed class Table : ITable
    {
        public Table(int number)
        {
            Number = number;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; }
    }

    public sealed class Order : IOrder
    {
        public Order(int number, IReadOnlyList<ITable> tables, decimal resultSum, string originName)
        {
            Number = number;
            Tables = tables;
            ResultSum = resultSum;
            OriginName = originName;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public int Number { get; }
        public IReadOnlyList<ITable> Tables { get; }
        public decimal ResultSum { get; }
        public string OriginName { get; }
        public List<PaymentItem> Payments { get; } = new();
        public Dictionary<string, string> ExternalData { get; } = new();
        public bool IsClosed { get; set; }
    }

    public sealed class PaymentItem : IPaymentItem
    {
        public PaymentItem(string typeName, decimal sum)
        {
            Type = new PaymentType(typeName);
            Sum = sum;
        }

        public IPaymentType Type { get; }
        public decimal Sum { get; set; }
    }

    public sealed class PaymentType : IPaymentType
    {
        public PaymentType(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
