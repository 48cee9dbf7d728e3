/*
 * Tracks the player's health and handles damage, death and the end of a run. An enemy collision
 * costs health, pushes the player away, stuns PlayerControl and starts an invulnerable period,
 * during which Player-Enemies layer collisions are ignored and the sprite blinks. Once dead,
 * Update reports the score to Social leaderboards and achievements and adds it to the best scores
 * of the other levels saved in PlayerPrefs. After PauseDead seconds it freezes time and saves the
 * level's best score. It then loads a next scene if a level threshold was crossed for the first
 * time, or shows the death camera.
 */
using UnityEngine;
using System;

public class PlayerHealth : MonoBehaviour
{
	
	[Range(1, 3)]
	public int maxHealth = 3;
	[Range(1, 3)]
	public int health = 1;
	public float damageInvulnerableLength = 2f;
	public float blinkLength = 0.01f;
	public float stunLength = 0.5f;
	/// <summary>
	/// Counts down the invulnerable period after a hit, started in TakeDamage.
	/// </summary>
	private float damageInvulnerableTimer;
	/// <summary>
	/// Time until the sprite's visibility next toggles.
	/// </summary>
	private float blinkTimer;
	public float PauseDead = 0.5f;
    public GameObject deathcamera;
    public GameObject interfacesButtons;
    public GUIText Score;
	public float hurtPushForce = 30f;
	public string LevelName;
	/// <summary>
	/// Seconds spent dead, compared with PauseDead.
	/// </summary>
	public float TimeDead = 0;
	public bool dead = false;
	public AudioClip[] ouchClips;
	public AudioClip[] deadClips;
	private PlayerControl playerControl;
	public GameObject sprite;
	public HealthHUD healthHUD;
	public CharacterAnimation characterAnimation;

	void Awake ()
	{
		playerControl = GetComponent<PlayerControl>();
		healthHUD.refreshHealthHUD(health);
	}

	void Update ()
	{
		if(blinkTimer > 0)
		{
			blinkTimer -= Time.deltaTime;
		}
		if(damageInvulnerableTimer > 0)
		{
			damageInvulnerableTimer -= Time.deltaTime;

			if(blinkTimer <= 0)
			{
				blinkTimer = blinkLength;
				// Toggles visibility once every blinkLength seconds; 0.01 means about once per
				// frame.
				sprite.renderer.enabled = !sprite.renderer.enabled;
			}
			if(damageInvulnerableTimer <= 0)
			{
				// Restores enemy collisions and forces the sprite visible, since blinking may have
				// ended on hidden.
				Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), false);
				sprite.renderer.enabled = true;
			}
		}
        if (dead)
        {

			// Score text must be a plain integer; Convert.ToInt64 throws otherwise.
			long puntaje = System.Convert.ToInt64(Score.text); 
            long acumulado = 0;
            
            if (LevelName == "Banco"){
				 
				
                Social.ReportScore(puntaje, "LEADERBOARD_ID_BANCO", (success) =>{
                
                });

                if (puntaje > 10000)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_BANCO", 100.0f, (success) =>
                    {

                    });

                }
                // Adds this run to the saved bests of the other three levels; GetInt gives 0 for
                // absent keys, so 12000 plus saved 20000, 15000 and 10000 gives 57000.
                acumulado = puntaje + PlayerPrefs.GetInt("ScoreCongreso") + PlayerPrefs.GetInt("ScoreDescampado") + PlayerPrefs.GetInt("ScoreEstadio");
               

            }
            if (LevelName == "Congreso")
            {
			
            	Social.ReportScore(puntaje, "LEADERBOARD_ID_CONGRESO", (success) =>{
                
                });
                if (puntaje > 10000)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_CONGRESO", 100.0f, (success) =>
                    {

                    });
                }
                acumulado = puntaje + PlayerPrefs.GetInt("ScoreDescampado") + PlayerPrefs.GetInt("ScoreBanco") + PlayerPrefs.GetInt("ScoreEstadio");
            }
            
            if (LevelName == "Descampado")
            {
			
			
                Social.ReportScore(puntaje, "LEADERBOARD_ID_DESCAMPADO", (success) =>{
                
                });
                if (puntaje > 10000)
                {
                    Social.ReportProgress("ACHIEVEMENT_ID_DESCAMPADO", 100.0f, (success) =>
                    {

                    });
                }
                acumulado = puntaje + PlayerPrefs.GetInt("ScoreCongreso") + PlayerPrefs.GetInt("ScoreBanco") + PlayerPrefs.GetInt("ScoreEstadio");
            }

            if (LevelName == "Estadio")
            {
			
				
                Social.ReportScore(puntaje, "LEADERBOARD_ID_ESTADIO", (success) =>{
                
                });
                if (puntaje > 10000)
                {
					Social.ReportProgress("ACHIEVEMENT_ID_ESTADIO", 100.0f, (success) =>
					                      {
						
					});
                }
                acumulado = puntaje + PlayerPrefs.GetInt("ScoreCongreso") + PlayerPrefs.GetInt("ScoreBanco") + PlayerPrefs.GetInt("ScoreDescampado");
 
				
            }

            // Puntaje Acumulado 50000
            if (acumulado > 50000)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_TOTAL_50000", 100.0f, (success) =>
                {
					
                });

            }
            // Both totals are checked separately, so 120000 reports both achievements and 57000
            // only the first.
            if (acumulado > 100000)
            {
                Social.ReportProgress("ACHIEVEMENT_ID_TOTAL_100000", 100.0f, (success) =>
                {
					
                });
            }
            bool NextLevelState = false;
            // Once past PauseDead, timeScale 0 makes deltaTime 0, so TimeDead stops growing.
            TimeDead = TimeDead + Time.deltaTime;
			Debug.Log(TimeDead + " Update ");
			if(TimeDead > PauseDead)
			{
				Debug.Log("Pauso");
				Time.timeScale = 0;
				int Scoreint =  int.Parse(Score.text);
				// The key "Score" plus the level name holds the best score for that level.
				if(PlayerPrefs.HasKey("Score" + LevelName))
				{
					int savedBest= PlayerPrefs.GetInt("Score" + LevelName);
					// A level unlocks only when this run reaches the threshold and the saved best
					// had not, so Banco with best 2500 and score 3200 loads Carga2, but best 3500
					// does not.
					if(LevelName == "Banco" && savedBest<3000 && Scoreint>=3000)
					{
						NextLevelState = true;
					}
					if(LevelName == "Congreso" && savedBest<10000 && Scoreint >= 10000)
					{
						NextLevelState = true;
					}
					if(LevelName == "Descampado" && savedBest<6000 && Scoreint >= 6000)
					{
						NextLevelState = true;
					}
					// The saved best is replaced only by a higher score.
					if(Scoreint> savedBest)
					{
						PlayerPrefs.SetInt("Score" + LevelName, Scoreint);
					}
				}
				else{
					// With no saved score, the first run's score is stored whatever it is.
					PlayerPrefs.SetInt("Score" + LevelName,Scoreint);
					if(LevelName == "Banco" && Scoreint >= 3000)
					{
						NextLevelState = true;
					}
					if(LevelName == "Congreso" && Scoreint >= 10000)
					{
						NextLevelState = true;
					}
					if(LevelName == "Descampado" && Scoreint >= 6000)
					{
						NextLevelState = true;
					}
				}
				if(NextLevelState == true)
				{
					// Estadio has no threshold, so its runs always end at the death camera.
					if(LevelName == "Banco"){
						Application.LoadLevel("Carga2");
					}
					if(LevelName == "Congreso"){
						Application.LoadLevel("Carga4");
					}
					if(LevelName == "Descampado"){
						Application.LoadLevel("Carga3");
					}
				}else{
                    deathcamera.SetActive(true);
					
				}
 
			}
        }
    }

	void OnCollisionEnter2D(Collision2D col)
	{
		// Enemy contact counts only outside the invulnerable period; with health already at zero
		// or below it kills directly.
		if(col.gameObject.tag == "Enemy" && damageInvulnerableTimer <= 0)
        {
			if(health > 0) {
				CharacterAnimation enemyAnim = col.gameObject.GetComponentInChildren<CharacterAnimation>();
				if(enemyAnim) {
					enemyAnim.SetAttack(true);
				}
				TakeDamage(col.transform);
			}
			else {
				Die();
			}
		}
	}

	void Die() {
		dead = true;
		Debug.Log("Entro Die " + dead);
		if(deadClips.Length > 0) {
			int random = UnityEngine.Random.Range(0, deadClips.Length);
			if(deadClips[random] != null) {
				AudioSource source = gameObject.GetComponent<AudioSource>();
				AudioSource newSource = gameObject.AddComponent("AudioSource") as AudioSource;
				newSource.loop = false;
				newSource.clip = deadClips[random];
				newSource.rolloffMode = source.rolloffMode;
				newSource.minDistance = source.minDistance;
				newSource.maxDistance = source.maxDistance;
				newSource.volume = 0.8f;
				newSource.Play();
			}
		}

		// Disable colliders.
		Collider2D[] colliders = GetComponents<Collider2D>();
		foreach (Collider2D c in colliders)
		{
			// As triggers the colliders no longer block, so the body stops resting on ground or
			// hitting enemies.
			c.isTrigger = true;
		}

		// Move sprites up front
		SpriteRenderer[] spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer s in spriteRenderers)
		{
			s.sortingLayerName = "UI";
		}

		// Disable controlls.
		GetComponent<PlayerControl>().enabled = false;
		// Expects a Gun component in a child object.
		GetComponentInChildren<Gun>().enabled = false;
		characterAnimation.SetDead(true);
		
        // Hides the on-screen buttons once the player is dead.
        interfacesButtons.SetActive(false);

	}

	public void AddHealth(int value) {
		// An amount that would pass the maximum is refused outright, not clamped: health 2, max 3,
		// value 2 leaves health at 2.
		if(health + value > maxHealth) {
			return;
		}
		health += value;
		healthHUD.refreshHealthHUD(health);
	}

	public int GetMaxHealth() {
		return maxHealth;
	}

	public int GetHealth() {
		return health;
	}

	public void PlayHurtSound() {
		if(ouchClips.Length > 0) {
			int random = UnityEngine.Random.Range(0, ouchClips.Length);
			if(ouchClips[random] != null) {
				AudioSource source = gameObject.GetComponent<AudioSource>();
				AudioSource newSource = gameObject.AddComponent("AudioSource") as AudioSource;
				newSource.loop = false;
				newSource.clip = ouchClips[random];
				newSource.rolloffMode = source.rolloffMode;
				newSource.minDistance = source.minDistance;
				newSource.maxDistance = source.maxDistance;
				newSource.Play();
				// The added source is removed after its clip length, as in PlayerControl's jump
				// sound.
				Destroy(newSource, ouchClips[random].length);
			}
		}
	}
	
	void TakeDamage(Transform enemy, int damage = 1)
	{
		health -= damage;
		// The HUD is refreshed before the death check, so it can show zero.
		healthHUD.refreshHealthHUD(health);

		if(health <= 0) {
			Die();
			return;
		}
		PlayHurtSound();

		// Update counts this down and re-enables enemy collisions when it runs out.
		damageInvulnerableTimer = damageInvulnerableLength;
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("Player"), LayerMask.NameToLayer("Enemies"), true);

		playerControl.SetStunTimer(stunLength);

		Vector2 ePos = new Vector2(enemy.position.x, enemy.position.y);
		Vector2 pPos = new Vector2(transform.position.x, transform.position.y);
		Vector2 hitVelocity = pPos - ePos;
		// The push is horizontal only, away from the enemy: enemy at x 5 and player at x 3 give
		// (-1, 0), and with force 30 the velocity becomes (-30, 30).
		hitVelocity.y = 0;
		// If both share the same x, Normalize leaves a zero vector and the push is straight up.
		hitVelocity.Normalize();

		rigidbody2D.velocity = hitVelocity * hurtPushForce + Vector2.up * hurtPushForce;
	}
}
