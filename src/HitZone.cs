/*
 * Passes each trigger entry by an object carrying a Character to the linked action's hit handler.
 */
using UnityEngine;

public class HitZone : MonoBehaviour {
	public CharacterAction characterAction;

	public void OnTriggerEnter(Collider other) {
		var character = other.GetComponent<Character>();

		if( character ) {
			this.characterAction.OnHitCharacter(character);
		}
	}
}
