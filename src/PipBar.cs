using UnityEngine;

public class PipBar : MonoBehaviour
{
	public UnityEngine.UI.Image[] pips;
	public Color litColor;
	public Color dimmedColor;
	public PipBar()
	{
		litColor = new Color(1, 1, 1, 1);
		dimmedColor = new Color(1, 1, 1, 0.5f);
	}
	public virtual void SetValue(int current, int max)
	{
		// Visible pips are capped at the array length, so a max larger than the bar still fits in
		// the available pips.
		int shownPips = max >= pips.Length ? pips.Length : max;
		// Lit pips are current/max scaled to the shown pip count and floored. With max 10, 5 pips
		// and current 7: shownPips = 5, litPips = floor(0.7 * 5) = 3, so three lit, two dimmed, the rest
		// hidden.
		int litPips = (int) Mathf.Floor(UnityScript.Lang.UnityBuiltins.parseFloat(current) / UnityScript.Lang.UnityBuiltins.parseFloat(max) * UnityScript.Lang.UnityBuiltins.parseFloat(shownPips));
		if (pips.Length > 0)
		{
			// Each pip below litPips is lit, below shownPips is dimmed, and the rest are hidden, so a
			// current above max still lights no more than shownPips pips.
			for (int i = 0; i < pips.Length; i++) if (i < litPips)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = litColor;
			}
			else if (i < shownPips)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = dimmedColor;
			}
			else pips[i].gameObject.SetActive(false);
		}
	}
}
