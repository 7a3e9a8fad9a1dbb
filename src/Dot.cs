/*
 * Represents one piece on the board grid. Pointer events write the static dotChoosing slot, which
 * all dots share, so the rest of the game can read which dot is currently chosen. SetHard,
 * SetLineDot and Change choose sprites from GameController.main arrays by colour, in the order
 * blue, green, purple, red, white, yellow. The colour is looked up by using serialSpot as an index
 * into spots.serialSpots. The two Disappear overloads differ: the first plays the dot's effect and
 * the dot stays active, while the second only removes the arrow and deactivates the object.
 */
using UnityEngine;

public class Dot : MonoBehaviour
{
	public DotEffect dotEffect;
	public byte serialSpot;
	public byte positionX;
	public byte positionY;
	/// <summary>
	/// Only one dot can hold this at a time. A dot claims it on enter or press only when it is not
	/// hard.
	/// </summary>
	public static Dot dotChoosing;

	public bool isHard;

	public bool isLineDot;
	public bool isLineDotVertical;
	public bool orderLineDot;

	public static float PIDiv2 = (float)System.Math.PI * 0.5f;

	public SpriteRenderer render;

	public static float maxDistanceEffect;

	private Dot pointer;
	private int pointerY;
	private byte targetPositionY;
	bool stopEffect;

	public DotArrow dotArrow;

	private void Start()
	{
		// Links the effect back to this dot so the effect can reach its holder.
		dotEffect.holder = this;
	}

	private void OnMouseEnter()
	{
		if (!isHard)
		{
			dotChoosing = this;
		}
	}

	private void OnMouseExit()
	{
		// If the pointer has already entered another dot, that dot now holds the slot, and leaving
		// this one must not clear that newer choice.
		if (dotChoosing == this)
		{
			dotChoosing = null;
		}
	}

	private void OnMouseDown()
	{
		if (!isHard)
		{
			dotChoosing = this;
		}
	}

	void ShowInforDot()
	{
		for (int x = 0; x < GameController.main.spots.LengthX; x++)
		{
			for (int y = 0; y < GameController.main.spots.LengthY; y++)
			{
				if (GameController.main.dots[x, y] == this)
				{
					print(x + " ______________  " + y);
					print(this.positionX + " ______________  " + this.positionY);
					print(GameController.main.spots.serialSpots[serialSpot]);
					break;
				}
			}
		}
	}

	public void SetHard(Spot hardType)
	{
		// Only hard1 and hard2 swap the sprite. Any other value still sets isHard but keeps the
		// current sprite, and from then on this dot can no longer become dotChoosing.
		switch (hardType)
		{
			case Spot.hard1:
				render.sprite = GameController.main.spriteHards[0];
				break;
			case Spot.hard2:
				render.sprite = GameController.main.spriteHards[1];
				break;
		}
		this.isHard = true;
	}

	public void SetLineDot()
	{
		isLineDot = true;
		orderLineDot = false;
		// Random.Range with int arguments excludes the upper bound, so the result is 0 or 1,
		// giving equal odds of vertical or horizontal.
		int randomCase = Random.Range(0, 2);
		if (randomCase == 0)
		{
			isLineDotVertical = true;
		}
		else
			isLineDotVertical = false;
		// Mũi tên
		GameObject arrow = Object.Instantiate(GameController.main.dotArrowPrefab, this.transform);

		#region Destroy
		// The new arrow is created before the old one is destroyed, so calling this twice still
		// leaves just one arrow, and dotArrow then points at the new one.
		if (dotArrow)
		{
			Destroy(dotArrow.gameObject);
		}
		#endregion
		dotArrow = arrow.GetComponent<DotArrow>();

		if (this.isLineDotVertical)
		{
			// Colours outside the six listed keep the current sprite, but the arrow is still set.
			switch (GameController.main.spots.serialSpots[serialSpot])
			{
				case Spot.blue:
					render.sprite = GameController.main.spriteLineVerticalSpots[0];
					break;
				case Spot.green:
					render.sprite = GameController.main.spriteLineVerticalSpots[1];
					break;
				case Spot.purple:
					render.sprite = GameController.main.spriteLineVerticalSpots[2];
					break;
				case Spot.red:
					render.sprite = GameController.main.spriteLineVerticalSpots[3];
					break;
				case Spot.white:
					render.sprite = GameController.main.spriteLineVerticalSpots[4];
					break;
				case Spot.yellow:
					render.sprite = GameController.main.spriteLineVerticalSpots[5];
					break;
				default:
					break;
			}
			dotArrow.SetArrow(GameController.main.spots.serialSpots[serialSpot]);
		}
		else
		{
			switch (GameController.main.spots.serialSpots[serialSpot])
			{
				case Spot.blue:
					render.sprite = GameController.main.spriteLineHorizontalSpots[0];
					break;
				case Spot.green:
					render.sprite = GameController.main.spriteLineHorizontalSpots[1];
					break;
				case Spot.purple:
					render.sprite = GameController.main.spriteLineHorizontalSpots[2];
					break;
				case Spot.red:
					render.sprite = GameController.main.spriteLineHorizontalSpots[3];
					break;
				case Spot.white:
					render.sprite = GameController.main.spriteLineHorizontalSpots[4];
					break;
				case Spot.yellow:
					render.sprite = GameController.main.spriteLineHorizontalSpots[5];
					break;
				default:
					break;
			}
			dotArrow.SetArrow(GameController.main.spots.serialSpots[serialSpot]);
			// A horizontal line dot turns its arrow 90 degrees about z, while a vertical one keeps
			// the prefab's orientation.
			arrow.transform.localRotation = Quaternion.Euler(0, 0, 90);
		}
	}

	public void Disappear(Spot spotCrashExtra)
	{
		dotEffect.Disappear(spotCrashExtra);
		if (isLineDot)
		{
			Controller.main.SoundExplodeRow();
			// Clearing the flag stops a later call from playing the row sound and arrow removal
			// again. The dot itself is not deactivated here.
			isLineDot = false;
			#region Destroy
			if (dotArrow)
			{
				Destroy(dotArrow.gameObject);
			}
			#endregion
		}
	}

	public void Disappear()
	{
		#region Destroy
		if (dotArrow)
		{
			Destroy(dotArrow.gameObject);
		}
		#endregion
		this.gameObject.SetActive(false);
	}

	public void Change(Spot spot)
	{
		// Spot.none passes null to Shuffle, while every other listed colour passes its sprite from
		// spriteSpots.
		serialSpot = GameController.main.spots.GetSerialSpot(spot);
		switch (spot)
		{
			case Spot.blue:
				dotEffect.Shuffle(GameController.main.spriteSpots[0]);
				break;
			case Spot.green:
				dotEffect.Shuffle(GameController.main.spriteSpots[1]);
				break;
			case Spot.purple:
				dotEffect.Shuffle(GameController.main.spriteSpots[2]);
				break;
			case Spot.red:
				dotEffect.Shuffle(GameController.main.spriteSpots[3]);
				break;
			case Spot.white:
				dotEffect.Shuffle(GameController.main.spriteSpots[4]);
				break;
			case Spot.yellow:
				dotEffect.Shuffle(GameController.main.spriteSpots[5]);
				break;
			case Spot.none:
				dotEffect.Shuffle(null);
				break;
		}
	}
}
