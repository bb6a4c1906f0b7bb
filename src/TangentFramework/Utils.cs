using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using LitJson;

namespace TangentFramework
{
    /// <summary>
    /// Helpers for reading design-table cells and rows, and for the encoded save slots.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// "1001,1002" gives {1001, 1002}; a null or empty cell gives an empty array.
        /// </summary>
        public static int[] ConvertToIntList(string value)
        {
            return Array.ConvertAll(ConvertToStrList(value), s => int.Parse(s, CultureInfo.InvariantCulture));
        }

        public static string[] ConvertToStrList(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return new string[0];
            }
            return Array.ConvertAll(value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), s => s.Trim());
        }

        /// <summary>
        /// "255,128,0,255" gives the four bytes of a colour.
        /// </summary>
        public static byte[] ConvertToByteList(string value)
        {
            return Array.ConvertAll(ConvertToStrList(value), s => byte.Parse(s, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Reads the array under key in a JSON cell such as {"Items":[[1001,3],[1002,1,1]]}; each entry
        /// becomes its values as strings, and a single value becomes a one-element entry.
        /// </summary>
        public static List<string[]> ConvertJsonToStringList(string key, string json)
        {
            List<string[]> list = new List<string[]>();
            JsonData data = JsonMapper.ToObject(json);
            if (!data.ContainsKey(key))
            {
                return list;
            }

            foreach (JsonData entry in data[key])
            {
                if (entry.IsArray)
                {
                    string[] values = new string[entry.Count];
                    for (int i = 0; i < entry.Count; i++)
                    {
                        values[i] = entry[i].ToString();
                    }
                    list.Add(values);
                }
                else
                {
                    list.Add(new string[] { entry.ToString() });
                }
            }
            return list;
        }

        /// <summary>
        /// Rows of a sheet saved as JSON, one object a row named by the row class's fields.
        /// </summary>
        public static T GetInstance_Docs<T>(string json)
        {
            return JsonMapper.ToObject<T>(json);
        }

        /// <summary>
        /// Rows of a sheet saved as tab-separated lines: the first line names the row class's fields,
        /// each other line is one row. T is the row array type; an empty cell keeps the field's default.
        /// </summary>
        public static T GetInstance_Docs<T>(string[] lines)
        {
            Type rowType = typeof(T).GetElementType();
            string[] header = lines[0].Split('\t');
            Array rows = Array.CreateInstance(rowType, lines.Length - 1);
            for (int i = 1; i < lines.Length; i++)
            {
                object row = Activator.CreateInstance(rowType);
                string[] cells = lines[i].Split('\t');
                for (int c = 0; c < header.Length && c < cells.Length; c++)
                {
                    FieldInfo field = rowType.GetField(header[c]);
                    if (field != null && cells[c] != string.Empty)
                    {
                        field.SetValue(row, Convert.ChangeType(cells[c], field.FieldType, CultureInfo.InvariantCulture));
                    }
                }
                rows.SetValue(row, i - 1);
            }
            return (T)(object)rows;
        }

        public static bool IsEnumParseName(Type enumType, string name)
        {
            return !string.IsNullOrEmpty(name) && Array.IndexOf(Enum.GetNames(enumType), name) >= 0;
        }

        public static float RoundValue(float value, int digits)
        {
            return (float)Math.Round(value, digits);
        }

        /// <summary>
        /// Drops emoji (surrogate pairs, the symbol blocks and variation selectors) from a name.
        /// </summary>
        public static string RestrictEmoji(string text)
        {
            return Regex.Replace(text, "[\uD800-\uDFFF\u2600-\u27BF\uFE0F\u200D]", string.Empty);
        }

        /// <summary>
        /// Saves data in PlayerPrefs under key, as JSON of every field in UTIL's encoded form.
        /// </summary>
        public static void SaveWithEncrypt(object data, string key)
        {
            ElsarixFramework.UTIL.PreSetStringWithEncrypt(key, System.Text.Json.JsonSerializer.Serialize(data, data.GetType(), s_SaveOptions));
        }

        /// <summary>
        /// Fills data with what SaveWithEncrypt stored under key; nothing changes when the key is
        /// absent, and a slot that fails to decode throws.
        /// </summary>
        public static void LoadWithDecrypt(string key, object data)
        {
            string json = ElsarixFramework.UTIL.PreGetStringWithDecrypt(key, null);
            if (json == null)
            {
                return;
            }

            object loaded = System.Text.Json.JsonSerializer.Deserialize(json, data.GetType(), s_SaveOptions);
            foreach (FieldInfo field in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(data, field.GetValue(loaded));
            }
        }

        // LitJson cannot read back dictionaries with int keys, which the saved game data holds.
        static readonly System.Text.Json.JsonSerializerOptions s_SaveOptions = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
    }
}
