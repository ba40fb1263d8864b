/*
 * Holds the JSON shapes of the service replies. Every reply carries errorCode and errorMessage
 * through BaseResponse, and the form treats errorCode zero as success. GetInformationResponse adds
 * the account's limits and counters, and the form uses MaxCalcRecord as the calculation batch
 * size. CreateTokenResponse carries the token that is then sent as a request header.
 */
using System.Text.Json.Serialization;

namespace WeldeLio
{
    public class BaseResponse
    {
        /// <summary>
        /// Missing from the reply JSON, this stays at its default of zero and so reads as success.
        /// </summary>
        [JsonPropertyName("errorCode")]
        public int ErrorCode { get; set; }
        [JsonPropertyName("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    public class GetInformationResponse : BaseResponse
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }
        [JsonPropertyName("expiryDate")]
        public string ExpiryDate { get; set; }
        [JsonPropertyName("maxToken")]
        public int MaxToken { get; set; }
        [JsonPropertyName("maxCalcCount")]
        public int MaxCalcCount { get; set; }
        [JsonPropertyName("calcCount")]
        public int CalcCount { get; set; }
        /// <summary>
        /// A value of zero or less makes CalcFare refuse to calculate.
        /// </summary>
        [JsonPropertyName("maxCalcRecord")]
        public int MaxCalcRecord { get; set; }
        [JsonPropertyName("maxTariff")]
        public int MaxTariff { get; set; }
        [JsonPropertyName("maxDistance")]
        public int MaxDistance { get; set; }
        [JsonPropertyName("maxProfile")]
        public int MaxProfile { get; set; }
    }

    public class CreateTokenResponse : BaseResponse
    {
        [JsonPropertyName("token")]
        public string Token { get; set; }
    }
}
