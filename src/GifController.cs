/*
 * Shows a gift icon that starts disappearing after timeAppearing seconds and, when tapped, grants
 * one random reward once.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GifController : MonoBehaviour
{
	public ZoomAppear zoomappear;

	public float timeAppearing;

	public Vector2 positionInHome;

	/// <summary>
	/// Set on each enable and cleared on the first click, so later clicks only start the disappear
	/// animation.
	/// </summary>
	private bool giftActive;

	private void OnEnable()
	{
		giftActive = true;
		StartCoroutine(LifeTime());
	}

	private IEnumerator LifeTime()
	{
		yield return new WaitForSeconds(timeAppearing);
		zoomappear.disappear = true;
	}

	public void OnDisappear()
	{
		Destroy(gameObject);
	}

	public void OnClick()
	{
		if (giftActive)
		{
			giftActive = false;
			// Integer Random.Range excludes 3, so each case has equal odds: a reward video for two
			// diamonds, one diamond, or a lucky-wheel spin.
			switch (Random.Range(0, 3))
			{
				case 0:
					Controller.ShowRewardVideo(DataController.main.AddTwoDiamonds);
					break;
				case 1:
					DataController.main.AddOneDiamond();
					PopupController.ActivePopupReceive2();
					break;
				case 2:
					DataController.main.luckyWheel++;
					PopupController.ActivePopupReceive1();
					break;
			}
			Controller.main.SoundButton();
			Analitics.SendEvent("open_giftbox");
		}
		zoomappear.disappear = true;
	}
}
