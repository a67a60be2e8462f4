// Stand-in for PixelCrushers.SaveSystem (Pixel Crushers Save System): the data serializer, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PixelCrushers
{
    /// <summary>
    /// Static here; the real SaveSystem is a MonoBehaviour using a DataSerializer component.
    /// </summary>
    public static class SaveSystem
    {
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string Serialize(object data) => data == null ? string.Empty : JsonConvert.SerializeObject(data, s_settings);

        public static T Deserialize<T>(string s, T data = default)
        {
            if (string.IsNullOrEmpty(s)) return data;
            if (data == null) return JsonConvert.DeserializeObject<T>(s, s_settings);
            JsonConvert.PopulateObject(s, data, s_settings);
            return data;
        }
    }
}
