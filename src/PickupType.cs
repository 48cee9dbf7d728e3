using UnityEngine;
using System.Collections.Generic;

public class PickupType : MonoBehaviour {

	public GameObject pickupPrefab;
	public float spawnDelay = 10f;
	public float spawnDelayRandomVariation;
	public int maxSpawned;
	public List<GameObject> spawned = new List<GameObject>();
	protected float spawnTimer;

	public virtual void Start() {
		AddDelay();
	}

	public virtual void AddDelay() {
		spawnTimer = spawnDelay + Random.Range(-spawnDelayRandomVariation, spawnDelayRandomVariation);
	}

	public virtual bool CanSpawn() {
		return spawned.Count < maxSpawned;
	}

	void Update() {
		// A taken pickup is destroyed.
		spawned.RemoveAll(pickup => !pickup);
		spawnTimer -= Time.deltaTime;
		if(spawnTimer <= 0) {
			if(CanSpawn()) {
				GameObject pickup = Instantiate(pickupPrefab) as GameObject;
				pickup.transform.position = transform.position;
				spawned.Add(pickup);
			}
			AddDelay();
		}
	}
}
