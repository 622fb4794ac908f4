/*
 * Deserialized check-guest reply carrying the guest's name and a decimal bucks_balance.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models
{
    internal class GuestInfoResult
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("bucks_balance")]
        public decimal BucksBalance { get; set; }
    }
}
