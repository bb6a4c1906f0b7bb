using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The game's messages by number, in the language chosen. An unknown number gives string.Empty.
/// </summary>
public class LocalizationMgr : MonoSingleton<LocalizationMgr>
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
		if (!m_dicMessage.TryGetValue(id, out texts) || !texts.TryGetValue(GameDefine.SelectedLanguage, out text) || text == null)
			return string.Empty;
		return (args != null && args.Length > 0) ? string.Format(text, args) : text;
	}

	public static void SetselectedLanguage(ELanguage language)
	{
		GameDefine.selectedLanguage = language;
		PlayerPrefs.SetString(LanguageKey, language.ToString());
		PlayerPrefs.Save();
	}
}
