/// <summary>
/// One row of the tutorial sheet: step Step of the tutorial quest QuestId. The Is... columns are
/// 0 or 1.
/// </summary>
[System.Serializable]
public class TutorialCSV
{
    public int QuestId;
    public int Step;
    public string Action;
    public string Pause;
    public string Target;
    public string ListenerTrigger;
    public string WaitingListenerEvent;
    public string UIStageName;
    public string ActivateObjectName;
    public string DeactivateObjectNameWhenStepUpToNext;
    public string TextObjectName;
    public string Text;
    public string AllowableButtonStage;
    public string AllowableButtonName;
    public string PatternName;
    public int IsButtonBlocked;
    public int IsInGameInputBlocked;
    public int IsInGameLast;
    public int IsLast;
}
