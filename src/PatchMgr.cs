using System;
using System.Collections;
using UnityEngine;
using ElsarixFramework;

/// <summary>
/// The patch step of the loading flow. The game ships whole, so there are no files to fetch: the
/// step checks that this client is not older than the version the server named in its ConnectInit
/// answer, and tells the loading flow when it is done.
/// </summary>
public class PatchMgr : MonoSingleton<PatchMgr>
{
    public enum enumError
    {
        None,
        FailLoad_PatchFileVersionXML,
        LoadError_PatchFileVersionXML,
        FailDownlad_PatchFileVersionXML,
        PatchFileDownLoadError,
        OldFileIsExist,
        IsNotAbleToConnectServer,
        NeedToInstallNewVersionClient
    }

    public Action notifyComplete;
    enumError m_Error = enumError.None;

    public enumError GetErrorCode()
    {
        return m_Error;
    }

    public IEnumerator StartPatch()
    {
        m_Error = enumError.None;
        yield return null;

        Version client, server;
        string serverVersion = MonoSingleton<PlayerData>.instance.passed_iOSVersion;
        // An empty answer names no version, so any client may play.
        if (!string.IsNullOrEmpty(serverVersion) && Version.TryParse(serverVersion, out server)
            && Version.TryParse(GameDefine.Version, out client) && client < server)
        {
            m_Error = enumError.NeedToInstallNewVersionClient;
        }

        if (notifyComplete != null)
            notifyComplete();
    }
}
