/*
 * Adds a guest button to the payment screen and another to the order edit screen. A click on
 * either button, or the creation of an order, runs UpdateGuestInfo. That method takes the table
 * id, reads the QR from the order's external data or asks staff to scan it, and stores what was
 * scanned. It then finds the guest in the cache or through the API and shows the guest's details.
 * Declining the popup clears the stored QR and evicts the guest. Each pass ends by setting the
 * payment button's checked state to whether the table has a cached guest. The host creates this
 * object at start; Dispose removes the buttons and subscriptions.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Resto.Front.Api.SelmeLix.Extensions;
using Resto.Front.Api.SelmeLix.Resources;
using Resto.Front.Api.SelmeLix.Services.GuestInfo;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.View;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.SelmeLix.Services.InfoButton;
internal sealed class InfoButton : IHostedService, IDisposable
{
    /// <summary>
    /// Item1 is the button id, used later to update the button's checked state; Item2 removes the
    /// button when disposed.
    /// </summary>
    private readonly (Guid, IDisposable) _paymentScreenButton;
    private readonly IDisposable _orderScreenButton;
    readonly CompositeDisposable subscriptions = new();
    private readonly IGuestInfoManager _guestInfoManager;

    #region Styles
    /// <summary>
    /// This path data is passed unchanged to every button create and update, so the icon stays the
    /// same.
    /// </summary>
    private const string IconGeomery =
    "M11 19H6.2C5.0799 19 4.51984 19 4.09202 18.782C3.71569 18.5903 3.40973 18.2843 3.21799 17.908C3 17.4802 3 16.9201 3 15.8V8.2C3 7.0799 3 6.51984 3.21799 6.09202C3.40973 5.71569 3.71569 5.40973 4.09202 5.21799C4.51984 5 5.0799 5 6.2 5H17.8C18.9201 5 19.4802 5 19.908 5.21799C20.2843 5.40973 20.5903 5.71569 20.782 6.09202C21 6.51984 21 7.0799 21 8.2V13M3 9H21M21 19.0008L15 19M21 19.0008L19 17M21 19.0008L19 21";
    #endregion

    public InfoButton(IGuestInfoManager guestInfoManager)
    {
        // Both buttons are created in the constructor, so they appear as soon as the host starts.
        _paymentScreenButton = PluginContext.Operations.AddButtonToPaymentScreen(Language.BtnLabel, false, true, OnPaymentButtonClick, IconGeomery);
        _orderScreenButton = PluginContext.Operations.AddButtonToOrderEditScreen(Language.BtnLabel, OnOrderButtonClick, IconGeomery);
        _guestInfoManager = guestInfoManager;
        Register();
    }

    private IDisposable Register()
    {
        subscriptions.Add(_paymentScreenButton.Item2);
        subscriptions.Add(_orderScreenButton);

        // Opening the payment screen refreshes the checked state for the order's first table
        // without any lookup.
        subscriptions.Add(PluginContext.Notifications.NavigatingToPaymentScreen
            .Subscribe((p) => UpdateChecked(GetTabelId(p.Item1))));
        subscriptions.Add(PluginContext.Notifications.OrderChanged.Subscribe(OnOrderChanged));
        return this;
    }

    private void OnOrderButtonClick((IOrder order, IOperationService operationService, IViewManager viewManager) actionParams)
    {
        UpdateGuestInfo(actionParams.order, actionParams.viewManager, actionParams.operationService);
    }

    private void OnPaymentButtonClick((IOrder order, IOperationService operationService, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry) buttonState) actionParams)
    {
        UpdateGuestInfo(actionParams.order, actionParams.viewManager, actionParams.operationService);
    }

    /// <summary>
    /// Only order creation triggers this path, and it passes no view or operation service. No
    /// dialog or popup is shown and no external data is written. The guest is taken from the cache,
    /// or fetched only when the order already carries a QR.
    /// </summary>
    private void OnOrderChanged(EntityChangedEventArgs<IOrder> actionParams)
    {
        if (actionParams.EventType == EntityEventType.Created)
            UpdateGuestInfo(actionParams.Entity);
    }

    private void UpdateGuestInfo(IOrder order, IViewManager viewManager = null, IOperationService operationService = null)
    {
        PluginLog.StartMethod(PluginContext.Log);
        var tableId = GetTabelId(order);
        // An order with no table has no guest: the payment refuses it too.
        if (tableId == Guid.Empty)
            return;

        var qrHash = GetGuestQrFromExtData(order);

        // With no QR stored on the order, staff are prompted. The scanned value is written to the
        // order before the lookup, so it is kept even if the lookup then throws. An empty result
        // instead clears the key, or triggers a warning.
        if (string.IsNullOrEmpty(qrHash))
        {
            qrHash = GetGuestQrFromUI(viewManager);
            UpdateExternalData(qrHash, order, operationService, viewManager);
        }

        // The table's cached guest takes precedence over a different QR stored on the order. For a
        // QR the API does not know, GetGuestInfo throws, and the exception leaves this method.
        var guestInfo = TryGetGuestInfo(qrHash, tableId);
        if (guestInfo is null)
            return;

        // The popup's OK button is labelled close and its Cancel button remove, so false means
        // staff chose to remove the guest. The guest is evicted even when UpdateExternalData only
        // shows the denial warning.
        if (viewManager is not null && !ShowInfoWindow(viewManager, guestInfo))
        {
            UpdateExternalData(string.Empty, order, operationService, viewManager);
            _guestInfoManager.RemoveGuest(tableId);

        }
        UpdateChecked(tableId);
        PluginLog.FinishMethod(PluginContext.Log);
    }

    /// <summary>
    /// There are three outcomes: a non-empty QR is stored under the loyalty card key; an empty QR
    /// deletes the key only for orders whose OriginName is null; any other order just gets a
    /// warning popup.
    /// </summary>
    private void UpdateExternalData(string qrHash, IOrder order, IOperationService operationService, IViewManager viewManager)
    {
        if (operationService is null)
            return;
        if (!string.IsNullOrEmpty(qrHash))
        {
            operationService.AddOrderExternalData(_guestInfoManager.LoyaltyCardKey, qrHash, true, order, operationService.GetDefaultCredentials());
        }
        else if (order.OriginName is null)
        {
            operationService.DeleteOrderExternalData(_guestInfoManager.LoyaltyCardKey, order, operationService.GetDefaultCredentials());
        }
        else
        {
            viewManager.ShowOkPopup(Language.Warning, Language.UncheckinDenied);
        }
    }

    private GuestData TryGetGuestInfo(string qrHash, Guid tableId)
    {
        PluginLog.StartMethod(PluginContext.Log);
        GuestData guestInfo = _guestInfoManager.GetGuestInfo(tableId);
        // The API is called only on a cache miss with a non-empty QR; otherwise null is returned
        // and UpdateGuestInfo stops.
        if (guestInfo is null)
        {
            if (string.IsNullOrEmpty(qrHash))
                return null;
            guestInfo = _guestInfoManager.GetGuestInfo(tableId, qrHash);
        }
        PluginLog.FinishMethod(PluginContext.Log);
        return guestInfo;
    }

    private static Guid GetTabelId(IOrder order)
    {
        // Only the order's first table is used as the cache key; an order with no table gives
        // Guid.Empty, under which no guest is cached.
        return order.Tables.FirstOrDefault()?.Id ?? Guid.Empty;
    }
    private string GetGuestQrFromExtData(IOrder order)
    {
        return _guestInfoManager.GetLoyaltyCardFromExternalData(order);
    }

    private string GetGuestQrFromUI(IViewManager viewManager)
    {
        PluginLog.StartMethod(PluginContext.Log);
        if (viewManager is null)
            return String.Empty;

        var result = viewManager.ShowExtendedKeyboardDialog(Language.ScanGuestCard, "", true, int.MaxValue, false, false, true);

        PluginLog.DebugInfo(PluginContext.Log, "Input result", result);

        // Typed text, a card swipe's full track and a scanned barcode each become the QR value;
        // any other result, including null, becomes an empty string.
        var qrResult = result switch
        {
            StringInputDialogResult r => r.Result,
            CardInputDialogResult c => c.FullCardTrack,
            BarcodeInputDialogResult b => b.Barcode,
            _ => string.Empty
        };
        PluginLog.DebugInfo(PluginContext.Log, "QR result", qrResult);
        PluginLog.FinishMethod(PluginContext.Log);
        return qrResult;
    }

    private void UpdateChecked(Guid tableId)
    {
        // Guid.Empty, or a table with no cached guest, gives an unchecked button.
        var state = _guestInfoManager.GetGuestInfo(tableId) is not null;
        PluginContext.Operations.UpdatePaymentScreenButtonState(_paymentScreenButton.Item1, Language.BtnLabel, state, true, IconGeomery);
    }

    private bool ShowInfoWindow(IViewManager viewManager, GuestData guestInfo)
    {
        // The guest's name and bucks balance fill the text template's two format arguments.
        return viewManager.ShowOkCancelPopup(Language.GuestInfoTitle, String.Format(Language.GuestInfoText, guestInfo.Info.Name, guestInfo.Info.BucksBalance),
            Language.GuestInfoClose,
            Language.GuestInfoRemove);

    }

    /// <summary>
    /// This removes both buttons and ends the notification subscriptions; the host calls it when
    /// the container is disposed.
    /// </summary>
    public void Dispose()
    {
        subscriptions.Dispose();
    }

    /// <summary>
    /// All setup happens in the constructor, so starting and stopping the host have no further
    /// effect here.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        return Task.CompletedTask;
    }
}
