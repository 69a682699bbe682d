/*
 * Drives the minimap menu: it turns the game's minimap on and off with the menu, shows the map
 * name and explored percentage, and moves the minimap camera by left click or, when eye tracking
 * is in use, by gaze point on the EyeX key release. GetInstance finds the scene instance once and
 * caches it.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Corale.Colore;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keypad;
using Corale.Colore.Razer.Mouse;
using Corale.Colore.Razer.Headset;
using Tobii.Gaming;
using UnityScript.Lang;
using Hashtable = System.Collections.Hashtable;

[System.Serializable]
public class Menu_MiniMap : SCMenu
{
    public UnityEngine.UI.Text MapName;
    public UnityEngine.UI.Text PercentExplored;
    private MiniMap miniMap;
    public UnityEngine.UI.Text DEBUG_mapDisplay;
    [System.NonSerialized]
    private static Menu_MiniMap _instance;
    public Menu_MiniMap() {
    }
    public override void Show() {
        base.Show();
        Game.GetMiniMap().Enable();
    }
    /// <summary>
    /// The minimap is disabled before the base hide runs, the reverse of Show's order.
    /// </summary>
    public override void Hide() {
        Game.GetMiniMap().Disable();
        base.Hide();
    }
    public override void Refresh() {
        if ((!(bool)this.miniMap)) {
            this.miniMap = Game.GetMiniMap();
        }
        this.MapName.text = RuntimeServices.op_Addition(Game.GetMission().GetMap().GetDisplayName(), this.miniMap.GetLevelName());
        // The discovered fraction is scaled to a whole percentage; 0.456 shows as "46% Explored".
        this.PercentExplored.text = RuntimeServices.op_Addition(Mathf.Round(Game.GetMission().GetMap().PercentDiscovered() * 100), "% Explored");
    }
    public override void Update() {
        if (Input.GetMouseButtonDown(0)) { // LMB
            Game.GetMiniMap().aLerpCameraPosition(Input.mousePosition);
        }
        // The gaze is read only if tracking is active and the EyeX lock is off, and an invalid
        // gaze point is ignored.
        if (cInput.GetKeyUp("EyeX") && EyeXCheck.UsingEyeTracking() && !EyeXCheck.GetEyeXLock()) {
            var gazePoint = TobiiAPI.GetGazePoint();
            if (gazePoint.IsValid) {
                Game.GetMiniMap().SetCameraPos_EyeX(gazePoint.Screen);
            }
        }
    }
    public static Menu_MiniMap GetInstance() {
        if (_instance == null) {
            _instance = UnityEngine.Object.FindObjectOfType(typeof(Menu_MiniMap)) as Menu_MiniMap;
        }
        return _instance;
    }
}
