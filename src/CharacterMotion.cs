/*
 * Turns the object to face left or right from the horizontal input axis and passes the input's
 * strength to the animator.
 */
using UnityEngine;

public class CharacterMotion : MonoBehaviour
{
	private Animator animator;

	private void Start()
	{
		animator = GetComponent<Animator>();
	}

	private void Update()
	{
		float horizontal = Input.GetAxis("Horizontal");

		Vector3 rotation = transform.localEulerAngles;
		// Zero input leaves the current facing unchanged.
		if (horizontal < 0)
			rotation.y = 180.0f;
		else if (horizontal > 0)
			rotation.y = 0;

		transform.localRotation = Quaternion.Euler(rotation);

		animator.SetFloat("Forward", Mathf.Abs(horizontal));
	}
}
