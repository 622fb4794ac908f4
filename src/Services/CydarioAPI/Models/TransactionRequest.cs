/*
 * Body of the send-transaction call; the whole IOrder is serialized under "order", and the QR hash
 * goes out as qr_code.
 */
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models
{
    internal class TransactionRequest
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("qr_code")]
        public string QrCode { get; set; }

        [JsonProperty("order")]
        public IOrder Order { get; set; }		
    }
}
