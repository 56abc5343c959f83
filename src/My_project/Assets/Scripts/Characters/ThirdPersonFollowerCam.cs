using UnityEngine;

public class ThirdPersonFollowerCam : MonoBehaviour
{
	public Transform target;
	public float distance = 5f;
	public float height = 2.4f;
	public float lookHeight = 1.5f;
	public float degreesPerScreenWidth = 180f;
	public float followSpeed = 8f;

	float yaw;
	float pitch;

	void Start ()
	{
		Settle ();
	}

	public void ScrollTheCamWithDiff(Vector3 diff)
	{
		yaw += diff.x * degreesPerScreenWidth / Screen.width;
		pitch = Mathf.Clamp (pitch - diff.y * degreesPerScreenWidth / Screen.width, -30f, 60f);
	}

	public void Settle()
	{
		if (!target) {
			return;
		}
		Vector3 offset = target.position - transform.position;
		offset.y = 0;
		if (offset.sqrMagnitude > 0.0001f) {
			yaw = Quaternion.LookRotation (offset).eulerAngles.y;
		}
		transform.position = DesiredPosition ();
		transform.LookAt (target.position + Vector3.up * lookHeight);
	}

	Vector3 DesiredPosition()
	{
		return target.position + Quaternion.Euler (pitch, yaw, 0) * new Vector3 (0, 0, -distance) + Vector3.up * height;
	}

	void LateUpdate ()
	{
		if (!target) {
			return;
		}
		transform.position = Vector3.Lerp (transform.position, DesiredPosition (), Mathf.Clamp01 (followSpeed * Time.deltaTime));
		transform.LookAt (target.position + Vector3.up * lookHeight);
	}
}
