/// <summary>
/// One variant of a named run pattern, for one stage (0 for every stage) and mode.
/// </summary>
public class PlatformPatternInfo
{
    public string Name;
    public int StageId;
    public bool IsBattle;
    public PatternRowInfo[] rows;
}
