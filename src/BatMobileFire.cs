/*
 * Scales the object with how far it moved since the last physics step, plus random jitter. For
 * example, moving half of maxSpeed gives the midpoint between minScale and maxScale, times 1 to
 * 1.25.
 */
using UnityEngine;

public class BatMobileFire : MonoBehaviour
{
	[SerializeField]
	float maxSpeed;
	[SerializeField]
	Vector3 minScale;
	[SerializeField]
	Vector3 maxScale;

	Vector3 lastPos;

	private void OnEnable()
	{
		lastPos = transform.position;
	}

	private void FixedUpdate()
	{
		float speed = (transform.position - lastPos).magnitude / maxSpeed;

		transform.localScale = Vector3.Lerp(minScale, maxScale, speed) * Random.Range(1.0F, 1.25F);

		lastPos = transform.position;
	}
}
