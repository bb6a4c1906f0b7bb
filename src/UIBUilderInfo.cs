/*
 * Maps stage names to the canvas that hosts them, and canvas names to a numeric layer, so a
 * stage's draw order follows from its name alone. The number in each d-prefixed canvas name equals
 * the layer GetCanvasSortOrderFromName returns for it. An unknown stage gives an empty canvas
 * name, and that name, like any unlisted canvas, maps to -1.
 */
using UnityEngine;

public class UIBUilderInfo : MonoBehaviour {
	
	/// <summary>
	/// Stages are grouped by canvas, and a stage's layer is decided by the group that lists it. For
	/// example, StageShop gives d5_PopupCanvas, which maps to 5, so it sits below StageToolTip on
	/// d8_PopupCanvas at 8. Names are matched exactly and case-sensitively.
	/// </summary>
	public static string GetCanvasNameOfStage(string _name)
	{
		switch(_name)
		{
		// The lobby is on the base out-game canvas, layer 0.
		case "StageLobby":
			return( "OutGameCanvas" );
		// Core in-game screens share layer 1, and in-game popups sit one layer above at 2.
		case "StageInGame":
		case "StageInGameTimeCount":
		case "StageInGameContinue":
		{
			return( "InGameCanvas" );
		}
		case "StageInGameRelay":
		case "StageInGamePause":
		case "StageInGameLoading":
		{
			return( "d2_InGamePopupCanvas" );
		}
		case "StageEpisodeMapAdv":
		case "StageEpisodeMapAdv_TrialMode":
		case "StageTimeAttackLobby":
		case "StageItemInven":
		case "StageQuest":
		case "StageRanking":
		case "StageSetCharacter":
		case "StageShop":
		case "StageSetTreasure":
		case "StageFriend":
		case "StageMail":
		case "StageOption":
		case "StageResult":
		case "StageResult_TrialMode":
		case "StagePopupGrowUp":
		case "StageMembership":
		case "StageSpecialShopPopup":
		case "StageOlympicPopup":
		case "StageFreeADPopup":
		{
			return( "d5_PopupCanvas" );
		}
		case "StageAdventureRunLobbyWithoutRanking":
		case "StageCharacterLevelUp":
		case "StageCharacterBreakLimit":
		case "StageTreasureExtendInven":
		case "StageEnhanceTreasure":
		case "StageEvolveTreasure":
		case "StageTreasureDetail":
		case "StageItemExtract":
		case "StagePopupTextField":
		case "StagePopupSelectLanguage":
        case "StageSetTreasureBook":
		case "StageGachaAndUnLockResult":
		case "StagePopupTeamBonus":
		case "StageCharacterEvolution":
		case "StagePopupRewardList":
		case "StageAttendance":
		case "StageNewbieAttendance":
		case "StageBuddyEvolve":
		case "StageGachaCharacterPopup":
        case "StageGachaMasterBuddyPopup":
        case "StageEvolveCompleteBuddy":
		case "StageCredit":
		case "StageHelp":
		case "StageTreasureTipPopup":
        case "StageCharacterClassUpPopup":
		{
			return( "d7_PopupCanvas" );
		}
		case "StageAdventureRunLobby":
		case "StageToolTip":
		case "StageTreasureExtract":
		case "StageTreasureSell":
		case "StageEvolveTreasureResult":
		case "StageEnhanceTreasureResult":
		case "StageCharacterSkill":
		case "StagePopupSelectTreasure":
		case "StagePopupEvolveFail":
		case "StagePopupEvolveSuccess":
		case "StagePopupBuyMaterials":
		case "StageMedalShop":
        case "StagePopupTreasureBookDetail":
		case "StageCharacterEvolutionResult":
		case "StagePopupResultBoxOpen":
		case "StagePopupUnlockSkill":
		case "StageReminder":
		case "StagePurchaseInfo":
        case "StageBMOPopup":
		{
			return( "d8_PopupCanvas" );
		}
		case "StageAllRankingReward":
		case "StageRankingRunnerDetailInfo":
        case "StagePopupBooster":
        case "StageBoastRareCharacter":
        case "StageResultRewardItemPopup":
		{
			return( "d9_PopupCanvas" );
		}
		case "StagePopupTimeAttackOpen":
        case "StageAdminHelper":
		case "StageGuideQuest":
        case "StageHeartInfoPopup":
		{
			return( "d10_SubUIPopupCanvas" );
		}
		// StageOutGameTutorial is on layer 11, above every popup canvas listed before it.
		case "StageBasicPopup":
		case "StageWebView":
        case "StageOutGameTutorial":
        case "StageToast":
        case "StageQuestGetReward":
        case "StageTermsOfUse":
        case "StageAgePopup":
		{
			return( "d11_SubUIPopupCanvas" );
		}
		case "StagePopupTotalRankDetail":
        case "StagePopupFriendRankDetail":
		case "StagePlayerLevelUp":
		case "StageImgNotice":
		case "StageBM":
        case "StageBeginnerPackagePopup":
		{
			return( "d20_PopupCanvas" );
		}
		// Layer 300 is the highest canvas in this mapping.
		case "StageAccountRemovalPopup":
		case "StageRankingBoast":
		case "StagePopupRankingReward":
		case "StagePopupWeeklyRankingInfo":
        case "StageRankingBasicPopUp":
		case "StagePopupBoast":
		{
			return( "d300_PopupCanvas" );
		}
		}
		
		// An unlisted stage falls through to an empty name, which GetCanvasSortOrderFromName turns
		// into -1.
		return( string.Empty );
	}
	
	/// <summary>
	/// Returns the layer for a canvas name, or -1 for any name not listed, the empty string
	/// included.
	/// </summary>
	public static int GetCanvasSortOrderFromName(string _name)
	{
		switch(_name)
		{
		case "OutGameCanvas":				return( 0 );
		case "InGameCanvas":				return( 1 );
		case "d2_InGamePopupCanvas":		return( 2 );
		case "d5_PopupCanvas":				return( 5 );
		case "d7_PopupCanvas":				return( 7 );
		case "d8_PopupCanvas":				return( 8 );
		case "d9_PopupCanvas":				return( 9 );
		case "d10_SubUIPopupCanvas":		return( 10 );
		case "d11_SubUIPopupCanvas":		return( 11 );
		case "d20_PopupCanvas":				return( 20 );
		case "d300_PopupCanvas":			return( 300 );
		}
		
		return( -1 );
	}
}
