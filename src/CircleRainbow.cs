using UnityEngine;

/// <summary>
/// Flies from a point to a dot in a fixed number of steps, then makes that dot a line dot and
/// removes itself.
/// </summary>
public class CircleRainbow : MonoBehaviour
{
	public SpriteRenderer render;

	private Vector2 from;
	private Dot target;
	private int steps;
	private int step;
	private bool flying;

	/// <summary>
	/// Starts the flight; it ends steps fixed steps later, never within this call.
	/// </summary>
	public void Begin(Vector2 from, Dot target, int steps, float scale, bool show)
	{
		this.from = from;
		this.target = target;
		this.steps = steps;
		step = 0;
		flying = true;
		transform.localPosition = from;
		transform.localScale = new Vector3(scale, scale, 1f);
		render.enabled = show;
	}

	private void FixedUpdate()
	{
		if (!flying)
		{
			return;
		}
		step++;
		// Follows the target while it falls.
		transform.localPosition = Vector2.Lerp(from, target.transform.localPosition, (float)step / steps);
		if (step >= steps)
		{
			flying = false;
			target.SetLineDot();
			Destroy(gameObject);
		}
	}
}
