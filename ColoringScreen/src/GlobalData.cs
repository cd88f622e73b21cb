/*
 * Holds session-wide state in one instance created by the static constructor: the login token and
 * device identity, read from PlayerPrefs, and the user's content, theme and DLC list, fetched
 * through ApiController. Each getter fills its field on the first read and keeps it, so setting a
 * field to null or empty makes the next read load it again. UserInfo, UserContentDic and UserDlcs
 * are all parsed from UserContent, so a first read of any of them can trigger the content fetch.
 * ResetGlobalData clears the fields and blanks the stored preferences, so the next token read
 * sends the app back to Login.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public sealed class GlobalData
{
    /// <summary>
    /// PlayerPrefs keys that LoginController writes after a successful login and that the getters
    /// below read.
    /// </summary>
    public const string Pref_UserToken_string = "UserToken";
    public const string Pref_DevicePackId_string = "DevicePackId";
    public const string Pref_DeviceId_string = "DeviceId";
    public const string Pref_DeviceName_string = "DeviceName";

    /// <summary>
    /// The private constructor keeps other code from making a second copy.
    /// </summary>
    static readonly GlobalData instance;

    string userToken = string.Empty;
    User userInfo;

    string userContent = string.Empty;
    Dictionary<string, Theme> userContentDic;

    string devicePackId;
    string deviceId = string.Empty;
    string deviceName = string.Empty;

    Theme currentTheme;
    string[] userDlcs;

    GlobalData()
    {
    }

    static GlobalData()
    {
        instance = new GlobalData();
    }
    public static GlobalData Instance
    {
        get
        {
            return instance;
        }
    }

    public string UserToken
    {
        get
        {
            // Empty means not loaded yet. A stored token is cached; with none stored, the getter
            // loads Login unless that scene is already active and returns an empty string, which
            // CheckLogin reads as not logged in.
            if (string.IsNullOrEmpty(userToken))
            {
                if (!string.IsNullOrEmpty(PlayerPrefs.GetString(Pref_UserToken_string)))
                {
                    userToken = PlayerPrefs.GetString(Pref_UserToken_string);
                }
                else
                {
                    if (!SceneManager.GetActiveScene().name.Equals("Login", StringComparison.OrdinalIgnoreCase))
                    {
                        LoadingScene.Instance.LoadScene("Login");
                    }
                    return string.Empty;
                }
            }
            return userToken;
        }
        set
        {
            userToken = value;
        }
    }
    public User UserInfo
    {
        get
        {
            if (userInfo == null)
            {
                userInfo = ApiController.DeserializeUser(UserContent);
            }
            return userInfo;
        }
        set
        {
            userInfo = value;
        }
    }
    public Dictionary<string, Theme> UserContentDic
    {
        get
        {
            if (userContentDic == null)
            {
                userContentDic = ApiController.DeserializeContent(UserContent);
            }
            return userContentDic;
        }
        set
        {
            userContentDic = value;
        }
    }


    public string DevicePackId
    {
        get
        {
            // HasKey guards the read, so with no stored key the field keeps its current value,
            // which is null before any set.
            if (string.IsNullOrEmpty(devicePackId) && PlayerPrefs.HasKey(Pref_DevicePackId_string))
            {
                devicePackId = PlayerPrefs.GetString(Pref_DevicePackId_string);
            }
            return devicePackId;
        }
        set
        {
            devicePackId = value;
        }
    }

    public Theme CurrentTheme
    {
        get
        {
            if (currentTheme == null)
            {
                // SocketController sets this to null on a theme change, so the next read fetches
                // the theme from the API again.
                currentTheme = ApiController.Instance.GetUserCurrentTheme();
            }
            return currentTheme;
        }
        set
        {
            currentTheme = value;
        }
    }

    public string UserContent
    {
        get
        {
            if (string.IsNullOrEmpty(userContent))
            {
                userContent = ApiController.Instance.GetUserContent();
            }
            return userContent;
        }
        set
        {
            userContent = value;
        }
    }

    public string DeviceId
    {
        get
        {
            if (string.IsNullOrEmpty(deviceId) && PlayerPrefs.HasKey(Pref_DeviceId_string))
            {
                deviceId = PlayerPrefs.GetString(Pref_DeviceId_string);
            }
            return deviceId;
        }
        set
        {
            deviceId = value;
        }
    }

    public string DeviceName
    {
        get
        {
            if (string.IsNullOrEmpty(deviceName) && PlayerPrefs.HasKey(Pref_DeviceName_string))
            {
                deviceName = PlayerPrefs.GetString(Pref_DeviceName_string);
            }
            return deviceName;
        }
        set
        {
            deviceName = value;
        }
    }

    public string[] UserDlcs
    {
        get
        {
            if (userDlcs == null)
            {
                userDlcs = ParseUserDlcs(UserContent);
            }
            return userDlcs;
        }
        set
        {
            userDlcs = value;
        }
    }
    /// <summary>
    /// Needs a "data" entry whose text is itself JSON with a "dlcs" array. Each Dlc's content is
    /// another JSON array of strings, and these are joined in order: contents ["a","b"] and ["c"]
    /// give ["a","b","c"]. A missing key throws instead of giving an empty array.
    /// </summary>
    string[] ParseUserDlcs(string userContent)
    {
        var contentJson = JObject.Parse(userContent);
        Dlc[] dlcs = JArray.Parse(JObject.Parse(contentJson["data"].ToString())["dlcs"].ToString()).ToObject<Dlc[]>();
        var items = new List<string>();
        foreach(var dlc in dlcs)
        {
            items.AddRange(JArray.Parse(dlc.content).ToObject<List<string>>());
        }
        return items.ToArray();
    }
    public void ResetGlobalData()
    {
        // Each stored key is blanked only if it already exists, so the reset never creates new
        // keys.
        UserToken = string.Empty;
        if(PlayerPrefs.HasKey(Pref_UserToken_string))
        {
            PlayerPrefs.SetString(Pref_UserToken_string, string.Empty);
        }
        UserInfo = null;
        UserContentDic = null;
        DevicePackId = string.Empty;
        if (PlayerPrefs.HasKey(Pref_DevicePackId_string))
        {
            PlayerPrefs.SetString(Pref_DevicePackId_string, string.Empty);
        }
        CurrentTheme = null;
        // The content and every cache parsed from it are cleared together, so no derived value
        // outlives the content it came from.
        UserContent = string.Empty;
        DeviceId = string.Empty;
        if (PlayerPrefs.HasKey(Pref_DeviceId_string))
        {
            PlayerPrefs.SetString(Pref_DeviceId_string, string.Empty);
        }
        DeviceName = string.Empty;
        if (PlayerPrefs.HasKey(Pref_DeviceName_string))
        {
            PlayerPrefs.SetString(Pref_DeviceName_string, string.Empty);
        }
        UserDlcs = null;
    }
}
