using System.Collections.Generic;
using ElsarixFramework;
using TangentFramework;
using UnityEngine;

/// <summary>
/// The game's messages by number, in the language chosen, from the message sheet that the docs
/// step loads. An unknown number gives string.Empty.
/// </summary>
public class LocalizationMgr : MonoSingleton<LocalizationMgr>, ILoadData
{
	public enum ELanguage
	{
		None,
		Korean,
		English,
		Japanese,
	}

	/// <summary>
	/// The PlayerPrefs key of the language the player chose.
	/// </summary>
	public const string LanguageKey = "Language";

	private const int SheetId = 1433962417;
	public const string SheetName = "Localization";

	/// <summary>
	/// The loading tips are the messages numbered from 60000 on.
	/// </summary>
	private const int LoadingTipStart = 60000;

	private static Dictionary<int, Dictionary<ELanguage, string>> m_dicMessage = new Dictionary<int, Dictionary<ELanguage, string>>();

	/// <summary>
	/// The loading tips, in the chosen language.
	/// </summary>
	public static List<string> LoadingTipLocalization
	{
		get
		{
			List<string> tips = new List<string>();
			for (int id = LoadingTipStart; m_dicMessage.ContainsKey(id); id++)
				tips.Add(GetMessage(id));
			return tips;
		}
	}

	public static string GetMessage(int id, params object[] args)
	{
		Dictionary<ELanguage, string> texts;
		string text;
		if (!m_dicMessage.TryGetValue(id, out texts) || !texts.TryGetValue(GameDefine.SelectedLanguage, out text))
			return string.Empty;
		return (args != null && args.Length > 0) ? string.Format(text, args) : text;
	}

	public static void SetselectedLanguage(ELanguage language)
	{
		GameDefine.selectedLanguage = language;
		PlayerPrefs.SetString(LanguageKey, language.ToString());
		PlayerPrefs.Save();
	}

	#region ILoadData_Function
	public void LoadData()
	{
		MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[SheetName] = false;

		WWWData.RequestReadFromGoogleDrive(SheetId, delegate (WWWData docs)
		{
			LocalizationCSV[] rows = (GameDefine.IsTableEncodedAsJson) ?
				Utils.GetInstance_Docs<LocalizationCSV[]>(docs.dataString) :
				Utils.GetInstance_Docs<LocalizationCSV[]>(docs.Lines);

			m_dicMessage.Clear();
			foreach (LocalizationCSV row in rows)
			{
				Dictionary<ELanguage, string> texts;
				if (!m_dicMessage.TryGetValue(row.Id, out texts))
					m_dicMessage[row.Id] = texts = new Dictionary<ELanguage, string>();
				if (Utils.IsEnumParseName(typeof(ELanguage), row.Language))
					texts[(ELanguage)System.Enum.Parse(typeof(ELanguage), row.Language)] = row.Text;
			}

			MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[SheetName] = true;
		}, false);
	}

	public void BeforehandTranslate()
	{
	}

	public void SetInCludeData()
	{
	}

	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{
	}
	#endregion
}
