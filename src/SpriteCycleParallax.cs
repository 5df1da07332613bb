/*
 * Drives a SpriteCycle from a target, by default the main camera, to give a parallax effect. Each
 * frame the target's X times factor.x becomes the cycle position, and the target's Y times
 * factor.y becomes this object's local Y. Example: a camera at x 10 with factor.x 0.5 sets
 * position 5.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(SpriteCycle))]
public class SpriteCycleParallax : MonoBehaviour
{
	public Transform target;
	public Vector2 factor;

	SpriteCycle spriteCicle;

	void Awake()
	{
		spriteCicle = GetComponent<SpriteCycle>();
	}

	void Start()
	{
		if (!target && Camera.main)
		{
			target = Camera.main.transform;
		}
	}

	void Update()
	{
		if (target && spriteCicle)
		{
			spriteCicle.position = target.position.x * factor.x;

			Vector3 pos = transform.localPosition;
			pos.y = target.position.y * factor.y;
			transform.localPosition = pos;
		}
	}
}
