using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's goals and score. Each update shows the new state and returns true when every goal
/// is met: colour counts, cages, ice, hard items, and 3 stars when get3Star. A level whose only
/// goal is the score is met on reaching the first star.
/// </summary>
public class Target : MonoBehaviour
{
	public Text textScore;
	/// <summary>Star markers, lit (white) once their threshold is reached, dimmed (black) before.</summary>
	public Image[] imgStars;
	/// <summary>Goal slots in display order; unused slots are hidden.</summary>
	public GameObject[] slots;
	public Image[] slotImages;
	public Text[] slotTexts;
	/// <summary>Goal icons of the colours blue..yellow.</summary>
	public Sprite[] spriteSpots;
	public Sprite spriteCage;
	public Sprite spriteIce;
	public Sprite spriteHard1;
	public Sprite spriteHard2;

	public bool get3Star;

	private Spot[] targetSpots = new Spot[0];
	private int[] spotsLeft = new int[0];
	private int targetCage, targetIce, targetHard1, targetHard2;
	private int cageGot, hard1Got, hard2Got;
	private int iceAtStart;
	private float score, star1, star2, star3;

	public void SetTarget(Spot[] spots, byte[] counts)
	{
		targetSpots = spots;
		spotsLeft = new int[spots.Length];
		for (int i = 0; i < spots.Length; i++)
		{
			spotsLeft[i] = counts[i];
		}
	}

	/// <summary>
	/// Counts the map's ice cells now (GameObjectBundle.map.ice): the ice goal is met when the
	/// board's ice cells are down by ice from this count.
	/// </summary>
	public void SetTarget(int cage, int ice)
	{
		targetCage = cage;
		targetIce = ice;
		iceAtStart = CountIce(GameObjectBundle.map != null ? GameObjectBundle.map.ice : null);
	}

	public void SetHardTarget(byte hard1, byte hard2)
	{
		targetHard1 = hard1;
		targetHard2 = hard2;
	}

	/// <summary>
	/// One slot per goal in use (colours, cage, ice, hard1, hard2), the rest hidden.
	/// </summary>
	public void SoftTarget()
	{
		int n = 0;
		for (int i = 0; i < targetSpots.Length; i++)
		{
			ShowSlot(n++, spriteSpots[(int)targetSpots[i] - 1]);
		}
		if (targetCage > 0)
		{
			ShowSlot(n++, spriteCage);
		}
		if (targetIce > 0)
		{
			ShowSlot(n++, spriteIce);
		}
		if (targetHard1 > 0)
		{
			ShowSlot(n++, spriteHard1);
		}
		if (targetHard2 > 0)
		{
			ShowSlot(n++, spriteHard2);
		}
		for (; n < slots.Length; n++)
		{
			slots[n].SetActive(false);
		}
		ShowState();
	}

	public void SetTargetStar(float s1, float s2, float s3)
	{
		star1 = s1;
		star2 = s2;
		star3 = s3;
		ShowState();
	}

	public bool AddScore(float add)
	{
		score += add;
		return Check();
	}

	/// <summary>
	/// A colour goal counts only its own colour.
	/// </summary>
	public bool AddSpot(Spot spot, int count)
	{
		for (int i = 0; i < targetSpots.Length; i++)
		{
			if (targetSpots[i] == spot)
			{
				spotsLeft[i] = Mathf.Max(spotsLeft[i] - count, 0);
			}
		}
		return Check();
	}

	public bool UpdateTargetHardItem1(byte got)
	{
		hard1Got = got;
		return Check();
	}

	public bool UpdateTargetHardItem2(byte got)
	{
		hard2Got = got;
		return Check();
	}

	public bool UpdateTargetCage(byte got)
	{
		cageGot = got;
		return Check();
	}

	public char GetCurrentStar()
	{
		if (score >= star3)
		{
			return '3';
		}
		if (score >= star2)
		{
			return '2';
		}
		if (score >= star1)
		{
			return '1';
		}
		return '0';
	}

	public int GetScore()
	{
		return (int)score;
	}

	private bool Check()
	{
		ShowState();
		bool hasGoal = get3Star || targetCage > 0 || targetIce > 0 || targetHard1 > 0 || targetHard2 > 0;
		for (int i = 0; i < targetSpots.Length; i++)
		{
			hasGoal = true;
			if (spotsLeft[i] > 0)
			{
				return false;
			}
		}
		if (!hasGoal)
		{
			return score >= star1;
		}
		return cageGot >= targetCage && IceLeft() <= 0 && hard1Got >= targetHard1 && hard2Got >= targetHard2
			&& (!get3Star || score >= star3);
	}

	/// <summary>
	/// Ice still to break for the goal; the board clears MatrixSpots.ice cells as they break.
	/// </summary>
	private int IceLeft()
	{
		if (targetIce <= 0)
		{
			return 0;
		}
		// Before the board is built nothing has broken yet.
		if (!GameController.main || !GameController.main.spots)
		{
			return targetIce;
		}
		return targetIce - (iceAtStart - CountIce(GameController.main.spots.ice));
	}

	private static int CountIce(bool[,] ice)
	{
		int count = 0;
		if (ice != null)
		{
			foreach (bool cell in ice)
			{
				if (cell)
				{
					count++;
				}
			}
		}
		return count;
	}

	private void ShowSlot(int n, Sprite sprite)
	{
		if (n < slots.Length)
		{
			slots[n].SetActive(true);
			slotImages[n].sprite = sprite;
		}
	}

	private void ShowState()
	{
		textScore.text = GetScore().ToString();
		int stars = GetCurrentStar() - '0';
		for (int i = 0; i < imgStars.Length; i++)
		{
			imgStars[i].color = i < stars ? Color.white : Color.black;
		}
		int n = 0;
		for (int i = 0; i < targetSpots.Length; i++)
		{
			ShowLeft(n++, spotsLeft[i]);
		}
		if (targetCage > 0)
		{
			ShowLeft(n++, targetCage - cageGot);
		}
		if (targetIce > 0)
		{
			ShowLeft(n++, IceLeft());
		}
		if (targetHard1 > 0)
		{
			ShowLeft(n++, targetHard1 - hard1Got);
		}
		if (targetHard2 > 0)
		{
			ShowLeft(n++, targetHard2 - hard2Got);
		}
	}

	private void ShowLeft(int n, int left)
	{
		if (n < slotTexts.Length)
		{
			slotTexts[n].text = Mathf.Max(left, 0).ToString();
		}
	}
}
