/*
 * Serializable settings object with one string field, DeviceCodeLoginURL.
 */
using UnityEngine;

[System.Serializable]
public class Setting
{
    public string DeviceCodeLoginURL;
}
