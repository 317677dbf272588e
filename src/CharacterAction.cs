/*
 * Base for a character's moves: the character polls ShouldBeActivated and, on true, runs
 * StartAction as a coroutine, and IsActive tells the character the move is still under way. The
 * default StartAction plays animationName, sets a finish time and may scale velocity, and Update
 * ends the move once that time passes. Hit zones call OnHitCharacter, which runs the subclass's
 * hit coroutine only for targets in a listed state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class CharacterAction : MonoBehaviour {
	protected CharacterAction() {
	}
	
	public List<Character.PlayerState> canActivateInTheseStates;
	public List<Character.PlayerState> canHitCharactersInTheseStates;
	
	public Character character;
	
	public abstract bool ShouldBeActivated();

	public float duration;
	
	public string animationName;
	
	protected float _timeToFinishAction;
    public float yourSpeedChangeFactor = 0.0f;
    protected bool _isActive = false;

	public bool IsActive {
		get {
			return _isActive;
		}
	}
	
	public virtual IEnumerator StartAction() {
		if(character.myAnimation) {
			character.myAnimation.Play(animationName);
		} else {
			duration = 1.0f;
		}
		
		// A duration of 0 means the clip's length, e.g. a 0.8 s clip ends 0.8 s from now; without
		// an Animation, the duration was forced to 1 s just above.
		if(duration == 0.0f) {
			_timeToFinishAction = Time.fixedTime + character.myAnimation.clip.length;
		} else {
			_timeToFinishAction = Time.fixedTime + duration;
		}
		
		_isActive = true;
		
		if(yourSpeedChangeFactor != 0.0f) {
			character.rigidbody.velocity = yourSpeedChangeFactor * character.rigidbody.velocity;
		}

        yield return null;
	}
	
	public abstract IEnumerator OnHitCharacterInternal(Character otherCharacter);

	public virtual bool EndAction() {
		if(character.myAnimation) {
            character.myAnimation.Stop();
		}

        _isActive = false;

		return true;
	}

	public virtual void Interrupt() {
		EndAction();
	}
	
	public bool HandleInput() {
		return false;
	}
	
	public void OnHitCharacter(Character otherCharacter) {
		if(canHitCharactersInTheseStates.Contains(otherCharacter.State)) {
            StartCoroutine(OnHitCharacterInternal(otherCharacter));
		}
	}
	
	protected virtual void Update() {
		if(_isActive && Time.fixedTime >= _timeToFinishAction) {
			EndAction();
		}
	}
}
