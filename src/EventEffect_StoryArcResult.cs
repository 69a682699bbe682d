/// <summary>
/// Records `ResultNumber` in the player's progression under the story arc title given through
/// `SetStoryArcTitle`.
/// </summary>
public class EventEffect_StoryArcResult : global::EventEffect
{
	public int ResultNumber;

	private string _storyArcTitle;
	
	public EventEffect_StoryArcResult()
	{
	}
	
	public override void TriggerEffect( EventClass caller )
	{
		// If `SetStoryArcTitle` has not been called first, the title passed here is null.
		Game.GetPlayerInfo().Progression.NewStoryArcResult( _storyArcTitle, ResultNumber );
	}
	
	public virtual void SetStoryArcTitle( string arcTitle )
	{
		_storyArcTitle = arcTitle;
	}
}
