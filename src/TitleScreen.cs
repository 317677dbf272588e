using UnityEngine;

public class TitleScreen : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Any held key moves on. This needs the menu object to be named exactly "MainMenu".
		if( Input.anyKey ) {
			GameObject.Find("MainMenu").GetComponent<MainMenu>().ShowCharacterSelect();
		} 
	}
}
