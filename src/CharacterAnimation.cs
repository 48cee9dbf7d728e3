using UnityEngine;

public class CharacterAnimation : MonoBehaviour {

	private Animator animator;

	void Awake() {
		animator = GetComponent<Animator>();
	}

	public void SetJumping(bool jumping) {
		animator.SetBool("Jumping", jumping);
	}

	public void SetWalking(bool walking) {
		animator.SetBool("Walking", walking);
	}

	public void SetAttack(bool attack) {
		animator.SetBool("Attack", attack);
	}

	public void SetDead(bool dead) {
		animator.SetBool("Dead", dead);
	}
}
