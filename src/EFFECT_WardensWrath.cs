/*
 * Adds up positive barrier amounts into amount until it is consumed. RemoveEffect has an empty
 * body, so removal leaves this component attached.
 */
using UnityEngine;

public class EFFECT_WardensWrath : Effect {
	
	public Character character;
	public CharacterTab tab;

	public override void RemoveEffect() {

	}

	public override void Consumed() {
		amount = 0;
	}

	public virtual void BarrierCreated(int a) {
		if (a > 0) {
			amount = amount+a;
		}
	}

}
