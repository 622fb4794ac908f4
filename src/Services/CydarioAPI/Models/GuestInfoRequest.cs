/*
 * Body of the check-guest call, filled by RequestFactory; the JsonProperty names fix the
 * snake_case keys, and access_token is the key masked in logs.
 */
using Newtonsoft.Json;

namespace Resto.Front.Api.SelmeLix.Services.CydarioAPI.Models
{
    internal class GuestInfoRequest
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("qr_hash")]
        public string QrHash { get; set; }

        [JsonProperty("org_id")]
        public string OrgId { get; set; }

        [JsonProperty("terminal_id")]
        public string TerminalId { get; set; }

        [JsonProperty("table_id")]
        public string TableId { get; set; }
    }
}
