/*
 * A world container that builds its loot package lazily the first time its contents are asked for.
 * It shows that package through the player's loot menu or auto-loot, and locks itself once
 * emptied. Interaction arrives through InteractiveProp, which Awake adds if missing; Open chooses
 * a path, GetLootPackage builds or returns the package, and Close or DisableInteraction handle the
 * emptied state. A null package means unopened, so IsEmpty stays false until loot exists.
 * Serialize and LoadFrom round-trip the state flags and items, and hub containers move items
 * straight into the player inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LootContainer : MonoBehaviour
{
	public bool isValuableHackItem;
	public string ContainerName;
	public string NameOverride;
	public int raiseThreatMin;
	public int raiseThreatMax;
	public LootTable LootTableOverride;
	public int MinItems;
	public int MaxItems;
	public LootContainerAnimator Animator;
	/// <summary>
	/// Null until generated, loaded or added to; IsUnopened and IsEmpty both key off this, so any
	/// path that assigns it makes the container count as opened.
	/// </summary>
	private LootPackage _lootPackage;
	/// <summary>
	/// Set while the loot screen is up; Open will not reopen while it is true, and Close clears it.
	/// </summary>
	private bool _isOpen;
	public bool clickToOpen;
	public GameObject _miniMapMarker;
	public Light[] myLights;
	public GameObject[] myIndicators;
	/// <summary>
	/// Loaded on the first DisableInteraction call and destroyed again in OnDestroy.
	/// </summary>
	private Material emptyMaterial;
	public bool isEmpty;
	public bool CreateLootOnAwake;
	public bool NoCrap;
	public bool AutoLootIfPossible;
	public bool ForceAutoLootGive;
	/// <summary>
	/// Each listed object is handed this same package instance every time GetLootPackage runs.
	/// </summary>
	public List<GameObject> ShareLootPackageWith;
	public bool LOOT_UseNewLoot;
	public bool LOOT_IncludeOverrideTable;
	public bool LOOT_UseGenericLoot;
	public bool LOOT_UseMapThemeLoot;
	public int LOOT_Min;
	public int LOOT_Max;
	public bool isQuestContainer;
	public bool isHub;
	public bool WasDisabled;
	public bool WasOpened;
	public bool GeneratedLoot;
	public bool ignoreLogging;
	private MusicPlayer MP;
	public string FMOD_open;
	public string FMOD_close;
	public LootContainer() {
		this.ContainerName = "LOOT CONTAINER";
		// The literal text "null" is the no-override marker that GenerateName checks, not a null
		// reference.
		this.NameOverride      = "null";
		this.MinItems          = 1;
		this.MaxItems          = 6;
		this.clickToOpen       = true;
		this.ShareLootPackageWith   = new List<GameObject>();
		this.LOOT_UseNewLoot        = true;
		this.LOOT_IncludeOverrideTable = true;
		this.LOOT_UseGenericLoot    = true;
		this.LOOT_UseMapThemeLoot   = true;
		this.LOOT_Min               = 1;
		this.LOOT_Max               = 3;
		this.FMOD_open = string.Empty;
		this.FMOD_close = string.Empty;
		if (Game.GetMapFoo()) Game.GetMapFoo().RegisterComponent(this, "LootContainer");
	}
	/// <summary>
	/// Items stays null when no package exists, which LoadFrom reads back as an unopened container;
	/// destroyed items fail the Unity truth test and are skipped.
	/// </summary>
	public virtual object Serialize()
	{
		LootContainerData lootContainerData = new LootContainerData();
		lootContainerData.lootContainerName = this.gameObject.name;
		lootContainerData.x = this.gameObject.transform.position.x;
		lootContainerData.y = this.gameObject.transform.position.y;
		lootContainerData.z = this.gameObject.transform.position.z;
		lootContainerData.WasDisabled = this.WasDisabled;
		lootContainerData.GeneratedLoot = this.GeneratedLoot;
		lootContainerData.WasOpened = this.WasOpened;
		if (this._lootPackage != null)
		{
			lootContainerData.Items = new List<object>();
			foreach (InventoryItem item in this._lootPackage.Items)
			{
				if (item)
				{
					lootContainerData.Items.Add(item.Serialize());
				}
			}
		}
		return lootContainerData;
	}
	/// <summary>
	/// A disabled container is emptied and made non-interactive without restoring items; otherwise
	/// saved items are rebuilt, reparented and tied back to this container.
	/// </summary>
	public virtual void LoadFrom(LootContainerData data)
	{
		if (data.WasDisabled)
		{
			this.WasDisabled = true;
			this.Empty();
			if (this._miniMapMarker != null) UnityEngine.Object.Destroy(this._miniMapMarker);
			InteractiveProp component = this.gameObject.GetComponent<InteractiveProp>();
			if (component)
			{
				component.SM_LootContainer_Close();
				if ((component.MapMarker)) UnityEngine.Object.Destroy(component.MapMarker);
			}
			this.DisableInteraction();
		}
		else
		{
			if (data.Items != null)
			{
				this.GeneratedLoot = true;
				// Destroys the objects of any items already held, so saved items replace them
				// rather than join them.
				this.GetEmptyLootPackage();
				foreach (var item in data.Items)
				{
					if (Boo.Lang.Runtime.RuntimeServices.ToBool(item)) this._lootPackage.Add(InventoryItem.LoadFrom(item));
				}
			}
			if (this._lootPackage != null)
			{
				foreach (InventoryItem item in this._lootPackage.Items)
				{
					if (item)
					{
						item.transform.SetParent(this.transform);
						item.container = this;
					}
				}
			}
			// The rebuilt package starts with zero credits, so one loaded with no items counts as
			// empty and the container stays locked after reload.
			if (this.IsEmpty())
			{
				if (this._miniMapMarker != null) UnityEngine.Object.Destroy(this._miniMapMarker);
				this.DisableInteraction();
			}
		}
	}
	public virtual LootPackage GetDefinedLootPackage() { return this._lootPackage; }
	/// <summary>
	/// Clears the package but keeps it non-null, so the container reads as opened and empty until
	/// quest items arrive through AddItem.
	/// </summary>
	public virtual void UseForQuestItems()
	{
		this.LOOT_UseNewLoot = false;
		this.LOOT_UseGenericLoot = false;
		this.LOOT_UseMapThemeLoot = false;
		if (this._lootPackage != null) this._lootPackage.Empty();
		this.isQuestContainer = true;
	}
	public virtual void Awake()
	{
		if (((Animator)) == null) this.Animator      = ((GetComponent<LootContainerAnimator>()));
		// GetRoom and DisableInteraction depend on an InteractiveProp on this object, so one is
		// added when absent.
		if (((GetComponent<InteractiveProp>()) == null)) (gameObject).AddComponent<InteractiveProp>();
		if (CreateLootOnAwake) this.GetLootPackage();
		if (!((MP))) this.MP = MusicPlayer.GetInstance();
	}
	public virtual void Start()
	{
		if (raiseThreatMax > 0)
		{
			UnityEngine.Debug.Log(this + " adjusted threat of " + ((GetRoom()).gameObject).name + " by " + raiseThreatMin + " to " + raiseThreatMax);
			// Seeding from the mission's original seed makes the threat roll repeat for the same
			// mission; this reseeds Unity's global generator for every later caller too.
			if ((Game.GetMission())) UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();
			// The int Range excludes its upper bound, so the +1 makes raiseThreatMax reachable:
			// min 2, max 4 calls Range(2, 5) and yields 2, 3 or 4.
			GetRoom().AdjustThreatLevel(UnityEngine.Random.Range(raiseThreatMin, raiseThreatMax + 1));
		}
	}
	public virtual Room GetRoom() { return ((GetComponent<InteractiveProp>()).GetRoom()); }
	/// <summary>
	/// Open contains no yield, so its whole body runs when it is called here and StartCoroutine
	/// only receives an empty enumerator.
	/// </summary>
	public virtual void OnInteractWithProp(InteractiveProp prop) { if (this && (this.gameObject) && clickToOpen) StartCoroutine(Open()); }
	public virtual void OnDestroy()
	{
		// Skips cleanup during quit, mission exit or mission load.
		if (Game.IsQuitting) return;
		if ((Game.IsLeavingMission || Game.IsLoadingMission)) return;
		if (UIView_ExploreMode.GetInstance()) UIView_ExploreMode.GetInstance().FreeLook_Out();
		if (this)
		{
			if (emptyMaterial)
			{
				UnityEngine.Object.DestroyImmediate(emptyMaterial);
				emptyMaterial = null;
			}
			if (myIndicators != null)
			{
				for (int i = 0, length = myIndicators.Length; i < length; i++) if (myIndicators[i]) UnityEngine.Object.DestroyImmediate((myIndicators[i]).gameObject.GetComponent<Renderer>().material);
			}
		}
	}
	/// <summary>
	/// An unopened container is not empty, so the first open reaches GetLootPackage and generates
	/// loot there.
	/// </summary>
	public virtual System.Collections.IEnumerator Open()
	{
		if (this.isHub)
		{
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/take_all");
			if (this._lootPackage != null)
			{
				// Successful transfers are collected and removed after the loop, because GetItems
				// returns the live Items list and removing from it inside the foreach would break
				// enumeration.
				List<InventoryItem> list = new List<InventoryItem>();
				foreach (InventoryItem item in this._lootPackage.GetItems())
				{
					if (item)
					{
						var f = Game.GetPlayerInfo().Inventory.AddItem(item);
						// If AddItem returns false, the inventory is treated as full and the item
						// stays in the package.
						if (!f)
						{
							if (PopupMessage.GetInstance()) PopupMessage.GetInstance().ShowMessage("Your inventory is full!");
						}
						else
						{
							list.Add(item);
							if (PopupMessage.GetInstance())
							{
								PopupMessage.GetInstance().ShowMessage_Loot(item);
							}
						}
					}
				}
				foreach (InventoryItem item in list)
				{
					if (item)
					{
						this._lootPackage.Remove(item);
					}
				}
				// A hub with nothing left destroys its own object; leftover items keep it alive
				// for another try.
				if ((!(this._lootPackage.HasItems()))) UnityEngine.Object.Destroy(this.gameObject);
			}
		}
		else
		{
			if (IsEmpty())
			{
				// Opening an already empty container does not count as opened; it only locks the
				// container.
				this.WasOpened = false;
				this.DisableInteraction();
			}
			else
			{
				this.WasOpened = true;
				// Records that auto-loot ran, so the regular loot screen is not shown as well.
				var e = false;
				if ((MP != null) && this.FMOD_open != string.Empty) MP.PlayAmbientEffect(this.FMOD_open, this.gameObject);
				// Both branches require an unlocked player, this component enabled and the
				// container not already open.
				if (this.AutoLootIfPossible && !PlayerControl.IsLocked() && (this.enabled) && !this._isOpen && !IsEmpty())
				{
					if ((this.Animator != null)) this.Animator.Open();
					this.OpenLootScreen_Auto(PlayerMain.GetInstance(), this.GetLootPackage());
					this.gameObject.SendMessage("SM_LootContainer_Open", UnityEngine.SendMessageOptions.DontRequireReceiver);
					this._isOpen		= true;
					e = true;
				}
				if (!e && !PlayerControl.IsLocked() && (this.enabled) && !this._isOpen && !IsEmpty())
				{
					if ((this.Animator != null)) this.Animator.Open();
					this.OpenLootScreen(PlayerMain.GetInstance(), this.GetLootPackage());
					this.gameObject.SendMessage("SM_LootContainer_Open", UnityEngine.SendMessageOptions.DontRequireReceiver);
					this._isOpen = true;
				}
			}
		}
		return new object[0].GetEnumerator();
	}
	/// <summary>
	/// Close effects run only if the container was open, but emptiness is checked either way, so
	/// calling Close on an emptied container still locks it.
	/// </summary>
	public virtual void Close()
	{
		if (this._isOpen)
		{
			this._isOpen = false;
			if ((this.Animator != null)) this.Animator.Close();
			if ((this.MP != null) && this.FMOD_close != string.Empty) MP.PlayAmbientEffect(this.FMOD_close, this.gameObject);
			this.gameObject.SendMessage("SM_LootContainer_Close", UnityEngine.SendMessageOptions.DontRequireReceiver);
		}
		if ((IsEmpty()))
		{
			if ((this._miniMapMarker != null)) UnityEngine.Object.Destroy(this._miniMapMarker);
			this.DisableInteraction();
		}
	}
	/// <summary>
	/// WasDisabled is set first, so Serialize records the locked state even when no InteractiveProp
	/// is found; lights and indicators change only when that component exists.
	/// </summary>
	public virtual void DisableInteraction()
	{
		this.WasDisabled = true;
		InteractiveProp component = ((this.gameObject).GetComponent<InteractiveProp>());
		if (component)
		{
			component.enabled = false;
			if (this.myLights != null && this.myLights.Length > 0)
			{
				for (int i = 0, length = this.myLights.Length; i < length; i++) if (this.myLights[i])
					{
						this.myLights[i].color = UnityEngine.Color.red;
						(this.myLights[i]).gameObject.AddComponent<FX_LightFader>();
					}
			}
			if (this.myIndicators != null && this.myIndicators.Length > 0)
			{
				// The empty material is loaded once and cached; if loading fails, the indicators
				// keep their current material.
				if (!(this.emptyMaterial)) this.emptyMaterial      = (UnityEngine.Material) UnityEngine.Resources.Load("Prefabs/Doodads/Doors/LOOT_Light_Empty_Mat", typeof(UnityEngine.Material));
				if (this.emptyMaterial)
				{
					for (int i = 0, length = this.myIndicators.Length; i < length; i++) if ((this.myIndicators[i])) (this.myIndicators[i]).gameObject.GetComponent<Renderer>().material = this.emptyMaterial;
				}
			}
		}
		ContextualCursor cursor = ((this.gameObject.GetComponent<ContextualCursor>()));
		if (cursor)
		{
			cursor.ClearContextText();
			UnityEngine.Object.Destroy(cursor);
		}
	}
	public virtual bool IsUnopened() { return this._lootPackage == null; }
	/// <summary>
	/// Unopened reads as not empty; after that, empty means zero items and zero credits, so a
	/// package holding only 50 credits still counts as full.
	/// </summary>
	public virtual bool IsEmpty()
	{
		bool result = true;
		if (IsUnopened()) result = false;
		else if (this._lootPackage.Items.Count > 0 || this._lootPackage.Credits > 0) result = false;
		return result;
	}
	/// <summary>
	/// Generates the package once, naming it through GenerateName, then on every call shares it and
	/// reparents its items under this container.
	/// </summary>
	public virtual LootPackage GetLootPackage()
	{
		if (IsUnopened() && this._lootPackage == null)
		{
			this.ContainerName = this.GenerateName();
			this.GeneratedLoot = true;
			if (this.LOOT_UseNewLoot)
			{
				// The credit generator uses LOOT_Min to LOOT_Max (1 to 3 by default), which is
				// separate from the MinItems to MaxItems range (1 to 6) used by the table paths
				// below.
				if (this.LOOT_IncludeOverrideTable && (this.LootTableOverride)) this._lootPackage = ItemGenerator.GetInstance().GenerateCredLoot(this, this.LOOT_Min, this.LOOT_Max, LootTableOverride);
				else this._lootPackage = ItemGenerator.GetInstance().GenerateCredLoot(this, this.LOOT_Min, this.LOOT_Max);
				// The older table path below is skipped when new loot is used.
			}
			else if (this.LootTableOverride != null) this._lootPackage = this.LootTableOverride.GenerateLootPackage(this.MinItems, this.MaxItems, Game.GetPlayerInfo().Party.GetRandomLevel());
			else if (NoCrap) this._lootPackage = LootTable.GenerateGoodLootPackage(this.MinItems, this.MaxItems);
			else this._lootPackage = LootTable.GenerateProceduralLootPackage(this.MinItems, this.MaxItems, Game.GetPlayerInfo().Party.GetRandomLevel());
		}
		if ((this.ShareLootPackageWith.Count > 0 && (this._lootPackage != null)))
		{
			foreach (GameObject item in this.ShareLootPackageWith)
			{
				if (item)
				{
					// Objects with EventEffect_GiveInventoryItem get a direct call, while others
					// get a message that may have no receiver; all of them receive this same
					// instance.
					EventEffect_GiveInventoryItem giveItemEffect = (item.GetComponent<EventEffect_GiveInventoryItem>());
					if (giveItemEffect) giveItemEffect.SM_SetLootPackage(this._lootPackage);
					else
					{
						item.SendMessage("SM_SetLootPackage", this._lootPackage, UnityEngine.SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
		foreach (InventoryItem item in this._lootPackage.Items)
		{
			if (item)
			{
				item.transform.SetParent(this.transform);
			}
		}
		return this._lootPackage;
	}
	/// <summary>
	/// Destroys the scene objects of the current items before swapping in a fresh, empty package.
	/// </summary>
	public virtual LootPackage GetEmptyLootPackage()
	{
		if (this._lootPackage != null)
		{
			foreach (InventoryItem item in this._lootPackage.Items)
			{
				if (item)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
		}
		this._lootPackage = new LootPackage();
		this._lootPackage.Items  = new List<InventoryItem>();
		return this._lootPackage;
	}
	/// <summary>
	/// Replaces the reference without destroying the old items and, unlike AddItem, does not set
	/// each item's container.
	/// </summary>
	public virtual void SetLootPackage(LootPackage lP)
	{
		this._lootPackage = lP;
		foreach (InventoryItem item in lP.Items)
		{
			if (item)
			{
				item.transform.parent = this.transform;
			}
		}
	}
	public virtual void AddItem(InventoryItem item)
	{
		// Creating the package here makes IsUnopened false, so no loot is generated for this
		// container afterwards.
		if ((this._lootPackage == null)) this._lootPackage = new LootPackage();
		if (!this._lootPackage.Items.Contains(item))
		{
			this._lootPackage.Add(item);
			item.transform.parent = this.transform;
			item.container = this;
		}
		else UnityEngine.Debug.LogWarning("Trying to add the item [" + item + "] to container [" + this + "], but it's already in the container!");
	}
	/// <summary>
	/// Goes through GetLootPackage, so on an unopened container it generates loot first; a removed
	/// item is detached to the scene root.
	/// </summary>
	public virtual void RemoveItem(InventoryItem item)
	{
		LootPackage lootPackage = GetLootPackage();
		if ((lootPackage).Items.Contains(item))
		{
			lootPackage.Remove(item);
			item.transform.parent = null;
		}
		else UnityEngine.Debug.LogWarning("Trying to remove the item [" + item + "] from container [" + this + "], but it's not in the container!");
	}
	/// <summary>
	/// Also generates loot if the container is still unopened.
	/// </summary>
	public virtual bool HasItem(InventoryItem item) { return GetLootPackage().Items.Contains(item); }
	/// <summary>
	/// Clears the contents but keeps the package, so the container counts as opened and empty.
	/// </summary>
	public virtual void Empty()
	{
		if (this._lootPackage != null) this._lootPackage.Empty();
	}
	/// <summary>
	/// Builds a package from MasterLootTable and names it after this container.
	/// </summary>
	private LootPackage GenerateLootPackage(int minItems, int maxItems)
	{
		LootPackage lootPackage = MasterLootTable.GetInstance().GenerateLootPackage(minItems, maxItems);
		lootPackage.PackageName = this.ContainerName;
		return lootPackage;
	}
	private void OpenLootScreen(PlayerMain player, LootPackage lootPackage)
	{
		Menu_LootContainer lootContainerMenu = player.LootContainerMenu;
		lootContainerMenu.SetLootContainer(this);
		lootContainerMenu.Show();
	}
	/// <summary>
	/// Marks the container open before the menu auto-loots, so it already counts as open while that
	/// runs.
	/// </summary>
	private void OpenLootScreen_Auto(PlayerMain player, LootPackage lootPackage)
	{
		Menu_LootContainer lootContainerMenu = player.LootContainerMenu;
		lootContainerMenu.SetLootContainer(this);
		this._isOpen = true;
		lootContainerMenu.AttemptAutoLoot();
	}
	/// <summary>
	/// Prefers NameOverride unless it holds the "null" marker, then the ContextualCursor text, then
	/// the current ContainerName.
	/// </summary>
	private string GenerateName() {
		ContextualCursor component = ((this.gameObject.GetComponent<ContextualCursor>()));
		return (this.NameOverride != "null") ? this.NameOverride : (((component) ? component.ContextText : this.ContainerName));
	}
}
