using UnityEngine;

/// <summary>
/// The look of a dot (on the dot's own object): picked, hinted, reshuffled and cleared.
/// </summary>
public class DotEffect : MonoBehaviour
{
	public Dot holder;
	/// <summary>The dot's resting scale (GameController sets it when it builds the board).</summary>
	public Vector3 rootScale;
	public float pickScale = 1.2f;
	public float hintScale = 1.25f;
	/// <summary>Fixed steps of one hint pulse (grow and back).</summary>
	public int hintPulseSteps = 40;
	public int hintPulses = 3;
	public float crashTime = 0.5f;

	private int hintStep = -1;

	public void StartPick()
	{
		hintStep = -1;
		transform.localScale = rootScale * pickScale;
	}

	public void SetNone()
	{
		hintStep = -1;
		transform.localScale = rootScale;
	}

	public void Hint()
	{
		hintStep = 0;
	}

	public void Shuffle(Sprite sprite)
	{
		holder.render.sprite = sprite;
	}

	/// <summary>
	/// Leaves a crash effect where the dot was: Spot.none in the chain colour (crashPrefab, coloured
	/// by ColorController.SetColor), a colour in its own colour, a hard item none (the board plays
	/// its sound). The dot's object goes inactive at once with its look reset, since the board
	/// may reuse it in the same frame.
	/// </summary>
	public void Disappear(Spot spot)
	{
		GameObject prefab = null;
		switch (spot)
		{
			case Spot.none:
				prefab = GameController.main.crashPrefab;
				break;
			case Spot.blue:
				prefab = GameController.main.crashBluePrefab;
				break;
			case Spot.green:
				prefab = GameController.main.crashGreenPrefab;
				break;
			case Spot.purple:
				prefab = GameController.main.crashPurplePrefab;
				break;
			case Spot.red:
				prefab = GameController.main.crashRedPrefab;
				break;
			case Spot.white:
				prefab = GameController.main.crashWhitePrefab;
				break;
			case Spot.yellow:
				prefab = GameController.main.crashYellowPrefab;
				break;
		}
		if (prefab)
		{
			GameObject crash = Instantiate(prefab, transform.position, Quaternion.identity);
			crash.transform.localScale = rootScale;
			Destroy(crash, crashTime);
		}
		SetNone();
		gameObject.SetActive(false);
	}

	private void FixedUpdate()
	{
		if (hintStep < 0)
		{
			return;
		}
		if (hintStep >= hintPulseSteps * hintPulses)
		{
			SetNone();
			return;
		}
		// Grows to hintScale and back once per pulse.
		float t = (float)(hintStep % hintPulseSteps) / hintPulseSteps * 2f;
		if (t > 1f)
		{
			t = 2f - t;
		}
		transform.localScale = rootScale * Mathf.Lerp(1f, hintScale, Handle.Oscillate(t));
		hintStep++;
	}
}
