/// <summary>
/// One row of the message sheet: a message's text in one language.
/// </summary>
[System.Serializable]
public class LocalizationCSV
{
	public int Id;
	public string Language;
	public string Text;
}
