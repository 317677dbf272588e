/*
 * Switches between its child title and character-select panels and carries the chosen prefabs into
 * the game scene. Awake creates the MyCharacterSelections object that other scripts find by type.
 * StartGame writes both prefabs into it before loading Scene1.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	
	private TitleScreen titleScreen;
	private CharacterSelect characterSelect;
	private MyCharacterSelections selections;

	private void Awake() {
		this.titleScreen = GetComponentInChildren<TitleScreen>();
		this.characterSelect = GetComponentInChildren<CharacterSelect>();

		this.ShowTitleScreen();

		GameObject selectionsObj = new GameObject("MyCharacterSelections");
		this.selections = selectionsObj.AddComponent<MyCharacterSelections>();
	}

	public void ShowTitleScreen() {
		this.titleScreen.gameObject.SetActive(true);
		this.characterSelect.gameObject.SetActive(false);
	}

	public void ShowCharacterSelect() {
		this.titleScreen.gameObject.SetActive(false);
		this.characterSelect.gameObject.SetActive(true);
	}

	public void StartGame(Character prefab1, Character prefab2) {
		this.selections.playerPrefab1 = prefab1;
		this.selections.playerPrefab2 = prefab2;

		Application.LoadLevel("Scene1");
	}
}
