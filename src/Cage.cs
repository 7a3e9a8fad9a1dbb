using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A blocker on a cell: cage, ice (after SetIce), wood or cloud. The board sets crash when it is
/// hit: ice with hits left shows its new number, anything else breaks (falls away and is
/// destroyed).
/// </summary>
public class Cage : MonoBehaviour
{
	/// <summary>Fall acceleration of a breaking blocker per fixed step (set by GameController).</summary>
	public static float force;

	public bool checkCrash;
	public bool crash;
	public bool isIce;
	public int number;

	public SpriteRenderer render;
	/// <summary>The ice look that SetIce puts on render.</summary>
	public Sprite spriteIce;
	/// <summary>The hits an ice cell has left (ice only).</summary>
	public Text textNumber;
	public float breakTime = 0.3f;

	private bool breaking;
	private float speed;

	public void SetIce(int n)
	{
		isIce = true;
		number = n;
		render.sprite = spriteIce;
		textNumber.text = n.ToString();
	}

	private void Update()
	{
		if (crash && !breaking)
		{
			crash = false;
			if (isIce && number > 0)
			{
				textNumber.text = number.ToString();
			}
			else
			{
				breaking = true;
				Destroy(gameObject, breakTime);
			}
		}
	}

	private void FixedUpdate()
	{
		if (breaking)
		{
			speed += force;
			transform.localPosition = transform.localPosition - new Vector3(0f, speed, 0f);
		}
	}
}
