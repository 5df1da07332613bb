/*
 * Draws a green wire sphere of the given radius while the object is selected.
 */
using UnityEngine;

namespace UnityChan
{
	public class SpringCollider : MonoBehaviour
	{

		public float radius = 0.5f;

		//ギズモ表示(エディタ用)
		void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, radius);
		}
	}

}
