/// <summary>
/// Base component for event effects. All of its hooks are empty virtual methods that subclasses
/// override. `SM_TriggerEffect` and `TriggerEffectFromSave` both call `TriggerEffect` with a null
/// caller and then `LogTrigger`.
/// </summary>
public class EventEffect : UnityEngine.MonoBehaviour
{
	public string notes;
	public UnityEngine.GameObject target;

	private bool eventEffectTriggered;
	
	public EventEffect()
	{
		notes = string.Empty;
	}
	
	public virtual void LogTrigger()
	{
	}
	
	/// <summary>
	/// Replays the effect while loading a save. Because there is no calling event, overrides must
	/// handle a null caller.
	/// </summary>
	public virtual void TriggerEffectFromSave()
	{
		TriggerEffect( null );
		LogTrigger();
	}
	
	/// <summary>
	/// `caller` is the event that fired the effect. It is null when the effect runs through the two
	/// wrapper methods here.
	/// </summary>
	public virtual void TriggerEffect( EventClass caller )
	{
	}
	
	public virtual void SetTarget( UnityEngine.GameObject zelda )
	{
	}
	
	public virtual void SM_TriggerEffect()
	{
		TriggerEffect( null );
		LogTrigger();
	}
	
	public virtual void ShareItem( InventoryItem item )
	{
	}

	public virtual void Awake() {}
	public virtual void OnDestroy() {}
	public virtual void SM_SetLootPackage(LootPackage p) {}
	public virtual void SetTrigger(EventOption trigger) {}
	public virtual void Start() {}
}
