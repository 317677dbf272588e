using UnityEngine;

/// <summary>
/// GameController finds this marker and takes spawn positions from its children PlayerSpawnPoint1
/// and PlayerSpawnPoint2.
/// </summary>
public class SpawnPoints : MonoBehaviour {
	

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
