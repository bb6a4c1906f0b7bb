/*
 * Serializable config entry: an integer value and event factor under a key.
 */
using System;
using UnityEngine;

[Serializable]
public class ConfigInfo
{
    public int ConfigId;
    public string Key;
    public int Value;
    public int EventFactor;
}
