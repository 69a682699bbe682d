using Boo.Lang.Runtime;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIMapPanel : MonoBehaviour
{
	public Text MapName;
	public Text PercentExplored;
	private MiniMap _miniMap;

	public virtual void ActivateUIView()
	{
		_miniMap = Game.GetMiniMap();
		_miniMap.Enable();
		Refresh();
	}

	public virtual void DeactivateUIView()
	{
		_miniMap.Disable();
	}

	public virtual void Refresh()
	{
		MapName.text = Game.GetMission().GetMap().DisplayName;
		PercentExplored.text = RuntimeServices.op_Addition(Mathf.Round(Game.GetMission().GetMap().PercentDiscovered() * 100), "% Explored");
	}

	public virtual void Update()
	{
		if (Input.GetMouseButton(0))
			_miniMap.MoveCamera(new Vector2(-1 * Input.GetAxisRaw("Mouse X"), -1 * Input.GetAxisRaw("Mouse Y")));
	}
}
