/*
 * Acts as a loyalty payment type for the front-office plugin API and reports paid orders to the
 * loyalty service through ICydarioApi. Pay and the BeforeDoCheque callback both resolve the guest
 * from the order's first table via IGuestInfoManager, then call SendPaymentData. SendPaymentData
 * builds the request with IRequestFactory, sends it, and removes the guest entry for that table on
 * success. When the service cannot be reached the call does not fail: a warning is shown and an
 * unsent Transation row is stored through PluginDbContext. OnPaymentAdded caps the added payment
 * at the guest's balance, and the cheque subscription lasts from construction until Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using Resto.Front.Api.SelmeLix.DAL;
using Resto.Front.Api.SelmeLix.DAL.Models;
using Resto.Front.Api.SelmeLix.Extensions;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.SelmeLix.Services.GuestInfo;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;
using static System.Tuple;
using static Resto.Front.Api.SelmeLix.Resources.Language;

namespace Resto.Front.Api.SelmeLix.PaymentProcessor
{
    /// <summary>
    /// Only Pay, OnPaymentAdded and the cheque callback do work; the members in the region at the
    /// end are empty or throw NotSupportedException.
    /// </summary>
    internal class CydarioPaymentProcessor : IPaymentProcessor, IDisposable
    {
        public string PaymentSystemKey => "CydarioLoyalty";

        public string PaymentSystemName => "Cydario Loyalty";

        private readonly IGuestInfoManager _guestInfoManager;
        private readonly ICydarioApi _cydarioApi;
        private readonly IRequestFactory _requestFactory;
        /// <summary>
        /// Kept only so Dispose can end the BeforeDoCheque subscription made in the constructor.
        /// </summary>
        private readonly IDisposable _beforeDoChequeSubscription;

        public CydarioPaymentProcessor(IGuestInfoManager guestInfoManager,
            ICydarioApi cydarioApi,
            IRequestFactory requestFactory)
        {
            _guestInfoManager = guestInfoManager;
            _cydarioApi = cydarioApi;
            _requestFactory = requestFactory;

            // Every cheque passes through BeforeDoChequeCallback until Dispose ends this subscription.
            _beforeDoChequeSubscription = PluginContext.Notifications.BeforeDoCheque.Subscribe(BeforeDoChequeCallback);
        }

        public void Dispose()
        {
            _beforeDoChequeSubscription.Dispose();
        }

        /// <summary>
        /// Always false, so silent payment is not offered; PaySilently throws
        /// NotSupportedException.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context)
        {
            return false;
        }

        /// <summary>
        /// Throws PaymentActionFailedException with UndefinedGuest if the order has no table or no
        /// guest is registered for its first table; a refused transaction also surfaces as
        /// PaymentActionFailedException from SendPaymentData.
        /// </summary>
        public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            PluginContext.Log.StartMethod(nameof(Pay));

            var guestInfo = GetGuestInfo(order);
            SendPaymentData(order, guestInfo);

            PluginContext.Log.FinishMethod(nameof(Pay));
        }

        /// <summary>
        /// A reply whose status is not "success" throws PaymentActionFailedException, which is not
        /// caught here and leaves the guest entry in place. Only ExternalOperationFailedException,
        /// which CydarioApi raises for transport errors and non-success HTTP codes, is handled
        /// below, and after that the method returns normally.
        /// </summary>
        private void SendPaymentData(IOrder order, GuestData guestInfo)
        {
            var request = _requestFactory.GetTransactionRequest(order, guestInfo.QrHash);

            try
            {
                var result = _cydarioApi.SendTransaction(request);
                if (!result.IsSuccess)
                {
                    throw new PaymentActionFailedException(PaymentFailed);
                }

                // Reached only after a confirmed send; on the offline path below the guest entry
                // for the table stays in place.
                _guestInfoManager.RemoveGuest(GetFirstTable(order));
            }
            catch (ExternalOperationFailedException)
            {
                // The exception is swallowed after this warning, so the payment or cheque goes on
                // instead of failing.
                PluginContext.Operations.AddWarningMessage(NetworkFailed, PaymentSystemName,
                    TimeSpan.FromSeconds(15));

                using (var context = new PluginDbContext())
                {
                    // Both flags start false to mark the row as not yet delivered; the order id,
                    // QR hash and UTC time are stored, not the order itself.
                    var transactionData = new Transation
                    {
                        OrderId = order.Id,
                        QRHash = guestInfo.QrHash,
                        CreatedAt = DateTime.UtcNow,
                        IsSent = false,
                        IsSuccess = false
                    };

                    context.Transations.Add(transactionData);
                    context.SaveChanges();
                }		         
            }
        }

        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            PluginContext.Log.StartMethod(nameof(OnPaymentAdded));

            // Корректируем значение суммы оплаты бакcами, если она превышает сумму по счёту
            var guestInfo = GetGuestInfo(order);
            // Example: balance 500 and order total 320 give 320; balance 200 and total 320 give
            // 200.
            var sum = Math.Min(guestInfo.Info.BucksBalance, order.ResultSum);
            // The same capped value goes into all three sum arguments, and the change uses the
            // operation service's default credentials rather than the cashier passed in.
            operationService.ChangePaymentItemSum(sum, sum, sum, paymentItem, order, operationService.GetDefaultCredentials());

            // The popup shows the full balance, not the capped sum just applied.
            viewManager.ShowOkPopup(GuestInfoTitle, string.Format(GuestInfoText, guestInfo.Info.Name, guestInfo.Info.BucksBalance));

            PluginContext.Log.FinishMethod(nameof(OnPaymentAdded));
        }

        /// <summary>
        /// Both failure cases throw the same UndefinedGuest message; BeforeDoChequeCallback catches
        /// this exception to skip orders without a guest.
        /// </summary>
        private GuestData GetGuestInfo(IOrder order)
        {
            PluginContext.Log.StartMethod(nameof(GetGuestInfo));

            // Checked first because GetFirstTable reads the Id of the first table directly.
            if (!order.Tables.Any())
            {
                throw new PaymentActionFailedException(UndefinedGuest);
            }

            var table = GetFirstTable(order);
            var guestInfo = _guestInfoManager.GetGuestInfo(table);
            if (guestInfo == null)
            {
                throw new PaymentActionFailedException(UndefinedGuest);
            }

            PluginContext.Log.FinishMethod(nameof(GetGuestInfo));
            return guestInfo;
        }

        private static Guid GetFirstTable(IOrder order)
        {
            // Only the first table counts; an order spread over several tables is matched to the
            // guest of whichever table comes first in order.Tables.
            return order.Tables.FirstOrDefault().Id;
        }

        /// <summary>
        /// Runs for every cheque while subscribed. Orders already holding a payment of this type
        /// are skipped, and orders without a resolvable guest end without contacting the service.
        /// For the rest the transaction is sent the same way Pay sends it.
        /// </summary>
        private void BeforeDoChequeCallback((IOrder order,
            IReadOnlyCollection<IPaymentItem> payments,
            IOperationService operationService,
            IViewManager viewManager) actionArgs)
        {
            PluginContext.Log.StartMethod(nameof(BeforeDoChequeCallback));

            // Matched on a type name equal to PaymentSystemName; such orders are left to Pay.
            var hasLoyaltyPayment = actionArgs.payments.Any(p => p.Type.Name == PaymentSystemName);
            if (hasLoyaltyPayment)
            {
                return;
            }

            GuestData guestInfo = null;
            var order = actionArgs.order;
            try
            {
                guestInfo = GetGuestInfo(order);
            }
            catch (PaymentActionFailedException)
            {
                PluginContext.Log.Info("Guest not specified");
                PluginContext.Log.FinishMethod(nameof(BeforeDoChequeCallback));
                return;
            }

            // Unlike the guest lookup, a PaymentActionFailedException from a refused transaction
            // is not caught here and propagates out of the callback.
            SendPaymentData(order, guestInfo);
            PluginContext.Log.FinishMethod(nameof(BeforeDoChequeCallback));
        }

        #region Not used methods
		
        /// <summary>
        /// Empty: no data is collected before payment, and deleting a payment makes no call to the
        /// service.
        /// </summary>
        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }

        public void OnPaymentDeleting(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }

        /// <summary>
        /// Emergency cancel, silent payment, returns and preliminary editing all throw
        /// NotSupportedException; nothing here reverses a transaction already sent.
        /// </summary>
        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale,
            IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IPaymentDataContext context)
        {
            throw new NotSupportedException();
        }

        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier,
            IReceiptPrinter printer, IViewManager viewManager)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
