/// <summary>
/// Lets the linked passive handle a dying ally once abilityLevel is at least 3; otherwise
/// IncomingDeath returns 0.
/// </summary>
public class EFFECT_SpiritLink : Effect {

	public PASSIVE_SpiritLink reference;
	public int abilityLevel = 0;

	public override void RemoveEffect() {
		Destroy (this);
	}

	public override int IncomingDeath (Character c) {
		if(abilityLevel >= 3) {
			if(reference) {
				return reference.DyingAlly (c);
			}
			else {
				return 0;
			}
		}
		else {
			return 0;
		}
	}
}
