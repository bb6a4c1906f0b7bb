using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The texts the screens read: each message that the code or a table names, and each text of the
/// translations sheet, in every language of the language list.
/// </summary>
public class MessagesTests
{
	/// <summary>
	/// The message ids that the game's code names: a number passed to LocalizationMgr.GetMessage, a
	/// number put in the variable passed to it (or given for that parameter by the method's
	/// callers), a constant or enum value passed to it.
	/// </summary>
	static SortedSet<int> MessageIdsOfTheCode()
	{
		string src = Path.Combine(Path.GetDirectoryName(Application.dataPath), "src");
		List<string> files = Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories).Select(File.ReadAllText).ToList();
		SortedSet<int> ids = new SortedSet<int>();
		foreach (string code in files)
		{
			foreach (Match call in Regex.Matches(code, @"GetMessage\s*\(\s*(?:\(int\)\s*)?([\w.-]+)\s*[,)]"))
			{
				string arg = call.Groups[1].Value;
				int id;
				if (int.TryParse(arg, out id))
				{
					ids.Add(id);
				}
				else if (arg.Contains("."))
				{
					string[] names = arg.Split('.');
					Type type = typeof(LocalizationMgr).Assembly.GetType(names[0]);
					FieldInfo field = type == null ? null : type.GetField(names[1], BindingFlags.Public | BindingFlags.Static);
					if (field != null)
						ids.Add(Convert.ToInt32(field.GetValue(null)));
				}
				else
				{
					foreach (Match set in Regex.Matches(code, @"\b" + arg + @"\s*=\s*([^;=][^;]*);"))
						AddNumbers(set.Groups[1].Value, ids);
					Match method = Regex.Match(code, @"(\w+)\s*\(([^()]*\bint\s+" + arg + @"\b[^()]*)\)");
					if (!method.Success)
						continue;
					int index = Array.FindIndex(method.Groups[2].Value.Split(','), parameter => Regex.IsMatch(parameter, @"\b" + arg + @"\s*$"));
					foreach (string caller in files)
					{
						foreach (Match given in Regex.Matches(caller, @"\." + method.Groups[1].Value + @"\s*\(([^()]*)\)"))
						{
							string[] args = given.Groups[1].Value.Split(',');
							if (index < args.Length && int.TryParse(args[index], out id))
								ids.Add(id);
						}
					}
				}
			}
		}
		return ids;
	}

	static void AddNumbers(string expression, SortedSet<int> ids)
	{
		foreach (Match number in Regex.Matches(expression, @"(?<![\w.])\d{4,}(?![\w.])"))
			ids.Add(int.Parse(number.Value));
	}

	static JsonData Sheet(DataGID.GameDataGID sheet)
	{
		return JsonMapper.ToObject(File.ReadAllText(Path.Combine(GamePath.TablePath, (int)sheet + ".json")));
	}

	[Fact]
	public void EveryMessageTheCodeOrATableNamesHasItsTextInEachLanguage()
	{
		EngineLoop.Reset();
		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));

		// The code's ids of each kind are found: a number, a variable's, a parameter's, an enum's.
		SortedSet<int> ids = MessageIdsOfTheCode();
		Assert.Subset(ids, new SortedSet<int> { -303, 11339, 11719, (int)eTextType.TEXT_SPECIAL_SHOP_TITLE });
		foreach (IngameScoreQuestInfo quest in MonoSingleton<InGameScoreQuestTableMgr>.instance.GetIngameScoreQuestInfo())
			ids.Add(quest.LocalizationId);

		List<string> missing = new List<string>();
		LocalizationMgr.ELanguage chosen = GameDefine.selectedLanguage;
		try
		{
			foreach (LocalizationMgr.ELanguage language in Enum.GetValues(typeof(LocalizationMgr.ELanguage)))
			{
				if (language == LocalizationMgr.ELanguage.None)
					continue;
				GameDefine.selectedLanguage = language;
				missing.AddRange(ids.Where(id => LocalizationMgr.GetMessage(id) == string.Empty).Select(id => language + " message " + id));

				// Each quest's title and description (the guide quest shows them), and every text of
				// the translations sheet in any language.
				ItemLocalizationTableMgr texts = MonoSingleton<ItemLocalizationTableMgr>.instance;
				foreach (JsonData quest in Sheet(DataGID.GameDataGID.Quest))
				{
					for (int index = 0; index < 2; index++)
					{
						if (texts.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, (int)quest["Id"], index) == string.Empty)
							missing.Add(language + " quest " + quest["Id"] + " text " + index);
					}
				}
				foreach (JsonData text in Sheet(DataGID.GameDataGID.ItemLocalization))
				{
					ItemLocalizationTableMgr.TableName table = (ItemLocalizationTableMgr.TableName)Enum.Parse(typeof(ItemLocalizationTableMgr.TableName), (string)text["Table"]);
					if (texts.GetTranslateString(table, (int)text["Id"], (int)text["Index"]) == string.Empty)
						missing.Add(language + " " + text["Table"] + " " + text["Id"] + " text " + text["Index"]);
				}
			}
		}
		finally
		{
			GameDefine.selectedLanguage = chosen;
		}
		Assert.Empty(missing.Distinct());
	}
}
