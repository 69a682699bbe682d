/*
 * Shows one combat character's name, health number, health bar and portrait, and plays a damage
 * animation on hit. SetCharacter links the character back to this monitor and fills the fields,
 * UpdateStatus refreshes them, and CharacterDeath paints the entry red with zero health.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class CrewMonitor : MonoBehaviour {

	public Character character;

	public Text nameText;
	public Text healthText;
	public Image healthImage;
	public Image portaitImage;

	public Animator myAnimator;

	public virtual void  TakeDamage (){

		if(!myAnimator)
			myAnimator = gameObject.GetComponent<Animator>();
		
		if(myAnimator)
		{
			myAnimator.enabled = true;
			// Rebind sets up an animator that has not initialized itself yet, so the Play call
			// below can run.
			if(!myAnimator.isInitialized)
				myAnimator.Rebind();
			
			myAnimator.Play("CrewMonitor_Damage");
		}
		
	}

	public virtual void  SetCharacter ( Character c  ){

		if(!c) return;

		character = c;

		c.crewMonitor = this;
		portaitImage.sprite = c.GetBattleSprite();
		UpdateStatus(c);
		
	}

	public virtual void  UpdateStatus ( Character c  ){

		if(!c) return;

		character = c;
		nameText.text = character.GetName();
		healthText.text = character.GetHealth().ToString();
		healthImage.fillAmount = character.GetHealthPercent();
		portaitImage.sprite = character.GetBattleSprite();
		
	}

	public virtual void  CharacterDeath ( Character c  ){

		if(!c) return;
		
		character = c;
		nameText.text = "<color=#FE3441FF>" + character.GetName() + "</color>";
		healthText.text = "<color=#FE3441FF>" + 0 + "</color>";
		healthImage.fillAmount = 0;
		portaitImage.color = Color.red;
		
	}

}
