/*
 * Jump kick, started by a fresh second-button press while walking. After the base start, the
 * JumpKickAttackCollider zone is on for 0.1 s after a 0.1 s delay. The first walking character it
 * touches takes damage and is shoved, while the kicker recoils, and _hasHitSomething limits each
 * kick to one hit.
 */
using UnityEngine;
using System.Collections;

public class JumpKickCharacterAction : CharacterAction {
	public float damage;
	public float impartImpactFactor;

	protected HitZone kickAttackCollider;
	
	protected bool _hasHitSomething;

	public JumpKickCharacterAction() {
	}

	void Start() {
		kickAttackCollider = character.transform.FindChild("JumpKickAttackCollider").GetComponent<HitZone>();
		kickAttackCollider.characterAction = this;
		kickAttackCollider.gameObject.SetActive(false);
		
		_hasHitSomething = false;
	}

	public override bool ShouldBeActivated() {
		if(character.ButtonInputDown2 && character.State == Character.PlayerState.Walking) {
			return true;
		}
		
		return false;
	}

	public override IEnumerator StartAction() {
		// This is cleared before the base start so a new kick can hit again.
		_hasHitSomething = false;

		yield return StartCoroutine(base.StartAction());
			
		yield return new WaitForSeconds(0.1f);
			
		kickAttackCollider.gameObject.SetActive(true);
			
		yield return new WaitForSeconds(0.1f);
			
		kickAttackCollider.gameObject.SetActive(false);
			
		yield return new WaitForSeconds(0.1f);
	}
	
	public override bool EndAction()
	{
		kickAttackCollider.gameObject.SetActive(false);
		
		return base.EndAction();
	}
	
	public override IEnumerator OnHitCharacterInternal(Character otherCharacter) {			
		if(!_hasHitSomething && otherCharacter.State == Character.PlayerState.Walking) {
			otherCharacter.OnGetHit(damage);
		
			// The shove follows the kicker's velocity times 50, flipped when the speed change
			// factor is negative, and the target gets twice the kicker's recoil; e.g. velocity
			// (1,0,0) with factor 1 pushes the target by (100,0,0) and the kicker by (-50,0,0).
			Vector3 vel = character.rigidbody.velocity * 50.0f;
			
			if(yourSpeedChangeFactor < 0.0f) {
				vel = -vel;
			}
			
			otherCharacter.rigidbody.AddForce(2.0f * vel * impartImpactFactor);
			character.rigidbody.AddForce(-vel * impartImpactFactor);
			
			_hasHitSomething = true;
		}

		yield return null;
	}
}
