/*
 * Moves a 2D platformer character from CFInput axes and buttons. Update only samples input, and
 * FixedUpdate consumes it: it counts down the drunk and stun timers, checks for ground, sets
 * horizontal velocity, flips the sprite and then jumps or drops through a platform. The jump press
 * is latched in Update and cleared at the end of each FixedUpdate, so a press between physics
 * steps is not lost. Other components change behaviour through SetDrunkTimer and SetStunTimer, and
 * a dropped-through platform stays ignored until the ground check finds other ground.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour {

	public float maxSpeed = 30f;			// The fastest the player can travel in the x axis.
	public float jumpSpeed = 100f;
	public float drunkLength = 2f;
	public float drunkSpeed = 2.5f;
	private bool isGrounded;
	private bool inputJump;
	public AudioClip[] jumpClips;

	private float inputHorizontal;
	private float inputVertical;

	private bool facingRight = true;		// For determining which way the player is currently facing.

	public Transform[] groundChecks;

	public GameObject drunkFX;
	public AudioClip drunkSound;

	private CharacterManager charManager;
    /// <summary>
    /// Seconds left of the drunk state; while positive, horizontal speed becomes drunkSpeed and
    /// jumps are weaker.
    /// </summary>
    private float drunkTimer = 0;
    /// <summary>
    /// Seconds left of stun; while positive, horizontal speed is zero and the character does not
    /// turn.
    /// </summary>
    private float stunTimer = 0;

    private Collider2D groundCollider;
    /// <summary>
    /// Platform whose collision with this character is ignored during a drop-through.
    /// </summary>
    private Collider2D ignoredPlatform;

    public CharacterAnimation characterAnimation;

	/// <summary>
	/// Needs an AudioSource already on this object, whose distance settings the newly added source
	/// copies.
	/// </summary>
	public void SetDrunkTimer(float newDrunkTimer) {
		drunkTimer = newDrunkTimer;
		if(newDrunkTimer > 0) {
			AudioSource source = gameObject.GetComponent<AudioSource>();
            AudioSource newSource = gameObject.AddComponent("AudioSource") as AudioSource;
            newSource.loop = false;
            newSource.clip = drunkSound;
			newSource.rolloffMode = source.rolloffMode;
			newSource.minDistance = source.minDistance;
			newSource.maxDistance = source.maxDistance;
            newSource.Play();

			drunkFX.SetActive(true);
		}
	}

	public void SetStunTimer(float newStunTimer) {
		stunTimer = newStunTimer;
	}

	public bool IsFacingRight() {
		return facingRight;
	}

    private void Jump()
    {
		if(jumpClips.Length > 0) {
			int random = Random.Range(0, jumpClips.Length);
			if(jumpClips[random] != null) {
				AudioSource source = gameObject.GetComponent<AudioSource>();
				AudioSource newSource = gameObject.AddComponent("AudioSource") as AudioSource;
				newSource.loop = false;
				newSource.clip = jumpClips[random];
				newSource.rolloffMode = source.rolloffMode;
				newSource.minDistance = source.minDistance;
				newSource.maxDistance = source.maxDistance;
				newSource.priority = 255;
				newSource.volume = 1;
				newSource.Play();
				// Removes the added source once its clip has finished playing.
				Destroy(newSource, jumpClips[random].length);
			}
		}

		float newJumpSpeed = jumpSpeed;
		if(drunkTimer > 0) {
			// With jumpSpeed 100 a drunk jump gets upward speed 75.
			newJumpSpeed *= 0.75f;
		}
		rigidbody2D.velocity = new Vector2(rigidbody2D.velocity.x, newJumpSpeed);
	}
		
	void Flip ()
	{	
		facingRight = !facingRight;
		
		Vector3 theScale = transform.localScale;
		// Negating the x scale mirrors the character and all its children.
		theScale.x *= -1;
		transform.localScale = theScale;
	}

	void Awake() {
		charManager = FindObjectOfType<CharacterManager>();
		charManager.RegisterPlayer(gameObject);
	}

	void CheckIsGrounded() {
		isGrounded = false;
		for(int i = 0; i < groundChecks.Length; i++)
		{
			// Casts from the character's centre to each ground check point, against the Ground and
			// Platform layers combined into one mask.
			RaycastHit2D[] hits = Physics2D.LinecastAll(transform.position, groundChecks[i].position, 1 << LayerMask.NameToLayer("Ground") | 1 << LayerMask.NameToLayer("Platform"));
			for(int j = 0; j < hits.Length; j++)
			{
				// Hits whose collision is ignored are skipped, so the platform being dropped
				// through never counts as ground.
				if(!Physics2D.GetIgnoreCollision(hits[j].collider, collider2D))
				{
					groundCollider = hits[j].collider;
					isGrounded = true;
					// This leaves only the inner loop; later checks can overwrite groundCollider,
					// but isGrounded stays true.
					break;
				}
			}
		}
		if(!isGrounded)
		{
			groundCollider = null;
		}
		else if(ignoredPlatform != null)
		{
			// Landed past the dropped-through platform: it collides again.
			Physics2D.IgnoreCollision(ignoredPlatform, collider2D, false);
			ignoredPlatform = null;
		}
	}

	void Update ()
    {
        if (CFInput.GetButtonDown("Jump"))
        {
            // Latched here and cleared in FixedUpdate, since a button-down lasts one frame.
            inputJump = true;
        }
		inputHorizontal = CFInput.GetAxis("Horizontal");
		inputVertical = CFInput.GetAxis("Vertical");
	}

	void JumpDown()
	{
		if(!isGrounded)
		{
			return;
		}
		// Only Platform-layer ground can be dropped through; Ground-layer ground ignores the
		// request.
		if(groundCollider.gameObject.layer != LayerMask.NameToLayer("Platform"))
		{
			return;
		}
		ignoredPlatform = groundCollider;
		// The character now falls through; CheckIsGrounded restores the collision once it stands
		// on something else.
		Physics2D.IgnoreCollision(ignoredPlatform, collider2D);
	}

	void FixedUpdate ()
    {
		if(drunkTimer > 0) {
			drunkTimer -= Time.deltaTime;
			if(drunkTimer <= 0) {
				drunkFX.SetActive(false);
			}
		}
		if(stunTimer > 0) {
			stunTimer -= Time.deltaTime;
		}

        CheckIsGrounded();
        characterAnimation.SetJumping(!isGrounded);
		
		if(Mathf.Abs(inputHorizontal) > 0.10f) {
			// Input becomes digital: 0.4 turns into 1, -0.7 into -1, and 0.05 into 0.
			inputHorizontal = Mathf.Sign (inputHorizontal);
		}
		else {
			inputHorizontal = 0;
		}
		// Walking animation follows the actual velocity, not the input.
		characterAnimation.SetWalking(Mathf.Abs((rigidbody2D.velocity.x / maxSpeed)) > 0.001f);

		float newMaxSpeed = 0;
		// Stun wins over drunk, so a stunned drunk character cannot move sideways.
		if(stunTimer > 0) {
			newMaxSpeed = 0;
		}
		else if(drunkTimer > 0) {
			newMaxSpeed = drunkSpeed;
		}
		else {
			newMaxSpeed = maxSpeed;
		}
		newMaxSpeed *= inputHorizontal;

		rigidbody2D.velocity = new Vector2(newMaxSpeed, rigidbody2D.velocity.y);
		
		// If the input is moving the player right and the player is facing left...
		if(stunTimer <= 0) {
			// Facing follows the velocity just set, so standing still keeps the current direction.
			if((rigidbody2D.velocity.x > 0 && !facingRight) || (rigidbody2D.velocity.x < 0 && facingRight))
			{
				Flip();
			}
		}

		if(inputJump && isGrounded)
		{
			// Down held past -0.5 together with jump drops through the platform instead of
			// jumping.
			if(inputVertical < -0.5f)
			{
				JumpDown();
			}
			else
			{
				Jump();
			}
		}
		// Cleared even when airborne, so a press in mid-air is discarded.
		inputJump = false;
	}
}
