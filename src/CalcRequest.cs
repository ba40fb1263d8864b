/*
 * Defines the JSON body sent to the fare calculation endpoint and the two reply shapes;
 * CalcResponse adds distances next to fares, while SimpleCalcResponse carries fares only.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace WeldeLio
{
    class CalcRequest
    {
        [JsonPropertyName("id")]
        public string Id { get; set; }
        [JsonPropertyName("date")]
        public string Date { get; set; }
        [JsonPropertyName("outputDistances")]
        public bool OutputDistances { get; set; }
        /// <summary>
        /// Each record is an untyped array serialized as a JSON array, so its length and field
        /// types depend on the calculation kind; null elements become JSON null.
        /// </summary>
        [JsonPropertyName("records")]
        public List<object[]> Records { get; set; }
    }

    class SimpleCalcResponse : BaseResponse
    {
        [JsonPropertyName("fares")]
        public List<decimal> Fares { get; set; }        
    }

    class CalcResponse : BaseResponse
    {
        [JsonPropertyName("distances")]
        public List<decimal> Distances { get; set; }
        [JsonPropertyName("fares")]
        public List<decimal> Fares { get; set; }
    }
}
