/*
 * Builds the two API request bodies. Each time a request is made, it takes the access key from
 * SettingsService, and for guest checks also the organization and terminal IDs. Callers supply
 * only the QR hash and the table id or order.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI
{
    internal class RequestFactory : IRequestFactory
    {
        public RequestFactory(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        private SettingsService _settingsService;

        public GuestInfoRequest GetGuestInfoRequest(string qrHash, string tableId)
        {
            var request = new GuestInfoRequest
            {
                AccessToken = _settingsService.APIKey,
                OrgId = _settingsService.OrganizationID,
                TerminalId = _settingsService.TerminalID,
                QrHash = qrHash,
                TableId = tableId
            };

            return request;
        }

        /// <summary>
        /// Carries no organization or terminal ID; the QR hash goes out under qr_code, not qr_hash
        /// as in guest checks.
        /// </summary>
        public TransactionRequest GetTransactionRequest(IOrder order, string qrHash)
        {
            var request = new TransactionRequest
            {
                AccessToken = _settingsService.APIKey,
                Order = order,
                QrCode = qrHash,
            };

            return request;
        }
    }
}
