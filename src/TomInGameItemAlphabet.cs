/*
 * Shows only the child Alphabet_<letter>, searching Alphabet_A through Alphabet_Z including
 * inactive children.
 */
using UnityEngine;
using Tangent.Game;

public class TomInGameItemAlphabet : TomInGameItem
{
	public void SetLetter(string letter)
	{
        alphabet = new Transform[26];
        for(int i = 0; i < alphabet.Length; ++i)
        {
            var ch = ((char)('A' + i)).ToString();
            alphabet[i] = base.transform.FindChildIncludingDeactivated (string.Format ("Alphabet_{0}", ch));

            // Matching is exact, so a lowercase or multi-character letter hides every child;
            // absent children are skipped.
            if(alphabet[i] != null)
                alphabet[i].gameObject.SetActive (letter == ch);
        }
	}

    Transform[] alphabet;
}
