using UnityEngine;

/// <summary>
/// A booster button that grows to scale over steps frames while enabled; Reverse puts back its
/// start scale and disables it. Starts disabled in the scene.
/// </summary>
public class Zoom : MonoBehaviour
{
	public Vector3 scale = new Vector3(1.2f, 1.2f, 1f);
	public int steps = 5;

	private Vector3 startScale;
	private int step;

	private void Awake()
	{
		startScale = transform.localScale;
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
			transform.localScale = Vector3.Lerp(startScale, scale, (float)step / steps);
		}
	}

	public void Reverse()
	{
		transform.localScale = startScale;
		enabled = false;
	}
}
