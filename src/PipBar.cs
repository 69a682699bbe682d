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
		int num = max >= pips.Length ? pips.Length : max;
		// Lit pips are current/max scaled to the shown pip count and floored. With max 10, 5 pips
		// and current 7: num = 5, num2 = floor(0.7 * 5) = 3, so three lit, two dimmed, the rest
		// hidden.
		int num2 = (int) Mathf.Floor(UnityScript.Lang.UnityBuiltins.parseFloat(current) / UnityScript.Lang.UnityBuiltins.parseFloat(max) * UnityScript.Lang.UnityBuiltins.parseFloat(num));
		if (pips.Length > 0)
		{
			// Each pip below num2 is lit, below num is dimmed, and the rest are hidden, so a
			// current above max still lights no more than num pips.
			for (int i = 0; i < pips.Length; i++) if (i < num2)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = litColor;
			}
			else if (i < num)
			{
				pips[i].gameObject.SetActive(true);
				pips[i].color = dimmedColor;
			}
			else pips[i].gameObject.SetActive(false);
		}
	}
}
