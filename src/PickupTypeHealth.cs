/*
 * Lets a health pickup spawn only while uncollected health pickups plus current health stay below
 * the player's maximum, and stretches the spawn delay as the level runs.
 */
using UnityEngine;

public class PickupTypeHealth : PickupType {
	
	private PlayerHealth playerHealth;

	public PickupTypeHealth():base(){}

	public override void Start(){
		base.Start();
		playerHealth = FindObjectOfType<PlayerHealth>();
	}

	public void Reset(){
		maxSpawned = 1;
		spawnDelayRandomVariation = 4;
	}

	public override void AddDelay(){
		base.AddDelay();
		// Extra delay grows with level time: 100 seconds in adds 10 to whatever the base delay
		// gave.
		spawnTimer += Time.timeSinceLevelLoad * 0.1f;
		Debug.Log("next health spawning in " + spawnTimer.ToString());
	}

	public override bool CanSpawn(){
		int currentHealth = spawned.Count + playerHealth.GetHealth();
		return base.CanSpawn() && (currentHealth < playerHealth.GetMaxHealth());
	}
}
