/*
 * Shows a vendor opened from a mission event. ShowVendor copies the sprite, name, loot package and
 * buy and buy-back settings from the event effect into the shared UIVendor panel. It then marks
 * the vendor as showing and tells the event popup that the player is inside. BTN_ExitVendor clears
 * that flag, hides the panel and resets the popup state. GetInstance finds a scene instance on
 * first call and caches it statically.
 */
using System;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
public class MissionVendorMenu : SCMenu {
	
	public GameObject vendorContent;
	public Image vendorImage;
	public Text vendorName;
	public UIVendor vendor;
	public EventPopup @event;
	public EventEffect_OpenVendorMenu lastVendor;
	private bool missionVendorIsActive;
	
	virtual public bool VendorIsShowing(){
		return this.missionVendorIsActive;
	}
	
	/// <summary>
	/// Empties the effect that last opened this menu, if there is one.
	/// </summary>
	virtual public void VendorIsEmpty(){
		if(lastVendor){
			lastVendor.Empty();
			Debug.Log(lastVendor +" is now empty of items");
		}
	}
	
	virtual public void ShowVendor (EventEffect_OpenVendorMenu t) {
		if(@event){ @event.SetPlayerInVendor(true); }
		lastVendor = t;
		vendorImage.sprite = t.vendorSprite;
		vendorName.text = t.vendorName;
		vendor.SetLootPackage(t.lootPackage);
		
		if(t.vendorBuys){
			vendor.vendorBuysItems = true;
			vendor.backpackPanel.tooltipTag = "Right-click to sell";
		}
		else{
			vendor.vendorBuysItems = false;
			vendor.backpackPanel.tooltipTag = string.Empty;
		}
		
		vendor.vendorAllowsBuyBack = t.vendorAllowsBuyBack;
		missionVendorIsActive = true;
		
		vendor.displayItems();
		vendorContent.SetActive(true);
	}
	
	virtual public void BTN_ExitVendor () {
		missionVendorIsActive = false;
		vendorContent.SetActive(false);
		if(@event){ @event.SetPlayerInVendor(false); }
	}
	
	[NonSerialized]
	static MissionVendorMenu _instance;
	
	public static MissionVendorMenu GetInstance() {
		if (_instance == null)
			_instance = (MissionVendorMenu)FindObjectOfType(typeof (MissionVendorMenu));
		return _instance;
	}
}
