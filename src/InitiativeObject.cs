/// <summary>
/// Pairs a Character with an integer weight in one serializable record.
/// </summary>
[System.Serializable]
internal class InitiativeObject  {
	public  Character Char;
	public  int Weight;
}
