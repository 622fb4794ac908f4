/*
 * Pairs a scanned QR hash with the guest record the API returned for it; the guest manager caches
 * one per table.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;

namespace Resto.Front.Api.SelmeLix.Services.GuestInfo;
internal class GuestData
{
    public GuestData(string qrHash, GuestInfoResult info)
    {
        QrHash = qrHash;
        Info = info;
    }

    public string QrHash { get; private set; }
    public GuestInfoResult Info { get; private set; }
}
