/*
 * An in-memory, per-table cache of guest lookups. The two-argument GetGuestInfo sends the QR hash
 * to the API through a request from the factory and caches any non-null result under the table id.
 * The one-argument overload only reads that cache. The cache is a plain dictionary held by this
 * singleton, so it lasts only as long as the host.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI;
using System;
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.SelmeLix.Extensions;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.SelmeLix.Resources;

namespace Resto.Front.Api.SelmeLix.Services.GuestInfo;
internal class GuestInfoManager : IGuestInfoManager
{
    private readonly ICydarioApi _cydarioApi;
    private readonly IRequestFactory _requestFactory;

    private readonly Dictionary<Guid, GuestData> _guestInfo = new();

    public GuestInfoManager(ICydarioApi cydarioApi, IRequestFactory requestFactory)
    {
        _cydarioApi = cydarioApi;
        _requestFactory = requestFactory;
    }

    public string LoyaltyCardKey => "loyalty_card";

    public GuestData GetGuestInfo(Guid tableId, string qrHash)
    {
        PluginLog.StartMethod(PluginContext.Log);
        var request = _requestFactory.GetGuestInfoRequest(qrHash, tableId.ToString());
        var result = _cydarioApi.CheckGuest(request);

        if (result != null)
        {
            var guestData = new GuestData(qrHash, result);
            // The indexer overwrites any earlier guest cached for the same table.
            _guestInfo[tableId] = guestData;
            PluginLog.FinishMethod(PluginContext.Log);
            return guestData;
        }

        // A null API result throws, so the caller gets an exception instead of null, and no finish
        // line is logged.
        throw new ArgumentException(Language.GuestNotFound);
    }

    public GuestData GetGuestInfo(Guid tableId)
    {
        // On a miss, TryGetValue leaves result null, and null is returned.
        _guestInfo.TryGetValue(tableId, out var result);
        return result;
    }

    public void RemoveGuest(Guid TableId)
    {
        // Removing a table that is not cached does nothing.
        _guestInfo.Remove(TableId);
    }

    public string GetLoyaltyCardFromExternalData(IOrder order)
    {
        return PluginContext.Operations.TryGetOrderExternalDataByKey(order, LoyaltyCardKey);
    }
}
