/// <summary>
/// One named text setting: a sprite name, a colour, a URL.
/// </summary>
[System.Serializable]
public class StringConfigInfo
{
    public string Key;
    public string Value;
}
