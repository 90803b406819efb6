/*
 * Makes a pet bounce on every landing while jumping is switched on. When canChange is set, it also
 * swaps between its first two child objects: the second shows while it falls through the air, and
 * the first returns on any collision. StartJump turns bouncing on and jumps at once if the pet is
 * already grounded; EndJump stops further bounces.
 */
using UnityEngine;

public class YKHatPet : MonoBehaviour {

	private float jumpForce = 300f;
	private Rigidbody2D rb;
	private bool canJump;
	private Transform hat1;
	private Transform hat2;
	public bool canChange;
	private bool isChange;
	private bool onGround;

	void Awake () {
		rb = GetComponent<Rigidbody2D>();

		if(canChange)
		{
			hat1 = transform.GetChild(0);
			hat2 = transform.GetChild(1);
		}
	}

	void FixedUpdate () {
		if (rb.velocity.y < 0 && !onGround && !isChange && canChange) {
			isChange = true;
			JumpFallHat();
		}
	}

	void JumpFallHat()
	{
		hat1.gameObject.SetActive(false);
		hat2.gameObject.SetActive(true);
	}

	void OnCollisionEnter2D(Collision2D collision)
	{
		isChange = false;
		onGround = true;
		if(canChange)
		{
			hat1.gameObject.SetActive(true);
			hat2.gameObject.SetActive(false);
		}
		if(canJump)
		{
			// Clearing velocity first gives every bounce the same height, whatever the landing
			// speed.
			rb.velocity = Vector2.zero;
			rb.AddForce(new Vector2(0, jumpForce));
		}	
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		onGround = false;
	}

	public void StartJump()
	{
		if(canJump)
		{
			return;
		}

		canJump = true;
		
		if(onGround)
		{
			rb.velocity = Vector2.zero;
			rb.AddForce(new Vector2(0, jumpForce));
		}	
	}

	public void EndJump()
	{
		canJump = false;
	}
}
