using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the example's scene afresh and drives it as the example does.
public class JobTests {

	GameObject player;
	PlayerHealth health;
	PlayerControl control;
	Animator animator;
	Rigidbody2D body;

	public JobTests() {
		Application.LoadLevel("");
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		Social.reports.Clear();
		CFInput.axes.Clear();
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), false);
		Program.BuildScene("Banco");
		Engine.Run(0.02f);
		player = Program.player;
		health = player.GetComponent<PlayerHealth>();
		control = player.GetComponent<PlayerControl>();
		animator = player.GetComponentInChildren<Animator>();
		body = player.GetComponent<Rigidbody2D>();
	}

	void Axes(float horizontal, float vertical) {
		CFInput.axes["Horizontal"] = horizontal;
		CFInput.axes["Vertical"] = vertical;
	}

	void Jump() {
		CFInput.Press("Jump");
		Engine.Run(0.1f);
	}

	void Die(string levelName, string score) {
		health.LevelName = levelName;
		health.Score.text = score;
		Program.Touch(1);
	}

	[Fact]
	public void RunAndTurn() {
		Axes(-0.5f, 0);
		Engine.Run(0.1f);
		Assert.Equal(-30, body.velocity.x);
		Assert.False(control.IsFacingRight());
		Assert.Equal(-1, player.transform.localScale.x);
		Assert.True(animator.GetBool("Walking"));
		Axes(0.09f, 0);
		Engine.Run(0.1f);
		Assert.Equal(0, body.velocity.x);
		Assert.False(animator.GetBool("Walking"));
	}

	[Fact]
	public void JumpFromTheGroundOnly() {
		player.GetComponent<AudioSource>().maxDistance = 7;
		Jump();
		Assert.Equal(100, body.velocity.y);
		AudioSource jumpSound = health.GetComponents<AudioSource>()[1];
		Assert.Equal("jump", jumpSound.clip.name);
		Assert.True(jumpSound.isPlaying);
		Assert.Equal(7, jumpSound.maxDistance);
		Engine.Run(1);
		Assert.Single(health.GetComponents<AudioSource>());
		player.transform.position = new Vector2(0, 5);
		body.velocity = new Vector2(0, 0);
		Jump();
		Assert.Equal(0, body.velocity.y);
		Assert.True(animator.GetBool("Jumping"));
	}

	[Fact]
	public void DropThroughAPlatformOnly() {
		Axes(0, -1);
		Jump();
		Assert.False(Physics2D.GetIgnoreCollision(Program.ground.GetComponent<Collider2D>(), player.GetComponent<Collider2D>()));
		player.transform.position = new Vector2(10, 3.5f);
		Jump();
		Assert.True(Physics2D.GetIgnoreCollision(Program.platform.GetComponent<Collider2D>(), player.GetComponent<Collider2D>()));
		Assert.Equal(0, body.velocity.y);
	}

	[Fact]
	public void ADroppedThroughPlatformIsNoGround() {
		player.transform.position = new Vector2(10, 3.5f);
		Axes(0, -1);
		Jump();
		Axes(0, 0);
		Jump();
		Assert.True(animator.GetBool("Jumping"));
		Assert.Equal(0, body.velocity.y);
		player.transform.position = new Vector2(10, 0.5f);
		Engine.Run(0.02f);
		player.transform.position = new Vector2(10, 3.5f);
		Jump();
		Assert.Equal(100, body.velocity.y);
	}

	[Fact]
	public void Drunk() {
		control.SetDrunkTimer(1);
		Assert.True(control.drunkFX.activeSelf);
		Assert.Equal("drunk", health.GetComponents<AudioSource>()[1].clip.name);
		Assert.True(health.GetComponents<AudioSource>()[1].isPlaying);
		Axes(1, 0);
		Jump();
		Assert.Equal(2.5f, body.velocity.x);
		Assert.Equal(75, body.velocity.y);
		Engine.Run(1);
		Assert.False(control.drunkFX.activeSelf);
		Assert.Equal(30, body.velocity.x);
	}

	[Fact]
	public void StunStopsAndHoldsTheTurn() {
		control.SetStunTimer(1);
		Axes(-1, 0);
		Engine.Run(0.1f);
		Assert.Equal(0, body.velocity.x);
		Assert.True(control.IsFacingRight());
	}

	[Fact]
	public void StunOutranksDrunk() {
		control.SetDrunkTimer(1);
		control.SetStunTimer(1);
		Axes(1, 0);
		Engine.Run(0.1f);
		Assert.Equal(0, body.velocity.x);
	}

	[Fact]
	public void EnemyContactHurtsThenBlinks() {
		health.health = 3;
		Program.Touch(1);
		Assert.Equal(2, health.GetHealth());
		Assert.Equal(2, health.healthHUD.hearts.Count(h => h.activeSelf));
		Assert.Equal("ouch", health.GetComponents<AudioSource>()[1].clip.name);
		Assert.True(Program.enemy.GetComponentInChildren<Animator>().GetBool("Attack"));
		Assert.Equal(new Vector2(30, 30), body.velocity);
		Assert.True(Physics2D.GetIgnoreLayerCollision(player.layer, Program.enemy.layer));
		Axes(1, 0);
		Engine.Run(0.02f);
		Assert.False(health.sprite.renderer.enabled);
		Engine.Run(0.4f);
		Assert.Equal(0, body.velocity.x);
		Engine.Run(1.6f);
		Assert.False(Physics2D.GetIgnoreLayerCollision(player.layer, Program.enemy.layer));
		Assert.True(health.sprite.renderer.enabled);
		Assert.Equal(30, body.velocity.x);
	}

	[Fact]
	public void TouchesWhileInvulnerableOrAtZeroHealth() {
		health.health = 3;
		Program.Touch(1);
		player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = Program.enemy });
		Assert.Equal(2, health.GetHealth());
		Engine.Run(2.1f);
		health.health = 0;
		Program.Touch(1);
		Assert.Equal(0, health.GetHealth());
		Assert.True(health.dead);
	}

	[Fact]
	public void KnockbackIsStraightUpFromAnEnemyAtTheSameX() {
		health.health = 3;
		Program.Touch(0);
		Assert.Equal(new Vector2(0, 30), body.velocity);
	}

	[Fact]
	public void Death() {
		Program.Touch(1);
		Assert.True(health.dead);
		Assert.Equal("dead", health.GetComponents<AudioSource>()[1].clip.name);
		Assert.True(health.GetComponents<AudioSource>()[1].isPlaying);
		Assert.True(player.GetComponent<Collider2D>().isTrigger);
		Assert.Equal("UI", health.sprite.GetComponent<SpriteRenderer>().sortingLayerName);
		Assert.False(control.enabled);
		Assert.False(player.GetComponentInChildren<Gun>().enabled);
		Assert.True(animator.GetBool("Dead"));
		Assert.False(health.interfacesButtons.activeSelf);
	}

	[Fact]
	public void ReportsAtDeath() {
		PlayerPrefs.SetInt("ScoreCongreso", 50000);
		PlayerPrefs.SetInt("ScoreDescampado", 30000);
		PlayerPrefs.SetInt("ScoreEstadio", 10000);
		Die("Banco", "12000");
		Engine.Run(0.02f);
		Assert.Equal(new[] { "LEADERBOARD_ID_BANCO 12000", "ACHIEVEMENT_ID_BANCO 100", "ACHIEVEMENT_ID_TOTAL_50000 100", "ACHIEVEMENT_ID_TOTAL_100000 100" }, Social.reports);
	}

	[Fact]
	public void TotalsCountOnlyTheOtherLevelsSavedBests() {
		PlayerPrefs.SetInt("ScoreCongreso", 20000);
		PlayerPrefs.SetInt("ScoreBanco", 20000);
		PlayerPrefs.SetInt("ScoreEstadio", 10000);
		PlayerPrefs.SetInt("ScoreDescampado", 50000);
		Die("Descampado", "5000");
		Engine.Run(0.02f);
		Assert.Equal(new[] { "LEADERBOARD_ID_DESCAMPADO 5000", "ACHIEVEMENT_ID_TOTAL_50000 100" }, Social.reports);
	}

	[Fact]
	public void PauseSaveAndUnlock() {
		Die("Banco", "3500");
		Engine.Run(0.4f);
		Assert.Equal(1, Time.timeScale);
		Engine.Run(0.2f);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(3500, PlayerPrefs.GetInt("ScoreBanco"));
		Assert.Equal("Carga2", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("Banco", 3000, "5000", "", 5000)]
	[InlineData("Banco", 4000, "3500", "", 4000)]
	[InlineData("Descampado", 5000, "6000", "Carga3", 6000)]
	[InlineData("Congreso", -1, "10000", "Carga4", 10000)]
	[InlineData("Congreso", 9000, "10000", "Carga4", 10000)]
	[InlineData("Estadio", -1, "20000", "", 20000)]
	public void UnlockOnlyOnTheRunThatFirstCrosses(string levelName, int savedBest, string score, string loaded, int best) {
		if (savedBest >= 0) {
			PlayerPrefs.SetInt("Score" + levelName, savedBest);
		}
		Die(levelName, score);
		Engine.Run(1);
		Assert.Equal(loaded, Application.loadedLevelName);
		Assert.Equal(best, PlayerPrefs.GetInt("Score" + levelName));
		Assert.Equal(loaded == "", health.deathcamera.activeSelf);
	}

	[Fact]
	public void AddHealthUpToMaxHealth() {
		health.AddHealth(2);
		Assert.Equal(3, health.GetHealth());
		Assert.Equal(3, health.healthHUD.hearts.Count(h => h.activeSelf));
		health.AddHealth(1);
		Assert.Equal(3, health.GetHealth());
	}

	[Fact]
	public void HealthPickupsSpawnWhenTheirTimerRunsOut() {
		Assert.Equal(4, Program.spawner.spawnDelayRandomVariation);
		Program.spawner.spawnDelay = 5;
		Program.spawner.spawnDelayRandomVariation = 0;
		Program.spawner.AddDelay();
		Engine.Run(5.1f);
		Assert.Single(Program.spawner.spawned);
		Engine.Run(5.5f);
		Assert.Single(Program.spawner.spawned);
		Object.Destroy(Program.spawner.spawned[0]);
		Engine.Run(5.4f);
		Assert.Empty(Program.spawner.spawned);
		Engine.Run(0.8f);
		Assert.Single(Program.spawner.spawned);
	}

	[Fact]
	public void NoHealthPickupWhenHealthAndPickupsOutReachMaxHealth() {
		health.health = 2;
		Program.spawner.maxSpawned = 2;
		Program.spawner.spawnDelay = 1;
		Program.spawner.spawnDelayRandomVariation = 0;
		Program.spawner.AddDelay();
		Engine.Run(3.5f);
		Assert.Single(Program.spawner.spawned);
	}
}
