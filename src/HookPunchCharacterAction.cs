/*
 * Hook punch, started by a fresh first-button press while walking. After the base start, the
 * HookAttackCollider hit zone is switched on for 0.1 s after a 0.1 s delay, and any character it
 * reaches takes damage. Ending the move always switches the zone off again.
 */
using UnityEngine;
using System.Collections;

public class HookPunchCharacterAction : CharacterAction {
	public float damage;

	protected HitZone punchAttackCollider;

	public HookPunchCharacterAction() {
	}

	void Start() {
		// This runs after the character's Awake has set the character field, so the child collider
		// can be found.
		punchAttackCollider = character.transform.FindChild("HookAttackCollider").GetComponent<HitZone>();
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
		yield return StartCoroutine(base.StartAction());
		
		yield return new WaitForSeconds(0.1f);
		
		punchAttackCollider.gameObject.SetActive(true);
		
		yield return new WaitForSeconds(0.1f);
		
		punchAttackCollider.gameObject.SetActive(false);
		
		yield return new WaitForSeconds(0.1f);
	}
	
	public override bool EndAction()
	{
		punchAttackCollider.gameObject.SetActive(false);
		
		return base.EndAction();
	}

	public override IEnumerator OnHitCharacterInternal(Character otherCharacter) {
		otherCharacter.OnGetHit(damage);
		yield return null;
	}
}
