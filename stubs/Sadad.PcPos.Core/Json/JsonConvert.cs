// Stand-in for the outside card-terminal library (see README): not project code.

namespace Sadad.Newtonsoft.Json
{
    /// <summary>Hands on to the Newtonsoft.Json package.</summary>
    public static class JsonConvert
    {
        public static string SerializeObject(object value)
        {
            return global::Newtonsoft.Json.JsonConvert.SerializeObject(value);
        }
    }
}
