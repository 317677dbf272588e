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
}
