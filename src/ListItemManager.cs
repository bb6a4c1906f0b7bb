/*
 * Keeps the spawned list item components in order, with a parallel list of integer UIDs where -1
 * means unset. Add creates a row from a prefab under a parent and gives it UID -1. Remove and
 * RemoveRange drop entries from both lists at the same index so the two stay aligned.
 */
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
public class ListItemManager<ListItemClass>
{

    List<ListItemClass> m_list = new List<ListItemClass>();

    List<int> UID = new List<int>();

    public int GetItemUid(int index)
    {
        // Any index past the end yields -1 rather than throwing.
        if (UID.Count <= index)
        {
            return -1;
        }
        else
            return UID[index];
    }

    public List<ListItemClass> GetList()
    {
        return m_list;
    }
    public void Add(GameObject parent, string ListItemName)
    {
        GameObject obj = BuildUI.Instance.LoadPrefabFromListOrAB(ListItemName, ListItemName);
        GameObject newObj = GameObject.Instantiate(obj, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        Radical.SetParent(newObj.transform, parent);
        newObj.transform.localScale = new Vector3(1, 1, 1);
        // The component must also be a ListItem, because PreSetProperty is called through that
        // cast.
        ListItemClass listItemClass = newObj.GetComponent<ListItemClass>();

        ListItem listItem = listItemClass as ListItem;

        listItem.PreSetProperty();
        m_list.Add(listItemClass);
        UID.Add(-1);
    }
    public void SetUID(int index, int uID)
    {
        if (index != -1)
        {
            UID[index] = uID;
        }
        else
        {
            UID[index] = -1;
        }
    }
    public void Remove(ListItemClass item)
    {
        int index = m_list.IndexOf(item);
        if (index != -1)
        {
            m_list.RemoveAt(index);
            UID.RemoveAt(index);
        }
    }

    public void RemoveRange(int index, int count)
    {
        m_list.RemoveRange(index, count);
        UID.RemoveRange(index, count);
    }
}
