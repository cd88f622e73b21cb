using Newtonsoft.Json.Linq;
using System;

public static class JsonHelper
{
    public static bool IsNullOrEmpty(this JToken token)
    {
        // A string of only spaces is not empty here; JSON null and empty containers are.
        return (token == null) ||
               (token.Type == JTokenType.Array && !token.HasValues) ||
               (token.Type == JTokenType.Object && !token.HasValues) ||
               (token.Type == JTokenType.String && token.ToString() == String.Empty) ||
               (token.Type == JTokenType.Null);
    }

    public static bool IsValidJson(string json)
    {
        // Trimming lets padded input pass the bracket checks; a null argument throws here, outside
        // the try.
        json = json.Trim();
        // Bare scalars such as numbers are rejected without parsing.
        if ((json.StartsWith("{") && json.EndsWith("}")) || //For object
            (json.StartsWith("[") && json.EndsWith("]"))) //For array
        {
            try
            {
                JToken.Parse(json);
                return true;
            }
            catch (Newtonsoft.Json.JsonReaderException jex)
            {
                //Exception in parsing json
                Console.WriteLine(jex.Message);
                return false;
            }
            catch (Exception ex) //some other exception
            {
                Console.WriteLine(ex.ToString());
                return false;
            }
        }
        else
        {
            return false;
        }
    }
}
