/// <summary>
/// A serializable wrapper for a serialized player stash, plus its file name and path.
/// </summary>
[System.Serializable]
public class StashData {

	public object PlayerStashData;
    public string fileName;
    public string dataPath;

    public StashData(PlayerStash playerStash)
    {
        this.PlayerStashData = playerStash.Serialize();
    }
}
