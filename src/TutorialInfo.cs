/// <summary>
/// One step of a tutorial: what it waits for (Action, with Target or WaitingListenerEvent), what it
/// shows and blocks. IsBeginning is set once the step has started.
/// </summary>
public class TutorialInfo
{
    public int QuestId;
    public int Step;
    /// <summary>
    /// Action and Pause are parsed from the sheet's text by ItemTableMgr.ParseEnum, with None
    /// passed as the default.
    /// </summary>
    public TutorialTableMgr.ActionType Action;
    public TutorialTableMgr.PauseType Pause;
    public string Target;
    public string ListenerTrigger;
    public string WaitingListenerEvent;
    public string UIStageName;
    public string ActivateObjectName;
    public string DeactivateObjectNameWhenStepUpToNext;
    public string TextObjectName;
    /// <summary>
    /// Text starts as the message number from the sheet until TutorialTableMgr.BeforehandTranslate
    /// replaces it with the translated message.
    /// </summary>
    public string Text;
    public string AllowableButtonStage;
    public string AllowableButtonName;
    public string PatternName;
    public bool IsButtonBlocked;
    public bool IsInGameInputBlocked;
    public bool IsInGameLast;
    public bool IsLast;
    /// <summary>
    /// The constructor does not set IsBeginning, so every step starts with it false.
    /// </summary>
    public bool IsBeginning;

    public TutorialInfo(TutorialCSV csvinfo)
    {
        QuestId = csvinfo.QuestId;
        Step = csvinfo.Step;
        Action = ItemTableMgr.ParseEnum(csvinfo.Action, TutorialTableMgr.ActionType.None);
        Pause = ItemTableMgr.ParseEnum(csvinfo.Pause, TutorialTableMgr.PauseType.None);
        Target = csvinfo.Target;
        ListenerTrigger = csvinfo.ListenerTrigger;
        WaitingListenerEvent = csvinfo.WaitingListenerEvent;
        UIStageName = csvinfo.UIStageName;
        ActivateObjectName = csvinfo.ActivateObjectName;
        DeactivateObjectNameWhenStepUpToNext = csvinfo.DeactivateObjectNameWhenStepUpToNext;
        TextObjectName = csvinfo.TextObjectName;
        Text = csvinfo.Text;
        AllowableButtonStage = csvinfo.AllowableButtonStage;
        AllowableButtonName = csvinfo.AllowableButtonName;
        PatternName = csvinfo.PatternName;
        // Only a value of exactly 1 gives true, so 0, 2 or -1 in a flag column all read as false.
        IsButtonBlocked = csvinfo.IsButtonBlocked == 1;
        IsInGameInputBlocked = csvinfo.IsInGameInputBlocked == 1;
        IsInGameLast = csvinfo.IsInGameLast == 1;
        IsLast = csvinfo.IsLast == 1;
    }
}
