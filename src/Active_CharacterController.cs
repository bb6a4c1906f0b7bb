using UnityEngine;
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The out-of-run character display: the character chosen on the lobby and character screens and
/// the buddy of the buddy results, each made once from its prefab and kept under the parents that
/// the lobby places.
/// </summary>
public class Active_CharacterController : MonoSingleton<Active_CharacterController>
{
	/// <summary>
	/// Set while a gacha or unlock result shows its character.
	/// </summary>
	public static bool CharacterGachaUnLock = false;

	/// <summary>
	/// The item id of the character on display; 0 until one is chosen, meaning the player's own.
	/// </summary>
	private int m_CharacterIndex = 0;

	public bool ClickCharacterListItem = false;

	GameObject displayedCharacterParent;
	GameObject displayedBuddyParent;

	Dictionary<int, GameObject> dicDisplayedCharacter = new Dictionary<int, GameObject>();
	Dictionary<int, GameObject> dicDisplayedBuddy = new Dictionary<int, GameObject>();

	public override void Init()
	{
		if (displayedCharacterParent == null)
		{
			displayedCharacterParent = new GameObject("CharacterParent");
			displayedCharacterParent.transform.localScale = new Vector3(1.85f, 1.85f, 1.85f);
			displayedCharacterParent.transform.position = new Vector3(-0.09f, 3.7f, 4.5f);
			displayedCharacterParent.transform.localRotation = Quaternion.Euler(0, 180, 0);
			displayedCharacterParent.layer = 8;

			displayedBuddyParent = new GameObject("BuddyParent");
			displayedBuddyParent.transform.localScale = Vector3.one * 1.85f;
			displayedBuddyParent.transform.position = new Vector3(-0.35f, 2.5f, 3.45f);
			displayedBuddyParent.transform.localRotation = Quaternion.Euler(0, 180, 0);
			displayedBuddyParent.layer = 8;
		}
	}

	public static int GetCharacterIndex()
	{
		return (instance.m_CharacterIndex != 0) ? instance.m_CharacterIndex : MonoSingleton<PlayerData>.instance.GetCurCharacterID();
	}

	/// <summary>
	/// Shows the character with this item id, alone.
	/// </summary>
	public static void SetCharacterIndex(int itemId)
	{
		instance.m_CharacterIndex = itemId;
		foreach (KeyValuePair<int, GameObject> kv in instance.dicDisplayedCharacter)
		{
			kv.Value.SetActive(false);
		}
		instance.SetActive_DisplayedBonusGameResult_Handler(true, itemId);
	}

	/// <summary>
	/// Shows or hides one character, made from its prefab the first time it is shown.
	/// </summary>
	public void SetActive_DisplayedBonusGameResult_Handler(bool active, int itemId)
	{
		GameObject character = getDisplayedObject(dicDisplayedCharacter, displayedCharacterParent, itemId);
		if (character != null)
		{
			character.SetActive(active);
		}
		MonoSingleton<PlayerData>.instance.SetdicDisplayedCharacter(dicDisplayedCharacter);
	}

	public void ShowBuyBuddyShop(int buddyId)
	{
		GameObject buddy = getDisplayedObject(dicDisplayedBuddy, displayedBuddyParent, buddyId);
		if (buddy != null)
		{
			buddy.SetActive(true);
		}
	}

	public void OffBuddy(int buddyId)
	{
		if (dicDisplayedBuddy.ContainsKey(buddyId))
		{
			dicDisplayedBuddy[buddyId].SetActive(false);
		}
	}

	/// <summary>
	/// Hiding the parent also hides each character, so they stay hidden when it is shown again.
	/// </summary>
	public void SetDisplayedCharacterParentActive(bool state)
	{
		displayedCharacterParent.SetActive(state);
		if (state == false)
		{
			foreach (KeyValuePair<int, GameObject> kv in dicDisplayedCharacter)
			{
				kv.Value.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ScaleSize is a percentage: 185 gives a local scale of 1.85.
	/// </summary>
	private GameObject getDisplayedObject(Dictionary<int, GameObject> displayed, GameObject parent, int itemId)
	{
		if (!displayed.ContainsKey(itemId))
		{
			ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemId);
			GameObject prefab = (info != null) ? MonoSingleton<ObjectMgr>.instance.GetObject(info.PrefabName) : null;
			if (prefab == null)
			{
				return null;
			}

			GameObject clone = GameObject.Instantiate(prefab) as GameObject;
			clone.transform.SetParent(parent.transform);
			float size = 0.01f * info.ScaleSize;
			clone.transform.localScale = new Vector3(size, size, size);
			clone.SetActive(false);
			displayed.Add(itemId, clone);
		}
		return displayed[itemId];
	}
}
