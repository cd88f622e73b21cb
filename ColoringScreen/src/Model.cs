/*
 * Data classes that Newtonsoft.Json fills from API responses, plus Theme, which holds a theme's
 * versions and its DLC list. JsonProperty maps JSON names that differ from the property names, for
 * example "fileUrl" to Package.path and "accountId" to User.id.
 */
using System;
using System.Collections.Generic;
using Gravitons.UI.Modal;
using Newtonsoft.Json;
using UnityEngine;

#region Api

public class Device
{
    [JsonProperty("deviceId")]
    public string DeviceId { get; set; }
    [JsonProperty("devicePackId")]
    public string DevicePackId { get; set; }
    [JsonProperty("name")]
    public string DeviceName { get; set; }
    [JsonProperty("token")]
    public string Token { get; set; }
    [JsonProperty("status")]
    public string Status { get; set; }
    [JsonProperty("type")]
    public string DeviceType { get; set; }
}

public class User //UserData
{
    [JsonProperty("accountId")]
    public int id { get; set; }
    public string name { get; set; }
    /// <summary>
    /// Status 3 lets BundleVersionChecker pick any version with packages; other values must equal
    /// the first package's status.
    /// </summary>
    public int status { get; set; }
}

public class Version
{
    /// <summary>
    /// Parsed as a bare integer or as a dotted System.Version string when versions are compared
    /// with version.txt.
    /// </summary>
    public string version { get; set; }
    public Package[] packages { get; set; }
    public string createdAt { get; set; }
}

public class Package
{
    public int packageId { get; set; }
    public int themeId { get; set; }
    [JsonProperty("fileUrl")]
    public string path { get; set; }
    public ulong fileSize { get; set; }
    /// <summary>
    /// Joined to the theme folder as the saved file's path, and used as the key in version.txt.
    /// </summary>
    public string fileName { get; set; }
    public string version { get; set; }
    public int status { get; set; }
    public string createdAt { get; set; }
    public string updatedAt { get; set; }
}

public class Dlc
{
    public int dlcId { get; set; }
    public int themeId { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string isOwned { get; set; }
    public string status { get; set; }
    /// <summary>
    /// Used as the folder segment in "/model/&lt;content&gt;/" when LoadModel filters bundle asset
    /// paths.
    /// </summary>
    public string content { get; set; }
}

#endregion

public class Theme
{
    public int themeId { get; set; }
    public string name { get; set; }
    public string title { get; set; }
    public string description { get; set; }
    public int status { get; set; }
    public bool isOwned { get; set; }
    public List<Version> versions { get; set; }
    public List<Dlc> dlcs { get; set; }
    public string thumbnailImg { get; set; }
}
