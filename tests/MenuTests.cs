using UnityEngine;
using Xunit;

public class MenuTests : Play {
	[Fact]
	public void MainMenuOpensOnTheTitleAndItsSelectionsLiveOn() {
		Load("MainMenu");
		Assert.NotNull(GameObject.Find("TitleScreen"));
		Assert.Null(GameObject.Find("CharacterSelect"));
		MyCharacterSelections selections = Object.FindObjectOfType<MyCharacterSelections>();
		Step("1");
		Application.LoadLevel("Scene1");
		Step("1");
		Assert.Equal("Scene1", Application.loadedLevelName);
		Assert.True(selections);
	}

	[Fact]
	public void AnyKeyShowsTheCharacterSelect() {
		Load("MainMenu");
		Step("3");
		Assert.Null(GameObject.Find("CharacterSelect"));
		Step("1 Joy2Kick");
		Assert.NotNull(GameObject.Find("CharacterSelect"));
		Assert.Null(GameObject.Find("TitleScreen"));
	}

	[Fact]
	public void MatchStartsWithTheFightersThePlayersCommittedTo() {
		Load("MainMenu");
		Step("1 Joy1Punch");
		Step("1");
		Character[] fighters = Object.FindObjectOfType<CharacterSelect>().skin1;
		// Left from the first icon wraps to the last and right from there to the first; player 1
		// commits to the second and moves on.
		foreach(string line in new[] { "1 Joystick1XAxisKeyboardLeft", "1 Joystick1XAxisKeyboardRight", "1 Joystick1XAxisKeyboardRight", "1 Joy1Kick", "1 Joystick1XAxisKeyboardRight" }) {
			Step(line);
			Step("1");
		}
		// A held stick moves player 2's highlight once, from the last icon to the first.
		Step("5 Joystick2XAxis=1");
		Step("1 Joy2Punch");
		Step("1");
		GameController gc = Object.FindObjectOfType<GameController>();
		Assert.Equal(fighters[1].name + "(Clone)", gc.Player1.name);
		Assert.Equal(fighters[0].name + "(Clone)", gc.Player2.name);
	}
}
