/// <summary>
/// One translated text: entry Id of a table, its Index-th text, in one language. Format, where a
/// text takes values, names them in order, separated by '^'.
/// </summary>
[System.Serializable]
public class ItemLocalizationCSV
{
    public string Table;
    public int Id;
    public int Index;
    public string Language;
    public string Text;
    public string Format;
}
