/*
 * Shows an item's icon at a start point derived from a source x, tweens it to a destination in
 * half a second, then hides itself after the caller's callback runs.
 */
using UnityEngine;
using ElsarixFramework;
using UnityEngine.UI;
using DG.Tweening;

public class ListItemInGameMysteryBoxAni : ListItem {

	// Use this for initialization
	public override void init () {
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		Disable();
		sp_img_MysteryBox.gameObject.SetActive(false);
	}

    public Image sp_img_MysteryBox
    {
        get;
        set;
    }

    public void PlayAnimation(int itemid, Vector3 src, Vector3 dest, TweenCallback action)
    {
        sp_img_MysteryBox.sprite = DataMgr.instance.GetSprite(ItemTableMgr.instance.GetItemData(itemid).Icon);
        if(!sp_img_MysteryBox.gameObject.activeSelf)
        {
            sp_img_MysteryBox.gameObject.SetActive(true);
        }
		gameObject.SetActive (true);
		// A zero x gives 0; otherwise x is divided by widthPerLine, so 2 × widthPerLine puts the
		// box at local x 18 + 2 × 80 = 178.
		float inner = src.x == 0 ? 0 : src.x / DynamicPlatform.widthPerLine;
		transform.localPosition = new Vector3(18 + inner * 80, -340, 0);
		// Disable is added after the caller's callback, so it runs second.
		action += Disable;
        // With SetRelative the offset dest minus start makes the tween end at dest.
        transform.DOLocalMove (dest - transform.localPosition, 0.5f).SetRelative ().OnComplete (action);
    }
	public bool IsActive()
	{
		return gameObject.activeSelf;
	}
	public void Disable()
	{
		gameObject.SetActive(false);
	}
}
