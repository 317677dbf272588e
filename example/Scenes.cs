// The host's part of the example: the prefabs and the two scenes that the engine would load from its
// editor files. The art is missing, so each clip is a blank placeholder with a name and a length.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes {
	static readonly Dictionary<string, float> Clips = new Dictionary<string, float> {
		{ "Run", 0.5f }, { "GetHit", 0.5f }, { "Fall", 1.0f }, { "Pin", 0.5f }, { "PinBreak", 0.5f },
		{ "PushOffOpponent", 0.5f }, { "Squirm", 0.3f }, { "Jab", 0.27f }, { "Hook", 0.4f }, { "JumpKick", 0.5f }
	};

	public static void Register() {
		Host.Register("MainMenu", BuildMainMenu);
		Host.Register("Scene1", BuildScene1);
	}

	static void BuildMainMenu() {
		var menu = new GameObject("MainMenu");
		menu.AddComponent<MainMenu>();
		Child(menu, "TitleScreen", Vector3.zero).AddComponent<TitleScreen>();
		GameObject select = Child(menu, "CharacterSelect", Vector3.zero);
		CharacterSelect characterSelect = select.AddComponent<CharacterSelect>();
		characterSelect.skin1 = characterSelect.skin2 = Fighters();
		for(int i = 1; i <= 3; i++) {
			Child(select, "IconMountPoint" + i, new Vector3(2.0f * (i - 2), 0.0f, 0.0f));
		}
		Child(select, "PlayerHighlight1", Vector3.zero);
		Child(select, "PlayerHighlight2", Vector3.zero);
	}

	static void BuildScene1() {
		GameController gc = new GameObject("GameController").AddComponent<GameController>();
		gc.availableCharacters = new List<Character>(Fighters());
		gc.OnPinStart += (pinner, pinned) => Console.WriteLine(pinner.name + " pins " + pinned.name + "!");
		gc.OnPinBroken += (pinner, pinned) => Console.WriteLine(pinned.name + " breaks the pin of " + pinner.name + "!");
		gc.OnMatchWon += winner => Console.WriteLine(winner.name + ", player " + winner.PlayerNumber + ", wins the match!");
		gc.OnGamePaused += () => Console.WriteLine("Game paused.");
		var points = new GameObject("SpawnPoints");
		points.AddComponent<SpawnPoints>();
		Transform spawn1 = Child(points, "PlayerSpawnPoint1", new Vector3(1.5f, 0.0f, 0.0f)).transform;
		Transform spawn2 = Child(points, "PlayerSpawnPoint2", new Vector3(-1.5f, 0.0f, 0.0f)).transform;
		spawn1.LookAt(spawn2.position);
		spawn2.LookAt(spawn1.position);
	}

	/// <summary>
	/// Three fighters: the first and the last punch with the jab, the second with the hook. Pin and
	/// BreakPin come first, since list order is priority.
	/// </summary>
	static Character[] Fighters() {
		const Character.PlayerState walking = Character.PlayerState.Walking, onGround = Character.PlayerState.OnGround;
		var pin = ActionPrefab<PinCharacterAction>("Pin", walking, onGround, "Pin", 0.5f);
		var breakPin = ActionPrefab<BreakPinCharacterAction>("BreakPin", onGround, onGround, "PushOffOpponent", 0.5f);
		var standUp = ActionPrefab<StandUpFromGroundCharacterAction>("StandUpFromGround", onGround, onGround, "PushOffOpponent", 0.5f);
		var jab = ActionPrefab<JabPunchCharacterAction>("JabPunch", walking, walking, "Jab", 0.27f);
		jab.damage = 10.0f;
		var hook = ActionPrefab<HookPunchCharacterAction>("HookPunch", walking, walking, "Hook", 0.4f);
		hook.damage = 15.0f;
		var kick = ActionPrefab<JumpKickCharacterAction>("JumpKick", walking, walking, "JumpKick", 0.5f);
		kick.damage = 10.0f;
		kick.impartImpactFactor = 2.0f;
		kick.yourSpeedChangeFactor = 1.5f;
		return new[] {
			Fighter("Brawler", pin, breakPin, standUp, jab, kick),
			Fighter("Boxer", pin, breakPin, standUp, hook, kick),
			Fighter("Wrestler", pin, breakPin, standUp, jab, kick)
		};
	}

	static T ActionPrefab<T>(string name, Character.PlayerState activateIn, Character.PlayerState hits, string animationName, float duration) where T : CharacterAction, new() {
		T action = new GameObject(name).AddComponent<T>();
		action.canActivateInTheseStates = new List<Character.PlayerState> { activateIn };
		action.canHitCharactersInTheseStates = new List<Character.PlayerState> { hits };
		action.animationName = animationName;
		action.duration = duration;
		Host.Prefab(action.gameObject);
		return action;
	}

	static Character Fighter(string name, params CharacterAction[] actions) {
		var go = new GameObject(name);
		Animation animation = go.AddComponent<Animation>();
		foreach(KeyValuePair<string, float> clip in Clips) {
			animation.AddClip(new AnimationClip { name = clip.Key, length = clip.Value }, clip.Key);
		}
		go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
		go.AddComponent<CapsuleCollider>().center = new Vector3(0.0f, 1.0f, 0.0f);
		// The box is the fighter lying down.
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0.0f, 0.5f, 0.0f);
		box.size = new Vector3(1.0f, 1.0f, 2.0f);
		box.enabled = false;
		Zone<HitZone>(go, "JabAttackCollider", new Vector3(0.0f, 1.0f, 0.8f), new Vector3(0.6f, 0.6f, 0.8f), false);
		Zone<HitZone>(go, "HookAttackCollider", new Vector3(0.0f, 1.0f, 0.8f), new Vector3(0.6f, 0.6f, 0.8f), false);
		Zone<HitZone>(go, "JumpKickAttackCollider", new Vector3(0.0f, 1.0f, 1.0f), new Vector3(0.8f, 0.8f, 1.0f), false);
		Zone<ZoneNotifier>(go, "PinAttackCollider", new Vector3(0.0f, 0.5f, 1.0f), new Vector3(2.0f, 1.0f, 2.0f), true);
		Character c = go.AddComponent<Character>();
		c.characterActionPrefabs = new List<CharacterAction>(actions);
		c.myAnimation = animation;
		c.movementAccel = 20.0f;
		c.drag = 4.0f;
		c.joltFactor = 3.0f;
		c.maxSpeedForJolt = 1.0f;
		c.standingDrag = 10.0f;
		c.maxSpeed = 5.0f;
		c.startingHealth = 100.0f;
		c.startingStandingHealth = 30.0f;
		c.minTimeToLayOnGround = 2.0f;
		c.maxTimeToLayOnGround = 6.0f;
		Host.Prefab(go);
		return c;
	}

	/// <summary>
	/// A trigger box in front of the fighter; a hit zone stays off until its action opens it.
	/// </summary>
	static void Zone<T>(GameObject fighter, string name, Vector3 position, Vector3 size, bool active) where T : Component, new() {
		GameObject zone = Child(fighter, name, position);
		zone.AddComponent<T>();
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		zone.SetActive(active);
	}

	static GameObject Child(GameObject parent, string name, Vector3 position) {
		var go = new GameObject(name);
		go.transform.position = position;
		go.transform.parent = parent.transform;
		return go;
	}
}
