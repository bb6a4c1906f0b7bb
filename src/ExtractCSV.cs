/// <summary>
/// One row of the extract sheet: what taking item SourceItemId apart gives, as
/// {"Items":[[item id, number]]}.
/// </summary>
[System.Serializable]
public class ExtractCSV
{
    public int SourceItemId;
    public string Items_Json;
}
