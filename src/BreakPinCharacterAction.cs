/*
 * Lets a pinned character break free: each fresh press of the first button takes time off the
 * stand-up wait, and squirms while the wait runs. Once the wait is over, both characters play
 * break animations, return to walking and in control, and the GameController is told of the break.
 */
using UnityEngine;
using System.Collections;

public class BreakPinCharacterAction : CharacterAction {
    public float tappingSavesThisMuchTime = 0.25f;

	public BreakPinCharacterAction() {
	}

	public override bool ShouldBeActivated() {
		// Readiness is checked only inside a press, so a pinned character never rises without
		// pressing; the _isActive test keeps a running break from starting twice.
		if(!_isActive && character.IsPinned && character.ButtonInputDown1) {
			character.SpeedUpLayDownTime(tappingSavesThisMuchTime);
			if(character.IsReadyToStandUp()) {
                Debug.Log(this + "ShouldBeActivated(): true");
                return true;
			} else {
				// squirm and struggle
				character.myAnimation.Play("Squirm");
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
		character.WhoHasMePinned.myAnimation.Stop();
		character.WhoHasMePinned.myAnimation.Play("PinBreak");
		
		// The loop stops as soon as either animation finishes, not both.
		while(character.myAnimation.isPlaying && character.WhoHasMePinned.myAnimation.isPlaying) {
			yield return null;
		}

		character.myAnimation.Play("Run");
		character.myAnimation.Stop();
		
		character.State = Character.PlayerState.Walking;
		character.IsPinned = false;
		character.IsInControl = true;
		
		character.WhoHasMePinned.myAnimation.Play("Run");
		character.WhoHasMePinned.myAnimation.Stop();
		character.WhoHasMePinned.State = Character.PlayerState.Walking;
		character.WhoHasMePinned.IsInControl = true;
		
		// This is reported only after both characters' states are set, with the pinner passed
		// first and the pinned second.
		GameObject.Find("GameController").GetComponent<GameController>().BreakPin(character.WhoHasMePinned, character);
		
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
