using Gravitons.UI.Modal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class ApiController
{
    private static readonly ApiController instance = new ApiController();
    static ApiController()
    {
    }

    private ApiController()
    {
    }

    public static ApiController Instance
    {
        get
        {
            return instance;
        }
    }

    public Theme GetUserCurrentTheme()
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/theme/appgetcurrenttheme"), BestHTTP.HTTPMethods.Post);
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess)
                    {
                        if (response.StatusCode == 200)
                        {
                            // Success
                            string json = response.DataAsText;
                            if (JToken.Parse(json)["data"].IsNullOrEmpty())
                            {
                                return null;
                            }
                            else
                            {
                                return JObject.Parse(json)["data"].ToObject<Theme>();
                            }
                        }
                    }
                    else if (response.StatusCode == 401)
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] GetUserCurrentTheme: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] GetUserCurrentTheme: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] GetUserCurrentTheme: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] GetUserCurrentTheme: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return null;
    }

    public void SetUserCurrentTheme(int theme)
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/theme/appsetcurrenttheme"), BestHTTP.HTTPMethods.Post);
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);
            request.AddField("themeId", theme.ToString());

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess)
                    {
                        if (response.StatusCode == 200)
                        {
                            // Success
                            Debug.Log("[ApiController] SetUserCurrentTheme: success");
                        }
                    }
                    else if (response.StatusCode == 401)
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] SetUserCurrentTheme: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] SetUserCurrentTheme: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] SetUserCurrentTheme: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] SetUserCurrentTheme: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    public string GetUserContent()
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/account/getcontentbyaccountapp"), BestHTTP.HTTPMethods.Post);
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess)
                    {
                        if (response.StatusCode == 200)
                        {
                            // Success
                            return response.DataAsText;
                        }
                    }
                    else if (response.StatusCode == 401)
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] GetUserContent: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] GetUserContent: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] GetUserContent: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] GetUserContent: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return string.Empty;
    }

    public static Dictionary<string, Theme> DeserializeContent(string content)
    {
        Debug.Log(content);
        Dictionary<string, Theme> contents = new Dictionary<string, Theme>();
        JObject jObject = JObject.Parse(content);
        JArray themes = JArray.Parse(JObject.Parse(jObject["data"].ToString())["themes"].ToString());
        foreach (JToken theme in themes)
        {
            if (theme.HasValues)
            {
                Theme parsedTheme = JsonConvert.DeserializeObject<Theme>(theme.ToString());
                contents.Add(parsedTheme.name, parsedTheme);
            }
        }
        return contents;
    }

    public static User DeserializeUser(string content)
    {
        if (!string.IsNullOrEmpty(content))
        {
            JObject jObject = JObject.Parse(content);
            if (!jObject.IsNullOrEmpty())
            {
                return JsonConvert.DeserializeObject<User>(JObject.Parse(jObject["data"].ToString()).ToString());
            }
        }
        return null;
    }

    // get all theme in account
    public string GetThemesInAccount()
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/theme/getthemebycurrentacc"), BestHTTP.HTTPMethods.Post);
            request.AddField("draw", "1");
            request.AddField("start", "0");
            request.AddField("length", "99999");
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess && response.StatusCode == 200)
                    {
                        return response.DataAsText;
                    }
                    else if (response.StatusCode == 401)
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] GetThemesInAccount: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] GetThemesInAccount: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] GetThemesInAccount: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] GetThemesInAccount: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return string.Empty;
    }

    public System.Tuple<int, Device> CheckToken(string token)
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/auth/checktoken"), BestHTTP.HTTPMethods.Post);
            request.Timeout = TimeSpan.FromSeconds(20);
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);
            request.AddField("token", token);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            var response = request.Response;

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    if (response.IsSuccess && response.StatusCode == 200)
                    {
                        // Success
                        if (string.IsNullOrEmpty(response.DataAsText) || !JsonHelper.IsValidJson(response.DataAsText))
                        {
                            return new System.Tuple<int, Device>(0, null);
                        }

                        JToken dToken = JObject.Parse(response.DataAsText)["data"];
                        if (dToken.IsNullOrEmpty())
                        {
                            Debug.LogError("[ApiController] CheckToken: Server response with success but data is null");
                            return new System.Tuple<int, Device>(0, null);
                        }

                        Device device = dToken.ToObject<Device>();
                        return new System.Tuple<int, Device>(1, device);
                    }
                    else if (response.StatusCode == 401)
                    {
                        return new System.Tuple<int, Device>(0, null);
                    }
                    else if(response.StatusCode == 400)
                    {
                        if (!string.IsNullOrEmpty(response.DataAsText) && JsonHelper.IsValidJson(response.DataAsText))
                        {
                            JToken dToken = JObject.Parse(response.DataAsText)["data"];
                            if (!dToken.IsNullOrEmpty())
                            {
                                Device device = dToken.ToObject<Device>();
                                return new System.Tuple<int, Device>(0, device);
                            }
                        }

                        return new System.Tuple<int, Device>(0, null);
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] Checktoken: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] Checktoken: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] Checktoken: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] Checktoken: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return new System.Tuple<int, Device>(0, null);
    }

    public string GetAllThemes()
    {
        try
        {
            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/theme/getallthemes"), BestHTTP.HTTPMethods.Post);
            request.AddField("draw", "1");
            request.AddField("start", "0");
            request.AddField("length", "99999");
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess)
                    {
                        if (response.StatusCode == 200)
                        {
                            return response.DataAsText;
                        }
                    }
                    else if (response.StatusCode == 401)
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] GetAllThemes: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] GetAllThemes: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] GetAllThemes: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] GetAllThemes: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        return string.Empty;
    }

    public void LogoutDevice()
    {
        try
        {
            if (string.IsNullOrEmpty(GlobalData.Instance.DeviceId))
            {
                Debug.LogError("[ApiController] LogoutDevice: GlobalData.Instance.DeviceId cannot be empty.");
                return;
            }

            var request = new BestHTTP.HTTPRequest(new Uri(ConfigScript.DomainUrl + "/api/auth/logoutdeviceapp"), BestHTTP.HTTPMethods.Post);
            request.SetHeader("Authorization", "Bearer " + GlobalData.Instance.UserToken);
            request.AddField("deviceId", GlobalData.Instance.DeviceId);

            request.Send();

            while (request.State < BestHTTP.HTTPRequestStates.Finished)
            {
                System.Threading.Thread.Sleep(100);
            }

            switch (request.State)
            {
                // The request finished without any problem.
                case BestHTTP.HTTPRequestStates.Finished:
                    var response = request.Response;
                    if (response.IsSuccess)
                    {
                        if (response.StatusCode == 200)
                        {
                            GlobalData.Instance.ResetGlobalData();

                            var modals = GameObject.FindObjectsOfType<Gravitons.UI.Modal.Modal>();
                            if (modals.Length > 0)
                            {
                                foreach (var modal in modals)
                                {
                                    modal.Close();
                                }
                            }

                            Preload.Instance.GetComponent<AudioSource>().Stop();
                        }
                        else
                        {
                            Debug.Log($"[ApiController] LogoutDevice: Cannot logout - code: {response.StatusCode} - error: {response.Message}");
                        }
                    }
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case BestHTTP.HTTPRequestStates.Error:
                    Debug.LogError("[ApiController] LogoutDevice: Error");
                    break;
                // The request aborted, initiated by the user.
                case BestHTTP.HTTPRequestStates.Aborted:
                    Debug.LogError("[ApiController] LogoutDevice: Aborted");
                    break;
                // Connecting to the server timed out.
                case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("[ApiController] LogoutDevice: ConnectionTimedOut");
                    break;
                // The request didn't finished in the given time.
                case BestHTTP.HTTPRequestStates.TimedOut:
                    Debug.LogError("[ApiController] LogoutDevice: TimedOut");
                    break;
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }
}
