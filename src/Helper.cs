/*
 * Serializes any object to indented JSON with Newtonsoft.Json, writing null members explicitly
 * instead of omitting them.
 */
using System.Net.Sockets;
using Newtonsoft.Json;
using UnityEngine;
using Formatting = Newtonsoft.Json.Formatting;

public static class Helper
{
    public static string Stringify<T>(T obj)
    {
        var jsonSerializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Include,
            Formatting = Formatting.Indented
        };

        return JsonConvert.SerializeObject(obj, jsonSerializerSettings);
    }
}
