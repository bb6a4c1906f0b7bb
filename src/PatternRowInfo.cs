/// <summary>
/// One row of a run pattern, lane by lane: obstacles (path) and items (itempath); null for an
/// empty lane.
/// </summary>
public class PatternRowInfo
{
    public string path0;
    public string path1;
    public string path2;
    public string itempath0;
    public string itempath1;
    public string itempath2;

    public PatternRowInfo(PatternCSV csvinfo)
    {
        path0 = csvinfo.path0;
        path1 = csvinfo.path1;
        path2 = csvinfo.path2;
        itempath0 = csvinfo.itempath0;
        itempath1 = csvinfo.itempath1;
        itempath2 = csvinfo.itempath2;
    }
}
