using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// One sheet of the design tables, read through the engine's WWW from GamePath.TablePath, where each
/// sheet is the file "sheet id.json".
/// </summary>
public class WWWData
{
    public string dataString;

    /// <summary>
    /// The sheet's non-empty lines, for sheets saved as tab-separated text.
    /// </summary>
    public string[] Lines
    {
        get { return dataString.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries); }
    }

    public T GetInstance<T>()
    {
        return GameDefine.IsTableEncodedAsJson ? TangentFramework.Utils.GetInstance_Docs<T>(dataString) : TangentFramework.Utils.GetInstance_Docs<T>(Lines);
    }

    /// <summary>
    /// Reads the game's own sheet; callback runs in a later frame once the file is read. useCache is
    /// kept for the callers' form: every read goes to the file.
    /// </summary>
    public static void RequestReadFromGoogleDrive(int sheetId, System.Action<WWWData> callback, bool useCache = false)
    {
        RequestReadFromGoogleDrive(string.Empty, sheetId, callback);
    }

    /// <summary>
    /// The drive key names the document on the drive; on this machine every sheet of every
    /// document lies in GamePath.TablePath. A sheet that cannot be read is logged and its callback
    /// never runs.
    /// </summary>
    public static void RequestReadFromGoogleDrive(string driveKey, int sheetId, System.Action<WWWData> callback)
    {
        MonoSingleton<LoadDataMgr>.instance.StartCoroutine(Read(GamePath.TablePath + "/" + sheetId + ".json", callback));
    }

    static IEnumerator Read(string path, System.Action<WWWData> callback)
    {
        WWW www = new WWW("file://" + path);
        while (!www.isDone)
        {
            yield return null;
        }

        if (!string.IsNullOrEmpty(www.error))
        {
            CLog.LogError("WWWData: " + path + " : " + www.error);
            yield break;
        }

        callback(new WWWData { dataString = www.text });
    }
}
