using UnityEngine;
using UnityEngine.Networking;

namespace Galtenix.Tools
{
    /// <summary>
    /// Sends a form with UnityWebRequest and hands the finished request to the target object's
    /// httpCallback.
    /// </summary>
    public static class HttpRequest
    {
        public static void POST(GameObject target, string url, WWWForm form)
        {
            var request = UnityWebRequest.Post(url, form);
            request.SendWebRequest().completed += operation => target.SendMessage("httpCallback", request);
        }
    }
}
