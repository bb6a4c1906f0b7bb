using Xunit;

/// <summary>
/// UIBUilderInfo's rules: a stage's canvas, and a canvas' sort order from its "dN_" name.
/// </summary>
public class UIBuilderInfoTests
{
	[Fact]
	public void StagesGetTheirCanvasAndItsSortOrder()
	{
		Assert.Equal("OutGameCanvas", UIBUilderInfo.GetCanvasNameOfStage("StageLobby"));
		Assert.Equal(0, UIBUilderInfo.GetCanvasSortOrderFromName("OutGameCanvas"));
		Assert.Equal(1, UIBUilderInfo.GetCanvasSortOrderFromName(UIBUilderInfo.GetCanvasNameOfStage("StageInGame")));

		// The in-game pause sits above the in-game canvas and below every out-game popup.
		string pause = UIBUilderInfo.GetCanvasNameOfStage("StageInGamePause");
		Assert.Equal("d2_InGamePopupCanvas", pause);
		Assert.Equal(2, UIBUilderInfo.GetCanvasSortOrderFromName(pause));
		Assert.True(UIBUilderInfo.GetCanvasSortOrderFromName(UIBUilderInfo.GetCanvasNameOfStage("StageOption")) > 2);

		// Each "dN_" canvas sorts at N.
		foreach (string stage in new[] { "StageShop", "StageHelp", "StageToolTip", "StageBMOPopup", "StageGuideQuest", "StageToast", "StageBM", "StagePopupBoast" })
		{
			string canvas = UIBUilderInfo.GetCanvasNameOfStage(stage);
			Assert.Equal(int.Parse(canvas.Substring(1, canvas.IndexOf('_') - 1)), UIBUilderInfo.GetCanvasSortOrderFromName(canvas));
		}

		Assert.Equal(string.Empty, UIBUilderInfo.GetCanvasNameOfStage("StageUnknown"));
		Assert.Equal(-1, UIBUilderInfo.GetCanvasSortOrderFromName("UnknownCanvas"));
	}
}
