// Stand-in for the host POS program's plug-in API (Resto.Front.Api): only the types and members
// that the plug-in calls or implements.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// The host's services as a plug-in sees them; the host sets them before it loads a plug-in.
    /// </summary>
    public static class PluginContext
    {
        public static ILog Log { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IOperationService Operations { get; set; }
    }

    /// <summary>
    /// A plug-in's main class: the host constructs it on load and disposes it on unload.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Error(string message);
        void ErrorFormat(string format, params object[] args);
    }

    public interface INotificationService
    {
        IObservable<(IOrder order, IReadOnlyCollection<IPaymentItem> payments, IOperationService operationService, IViewManager viewManager)> BeforeDoCheque { get; }
        IObservable<(IOrder order, IOperationService operationService, IViewManager viewManager)> NavigatingToPaymentScreen { get; }
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public interface IOperationService
    {
        (Guid buttonId, IDisposable button) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            Action<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry) buttonState)> callback,
            string iconGeometry);
        IDisposable AddButtonToOrderEditScreen(string caption, Action<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, string iconGeometry);
        void UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool isChecked, bool isEnabled, string iconGeometry);
        /// <summary>
        /// Makes the processor's payment type known to the host; disposing the handle removes it.
        /// </summary>
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
        void AddOrderExternalData(string key, string value, bool isPublic, IOrder order, ICredentials credentials);
        void DeleteOrderExternalData(string key, IOrder order, ICredentials credentials);
        string TryGetOrderExternalDataByKey(IOrder order, string key);
        IOrder TryGetOrderById(Guid orderId);
        void ChangePaymentItemSum(decimal sum, decimal processedSum, decimal printedSum, IPaymentItem paymentItem, IOrder order, ICredentials credentials);
        void AddWarningMessage(string message, string source, TimeSpan duration);
        void AddErrorMessage(string message, string source, TimeSpan duration);
    }

    /// <summary>
    /// A payment system of a plug-in: the host calls these when a payment of its type is added and
    /// when the order is paid.
    /// </summary>
    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
        void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
    }
}

namespace Resto.Front.Api.Attributes
{
    /// <summary>
    /// The licence module a plug-in runs under; the stand-in host checks no licence.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
            ModuleId = moduleId;
        }

        public int ModuleId { get; }
    }
}

namespace Resto.Front.Api.Exceptions
{
    /// <summary>
    /// Thrown by a payment processor to make the host refuse the payment action.
    /// </summary>
    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string message) : base(message)
        {
        }
    }

    public class ExternalOperationFailedException : Exception
    {
        public ExternalOperationFailedException(string message) : base(message)
        {
        }
    }
}

namespace Resto.Front.Api.Extensions
{
    public static class OperationServiceExtensions
    {
        /// <summary>
        /// The credentials of the terminal's current user; the stand-in host checks none.
        /// </summary>
        public static ICredentials GetDefaultCredentials(this IOperationService operationService) => DefaultCredentials.Instance;

        private sealed class DefaultCredentials : ICredentials
        {
            public static readonly DefaultCredentials Instance = new();
        }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public enum EntityEventType
    {
        Created,
        Updated,
        Removed
    }

    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType)
        {
            Entity = entity;
            EventType = eventType;
        }

        public T Entity { get; }
        public EntityEventType EventType { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    using Resto.Front.Api.Data.Organization.Sections;

    public interface IOrder
    {
        Guid Id { get; }
        IReadOnlyList<ITable> Tables { get; }
        decimal ResultSum { get; }
        /// <summary>
        /// Where an order that came from outside the terminal came from; null for the terminal's own.
        /// </summary>
        string OriginName { get; }
    }

    public interface IPaymentItem
    {
        IPaymentType Type { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        string Name { get; }
    }

    public interface IPaymentDataContext
    {
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public interface IPointOfSale
    {
    }

    public interface IReceiptPrinter
    {
    }
}

namespace Resto.Front.Api.Data.Organization.Sections
{
    public interface ITable
    {
        Guid Id { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface IUser
    {
    }

    public interface ICredentials
    {
    }
}

namespace Resto.Front.Api.Data.View
{
    public interface IInputDialogResult
    {
    }

    public class StringInputDialogResult : IInputDialogResult
    {
        public StringInputDialogResult(string result)
        {
            Result = result;
        }

        public string Result { get; }
    }

    public class CardInputDialogResult : IInputDialogResult
    {
        public CardInputDialogResult(string fullCardTrack)
        {
            FullCardTrack = fullCardTrack;
        }

        public string FullCardTrack { get; }
    }

    public class BarcodeInputDialogResult : IInputDialogResult
    {
        public BarcodeInputDialogResult(string barcode)
        {
            Barcode = barcode;
        }

        public string Barcode { get; }
    }
}

namespace Resto.Front.Api.UI
{
    using Resto.Front.Api.Data.View;

    public interface IViewManager
    {
        void ShowOkPopup(string title, string message);
        /// <summary>
        /// Returns true for the first button and false for the second.
        /// </summary>
        bool ShowOkCancelPopup(string title, string message, string okButtonText, string cancelButtonText);
        IInputDialogResult ShowExtendedKeyboardDialog(string title, string initialText, bool enableCardSlider, int maxTextLength,
            bool capitalize, bool isMultiline, bool enableBarcode);
    }
}
