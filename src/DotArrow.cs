using UnityEngine;

public class DotArrow : MonoBehaviour
{
	public SpriteRenderer render;

	/// <summary>
	/// The arrow of a colour: spriteDotArrows follows blue..yellow (0..5).
	/// </summary>
	public void SetArrow(Spot spot)
	{
		render.sprite = GameController.main.spriteDotArrows[(int)spot - 1];
	}
}
