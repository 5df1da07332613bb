using UnityEngine;
using System.Collections.Generic;

// Put this script on any object that has some children sprites you want to cycle.
[ExecuteInEditMode]
public class SpriteCycle : MonoBehaviour
{
	[Range(0f, 1f)]
	public float offset = 0f;

	public List<SpriteRenderer> spriteRenderers = new List<SpriteRenderer>();

	float mPosition = 0f;
	public float position
	{
		get { return mPosition; }
		set
		{
			float localScaleX = transform.localScale.x;
			mPosition = value;

			// Sanity check
			if (localScaleX > 0f) mPosition /= localScaleX;

			Vector3 pos = Vector3.zero;
			// Sum of all sprite widths, used as the wrap period.
			totalWidth = 0f;

			// Position all sprites evenly
			for (int i = 0; i < spriteRenderers.Count; ++i)
			{
				SpriteRenderer sr = spriteRenderers[i];
				if (sr && sr.sprite)
				{
					sr.transform.localPosition = pos;
					pos.x += sr.sprite.bounds.size.x;
					totalWidth += sr.sprite.bounds.size.x;
				}
			}

			// Position sprites so they make up an endless cycle
			float left = mPosition % totalWidth;

			for (int i = 0; i < spriteRenderers.Count; ++i)
			{
				SpriteRenderer sr = spriteRenderers[i];

				if (sr && sr.sprite)
				{
					Vector3 spritePos = sr.transform.localPosition + Vector3.right * left;

					// Each sprite wraps at most one period per set.
					if (spritePos.x <= -sr.sprite.bounds.size.x)
					{
						spritePos.x += totalWidth;
					}
					else if (spritePos.x > totalWidth)
					{
						spritePos.x -= totalWidth;
					}

					// Apply the offset
					spritePos.x -= offset * totalWidth;
					sr.transform.localPosition = spritePos;
				}
			}
		}
	}

	float totalWidth = 1f;

	void Awake()
	{
		// Setting 0 rebuilds the layout on load and after inspector edits.
		position = 0f;
	}

	void OnValidate()
	{
		position = 0f;
	}
}
