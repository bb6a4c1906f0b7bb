/*
 * Sets up a trial run from the episode's preset and drives the lobby character display. GameStart
 * applies the preset through PlayerData: character rows are bought and placed in the main or relay
 * slots, buddy rows are synced, and both are equipped before the start request is sent. On success
 * the loading stage opens. Display characters are instantiated once per item id under a shared
 * parent and repositioned for the result view, while PlayAnimation and CharacterAnimation schedule
 * each other with Invoke to loop the current character's idle actions.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class TrialModeManager : ElsarixFramework.MonoSingleton<TrialModeManager>
{
    public delegate void StartGame();
    /// <summary>
    /// Static, so the handler GameStart stores outlives this instance and any code with access to
    /// the type can invoke it.
    /// </summary>
    public static StartGame m_StartGame_Handler;

    GameObject displayedCharacterParent;
    GameObject displayedBuddyParent;

    GameObject camera_displayedCharacter;

    GameObject lobbyDisplayedCharacter;

    Animator m_LobbyChatAnim;

    /// <summary>
    /// Filled by GetEffect_NeedToCommonEffect_Handler, one inactive instance per effect name.
    /// </summary>
    Dictionary<string, GameObject> m_CommonEffect = new Dictionary<string, GameObject>();
    GameObject commoneffectParent;

    /// <summary>
    /// Display instances keyed by character item id, each created once by
    /// setCreate_DisplayedCharacterCreate_Handler.
    /// </summary>
    Dictionary<int, GameObject> dicDisplayedCharacter = new Dictionary<int, GameObject>();
    Dictionary<int, GameObject> dicDisplayedBuddy = new Dictionary<int, GameObject>();

    /// <summary>
    /// Each object is created only while its field is null, so repeated calls reuse them. The
    /// method ends by hiding the character parent, which therefore has to exist by then.
    /// </summary>
    public override void Init()
    {
        if (commoneffectParent == null)
        {
            commoneffectParent = new GameObject("CommonEffect");
        }


        if (camera_displayedCharacter == null)
        {
            // Stays null when the scene has no object of that name;
            // setCreate_DisplayedCharacterCreate_Handler repeats the lookup.
            GameObject tmp = GameObject.Find("CharacterCamera");
            camera_displayedCharacter = tmp;
        }

        if (displayedCharacterParent == null)
        {
            displayedCharacterParent = new GameObject("CharacterParent");
            displayedCharacterParent.transform.localScale = new Vector3(1.85f, 1.85f, 1.85f);
            displayedCharacterParent.transform.position = new Vector3(-0.09f, 3.7f, 4.5f);
            displayedCharacterParent.transform.localRotation = Quaternion.Euler(15, 180, 0);
            displayedCharacterParent.layer = 8;

            // The buddy parent is created only inside this check, so it is made together with the
            // character parent.
            displayedBuddyParent = new GameObject("BuddyParent");
            displayedBuddyParent.transform.localScale = Vector3.one * 1.85f;
            displayedBuddyParent.transform.position = new Vector3(-0.35f, 2.5f, 3.45f);
            displayedBuddyParent.transform.localRotation = Quaternion.Euler(0, 180, 0);
            displayedCharacterParent.layer = 8;
        }
        SetDisplayedCharacterParentActive(false);
    }

    public void GameStart()
    {
        SetInGameData();
        // Stored for a later call; PlayBtnClick starts an AdventureRun through OngoingGameDataMgr.
        m_StartGame_Handler = PlayBtnClick;
        PlayerDataMgr.instance.GameStart(0, PlayerData.instance.CurEpisodeID, PlayerData.instance.GetCurCharacterID(),
            null, (TangentFramework.HttpNetwork.Packet p, bool success) =>
            {
                if (success)
                {
                    StageEpisodeMapAdv_TrialMode.setUserHeartHandler();
                    Input.multiTouchEnabled = true;
                    // The map closes for the run, so that the result shows it anew with each
                    // episode's lock as the run left it.
                    ElsarixFramework.StageMgr.instance.CloseAllPopup(false);
                    ElsarixFramework.StageMgr.instance.SetCurStage("StageInGameLoading");
                }
            });
    }

    /// <summary>
    /// Clears buddies, applies each preset row by its Type and then equips; Treasure rows and any
    /// other type do nothing. EquipCharacter reads the relay list as it stands when it runs, so a
    /// slot filled by a BuyCharacter callback counts only if that callback has already run.
    /// </summary>
    void SetInGameData()
    {
        int episodeId = PlayerData.instance.CurEpisodeID;
        List<SettingInfo> infos = TrialModeInGameSettingTableMgr.instance.GetSettingInfos(episodeId);
        ResetInGameData();
        for (int i = 0; i < infos.Count; i++)
        {
            switch (infos[i].Type)
            {
                case ItemTableMgr.ItemInfo_ItemType.Character:
                    SetCharacter(infos[i]);
                    break;

                case ItemTableMgr.ItemInfo_ItemType.Buddy:
                    SetBuddy(infos[i]);
                    break;

                case ItemTableMgr.ItemInfo_ItemType.Treasure:

                    break;
            }
        }

        EquipCharacter(PlayerData.instance.GetUserCharacterInfo(PlayerData.instance.GetCurCharacterID()));
        EquipBuddy();
    }

    void ResetInGameData()
    {
        //거의 모든 걸 다 비움
        PlayerData.instance.RemoveAllBuddy();
    }

    /// <summary>
    /// Empties a relay slot without removing it, so later slots keep their index.
    /// </summary>
    void DeletTagCharacter(int index)
    {
        if (PlayerData.instance.m_RelayCharacterList[index] == null)
            return;

        PlayerData.instance.m_RelayCharacterList[index] = null;
    }

    /// <summary>
    /// Picks one id from the row uniformly. Random.Range with ints excludes the upper bound, so
    /// ItemId {10, 20, 30} yields index 0, 1 or 2. After a successful purchase, Slot 1 makes it the
    /// main character, and Slot 2 or 3 places it at relay index 0 or 1.
    /// </summary>
    void SetCharacter(SettingInfo info)
    {
        int rand = UnityEngine.Random.Range(0, info.ItemId.Length);
        int characterId = info.ItemId[rand];

        PlayerDataMgr.instance.BuyCharacter(characterId, 0, (TangentFramework.HttpNetwork.Packet p, bool success) =>
        {
            if (success)
            {
                PlayerData.UserCharacterItem userChar = PlayerData.instance.GetUserCharacterInfo(characterId);

                if (info.Slot == 1)
                {
                    PlayerData.instance.m_CurCharacterUID = userChar.UID;
                }
                else
                {
                    SelectTagCharacterSet(userChar, info.Slot-2);
                }
            }
        });
    }

    /// <summary>
    /// Only the row's first id is used, and the row's Slot is passed on through SetDefaultBuddy.
    /// </summary>
    void SetBuddy(SettingInfo info)
    {
        PlayerData.instance.SyncUserBuddy(SetDefaultBuddy(info.Slot, info.ItemId[0]));
    }

    /// <summary>
    /// Binds each owned buddy to a character by UID. UID 1 takes the item of m_CurCharacterUID, UID
    /// 2 takes m_CurCharacterItemIDs[0], and any other UID takes m_CurCharacterItemIDs[1]. Buddies
    /// whose data lookup returns null are skipped.
    /// </summary>
    void EquipBuddy()
    {
        List<PlayerData.UserBuddyItem> userBuddyList = PlayerData.instance.GetUserBuddyList();

        for (int i = 0; i < userBuddyList.Count; i++)
        {
            PlayerData.UserBuddyItem data = PlayerData.instance.GetBuddyData(userBuddyList[i].ItemId);
            if (data != null)
            {
                //No1키는 메인 캐릭터
                //No2키는 서브 No1캐릭터
                //No3키는 서브 No2캐릭터

                if (userBuddyList[i].UID == 1)
                {
                    data.CharacterId = PlayerData.instance.GetCharacter(PlayerData.instance.m_CurCharacterUID).ItemId;
                }
                else if (userBuddyList[i].UID == 2)
                {
                    data.CharacterId = PlayerData.instance.GetUserCharacterInfo(PlayerData.instance.m_CurCharacterItemIDs[0]).ItemId;
                }
                else
                {
                    data.CharacterId = PlayerData.instance.GetUserCharacterInfo(PlayerData.instance.m_CurCharacterItemIDs[1]).ItemId;
                }

                data.IsEquiped = true;
            }
        }
    }

    CustomNetwork.Buddyinfo SetDefaultBuddy(int slot,int buddyId)
    {
        CustomNetwork.Buddyinfo buddy = new CustomNetwork.Buddyinfo();
        buddy.u = slot;
        buddy.i = buddyId;
        buddy.eq = 0;

        return buddy;
    }

    /// <summary>
    /// Replaces the slot when it exists and appends otherwise. When index 1 is requested on an
    /// empty list, a null is inserted first so the item lands at index 1: an empty list with index
    /// 1 gives [null, item].
    /// </summary>
    void SelectTagCharacterSet(PlayerData.UserCharacterItem item,int index)
    {
        if (PlayerData.instance.m_RelayCharacterList.Count > index)
        {
            PlayerData.instance.m_RelayCharacterList[index] = item;
        }
        else
        {
            if (index == 1)
            {
                if (PlayerData.instance.m_RelayCharacterList.Count <= 0)
                {
                    PlayerData.instance.m_RelayCharacterList.Add(null);
                }
            }

            PlayerData.instance.m_RelayCharacterList.Add(item);
        }
    }

    /// <summary>
    /// Serialises the relay list into comma-separated item ids, writing 0 for empty slots, and
    /// sends it with the given item through ChoiceCharacter. Example: [item 101, null] gives
    /// "101,0", and an empty list gives "0".
    /// </summary>
    public void EquipCharacter(PlayerData.UserCharacterItem item, int index = -1,bool DeleteCharacter = false, bool isBMOMap = false)
    {
        string characterIds = string.Empty;
        List<PlayerData.UserCharacterItem> relayCharacterItems = PlayerData.instance.m_RelayCharacterList;
        int relayCharacterCnt = 1;

        for (int i = 0; i < relayCharacterItems.Count; i++)
        {
            if (relayCharacterItems[i] != null)
            {
                characterIds += relayCharacterItems[i].ItemId.ToString();

                relayCharacterCnt += 1;

            }
            else
                characterIds += "0";

            if (i < relayCharacterItems.Count - 1)
                characterIds += ",";
        }

        if (characterIds == string.Empty)
            characterIds = "0";

        PlayerDataMgr.instance.ChoiceCharacter(item, characterIds, isBMOMap, (TangentFramework.HttpNetwork.Packet p, bool success) =>
        {
        });
    }

    /// <summary>
    /// Only the first call for a name instantiates an object, placed at pos with the given scale,
    /// parented under the effect container and left inactive. Later calls return that cached object
    /// and ignore pos and scale. The container comes from Init.
    /// </summary>
    public GameObject GetEffect_NeedToCommonEffect_Handler(string effectname, Vector3 pos, Vector3 scale)
    {
        if (m_CommonEffect.ContainsKey(effectname))
            return m_CommonEffect[effectname];

        GameObject effectobj = GameObject.Instantiate(ElsarixFramework.ObjectMgr.instance.GetObject(effectname), pos, Quaternion.identity) as GameObject;
        effectobj.transform.localScale = scale;
        effectobj.transform.SetParent(commoneffectParent.transform);
        effectobj.SetActive(false);
        m_CommonEffect.Add(effectname, effectobj);

        return m_CommonEffect[effectname];
    }

    /// <summary>
    /// Grades that match no case leave the frame and the text unchanged.
    /// </summary>
    public void SetIcon_ItemIconColorSet_Handler(int Grade, Image frame, Text iconname, int itemId = -1)
    {
        string commonframe = "TreasureFrameCommon";
        string epicframe = "TreasureFrameEpic";
        string rareframe = "TreasureFrameRare";
        string uniqueframe = "TreasureFrameUnique";

        // Ids from 100001 to 150000 use the Material frame keys, while text and outline colours
        // keep the Treasure keys for every id. Example: itemId 120000 with Epic grade gets
        // MaterialFrameEpic.
        if (itemId != -1)
        {
            if (itemId >= 100001 && itemId < 150001)
            {
                commonframe = "MaterialFrameCommon";
                epicframe = "MaterialFrameEpic";
                rareframe = "MaterialFrameRare";
                uniqueframe = "MaterialFrameUnique";
            }
        }

        switch (Grade)
        {
            case (int)ItemTableMgr.ItemGrade.Common:
                // The frame name is a config key, and its configured value is what GetSprite
                // receives.
                frame.sprite = ElsarixFramework.DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(commonframe));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorCommon"),
                        iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorCommon"));
                }
                break;

            case (int)ItemTableMgr.ItemGrade.Epic:
                frame.sprite = ElsarixFramework.DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(epicframe));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorEpic"),
                        iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorEpic"));
                }
                break;

            case (int)ItemTableMgr.ItemGrade.Rare:
                frame.sprite = ElsarixFramework.DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(rareframe));

                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorRare"),
                        iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorRare"));
                }
                break;

            case (int)ItemTableMgr.ItemGrade.Unique:
                frame.sprite = ElsarixFramework.DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(uniqueframe));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorUnique"),
                        iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorUnique"));
                }
                break;
        }
    }

    /// <summary>
    /// Converts the colour string to bytes and applies the first four as the red, green, blue and
    /// alpha of a Color32. Fewer than four bytes leave the text unchanged and log an error. The
    /// outline colour goes to every given Outline, and only when outlinecolor is not empty.
    /// </summary>
    public void TextColor(string color, Text iconname, Outline[] outline = null, string outlinecolor = "")
    {
        byte[] colorArray = TangentFramework.Utils.ConvertToByteList(color);
        byte[] outlineArray = null;

        if (outlinecolor != string.Empty)
        {
            outlineArray = TangentFramework.Utils.ConvertToByteList(outlinecolor);
        }

        if (colorArray.Length > 3)
        {
            Color32 tmpcolor = new Color32(colorArray[0], colorArray[1], colorArray[2], colorArray[3]);
            iconname.color = tmpcolor;

            if (outlineArray != null)
            {
                Color32 tmpOutlinecolor = new Color32(outlineArray[0], outlineArray[1], outlineArray[2], outlineArray[3]);
                for (int i = 0; i < outline.Length; i++)
                {
                    outline[i].effectColor = tmpOutlinecolor;
                }
            }
        }
        else
        {
            CLog.LogError("TreasureDatail.cs 105 TextColor");
        }
    }

    /// <summary>
    /// Returns false only for NotReachable; reachability through a carrier or a local network both
    /// return true.
    /// </summary>
    public bool CheckNetwork()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        else
            return true;
    }

    void PlayBtnClick()
    {
        OngoingGameDataMgr.instance.StartGame(PlayerData.Gamemode.AdventureRun, null);
    }
    /// <summary>
    /// Ensures one inactive display instance of the character under the character parent, and
    /// republishes the dictionary to PlayerData on every call. The item must be in the Character
    /// list. Scale is ScaleSize in hundredths, so ScaleSize 120 gives 1.2 on each axis. When the id
    /// is the current character, its Animator becomes the lobby animator and the idle loop starts.
    /// </summary>
    public void setCreate_DisplayedCharacterCreate_Handler(int itemid)
    {
        if (camera_displayedCharacter == null)
        {
            GameObject tmp = GameObject.Find("CharacterCamera");
            camera_displayedCharacter = tmp;
        }

        List<ItemInfo> list = ItemTableMgr.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character) as List<ItemInfo>;
        ItemInfo target = list.Find(item => item.ItemId == itemid);

        GameObject prefab = ElsarixFramework.ObjectMgr.instance.GetObject(ItemTableMgr.instance.GetItemData(target.ItemId).PrefabName);
        if (prefab != null)
        {
            if (!dicDisplayedCharacter.ContainsKey(itemid))
            {
                GameObject clone = GameObject.Instantiate(prefab, new Vector3(-.5f, 0.25f, 0), Quaternion.identity) as GameObject;
                // SetParent keeps the world position here, so the spawn point above is in world
                // space and not relative to the parent.
                clone.transform.SetParent(displayedCharacterParent.transform);

                float characterSize = 0.01f * ItemTableMgr.instance.GetItemData(itemid).ScaleSize;
                clone.transform.localScale = new Vector3(characterSize, characterSize, characterSize);
                clone.SetActive(false);
                dicDisplayedCharacter.Add(target.ItemId, clone);
                // Holds the most recently created instance, whichever character it is.
                lobbyDisplayedCharacter = clone;
                if (itemid == PlayerData.instance.GetCurCharacterID())
                {
                    m_LobbyChatAnim = clone.GetComponent<Animator>();
                    PlayAnimation();
                }
            }
        }

        PlayerData.instance.SetdicDisplayedCharacter(dicDisplayedCharacter);
    }

    /// <summary>
    /// Shows the current character and the relay characters for the result view. Relay index 0 goes
    /// to x 0.7 and index 1 to x -1.55, both at y 0.3, and any other index keeps its position.
    /// Entries with ItemId 0 are not created here, so they must already be in the dictionary.
    /// </summary>
    public void SetDisplayedCharacter_ResultPositionHandler()
    {
        //로비 캐릭터
        if (!dicDisplayedCharacter.ContainsKey(PlayerData.instance.GetCurCharacterID()))
        {
            setCreate_DisplayedCharacterCreate_Handler(PlayerData.instance.GetCurCharacterID());
        }

        dicDisplayedCharacter[PlayerData.instance.GetCurCharacterID()].transform.localPosition = new Vector3(-.5f, 0.3f, 0);
        dicDisplayedCharacter[PlayerData.instance.GetCurCharacterID()].SetActive(true);

        //태그 캐릭터 두명
        List<PlayerData.UserCharacterItem> relayCharacterItems = PlayerData.instance.m_RelayCharacterList;

        for (int i = 0; i < relayCharacterItems.Count; i++)
        {
            if (relayCharacterItems[i] != null)
            {
                if (relayCharacterItems[i].ItemId != 0)
                { 
                    if (!dicDisplayedCharacter.ContainsKey(relayCharacterItems[i].ItemId))
                    {
                        setCreate_DisplayedCharacterCreate_Handler(relayCharacterItems[i].ItemId);
                    }
                }

                if(i==0)
                    dicDisplayedCharacter[relayCharacterItems[i].ItemId].transform.localPosition = new Vector3(0.7f, 0.3f, 0);
                else if(i==1)
                    dicDisplayedCharacter[relayCharacterItems[i].ItemId].transform.localPosition = new Vector3(-1.55f, 0.3f, 0);

                dicDisplayedCharacter[relayCharacterItems[i].ItemId].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hiding also deactivates every active child, so showing the parent again shows none of them
    /// until a caller activates them.
    /// </summary>
    public void SetDisplayedCharacterParentActive(bool state)
    {
        displayedCharacterParent.SetActive(state);

        if (state == false)
        {
            foreach (int key in dicDisplayedCharacter.Keys)
            {
                if (dicDisplayedCharacter[key].activeSelf)
                {
                    dicDisplayedCharacter[key].SetActive(state);
                }
            }
        }
    }

    /// <summary>
    /// Sets Action to a random value: Random.Range(1, 3) gives 1 or 2, and OriginalCharacter.Jake
    /// gets 1 to 3. The method then schedules PlayAnimation in 2.5 s, so together with
    /// PlayAnimation's 10 s delay each cycle lasts 12.5 s.
    /// </summary>
    void CharacterAnimation()
    {
        if (m_LobbyChatAnim != null)
        {
            if (m_LobbyChatAnim.gameObject.activeSelf)
            {
                ItemTableMgr.OriginalCharacter original = ItemTableMgr.instance.GetItemData(PlayerData.instance.GetCurCharacterID()).OriginalCharacterName;

                int character = (original == ItemTableMgr.OriginalCharacter.Jake) ? 4 : 3;

                m_LobbyChatAnim.SetInteger("Action", UnityEngine.Random.Range(1, character));
            }
        }

        // Invoke finds the method by its name string, so renaming either method breaks the loop
        // unless the string changes with it.
        Invoke("PlayAnimation", 2.5f);
    }

    /// <summary>
    /// Resets Action to -1 and waits 10 s before the next random action; nothing in the shown code
    /// cancels this schedule.
    /// </summary>
    void PlayAnimation()
    {
        StopLobbyAnimation();
        Invoke("CharacterAnimation", 10);
    }

    /// <summary>
    /// Does nothing when no animator is set or its object is inactive.
    /// </summary>
    void StopLobbyAnimation()
    {
        if (m_LobbyChatAnim != null)
        {
            if (m_LobbyChatAnim.gameObject.activeSelf)
            {
                m_LobbyChatAnim.SetInteger("Action", -1);
            }
        }
    }
}
