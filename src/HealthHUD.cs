using UnityEngine;

public class HealthHUD : MonoBehaviour {

	public GameObject[] hearts;

	// One heart shows for each point of health.
	public void refreshHealthHUD(int health) {
		for(int i = 0; i < hearts.Length; i++) {
			hearts[i].SetActive(i < health);
		}
	}
}
