using UnityEngine;

public class CharacterManager : MonoBehaviour {

	public GameObject player;

	public void RegisterPlayer(GameObject newPlayer) {
		player = newPlayer;
	}
}
