/*
 * Builds one disassembly entry from its sheet row: the source item id, plus one ProductItem for
 * each string in the row's "Items" JSON. A null JSON column leaves the list empty.
 */
using System.Collections.Generic;

/// <summary>
/// What taking one item SourceItemId apart gives.
/// </summary>
public class ExtractInfo
{
    public int SourceItemId;
    public List<ProductItem> ListExtractNumber = new List<ProductItem>();

    public ExtractInfo(ExtractCSV csvinfo)
    {
        SourceItemId = csvinfo.SourceItemId;
        if (csvinfo.Items_Json != null)
        {
            foreach (var item in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.Items_Json))
            {
                ListExtractNumber.Add(new ProductItem(item));
            }
        }
    }
}
