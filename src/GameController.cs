/*
 * Spawns the match's characters and runs the pin countdown that decides the winner. Start takes
 * each player's prefab from the MyCharacterSelections object carried over from the menu, or from
 * availableCharacters when none exists, and then destroys that object. StartPin and BreakPin drive
 * a coroutine that reports progress through the public callbacks. Update mirrors timeScale into
 * Time.timeScale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameController : MonoBehaviour {
	public int numberOfPlayers = 2;
	public List<Character> availableCharacters;

	private Character _player1;
	private Character _player2;
	private float _oldTimeScale;

	public float timeScale = 1.0f;

	public Action<Character, Character> OnPinStart;
	public Action<Character, Character> OnPinBroken;
	public Action<Character> OnMatchWon;
	public Action OnGameTimedOut;
	public Action OnGamePaused;

	public Character Player1 {
		get {
			return _player1;
		}
	}

	public Character Player2 {
		get {
			return _player2;
		}
	}

	private void Start() {
		var spawnPoints = FindObjectOfType<SpawnPoints>();
		var spawnPointsTransform = spawnPoints.transform;

		MyCharacterSelections selections = FindObjectOfType<MyCharacterSelections>();

		for( var i = 0; i < this.numberOfPlayers; i++ ) {
			// Spawn point children are numbered from 1, so i = 0 uses PlayerSpawnPoint1.
			var spawnpoint = spawnPointsTransform.FindChild("PlayerSpawnPoint" + (i+1)).transform;

			Character prefab;
			if (selections != null)
			{
				// Only index 0 reads playerPrefab1; every other index gets playerPrefab2.
				if (i == 0)
				{
					prefab = selections.playerPrefab1;
				}
				else
				{
					prefab = selections.playerPrefab2;
				}
			}
			else
			{
				// Cycles through the list, so with one character both players get it, and with
				// three, players get entries 0 and 1.
				prefab = this.availableCharacters[i % this.availableCharacters.Count];
			}
	
			var character = Instantiate(prefab, spawnpoint.position, spawnpoint.rotation) as Character;

			character.PlayerNumber = i + 1;

			// Only the first two spawned characters are exposed through Player1 and Player2.
			switch( i ) {
				case 0:
					_player1 = character;
					break;
				case 1:
					_player2 = character;
					break;	
			}
		}

		if (selections != null)
		{
			// The object was marked to survive scene loads, so it is removed here once its prefabs
			// have been used.
			DestroyImmediate(selections.gameObject);
		}

		Application.runInBackground = true;
	}

	public void StartPin(Character pinner, Character pinned) {
		// Cancels any running count so that only one pin sequence runs at a time.
		StopAllCoroutines();
		StartCoroutine(PinSequence(pinner, pinned));
	}

	public void BreakPin(Character pinner, Character pinned) {
		StopAllCoroutines();
		if( OnPinBroken != null ) {
			OnPinBroken(pinner, pinned);
		}
	}

	private IEnumerator PinSequence(Character pinner, Character pinned) {
		if( !pinned.IsPinned ) yield break;
		if( OnPinStart != null ) {
			OnPinStart(pinner, pinned);				
		}
		Debug.Log("one!");

		yield return new WaitForSeconds(3.0f);
		// Each 3-second wait rechecks the pin, so a win needs 9 unbroken seconds.
		if( !pinned.IsPinned ) yield break;
		
		Debug.Log("two!");
		
		yield return new WaitForSeconds(3.0f);
		if( !pinned.IsPinned ) yield break;

		Debug.Log ("three!");
		
		yield return new WaitForSeconds(3.0f);
		if( !pinned.IsPinned ) yield break;
		if( OnGamePaused != null ) {
			OnGamePaused();
		}
		if( OnMatchWon != null ) {
			OnMatchWon(pinner);
		}

		Application.LoadLevel("MainMenu");
	}

	private void Update() {
		// _oldTimeScale starts at 0, so the first Update always applies a timeScale of 1.
		if( _oldTimeScale != this.timeScale ) {
			_oldTimeScale = this.timeScale;

			Time.timeScale = this.timeScale;
		}
	}
}
