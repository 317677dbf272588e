using UnityEngine;
using Xunit;

/// <summary>
/// Scene1 started alone: player 1 is the jab fighter at x = 1.5 and player 2 the hook fighter at
/// x = -1.5, facing each other.
/// </summary>
public class FightTests : Play {
	GameController gc;
	Character p1, p2;

	/// <summary>
	/// Loads Scene1 and runs the frame that spawns the fighters; they start on the next.
	/// </summary>
	void StartMatch() {
		Load("Scene1");
		Step("1");
		gc = Object.FindObjectOfType<GameController>();
		p1 = gc.Player1;
		p2 = gc.Player2;
	}

	void Jab() {
		Step("1 Joy1Punch");
		Step("15");
	}

	void Close() {
		p2.transform.position = new Vector3(0.4f, 0.0f, 0.0f);
	}

	/// <summary>
	/// Jabs from close by until player 2's 30 standing health is gone, three jabs of 10 in all;
	/// returns once it has fallen. Its 70 of 100 health make it lie Lerp(2, 6, 0.3) = 3.2 s from then.
	/// </summary>
	void KnockDown() {
		Close();
		for(int jabs = 0; jabs < 3 && p2.State == Character.PlayerState.Walking; jabs++) {
			Jab();
		}
		Until(() => p2.IsInControl);
	}

	[Fact]
	public void KnockedDownFighterLiesFrozenThenStandsUpWeaker() {
		StartMatch();
		KnockDown();
		float fallen = Time.fixedTime;
		Assert.Equal(Character.PlayerState.OnGround, p2.State);
		Assert.Equal(RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ, p2.rigidbody.constraints & (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ));
		Assert.True(p2.GetComponent<BoxCollider>().enabled);
		Assert.False(p2.GetComponent<CapsuleCollider>().enabled);
		// One tap takes 0.25 s off the 3.2 s.
		Step("1 Joy2Punch");
		Until(() => p2.CurrentAction is StandUpFromGroundCharacterAction);
		Assert.InRange(Time.fixedTime - fallen, 2.94f, 2.98f);
		Until(() => p2.State == Character.PlayerState.Walking);
		Assert.True(p2.GetComponent<CapsuleCollider>().enabled);
		Assert.Equal(29.0f, p2.startingStandingHealth);
	}

	[Fact]
	public void PinnedFighterBreaksThePinOnlyOnceItsTimeIsOver() {
		StartMatch();
		bool broken = false, won = false;
		gc.OnPinBroken += (pinner, target) => broken = pinner == p1 && target == p2;
		gc.OnMatchWon += w => won = true;
		KnockDown();
		float fallen = Time.fixedTime;
		Vector3 stood = p1.transform.position;
		Step("1 Joy1Punch");
		Until(() => p2.IsPinned && p2.IsInControl);
		// The pin gives one second more than the 3.2 s: a tap after 3.3 s does not break it.
		Until(() => Time.fixedTime > fallen + 3.3f);
		Step("1 Joy2Punch");
		Step("30");
		Assert.True(p2.IsPinned);
		Until(() => Time.fixedTime > fallen + 4.3f);
		Step("1 Joy2Punch");
		Until(() => !p2.IsPinned);
		Assert.True(broken);
		Assert.Equal(Character.PlayerState.Walking, p2.State);
		Assert.Equal(Character.PlayerState.Walking, p1.State);
		Assert.Equal(stood, p1.transform.position);
		Step("300");
		Assert.False(won);
		Assert.Equal("Scene1", Application.loadedLevelName);
	}
}
