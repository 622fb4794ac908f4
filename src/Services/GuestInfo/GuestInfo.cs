/*
 * Pairs a QR hash string with a guest info result; both values are fixed once the constructor sets
 * them.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;

namespace Resto.Front.Api.SelmeLix.Services.GuestInfo
{
    internal class GuestInfo
    {
        /// <summary>
        /// Neither argument is checked, so null values are stored as given.
        /// </summary>
        public GuestInfo(string qrHash, GuestInfoResult info)
        {
            QrHash = qrHash;
            Info = info;
        }

        public string QrHash { get; private set; }
        public GuestInfoResult Info { get; private set; }
    }
}
