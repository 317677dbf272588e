/*
 * Gets a fallen, unpinned character back up. While the character is on the ground, each fresh
 * first-button press takes time off the stand-up wait. Once the wait is over, a push-off animation
 * plays, and the character returns to walking and in control.
 */
using UnityEngine;
using System.Collections;

public class StandUpFromGroundCharacterAction : CharacterAction {
    public float tappingSavesThisMuchTime = 0.25f;

	public StandUpFromGroundCharacterAction() {
	}

	public override bool ShouldBeActivated() {
		if(!_isActive && character.State == Character.PlayerState.OnGround && !character.IsPinned) {
            if (character.ButtonInputDown1) {
                character.SpeedUpLayDownTime(tappingSavesThisMuchTime);
            }
			// The readiness check runs even without a press, so the character rises on its own
			// once the deadline passes; pressing only brings it sooner.
			if(character.IsReadyToStandUp()) {
                Debug.Log(this + "ShouldBeActivated(): true");
                return true;
			}
		}
		
		return false;
	}
	
	public override IEnumerator StartAction() {
        Debug.Log(this + "StartAction()");
        if (_isActive) {
            yield break;
        }

		_isActive = true;

		character.myAnimation.Stop();
		character.myAnimation.Play("PushOffOpponent");
		
		// The state changes wait until the animation ends, so the character stays grounded until
		// then.
		while(character.myAnimation.isPlaying) {
			yield return null;
		}
		
		character.State = Character.PlayerState.Walking;
		character.IsPinned = false;
		character.IsInControl = true;
		
		_isActive = false;
	}
	
	protected override void Update() {
	}
	
	public override bool EndAction() {
		if(character.myAnimation) {
            character.myAnimation.Stop();
		}

		_isActive = false;

		return true;
	}
	
	public override void Interrupt() {
		EndAction();
	}
	
	public override IEnumerator OnHitCharacterInternal(Character otherCharacter) {
		yield return null;
    }
}
