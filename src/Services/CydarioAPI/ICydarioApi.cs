/*
 * Declares a guest check and a transaction send, each turning a request model into a result model.
 */
using Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI
{
    internal interface ICydarioApi
    {
        GuestInfoResult CheckGuest(GuestInfoRequest request);
        TransactionResult SendTransaction(TransactionRequest request);
    }
}
