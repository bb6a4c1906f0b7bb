/*
 * Shows the loading screen while a run starts: a random tip, plus a "Loading" indicator whose dots
 * cycle every 0.6 seconds. Activation starts the game in one of two ways. In some online builds
 * outside bonus maps, it waits for a friend-ranking request. Otherwise it starts after a one-frame
 * wait. A minimum-display timer read from config runs in loop and raises the static
 * Get_SetTipTextTime flag when it elapses.
 */
using System.Collections.Generic;
using System.Linq;
using DataTable;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

public class StageInGameLoading : Stage
{
	/// <summary>
	/// Loading tip message ids start at this number.
	/// </summary>
	private const int MinNumber = 60000;
	private const int MaxNumber = 69999;

	public Text sp_txt_ILoadingIndicator { get; set; }

	public Text sp_txt_Tip { get; set; }

	/// <summary>
	/// Set by SetInfo, cleared again later in activation, and set once more when the
	/// minimum-display timer elapses.
	/// </summary>
	public static bool Get_SetTipTextTime = false;

	float MaxTime;
	float NowTime;
	bool TimerStart;

	float TextMaxTime = 0.6f;
	float TextNowTime;

	int LoadingIndex;

	List<string> m_TextAnim = new List<string>();

	public override void init()
	{
		m_TextAnim.Add("Loading");
		m_TextAnim.Add("Loading.");
		m_TextAnim.Add("Loading..");
		m_TextAnim.Add("Loading...");
	}

	public override void OnStageActivated()
	{
		LoadingIndex = 0;
		sp_txt_ILoadingIndicator.text = m_TextAnim[LoadingIndex];

		SetInfo(MaxNumber);

		// Online Korea_Obnenix builds outside bonus maps fetch the daily friend ranking first and
		// start the game only if that request succeeds.
		if (MonoSingleton<PlayerDataMgr>.instance.OnlineMode && GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix && !MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
		{
			MonoSingleton<PlayerDataMgr>.instance.GetFriendRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID, RankingTableMgr.RankingRewardType.Daily, delegate (TangentFramework.HttpNetwork.Packet p2, bool success2)
			{
				if (success2)
				{
					// If the ranking request fails, nothing here starts the game.
					StageAdventureRunLobbyWithoutRanking.m_StartGame_Handler.Invoke();
				}

			}, false, 0);
		}
		else
		{
			StartCoroutine(waitForReadyingForStartGame());
		}

		gameObject.SetActive(true);
		TimerStart = true;
        Get_SetTipTextTime = false;
        // The config value is in hundredths of a second, so 150 gives 1.5 seconds.
        MaxTime = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("InGameLoadingStageLeastTime") * 0.01f;
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
		MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
	}

	public override void loop()
	{
		base.loop();

		if (TimerStart)
		{
			if (NowTime < MaxTime)
			{
				NowTime += Time.deltaTime;
			}
			else
			{
				// NowTime is reset only when the timer finishes, so a later activation starts
				// counting from zero.
				NowTime = 0;
				TimerStart = false;
                Get_SetTipTextTime = true;
            }
        }

		TextAnim();
	}
	#region Util Func

	private string SetString(string str)
	{
		// Prefixes every line with a small colored arrow, and every line, including the last, ends
		// with a newline.
		string colorStr = "<color=#401F0AFF><size=18>▶</size></color>";

		string returnStr = string.Empty;
		string[] splitArr = str.Split('\n');

		for (int i = 0; i < splitArr.Length; ++i)
		{
			returnStr += colorStr + splitArr[i] + "\n";
		}
        
		return returnStr;
	}
    System.Collections.IEnumerator waitForReadyingForStartGame()
    {
        // Wait for One frame for updating UI.
        yield return null;
        if (GameDefine.offlineModeWithoutSelectButton)
        {
            TrialModeManager.m_StartGame_Handler.Invoke();
        }
        else
        {
            StageAdventureRunLobbyWithoutRanking.m_StartGame_Handler.Invoke();
        }
    }
	private void SetInfo(int max)
	{	
		int count = LocalizationMgr.LoadingTipLocalization.Count;


        string infoText = string.Empty;

		if (count != 0)
		{
			// The integer Range excludes its maximum, so with 5 tips this picks ids 60000 through
			// 60003.
			int getLoadingTipNum = UnityEngine.Random.Range(MinNumber, MinNumber + count - 1);
			infoText = LocalizationMgr.GetMessage(getLoadingTipNum);
		}

        sp_txt_Tip.text = infoText;

        Get_SetTipTextTime = true;
    }
    private void TextAnim()
	{
		if (TextNowTime < TextMaxTime)
		{
			TextNowTime += Time.deltaTime;
		}
		else
		{
			TextNowTime = 0f;
			LoadingIndex++;

			// Wraps after "Loading...", back to "Loading".
			if (LoadingIndex >= m_TextAnim.Count)
			{
				LoadingIndex = 0;
			}
			sp_txt_ILoadingIndicator.text = m_TextAnim[LoadingIndex];
		}
	}

	#endregion
	#region 기타 멤버 함수

	public void Set(EpisodeInfo info)
	{
		this.gameObject.SetActive(true);

		InfoInit();
	}

	void OnDisable()
	{
		// Clears the tip so a stale tip is not shown briefly on the next activation.
		if (sp_txt_Tip != null)
			sp_txt_Tip.text = string.Empty;
	}
	#endregion

	#region 초기화 함수

	private void InfoInit()
	{
	}

	#endregion
}
