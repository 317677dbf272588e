/*
 * Jab punch, started by a fresh first-button press while walking. It sets itself active, plays its
 * animation, and times itself with three 0.089 s waits, with the JabAttackCollider zone on during
 * the middle one. It then ends itself.
 */
using UnityEngine;
using System.Collections;

public class JabPunchCharacterAction : CharacterAction {
	public float damage;

	protected HitZone punchAttackCollider;

	public JabPunchCharacterAction() {
	}

	void Start() {
		punchAttackCollider = character.transform.FindChild("JabAttackCollider").GetComponent<HitZone>();
		punchAttackCollider.characterAction = this;
		punchAttackCollider.gameObject.SetActive(false);
	}
	
	public override bool ShouldBeActivated() {
		if(character.ButtonInputDown1 && character.State == Character.PlayerState.Walking) {
			return true;
		}
		
		return false;
	}
	
	public override IEnumerator StartAction() {
		_isActive = true;

		if(yourSpeedChangeFactor != 0.0f) {
			character.rigidbody.velocity = yourSpeedChangeFactor * character.rigidbody.velocity;
		}

		if(character.myAnimation) {
			character.myAnimation.Play(animationName);
		}

		// Ending comes from this coroutine rather than from the base finish time, which is never
		// set here; the emptied Update below keeps the base check from ending the jab at once.
		yield return new WaitForSeconds(0.089f);
		
		punchAttackCollider.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.089f);
		
		punchAttackCollider.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.089f);
		
		// Ending clears IsActive, which lets the character pick its next action.
		EndAction();
	}
	
	protected override void Update() {
	}
	
	public override bool EndAction()
	{
		punchAttackCollider.gameObject.SetActive(false);
		
		return base.EndAction();
	}
	
	public override IEnumerator OnHitCharacterInternal(Character otherCharacter) {
		// Damage lands only while the jab is active, its owner is walking and in control, and the
		// target is walking.
		if(_isActive && character.State == Character.PlayerState.Walking) {
            if (character.IsInControl && otherCharacter.State == Character.PlayerState.Walking) {
                otherCharacter.OnGetHit(damage);
                yield return null;
            }
		}
	}
}
