using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Writes a DateTime as {"ticks": n} and reads it back, so that Splatter.createdOn round-trips.
/// </summary>
public class DateTimeConverter : JsonConverter
{
    public override bool CanConvert(Type t)
    {
        return t == typeof(DateTime);
    }

    public override Dictionary<string, object> WriteJson(Type type, object value)
    {
        Dictionary<string, object> json = new Dictionary<string, object>();
        json["ticks"] = ((DateTime)value).Ticks;
        return json;
    }

    public override object ReadJson(Type type, Dictionary<string, object> value)
    {
        return new DateTime((long)value["ticks"]);
    }
}
