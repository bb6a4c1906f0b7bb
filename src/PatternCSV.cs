/// <summary>
/// One row of a run pattern: what stands in each of the three lanes (path0..2, obstacles) and
/// floats above them (itempath0..2, items). A pattern is the consecutive rows with the same Name,
/// Variant, StageId (0 for every stage) and IsBattle.
/// </summary>
[System.Serializable]
public class PatternCSV
{
    public string Name;
    public int Variant;
    public int StageId;
    public int IsBattle;
    public string path0;
    public string path1;
    public string path2;
    public string itempath0;
    public string itempath1;
    public string itempath2;
}
