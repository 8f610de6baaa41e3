/*
 * Plain property bag holding a status code, message, string list, untyped map and optional
 * boolean.
 */
namespace lantevan.sdk.transfer
{
    public class ActiveRootObject
    {
        public string[] dataList { get; set; }
        public string statusCode { get; set; }
        public object dataMap { get; set; }
        public bool? data { get; set; }
        public string msg { get; set; }
    }
}
