using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The stage framework through the first commit's stages: stages made from their views, popups
/// stacking and closing in order with their callbacks, the loading indicator's layers.
/// </summary>
public class FrameworkTests
{
	static GameObject Stage(string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(name);
	}

	static void Tap(string stageName, string buttonName)
	{
		Radical.FindChildIncludingDeactivated(Stage(stageName).transform, buttonName).GetComponent<Button>().onClick.Invoke();
	}

	[Fact]
	public void PopupIsMadeFromItsViewWithItsObjectsBoundAndItsButtonsHandedOn()
	{
		EngineLoop.Reset();
		List<string> answers = new List<string>();

		MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", "Grow?"), answers.Add);

		StagePopupGrowUp popup = Stage("StagePopupGrowUp").GetComponent<StagePopupGrowUp>();
		Assert.True(popup.gameObject.activeSelf);
		Assert.Equal("Grow?", popup.sp_txt_Text.text);
		Assert.Same(Radical.FindChildIncludingDeactivated(popup.transform, "sp_txt_Text").GetComponent<Text>(), popup.sp_txt_Text);
		Assert.Equal("StagePopupGrowUp", MonoSingleton<StageMgr>.instance.CurPopupName);

		Tap("StagePopupGrowUp", "Button_No");

		Assert.Equal(new[] { "No" }, answers);
		Assert.False(popup.gameObject.activeSelf);
		Assert.Equal(string.Empty, MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Equal("StagePopupGrowUp", MonoSingleton<StageMgr>.instance.PrevPopupName);
	}

	[Fact]
	public void PopupsCloseInReverseOrderAndEachAnswersItsOwnCaller()
	{
		EngineLoop.Reset();
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		List<string> answers = new List<string>();

		stageMgr.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", "grow"), s => answers.Add("grow " + s));
		stageMgr.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", "first"), s => answers.Add("first " + s));
		// The message box opened again over itself shows the second message and buttons.
		stageMgr.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "CustomTwoBtn", "Text", "second", "OKBtn", "Go", "CancelBtn", "Stay"), s => answers.Add("second " + s), false);

		StageBasicPopup basic = Stage("StageBasicPopup").GetComponent<StageBasicPopup>();
		Assert.Equal("second", basic.sp_txt_Text.text);
		Assert.Equal("Stay", basic.sp_txt_No.text);
		Assert.False(basic.sp_obj_OneBtn.activeSelf);

		Tap("StageBasicPopup", "Button_No");
		// The first message comes back with its own button and caller.
		Assert.Equal("first", basic.sp_txt_Text.text);
		Assert.True(basic.sp_obj_OneBtn.activeSelf);
		Assert.Equal("StageBasicPopup", stageMgr.CurPopupName);

		Tap("StageBasicPopup", "Button_OK");
		Assert.False(basic.gameObject.activeSelf);
		Assert.Equal("StagePopupGrowUp", stageMgr.CurPopupName);

		Tap("StagePopupGrowUp", "Button_Yes");
		Assert.Equal(new[] { "second No", "first Yes", "grow Yes" }, answers);
		Assert.Equal(string.Empty, stageMgr.CurPopupName);

		// Closing all closes without answering.
		stageMgr.OpenPopup("StagePopupGrowUp", UTIL.Hash("Text", "again"), s => answers.Add("again " + s));
		stageMgr.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", "third"), s => answers.Add("third " + s));
		stageMgr.CloseAllPopup();
		Assert.Equal(string.Empty, stageMgr.CurPopupName);
		Assert.False(Stage("StagePopupGrowUp").activeSelf);
		Assert.Equal(3, answers.Count);
	}

	[Fact]
	public void LoadingIndicatorShowsWhileEitherLayerAsks()
	{
		EngineLoop.Reset();
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		GameObject indicator = Stage(GameDefine.StageLoadingIndicatorName);
		Assert.False(indicator.activeSelf);

		stageMgr.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
		stageMgr.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
		stageMgr.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
		Assert.True(indicator.activeSelf);

		stageMgr.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
		Assert.False(indicator.activeSelf);
	}

	[Fact]
	public void ToastShowsOverTheCurrentStageAndClosesItselfWithNo()
	{
		EngineLoop.Reset();
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		List<string> answers = new List<string>();
		stageMgr.SetCurStage(StageCI.stageObjectName);
		Assert.Equal("StageCI", stageMgr.CurStageName);

		stageMgr.OpenPopup("StageToast", UTIL.Hash("TextInfo", "Bought"), answers.Add);
		StageToast toast = Stage("StageToast").GetComponent<StageToast>();
		Assert.Equal("Bought", toast.sp_txt_PurchaseTitle.text);
		Assert.True(toast.sp_obj_PurchaseComplete.activeSelf);

		Assert.True(EngineLoop.RunUntil(() => stageMgr.CurPopupName == string.Empty, 1.5f));
		Assert.Contains("No", answers);
		Assert.False(toast.sp_obj_PurchaseComplete.activeSelf);
		Assert.True(Stage("StageCI").activeSelf);
	}

	[Fact]
	public void MessagesLoadWithTheTablesInTheChosenLanguage()
	{
		EngineLoop.Reset();
		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));

		LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.Korean);
		Assert.Equal("게임을 종료할까요?", LocalizationMgr.GetMessage(50008));
		LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.English);
		Assert.Equal("Lv.7", LocalizationMgr.GetMessage(10100, 7));
		Assert.Equal(string.Empty, LocalizationMgr.GetMessage(1));
		Assert.Equal(2, LocalizationMgr.LoadingTipLocalization.Count);
	}

	[Fact]
	public void ChosenLanguageIsAskedForThenKeptAndTheGameLogsInAgain()
	{
		EngineLoop.Reset();
		StageMgr stageMgr = MonoSingleton<StageMgr>.instance;
		LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.English);
		stageMgr.OpenPopup("StagePopupSelectLanguage", null, s => { });

		ListItemSelectLanguage[] rows = Stage("StagePopupSelectLanguage").GetComponentsInChildren<ListItemSelectLanguage>();
		ListItemSelectLanguage korean = System.Array.Find(rows, row => row.GetLanguage() == LocalizationMgr.ELanguage.Korean);
		Assert.Equal(3, rows.Length);
		Assert.True(System.Array.Find(rows, row => row.GetLanguage() == LocalizationMgr.ELanguage.English).sp_obj_ToggleOn.activeSelf);
		Assert.False(korean.sp_obj_ToggleOn.activeSelf);

		korean.GetComponentInChildren<Button>().onClick.Invoke();
		Assert.Equal(LocalizationMgr.ELanguage.English, GameDefine.SelectedLanguage);
		string loaded = null;
		UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> seen = (scene, mode) => loaded = scene.name;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += seen;
		Tap("StageBasicPopup", "Button_Yes");
		EngineLoop.Step();
		UnityEngine.SceneManagement.SceneManager.sceneLoaded -= seen;

		Assert.Equal(LocalizationMgr.ELanguage.Korean, GameDefine.SelectedLanguage);
		Assert.Equal("Korean", PlayerPrefs.GetString(LocalizationMgr.LanguageKey));
		Assert.Equal("ReLoginScene", loaded);
		LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.English);
	}

	class Listener : MonoBehaviour, IListener
	{
		public List<string> m_heard;

		bool IListener.HandleEvent(string eventName, object data)
		{
			m_heard.Add(name + ":" + eventName);
			return true;
		}
	}

	[Fact]
	public void EventsReachEveryListenerInPriorityOrderAndNotDestroyedOnes()
	{
		EngineLoop.Reset();
		List<string> heard = new List<string>();
		Listener late = new GameObject("late").AddComponent<Listener>();
		Listener early = new GameObject("early").AddComponent<Listener>();
		Listener gone = new GameObject("gone").AddComponent<Listener>();
		late.m_heard = early.m_heard = gone.m_heard = heard;
		ListenerManager listeners = MonoSingleton<ListenerManager>.instance;
		listeners.AddListener(late);
		listeners.AddListener(gone);
		listeners.AddListener(early, 0);
		listeners.AddListener(late);

		Object.Destroy(gone.gameObject);
		EngineLoop.Step();
		listeners.SendDirectEvent("TutorialEnd");

		Assert.Equal(new[] { "early:TutorialEnd", "late:TutorialEnd" }, heard);
	}

	[Fact]
	public void NoticeStaysOnUntilItsNumberIsNoted()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		UINotificationMgr notices = MonoSingleton<UINotificationMgr>.instance;
		Assert.True(notices.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, 14));

		notices.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, 14);
		notices.AddNotive(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, 14);

		Assert.False(notices.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent, 14));
		Assert.True(notices.IsNotiveOn(UINotificationMgr.PopUpNoticeType.Shop_HeartEvent, 14));
		Assert.Equal(new[] { 14 }, notices.GetNoticeNumver(UINotificationMgr.PopUpNoticeType.Shop_GoldEvent));
	}
}
