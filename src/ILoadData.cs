/// <summary>
/// A design-table manager that LoadDataMgr loads in the docs step: LoadData requests its sheets,
/// and once every sheet is in, SetInCludeData joins them and BeforehandTranslate applies the
/// translations. SetGameEvent takes a server event aimed at this table.
/// </summary>
public interface ILoadData
{
    void LoadData();
    void BeforehandTranslate();
    void SetInCludeData();
    void SetGameEvent(CustomNetwork.GameEventInfo info);
}
