using Newtonsoft.Json;

namespace Resto.Front.Api.SelmeLix.Extensions;

internal static class JsonExtensions
{
    public static string ToJson(this object value)
    {
        return JsonConvert.SerializeObject(value);
    }

    /// <summary>
    /// Returns default(T) when the text is not JSON of that shape.
    /// </summary>
    public static T TryDeserialize<T>(this string json)
    {
        try
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
        catch (JsonException)
        {
            return default;
        }
    }
}
