/*
 * The guest operations that InfoButton relies on: fetch and cache by table and QR, read the cache,
 * evict, and read the stored card value from an order.
 */
using System;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;

namespace Resto.Front.Api.SelmeLix.Services.GuestInfo;
internal interface IGuestInfoManager
{
    GuestData GetGuestInfo(Guid TableId, string QrHash);
    string LoyaltyCardKey { get; }
    public GuestData GetGuestInfo(Guid TableId);
    public void RemoveGuest(Guid TableId);
    string GetLoyaltyCardFromExternalData(IOrder order);
}
