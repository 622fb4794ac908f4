/*
 * IsSuccess is true only when the status is exactly "success", compared case-sensitively.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models
{
    internal class TransactionResult
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        public bool IsSuccess => Status == "success";
    }
}
