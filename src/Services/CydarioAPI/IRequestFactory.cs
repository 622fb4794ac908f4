/*
 * Declares how both request models are built: one from a QR hash and table id, one from an order
 * and QR hash.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI
{
    internal interface IRequestFactory
    {
        GuestInfoRequest GetGuestInfoRequest(string qrHash, string tableId);
        TransactionRequest GetTransactionRequest(IOrder order, string qrHash);
    }
}
