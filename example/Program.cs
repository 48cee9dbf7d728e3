// The engine's part of starting the scripts: builds one level's scene, then feeds it input a command a line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {

	public static GameObject player, enemy, ground, platform;
	public static PickupTypeHealth spawner;

	// What a level's scene holds, joined as the inspector would join it.
	public static void BuildScene(string levelName) {
		new GameObject("CharacterManager").AddComponent<CharacterManager>();
		HealthHUD hud = new GameObject("HealthHUD").AddComponent<HealthHUD>();
		hud.hearts = new[] { Child("Heart", hud.gameObject), Child("Heart", hud.gameObject), Child("Heart", hud.gameObject) };
		GUIText score = new GameObject("Score").AddComponent<GUIText>();
		score.text = "0";
		GameObject deathCamera = new GameObject("DeathCamera");
		deathCamera.SetActive(false);
		ground = Box("Ground", new Vector2(0, -0.5f), new Vector2(100, 1));
		platform = Box("Platform", new Vector2(10, 2.75f), new Vector2(4, 0.5f));

		player = new GameObject("Player");
		player.layer = LayerMask.NameToLayer("Player");
		player.transform.position = new Vector2(0, 0.5f);
		PlayerControl control = player.AddComponent<PlayerControl>();
		PlayerHealth health = player.AddComponent<PlayerHealth>();
		player.AddComponent<AudioSource>();
		player.AddComponent<Rigidbody2D>();
		player.AddComponent<BoxCollider2D>();
		health.sprite = Child("Sprite", player);
		health.sprite.AddComponent<SpriteRenderer>();
		Child("Gun", player).AddComponent<Gun>();
		GameObject animation = Child("Animation", player);
		animation.AddComponent<Animator>();
		control.characterAnimation = health.characterAnimation = animation.AddComponent<CharacterAnimation>();
		control.drunkFX = Child("DrunkFX", player);
		control.drunkFX.SetActive(false);
		control.groundChecks = new[] { Child("GroundCheck", player).transform, Child("GroundCheck", player).transform };
		control.groundChecks[0].localPosition = new Vector2(-0.4f, -0.6f);
		control.groundChecks[1].localPosition = new Vector2(0.4f, -0.6f);
		control.jumpClips = new[] { new AudioClip { name = "jump", length = 1 } };
		control.drunkSound = new AudioClip { name = "drunk" };
		health.ouchClips = new[] { new AudioClip { name = "ouch", length = 1 } };
		health.deadClips = new[] { new AudioClip { name = "dead" } };
		health.LevelName = levelName;
		health.Score = score;
		health.deathcamera = deathCamera;
		health.interfacesButtons = new GameObject("InterfaceButtons");
		health.healthHUD = hud;

		enemy = new GameObject("Enemy");
		enemy.tag = "Enemy";
		enemy.layer = LayerMask.NameToLayer("Enemies");
		enemy.transform.position = new Vector2(-5, 0.3f);
		GameObject enemyAnimation = Child("Animation", enemy);
		enemyAnimation.AddComponent<Animator>();
		enemyAnimation.AddComponent<CharacterAnimation>();

		spawner = new GameObject("HealthSpawner").AddComponent<PickupTypeHealth>();
		spawner.Reset();
		spawner.pickupPrefab = new GameObject("HealthPickup");
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Box(string layerName, Vector2 centre, Vector2 size) {
		GameObject box = new GameObject(layerName);
		box.layer = LayerMask.NameToLayer(layerName);
		box.transform.position = centre;
		box.AddComponent<BoxCollider2D>().size = size;
		return box;
	}

	// The enemy, smaller than the player, touches it from offset to its left, delivered while Player-Enemies
	// collisions aren't ignored.
	public static void Touch(float offset) {
		enemy.transform.position = new Vector2(player.transform.position.x - offset, enemy.transform.position.y);
		if (!Physics2D.GetIgnoreLayerCollision(player.layer, enemy.layer)) {
			player.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = enemy });
		}
	}

	static string Status() {
		PlayerHealth health = player.GetComponent<PlayerHealth>();
		PlayerControl control = player.GetComponent<PlayerControl>();
		Animator animator = player.GetComponentInChildren<Animator>();
		return "t=" + Time.timeSinceLevelLoad.ToString("0.00") + " health=" + health.GetHealth()
			+ " hearts=" + health.healthHUD.hearts.Count(h => h.activeSelf) + " velocity=" + player.GetComponent<Rigidbody2D>().velocity
			+ " facing=" + (control.IsFacingRight() ? "right" : "left")
			+ " walking=" + animator.GetBool("Walking") + " jumping=" + animator.GetBool("Jumping") + " dead=" + animator.GetBool("Dead")
			+ " drunkFX=" + control.drunkFX.activeSelf + " pickups=" + spawner.spawned.Count
			+ " timeScale=" + Time.timeScale + " deathCamera=" + health.deathcamera.activeSelf + " level=" + Application.loadedLevelName;
	}

	static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public static void Main(string[] args) {
		BuildScene(args.Length > 0 ? args[0] : "Banco");
		Engine.Run(0.02f);
		Console.WriteLine(Status());
		string line;
		while (Application.loadedLevelName == null && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float seconds = 0.1f;
			switch (words.Length > 0 ? words[0] : "") {
				case "axis": CFInput.axes["Horizontal"] = Number(words[1]); CFInput.axes["Vertical"] = Number(words[2]); break;
				case "jump": CFInput.Press("Jump"); break;
				case "at": player.transform.position = new Vector2(Number(words[1]), Number(words[2])); break;
				case "drunk": player.GetComponent<PlayerControl>().SetDrunkTimer(Number(words[1])); break;
				case "enemy": Touch(1); break;
				case "heal": player.GetComponent<PlayerHealth>().AddHealth(int.Parse(words[1])); break;
				case "score": player.GetComponent<PlayerHealth>().Score.text = words[1]; break;
				case "wait": seconds = Number(words[1]); break;
				default: Console.WriteLine("commands: axis H V | jump | at X Y | drunk S | enemy | heal N | score N | wait S"); continue;
			}
			Engine.Run(seconds);
			Console.WriteLine(Status());
		}
	}
}
