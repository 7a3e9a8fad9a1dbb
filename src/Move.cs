using UnityEngine;

/// <summary>
/// A booster button that rises by offset over steps frames while enabled; ReverseY puts it back
/// and disables it. Starts disabled in the scene (GameController reads enabled as raised).
/// </summary>
public class Move : MonoBehaviour
{
	public Vector3 offset = new Vector3(0f, 20f, 0f);
	public int steps = 5;

	private Vector3 startPosition;
	private int step;

	private void Awake()
	{
		startPosition = transform.localPosition;
	}

	private void OnEnable()
	{
		step = 0;
	}

	private void Update()
	{
		if (step < steps)
		{
			step++;
			transform.localPosition = startPosition + offset * ((float)step / steps);
		}
	}

	public void ReverseY()
	{
		transform.localPosition = startPosition;
		enabled = false;
	}
}
