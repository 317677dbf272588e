/*
 * Holds both players' chosen prefabs and survives scene loads to carry them.
 */
using UnityEngine;

public class MyCharacterSelections : MonoBehaviour {

	public Character playerPrefab1;
	public Character playerPrefab2;

	private void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
}
