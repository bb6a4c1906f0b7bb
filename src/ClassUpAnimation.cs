/*
 * Shows a grade in the image through the stage lobby's handler. ChangeSprite uses the stored
 * NextGrade, so NextGrade must be set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassUpAnimation : MonoBehaviour
{
	public Image gradeImg;

	private int nextGrade;

	public int NextGrade
	{
		get
		{
			return nextGrade;
		}
		set
		{
			nextGrade = value;
		}
	}

	public void SetGrade(int curGrade)
	{
		StageLobby.instance.SetCharacterGrade_ImageSet_Handler(curGrade, true, gradeImg, null);
	}

	public void ChangeSprite()
	{
		StageLobby.instance.SetCharacterGrade_ImageSet_Handler(nextGrade, true, gradeImg, null);
	}
}
