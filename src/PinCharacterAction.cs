using UnityEngine;
using System.Collections;

public class PinCharacterAction : CharacterAction {
	public float damage;
	protected Character pinTarget;
	
	protected ZoneNotifier pinAttackCollider;

	public PinCharacterAction() {
	}

	void Start() {
		pinAttackCollider = character.transform.FindChild("PinAttackCollider").GetComponent<ZoneNotifier>();
		// Only fighters that are already down become pin targets; leaving the zone clears the
		// target only if it was that same fighter.
		pinAttackCollider.OnTriggerEnterEvent += delegate(Collider obj) {
			Character c = obj.GetComponent<Character>();

			if(c && c.State == Character.PlayerState.OnGround) {
				pinTarget = c;
			}			
		};
		
		pinAttackCollider.OnTriggerExitEvent += delegate(Collider obj) {
			if(pinTarget) {
				Character c = obj.GetComponent<Character>();
				if(c == pinTarget) {
					pinTarget = null;
				}
			}
		};
	}

	public override bool ShouldBeActivated() {
		// EndAction turns the pin zone off; it is back on whenever the pin could start again.
		pinAttackCollider.gameObject.SetActive(true);
		// Pinning needs a standing, in-control, unpinned attacker and a downed, unpinned target
		// within the pin zone.
		if(!_isActive && character.ButtonInputDown1 && character.IsInControl && !character.IsPinned && character.State == Character.PlayerState.Walking && pinTarget != null && pinTarget.State == Character.PlayerState.OnGround && !pinTarget.IsPinned) {
			return true;
		}
		
		return false;
	}
	
	public override IEnumerator StartAction() {
        if (pinTarget == null) {
            _isActive = false;
            yield break;
        }
        Debug.Log(this + ".StartAction()");

		_isActive = true;
		Character target = pinTarget;

		if(yourSpeedChangeFactor != 0.0f) {
			character.rigidbody.velocity = yourSpeedChangeFactor * character.rigidbody.velocity;
		}

		pinTarget.State = Character.PlayerState.OnGround;
		pinTarget.IsInControl = false;
		pinTarget.IsPinned = true;
		pinTarget.WhoHasMePinned = character;
		pinTarget.SlowDownLayDownTime(1.0f);
		
		character.IsInControl = false;
		character.myAnimation.Stop();
		character.State = Character.PlayerState.OnGround;
		
        Vector3 origPos = character.transform.position;
		// The pinner is moved onto the target, and origPos is kept so they can be put back when
		// the pin ends or fails.
		character.transform.position = pinTarget.transform.position;
		character.myAnimation.Play("Pin");
		
		while(character.myAnimation.isPlaying) {
			yield return null;
		}
		
		// The target can leave the zone while the animation plays, which clears pinTarget; in that
		// case the pinner is put back standing and the target is let go.
		if(pinTarget == null) {
			Debug.Log(this + ".StartAction(): something went wrong, I don't have anything to pin now.  Aborting my pin!");
			_isActive = false;
			
            character.transform.position = origPos;
			character.IsInControl = true;
			character.State = Character.PlayerState.Walking;
			character.myAnimation.Play("Run");
			character.myAnimation.Stop();
			target.IsPinned = false;
			target.IsInControl = true;
			yield break;
		}

		// The pinned fighter gets control back so its BreakPin action can read taps.
		pinTarget.IsInControl = true;
		
		GameController gameController = GameObject.Find("GameController").GetComponent<GameController>();
		gameController.StartPin(character, pinTarget);

        // A new handler is added on every pin and removes itself once its own pin is broken; it
        // matches the target taken at the start, even if that has left the pin zone since.
        System.Action<Character, Character> onPinBroken = null;
        onPinBroken = delegate(Character pinner, Character pinned) {
            if (pinner == character && pinned == target) {
                Debug.Log(this + "ok, you're free!");
                character.transform.position = origPos;
                _isActive = false;
                gameController.OnPinBroken -= onPinBroken;
            }
        };
        gameController.OnPinBroken += onPinBroken;
	}

	protected override void Update() {
    }
	
	public override bool EndAction() {
		pinAttackCollider.gameObject.SetActive(false);
		
		return base.EndAction();
	}
	
	public override IEnumerator OnHitCharacterInternal(Character otherCharacter) {
		otherCharacter.OnGetHit(damage);
        yield return null;
	}
}
