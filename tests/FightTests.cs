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
	public void MatchStartSpawnsTheSelectedOrAvailableFighters() {
		StartMatch();
		Assert.Equal(gc.availableCharacters[0].name + "(Clone)", p1.name);
		Assert.Equal(gc.availableCharacters[1].name + "(Clone)", p2.name);
		Assert.Equal(1, p1.PlayerNumber);
		Assert.Equal(2, p2.PlayerNumber);
		Assert.Equal(GameObject.Find("PlayerSpawnPoint1").transform.position, p1.transform.position);
		Assert.Equal(GameObject.Find("PlayerSpawnPoint2").transform.position, p2.transform.position);

		Load("Scene1");
		gc = Object.FindObjectOfType<GameController>();
		gc.timeScale = 0.5f;
		MyCharacterSelections selections = new GameObject("MyCharacterSelections").AddComponent<MyCharacterSelections>();
		selections.playerPrefab1 = gc.availableCharacters[2];
		selections.playerPrefab2 = gc.availableCharacters[0];
		Step("1");
		Assert.Equal(gc.availableCharacters[2].name + "(Clone)", gc.Player1.name);
		Assert.Equal(gc.availableCharacters[0].name + "(Clone)", gc.Player2.name);
		Assert.False(selections);
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void WalkingMovesTurnsRunsAndBrakes() {
		StartMatch();
		// The x input is mirrored: left pushes toward +x.
		Step("20 Joystick1XAxisKeyboardLeft");
		Assert.True(p1.transform.position.x > 2.0f);
		Assert.True(p1.transform.FindChild("JabAttackCollider").position.x > p1.transform.position.x);
		Assert.Equal("Run", Host.Playing(p1.myAnimation));
		Assert.Equal(-1.5f, p2.transform.position.x);
		Step("50");
		Assert.True(p1.rigidbody.velocity.sqrMagnitude < 0.001f);
		Assert.Null(Host.Playing(p1.myAnimation));
	}

	[Fact]
	public void JabMakesAStandingOpponentReelButNotOneLyingDown() {
		StartMatch();
		Close();
		Jab();
		Assert.Equal("GetHit", Host.Playing(p2.myAnimation));
		Assert.False(p2.IsInControl);
		KnockDown();
		// Out of the pin zone the punch is a jab; then the fighter lies in its reach.
		p2.transform.position = new Vector3(-3.0f, 0.0f, 0.0f);
		Step("1");
		Step("1 Joy1Punch");
		Assert.IsType<JabPunchCharacterAction>(p1.CurrentAction);
		Close();
		Step("15");
		Assert.True(p2.IsInControl);
		Assert.Null(Host.Playing(p2.myAnimation));
	}

	[Fact]
	public void HookLandsOnAStandingOpponent() {
		StartMatch();
		p1.transform.position = new Vector3(-0.4f, 0.0f, 0.0f);
		Step("1");
		Step("1 Joy2Punch");
		Step("10");
		Assert.IsType<HookPunchCharacterAction>(p2.CurrentAction);
		Assert.Equal("GetHit", Host.Playing(p1.myAnimation));
		Assert.False(p1.IsInControl);
	}

	[Fact]
	public void JumpKickHitsOnceAndPushesTheFightersApart() {
		StartMatch();
		// Two hits of the kick's 10 damage would knock player 2 down.
		p2.startingStandingHealth = 15.0f;
		Step("18 Joystick1XAxisKeyboardRight");
		Step("1 Joystick1XAxisKeyboardRight Joy1Kick");
		Step("8");
		Assert.Equal("GetHit", Host.Playing(p2.myAnimation));
		Assert.True(p2.rigidbody.velocity.x < 0.0f);
		Assert.True(p1.rigidbody.velocity.x > 0.0f);
		Step("40");
		Assert.Equal(Character.PlayerState.Walking, p2.State);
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
	public void PinnedFighterIsCountedOutAndTheMenuReturns() {
		StartMatch();
		float pinned = 0.0f, won = 0.0f;
		Character winner = null;
		gc.OnPinStart += (pinner, target) => pinned = pinner == p1 && target == p2 ? Time.fixedTime : -1.0f;
		gc.OnMatchWon += w => {
			winner = w;
			won = Time.fixedTime;
		};
		KnockDown();
		Step("1 Joy1Punch");
		Until(() => winner != null);
		Assert.Same(p1, winner);
		Assert.InRange(won - pinned, 8.99f, 9.01f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void PinIsCalledOffWhenTheTargetLeavesTheZoneDuringThePinAnimation() {
		StartMatch();
		KnockDown();
		Vector3 stood = p1.transform.position;
		Step("1 Joy1Punch");
		p2.transform.position = new Vector3(-3.0f, 0.0f, 0.0f);
		Until(() => p1.IsInControl);
		Assert.Equal(stood, p1.transform.position);
		Assert.False(p2.IsPinned);
		Until(() => p2.State == Character.PlayerState.Walking);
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
		// Leaving the pin zone while held does not keep the pinner from being freed.
		p2.transform.position = new Vector3(-3.0f, 0.0f, 0.0f);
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
