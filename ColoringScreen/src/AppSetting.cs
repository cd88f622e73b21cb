using UnityEngine;

/// <summary>
/// No ranges or defaults are applied, so unset values stay zero.
/// </summary>
public class AppSetting
{
    public float ModelExistTime { get; set; }
    public float TimeMoveOff { get; set; }
    public int ModelLimit { get; set; }
}
