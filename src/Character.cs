/*
 * Drives one player's fighter. Each frame Update reads that player's axes and two buttons into
 * fields, then calls a handler chosen by state and control. In control, the first action instance
 * whose ShouldBeActivated returns true becomes the current action and runs as a coroutine on
 * itself; while walking with no active action, input becomes forces and facing. A hit interrupts
 * the current action, costs health and takes control away until an animation ends, and losing all
 * standing health puts the character on the ground with a stand-up deadline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour {
	
	public enum PlayerState {
		Walking,
		OnGround
	};
	
	/// <summary>
	/// Prefabs are cloned once in Awake, and the character runs the clones rather than these.
	/// </summary>
	public List<CharacterAction> characterActionPrefabs;

	public float movementAccel;

	public float drag;
	public float angularDragFactor;
	public float joltFactor;
	public float maxSpeedForJolt;
	public float standingDrag;

	public Animation myAnimation;

	public float maxSpeed;

	protected PlayerState _state;

	protected List<CharacterAction> characterActionInstances;

	/// <summary>
	/// Each list holds the instances whose canActivateInTheseStates names that state, so an
	/// instance naming both states is in both lists.
	/// </summary>
	protected List<CharacterAction> walkingActions;
	protected List<CharacterAction> onGroundActions;

    protected bool _isInControl = true;

	protected string _xaxisInputString;
	protected string _yaxisInputString;
	
	protected string _xaxisInputKeyboardLeftString;
	protected string _xaxisInputKeyboardRightString;
	protected string _yaxisInputKeyboardUpString;
	protected string _yaxisInputKeyboardDownString;
	
	protected string _buttonInput1String;
	protected string _buttonInput2String;
	
	protected float _xInput;
	protected float _yInput;
	
	/// A simple button.
	protected bool _buttonInput1;
	/// Just the single instance that it was pressed down this frame.
	protected bool _buttonInputDown1;
	/// Just the single instance that it was released this frame.
	protected bool _buttonInputUp1;
	
	/// A second simple button.
	protected bool _buttonInput2;
	/// Just the single instance that it was pressed down this frame.
	protected bool _buttonInputDown2;
	/// Just the single instance that it was released this frame.
	protected bool _buttonInputUp2;
	
	/// tells you how long Button 1 was held on down, total, when you finally release it
	protected float _buttonInput1DownDuration;
	/// <summary>
	/// Set from Time.fixedTime on the press frame; on release the duration is release time minus
	/// this, e.g. pressed at 3.0 and released at 3.5 gives 0.5.
	/// </summary>
	protected float _buttonInput1DownStartTime;

	/// tells you how long Button 2 was held on down, total, when you finally release it
	protected float _buttonInput2DownDuration;
	protected float _buttonInput2DownStartTime;

	protected float _xInputOld;
	protected float _yInputOld;

	protected bool _buttonInputOld1;
	protected bool _buttonInputDownOld1;
	protected bool _buttonInputUpOld1;
	
	protected bool _buttonInputOld2;
	protected bool _buttonInputDownOld2;
	protected bool _buttonInputUpOld2;

	protected int _playerNumber;
	protected CharacterAction _currentAction;

	public float startingHealth;
	public float startingStandingHealth;

	protected float startingCapsuleColliderCenterY;
	/// <summary>
	/// Saved in Awake as an int, and cast back when State returns to Walking.
	/// </summary>
	protected int startingRigidbodyConstraints;

	/// <summary>
	/// These 100 defaults are overwritten in Start from startingHealth and startingStandingHealth.
	/// </summary>
	protected float _health = 100.0f;
	protected float _standingHealth = 100.0f;

	public float minTimeToLayOnGround;
	public float maxTimeToLayOnGround;

	protected bool _isPinned = false;
	public bool IsPinned {
        get { return _isPinned; }
        set { _isPinned = value; }
	}

	protected Character _whoHasMePinned;
	public Character WhoHasMePinned {
        get { return _whoHasMePinned; }
        set { _whoHasMePinned = value; }
	}

	/// <summary>
	/// This is an absolute Time.fixedTime deadline for standing again, not a remaining duration.
	/// </summary>
	protected float _timeUntilStandUp;

	void Awake() {
        characterActionInstances = new List<CharacterAction>();
        foreach(CharacterAction characterActionPrefab in characterActionPrefabs) {
            // Each clone becomes a child of this character and gets a back-reference, which is how
            // actions read its input and change its state.
            CharacterAction ca = Instantiate(characterActionPrefab) as CharacterAction;
            ca.character = this;
            ca.transform.parent = transform;
            characterActionInstances.Add(ca);
        }

		walkingActions = new List<CharacterAction>();
        characterActionInstances.ForEach ((obj) => {
            if (obj.canActivateInTheseStates.Contains(PlayerState.Walking)) {
                walkingActions.Add (obj);
			}
		});

		onGroundActions = new List<CharacterAction>();
        characterActionInstances.ForEach ((obj) => {
            if (obj.canActivateInTheseStates.Contains(PlayerState.OnGround)) {
                onGroundActions.Add (obj);
            }
		});

		rigidbody.drag = drag;
		rigidbody.angularDrag = angularDragFactor;
	
		startingCapsuleColliderCenterY = GetComponent<CapsuleCollider>().center.y;
		startingRigidbodyConstraints = (int) rigidbody.constraints;

		// Assigning the current state to itself does nothing, because the setter acts only when
		// the value changes.
		State = State;
	}
	
	// Use this for initialization
	void Start () {
		_health = startingHealth;
		_standingHealth = startingStandingHealth;
	}
	
	protected virtual void WalkingInControl() {
		// An action that ended on its own is dropped here, so a new one can be chosen this frame.
		if(_currentAction != null && !_currentAction.IsActive) {
			_currentAction = null;
		}
		
		if(_currentAction == null) {
			// Instances are tried in prefab-list order and the first true result wins, so list
			// order decides between actions on the same button; later instances are not asked,
			// which matters because some ShouldBeActivated calls change lay-down time.
			foreach(CharacterAction ca in characterActionInstances) {
				if(ca.ShouldBeActivated()) {
                    _currentAction = ca;
                    ca.StartCoroutine(ca.StartAction());
					break;
				}
			}
		}

		// Movement runs only when no action is active, so an action started just above already
		// blocks it this frame.
		if(_currentAction == null || !_currentAction.IsActive) {
			Vector3 v = rigidbody.velocity;
			float sqrVelocity = v.sqrMagnitude;

			Vector3 force = Vector3.zero;
			
			// The x force is mirrored (negative input pushes toward +x), while z follows the
			// input's sign; with no input on an axis the force opposes that axis's velocity,
			// scaled by standingDrag.
			if(_xInput < 0.0f) {
				force.x = movementAccel;
			} else if(_xInput > 0.0f) {
				force.x = -movementAccel;
			} else {
				force.x = -v.x * standingDrag;
			}
			
			if(_yInput < 0.0f) {
				force.z = -movementAccel;
			} else if(_yInput > 0.0f) {
				force.z = movementAccel;
			} else {
				force.z = -v.z * standingDrag;
			}
			
			// This is where a jolt to make the turning more responsive occurs.
			if(_xInput != 0.0f || _yInput != 0.0f) {
				// The comparison uses squared speed, so maxSpeedForJolt is in squared units; e.g.
				// 4 allows the jolt up to speed 2.
				if(sqrVelocity <= maxSpeedForJolt) {
					force *= joltFactor;
				}
			}
			
			if(force.x != 0.0f || force.y != 0.0f || force.z != 0.0f) {
				rigidbody.AddForce(force);
				// if we want to rotate, we should rotate it toward where it's input to move, rather than where it's
				// already moving
				transform.LookAt(rigidbody.position + 100.0f * new Vector3(-_xInput, 0, _yInput));
			}
			
			// 0.1 is a squared speed, so the run animation stops below a speed of about 0.32.
			if(sqrVelocity < 0.1f) {
				if(myAnimation) {
					myAnimation.Stop();
				}
			} else {
				if(myAnimation) {
					myAnimation.Play("Run");
				}
			}

			_xInputOld = _xInput;
			_yInputOld = _yInput;
		}
	}
	
	protected virtual void WalkingNotInControl() {
	}
	
	protected virtual void OnGroundInControl() {
		if(_currentAction != null && !_currentAction.IsActive) {
			_currentAction = null;
		}
		
		if(_currentAction == null) {
			foreach(CharacterAction ca in characterActionInstances) {
				if(ca.ShouldBeActivated()) {
					_currentAction = ca;
                    ca.StartCoroutine(ca.StartAction());
					break;
				}
			}
		}
	}
	
	protected virtual void OnGroundNotInControl() {
	}
	
	public void OnGetHit(float damage) {
        // The hit reaction runs as a coroutine on the character so it can wait across animation
        // frames.
        StartCoroutine(OnGetHitInternal(damage));
	}
	
	protected IEnumerator OnGetHitInternal(float damage) {
		// A running action is cut off before any damage is applied.
		if(_currentAction != null) {
			_currentAction.Interrupt();
			_currentAction = null;
		}
		
		// Both pools fall by the same amount, and only standing health decides whether the
		// character falls.
		_standingHealth -= damage;
        _health -= damage;

		_isInControl = false;
		
		if(myAnimation) {
			myAnimation.Stop();
		}
		
		// With standing health left, control returns when GetHit ends, or after one second with no
		// Animation. Otherwise the character goes OnGround, and the stand-up deadline is set only
		// once the fall has finished, measured from that moment.
		if(_standingHealth > 0.0f) {
			if(myAnimation) {
				myAnimation.Play("GetHit");
				while(myAnimation.isPlaying) {
					yield return null;
				}
			} else {
				yield return new WaitForSeconds(1.0f);
			}
			_isInControl = true;
		} else {
			State = PlayerState.OnGround;

			if(myAnimation) {
				myAnimation.Play("Fall");
				while(myAnimation.isPlaying) {
					yield return null;
				}
				ResetLayDownTime();
			} else {
				yield return new WaitForSeconds(1.0f);
				ResetLayDownTime();
			}
			_isInControl = true;
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Later checks overwrite earlier ones, so the right key beats a positive axis, which beats
		// the left key, which beats a negative axis; e.g. the left key held with the stick at 0.5
		// gives 0.5.
		_xInput = 0.0f;
		_yInput = 0.0f;

        if (Input.GetAxis (_xaxisInputString) < 0.0f) {
            _xInput = Input.GetAxis (_xaxisInputString);
        }

        if (Input.GetButton(_xaxisInputKeyboardLeftString)) {
            _xInput = -1.0f;
        }

        if (Input.GetAxis (_xaxisInputString) > 0.0f) {
			_xInput = Input.GetAxis(_xaxisInputString);
		}
		
		if(Input.GetButton(_xaxisInputKeyboardRightString)) {
			_xInput = 1.0f;
		}
		
		if(Input.GetAxis(_yaxisInputString) < 0.0f) {
			_yInput = Input.GetAxis(_yaxisInputString);
		}
		
		// On y the up key gives -1 and the down key +1.
		if(Input.GetButton(_yaxisInputKeyboardUpString)) {
			_yInput = -1.0f;
		}
		
		if(Input.GetAxis(_yaxisInputString) > 0.0f) {
			_yInput = Input.GetAxis(_yaxisInputString);
		}
		
		if(Input.GetButton(_yaxisInputKeyboardDownString)) {
			_yInput = 1.0f;
		}
		
		_buttonInput1 = Input.GetButton(_buttonInput1String);
		_buttonInputUp1 = Input.GetButtonUp(_buttonInput1String);
		_buttonInputDown1 = Input.GetButtonDown(_buttonInput1String);

		if(_buttonInputDown1) {
			_buttonInput1DownStartTime = Time.fixedTime;
		}
		
		if(_buttonInputUp1) {
			_buttonInput1DownDuration = Time.fixedTime - _buttonInput1DownStartTime;
		}

		_buttonInput2 = Input.GetButton(_buttonInput2String);
		_buttonInputUp2 = Input.GetButtonUp(_buttonInput2String);
		_buttonInputDown2 = Input.GetButtonDown(_buttonInput2String);

		if(_buttonInputDown2) {
			_buttonInput2DownStartTime = Time.fixedTime;
		}
		
		if(_buttonInputUp2) {
			_buttonInput2DownDuration = Time.fixedTime - _buttonInput2DownStartTime;
		}

		// Only the handler matching both state and control runs; the not-in-control handlers are
		// empty, so an uncontrolled character ignores input while its coroutines run.
		switch(_state) {
		case PlayerState.OnGround:
			if(_isInControl) {
				OnGroundInControl();
			} else {
				OnGroundNotInControl();
			}
			break;
		case PlayerState.Walking:
			if(_isInControl) {
				WalkingInControl();
			} else {
				WalkingNotInControl();
			}
			break;
		default:
			break;
		}
	}
	
	protected void ResetLayDownTime() {
        // The wait grows as health falls, by the fraction of health lost; e.g. min 2, max 6 and
        // health 25 of 100 give 2 + 0.75 × 4 = 5 seconds from now, and Lerp clamps the fraction to
        // 0..1.
        _timeUntilStandUp = Time.fixedTime + Mathf.Lerp(minTimeToLayOnGround, maxTimeToLayOnGround, 1.0f - (_health / startingHealth));
	}

	public void SpeedUpLayDownTime(float amount) {
		if(Time.fixedTime < _timeUntilStandUp) {
			// A tap takes the amount off the wait; the Max clamp never lets the deadline pass the
			// current time, so the wait shortens at most down to zero.
			_timeUntilStandUp = Mathf.Max(Time.fixedTime, _timeUntilStandUp - amount);
		}
	}

	public void SlowDownLayDownTime(float amount) {
		if(Time.fixedTime < _timeUntilStandUp) {
			// While the deadline lies ahead, it moves on by the whole amount.
			_timeUntilStandUp += amount;
		}
	}

	public bool IsReadyToStandUp() {
        // This compares against the deadline set by ResetLayDownTime and moved by the speed-up and
        // slow-down methods.
        return (Time.fixedTime >= _timeUntilStandUp);
    }

    public bool IsInControl {
		get {
			return _isInControl;
		}
		set {
			_isInControl = value;
		}
	}

	public PlayerState State {
		get {
			return _state;
		}
		set {
			// Constraints, colliders and standing health are touched only on a real change.
			if(_state != value) {
				switch(value) {
				case PlayerState.OnGround:
					// On the ground every position and rotation axis is frozen, and the box
					// collider replaces the capsule.
					rigidbody.constraints =
                        RigidbodyConstraints.FreezePositionX
                        | RigidbodyConstraints.FreezePositionZ
                        | RigidbodyConstraints.FreezeRotationX
						| RigidbodyConstraints.FreezeRotationY
                        | RigidbodyConstraints.FreezeRotationZ
						| RigidbodyConstraints.FreezePositionY;
					GetComponent<CapsuleCollider>().enabled = false;
					GetComponent<BoxCollider>().enabled = true;
					break;
				case PlayerState.Walking:
					// Standing up restores the constraints saved in Awake and swaps the colliders
					// back.
					rigidbody.constraints = (RigidbodyConstraints) startingRigidbodyConstraints;
					GetComponent<CapsuleCollider>().enabled = true;
					GetComponent<BoxCollider>().enabled = false;
					
					// Each return to Walking lowers the standing-health ceiling by one, to a floor
					// of 1, and refills standing health to it; e.g. 3 becomes 2, then 1, then
					// stays 1, so each knockdown comes sooner.
					startingStandingHealth = Mathf.Max(1.0f, startingStandingHealth - 1.0f);
					_standingHealth = startingStandingHealth;
					break;
				}
				_state = value;
			}
		}
	}
	
	public CharacterAction CurrentAction {
		get {
			return _currentAction;
		}
	}
	
	public int PlayerNumber {
		get {
			return _playerNumber;
		}
		set {
	       // Every input name is built from the number, e.g. 2 gives "Joystick2XAxis" and
	       // "Joy2Punch"; Update reads these names, so the number must be set first.
	       _playerNumber = value;
            _xaxisInputString = "Joystick" + _playerNumber + "XAxis";
            _yaxisInputString = "Joystick" + _playerNumber + "YAxis";
            _buttonInput1String = "Joy" + _playerNumber + "Punch";
            _buttonInput2String = "Joy" + _playerNumber + "Kick";
            _xaxisInputKeyboardLeftString = "Joystick" + _playerNumber + "XAxisKeyboardLeft";
            _xaxisInputKeyboardRightString = "Joystick" + _playerNumber + "XAxisKeyboardRight";
            _yaxisInputKeyboardUpString = "Joystick" + _playerNumber + "YAxisKeyboardUp";
            _yaxisInputKeyboardDownString = "Joystick" + _playerNumber + "YAxisKeyboardDown";
		}
	}

	public float XInput {
		get {
			return _xInput;
		}
	}

	public float YInput {
		get {
			return _yInput;
		}
	}

	public bool ButtonInput1 {
		get {
			return _buttonInput1;
		}
	}

	public bool ButtonInputDown1 {
		get {
			return _buttonInputDown1;
		}
	}
	
	public bool ButtonInput2 {
		get {
			return _buttonInput2;
		}
	}

	public bool ButtonInputUp1 {
		get {
			return _buttonInputUp1;
		}
	}
	
	public bool ButtonInputDown2 {
		get {
			return _buttonInputDown2;
		}
	}
	
	public bool ButtonInputUp2 {
		get {
			return _buttonInputUp2;
		}
	}
	
	public float ButtonInput1DownDuration {
		get {
			return _buttonInput1DownDuration;
		}
	}
	
	public float ButtonInput2DownDuration {
		get {
			return _buttonInput2DownDuration;
		}
	}
}
