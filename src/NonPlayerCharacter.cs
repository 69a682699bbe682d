/// <summary>
/// A Character subclass that adds nothing of its own.
/// </summary>
public class NonPlayerCharacter : Character
{
}
