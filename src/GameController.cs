/*
 * Runs one level scene. Start spends a life, builds the board from the static map held in
 * GameObjectBundle, then hooks MatrixSpots' finish callback and the item-count text event. Create
 * fills the dots and cages grids, which it shares with MatrixSpots. During play, ShowChoose,
 * DeleteChoose and ClearChoose keep a stack of selection circles and the lines between them, and
 * the support buttons switch MatrixSpots.pickMode between 0 and 1–4. Finish, NoMoreMove and
 * OutOfTime start coroutines that wait, then show the win or out-of-move popup, sometimes after an
 * ad.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
	public float floatValue;

	public int intValue;

	/// <summary>
	/// Set to the running instance in Start; being public and static, it is the global handle to
	/// the current level controller.
	/// </summary>
	public static GameController main;

	public Target target;

	public GameObject spotPrefab;

	public GameObject tablePrefab;

	public GameObject maskFallSpotPrefab;

	public GameObject circlePrefab;

	public GameObject circleRainbowPrefab;

	public GameObject lineConnectPrefab;

	public GameObject crashPrefab;

	public GameObject crashBluePrefab;

	public GameObject crashGreenPrefab;

	public GameObject crashPurplePrefab;

	public GameObject crashRedPrefab;

	public GameObject crashWhitePrefab;

	public GameObject crashYellowPrefab;

	public GameObject dotArrowPrefab;

	public GameObject dotRainbowPrefab;

	public GameObject lineDotExplosivePrefab;

	public GameObject cagePrefab;

	public GameObject woodPrefab;

	public GameObject cloudPrefab;

	public Sprite[] spriteSpots;

	public Sprite[] spriteLineHorizontalSpots;

	public Sprite[] spriteLineVerticalSpots;

	public Sprite[] spriteDotArrows;

	public Sprite[] spriteHards;

	public Text textMoves;

	public Text textTitleMove;

	public Transform tableTfm;

	/// <summary>
	/// Indexed [x, y] and sized in Create to spots.LengthX by spots.LengthY, then handed to
	/// MatrixSpots as spots.dots; cells whose spot value is 0 stay null.
	/// </summary>
	public Dot[,] dots;

	/// <summary>
	/// Same shape as dots; holds the wood, cage, ice or cloud Cage for a cell, or null, and is
	/// given to spots.cages at the end of Create.
	/// </summary>
	public Cage[,] cages;

	public GameObject dotFinder;

	public Image[] supports;

	public Image[] imgStars;

	public MatrixSpots spots;

	public EscapeController escape;

	/// <summary>
	/// Stack of selection circles filled from index 0 to pointerCircle - 1, with room for 40
	/// entries.
	/// </summary>
	private GameObject[] circle = new GameObject[40];

	/// <summary>
	/// lineConnect[i] joins circle[i] to circle[i + 1], so there is one line fewer than there are
	/// circles.
	/// </summary>
	private GameObject[] lineConnect = new GameObject[40];

	public Text[] supportNumberTxts;

	public Move[] moveSupportItem;

	public Zoom[] zoomSupportItem;

	public GameObject levelComplete;

	/// <summary>
	/// x and y are fields only because Create uses them as its loop counters.
	/// </summary>
	private int x;

	private int y;

	public MatrixTransform matrixTransform;

	private int serialCheckMask;

	/// <summary>
	/// Number of live circles, which is also the next free slot in circle.
	/// </summary>
	private int pointerCircle;

	private bool buttonUp;

	private bool requestDone;

	private bool startRequestDot;

	private static EventAds adsEventFirst;

	private static EventAds adsEventSecond;

	private static EventAds adsEventThird;

	private void Start()
	{
		// Entering a level costs one life. The count never goes below zero, and it is saved even
		// when it was already zero.
		if (DataController.main.live > 0)
		{
			DataController.main.live--;
		}
		DataController.main.SaveLive();
		main = this;
		// Create adds the MatrixSpots component and assigns it to spots, so spots.finish can only
		// be set after this call.
		Create(GameObjectBundle.map);
		spots.finish = Finish;
		UpdateTextNumberSupport();
		DataController.main.changeTxtEvent += UpdateTextNumberSupport;
		Ads.main.callLoadReward = false;
	}

	/// <summary>
	/// Removes the handler added in Start so the DataController event stops calling into this
	/// controller once it is disabled.
	/// </summary>
	private void OnDisable()
	{
		DataController.main.changeTxtEvent -= UpdateTextNumberSupport;
	}

	private void Update()
	{
		// The back key is ignored when WaitLoading.Cancel() returns true.
		if (Input.GetKeyDown(KeyCode.Escape) && !WaitLoading.Cancel())
		{
			if (!spots.IsWin())
			{
				// With no popup, it asks before quitting a running level and otherwise returns to
				// the map. An out-of-move popup turns into the level-failed popup, and the pause
				// popup resumes play.
				switch (PopupController.Escape())
				{
					case PopupName.none:
						if (spots.running)
						{
							PopupController.ActivePopupQuitLevel();
						}
						else
						{
							SceneManager.LoadScene("MapChoose" + Controller.themesName);
						}
						break;
					case PopupName.OutOfMove:
						PopupController.ActivePopupLevelFaiL();
						break;
					case PopupName.Pause:
						spots.Resume();
						break;
				}
			}
			else if (PopupController.Escape() != 0)
			{
				// After a win, it leaves for the map only when PopupController.Escape() returns a
				// nonzero value.
				SceneManager.LoadScene("MapChoose" + Controller.themesName);
			}
		}
	}

	private void Create(Map map)
	{
		// Spot targets are set only when the map lists any, and cage/ice targets only when either
		// count is positive.
		if (map.targetSpot != null && map.targetSpot.Length > 0)
		{
			target.SetTarget(map.targetSpot, map.numberTargetSpot);
		}
		if (map.targetCage > 0 || map.targetIce > 0)
		{
			target.SetTarget(map.targetCage, map.targetIce);
		}
		target.SetHardTarget(map.hardItem1, map.hardItem2);
		target.SoftTarget();
		// scoresOfStar must hold at least three thresholds.
		target.SetTargetStar(map.scoresOfStar[0], map.scoresOfStar[1], map.scoresOfStar[2]);
		target.get3Star = map.targetGet3Star;
		gameObject.AddComponent<MatrixSpots>();
		spots = GetComponent<MatrixSpots>();
		spots.Create(map);
		// Divides 780 by the screen width scaled to a 1280-pixel-tall reference, then multiplies
		// by 3. For 720×1280: 1280/1280*720 = 720, 780/720 ≈ 1.083, times 3 ≈ 3.25.
		float height = 780f / (1280f / Screen.height * Screen.width) * 3f;
		matrixTransform = new MatrixTransform(spots.LengthX, spots.LengthY, 1f, 3f, height, 0.343f);
		lineConnectPrefab.transform.localScale = new Vector2(matrixTransform.scale, 1f);
		transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
		// The float cast keeps the division from being integer division. For 720×1280 this gives
		// 1280/720*3.6 = 6.4.
		Camera.main.orthographicSize = (float)Screen.height / Screen.width * 3.6f;
		// Scales the prefab asset itself, so every cloud later spawned by SpawCloud matches the
		// board scale.
		cloudPrefab.transform.localScale = transform.localScale;
		// Static, so it applies to every Cage; it scales with the cell distance.
		Cage.force = matrixTransform.distance * 0.01f;
		dots = new Dot[spots.LengthX, spots.LengthY];
		cages = new Cage[spots.LengthX, spots.LengthY];
		spots.renderInsideBoxs = new SpriteRenderer[spots.LengthX, spots.LengthY];
		int iceIndex = 0;
		spots.dots = dots;
		// Capacity is cells minus spaces plus two; a 9×9 map with 10 spaces gives 81 - 10 + 2 =
		// 73. Here only wood cells are added, through countClearDot.
		spots.clearDots = new Dot[map.LengthX * map.LengthY - map.LengthSpace + 2];
		for (x = 0; x < spots.LengthX; x++)
		{
			for (y = 0; y < spots.LengthY; y++)
			{
				// A nonzero spot is a playable cell. A zero cell gets a hidden tile only when the
				// same column has playable cells on both sides of it.
				if (spots.spots[x, y] != 0)
				{
					GameObject go;
					// A wood cell gets a wood Cage plus an inactive Dot that is listed in
					// clearDots. No tile, coordinates, serial or sprite are set, and continue
					// skips the cage/ice handling.
					if (map.wood != null && map.wood[x, y])
					{
						go = Instantiate(woodPrefab, matrixTransform.SetPosition(x, y), transform.localRotation, tableTfm);
						go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
						cages[x, y] = go.GetComponent<Cage>();
						go = Instantiate(spotPrefab, matrixTransform.SetPosition(x, y), transform.localRotation, tableTfm);
						go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
						go.SetActive(false);
						dots[x, y] = go.GetComponent<Dot>();
						spots.clearDots[spots.countClearDot++] = dots[x, y];
						continue;
					}
					go = Instantiate(tablePrefab, matrixTransform.SetPosition(x, y), transform.localRotation, tableTfm);
					go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
					spots.renderInsideBoxs[x, y] = go.GetComponent<Box>().render;
					go = Instantiate(spotPrefab, matrixTransform.SetPosition(x, y), transform.localRotation, tableTfm);
					go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
					dots[x, y] = go.GetComponent<Dot>();
					dots[x, y].dotEffect.rootScale = go.transform.localScale;
					// Coordinates are stored as bytes, so grid indices must stay within 0–255.
					dots[x, y].positionX = (byte)x;
					dots[x, y].positionY = (byte)y;
					dots[x, y].serialSpot = spots.GetSerialSpot(spots.spots[x, y]);
					// The sprite index follows the colour: blue 0, green 1, purple 2, red 3, white
					// 4, yellow 5, so spriteSpots needs six entries. Only coloured cells with y
					// above matrixBottom[x] get a random hard item, and none gets no sprite.
					switch (spots.spots[x, y])
					{
						case Spot.blue:
							dots[x, y].render.sprite = spriteSpots[0];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.green:
							dots[x, y].render.sprite = spriteSpots[1];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.purple:
							dots[x, y].render.sprite = spriteSpots[2];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.red:
							dots[x, y].render.sprite = spriteSpots[3];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.white:
							dots[x, y].render.sprite = spriteSpots[4];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.yellow:
							dots[x, y].render.sprite = spriteSpots[5];
							if (y > spots.matrixBottom[x])
							{
								spots.RandomHardItem(x, y);
							}
							break;
						case Spot.none:
							dots[x, y].render.sprite = null;
							break;
					}
					if (map.cage != null && map.cage[x, y])
					{
						go = Instantiate(cagePrefab, dots[x, y].transform.localPosition, transform.localRotation, tableTfm);
						go.transform.localScale = dots[x, y].transform.localScale;
						cages[x, y] = go.GetComponent<Cage>();
					}
					// Ice replaces any cage already in the cell. numberIce is read in scan order
					// (x outer, y inner), so it needs one entry per ice cell in that order.
					if (map.ice != null && map.ice[x, y])
					{
						if (cages[x, y])
						{
							Destroy(cages[x, y].gameObject);
						}
						go = Instantiate(cagePrefab, dots[x, y].transform.localPosition, transform.localRotation, tableTfm);
						go.transform.localScale = dots[x, y].transform.localScale;
						cages[x, y] = go.GetComponent<Cage>();
						cages[x, y].SetIce(map.numberIce[iceIndex++]);
					}
				}
				else
				{
					bool hasSpotBefore = false;
					bool hasSpotAfter = false;
					// Looks for a playable cell at a larger y, and the next loop looks at a
					// smaller y.
					for (int i = y + 1; i < spots.LengthY; i++)
					{
						if (spots.spots[x, i] != 0)
						{
							hasSpotAfter = true;
							break;
						}
					}
					for (int i = y - 1; i >= 0; i--)
					{
						if (spots.spots[x, i] != 0)
						{
							hasSpotBefore = true;
							break;
						}
					}
					if (hasSpotAfter && hasSpotBefore)
					{
						GameObject go = Instantiate(tablePrefab, matrixTransform.SetPosition(x, y), transform.localRotation, tableTfm);
						go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
						// The tile's own renderer is hidden, and its child renderer is stored as
						// the cell's inside box.
						go.GetComponent<SpriteRenderer>().enabled = false;
						spots.renderInsideBoxs[x, y] = go.GetComponentInChildren<SpriteRenderer>();
					}
				}
			}
		}
		spots.cages = cages;
	}

	/// <summary>
	/// From the second circle on, it adds a line between this circle's parent and the previous
	/// one's. A third call (pointerCircle 2) creates circle[2] and lineConnect[1] joining circle[2]
	/// to circle[1].
	/// </summary>
	public void ShowChoose(Transform hostTfm, bool isRainbow)
	{
		Controller.main.SoundSpotTouch();
		if (isRainbow)
		{
			circle[pointerCircle] = Instantiate(circleRainbowPrefab, hostTfm);
		}
		else
		{
			circle[pointerCircle] = Instantiate(circlePrefab, hostTfm);
		}
		if (pointerCircle > 0)
		{
			lineConnect[pointerCircle - 1] = Instantiate(lineConnectPrefab);
			Handle.ConnectTwoPoint(lineConnect[pointerCircle - 1], lineConnect[pointerCircle - 1].GetComponent<SpriteRenderer>(), circle[pointerCircle].transform.parent.localPosition, circle[pointerCircle - 1].transform.parent.localPosition);
		}
		pointerCircle++;
	}

	public void ClearChoose()
	{
		while (pointerCircle > 0)
		{
			Destroy(circle[--pointerCircle]);
			if (pointerCircle > 0)
			{
				Destroy(lineConnect[pointerCircle - 1]);
			}
		}
	}

	/// <summary>
	/// Removes only the last circle and its line, so it needs at least two circles; with one, the
	/// line index would be -1.
	/// </summary>
	public void DeleteChoose()
	{
		Destroy(circle[--pointerCircle]);
		Destroy(lineConnect[pointerCircle - 1]);
	}

	public void SpawDotRainbow(Vector2 beginPosition, Dot target, bool showRainbow)
	{
		Instantiate(dotRainbowPrefab).GetComponent<CircleRainbow>().Begin(beginPosition, target, 50, matrixTransform.scale, showRainbow);
		target.orderLineDot = true;
	}

	/// <summary>
	/// The new cloud's Cage overwrites whatever cages held for that cell.
	/// </summary>
	public void SpawCloud(int positionX, int positionY)
	{
		GameObject go = Instantiate(cloudPrefab);
		go.transform.localPosition = matrixTransform.GetPosition(positionX, positionY);
		cages[positionX, positionY] = go.GetComponent<Cage>();
	}

	public void LineDotExplosive(Vector2 position, bool vertical)
	{
		GameObject go = Instantiate(lineDotExplosivePrefab);
		go.transform.localPosition = position;
		go.transform.localScale = new Vector2(matrixTransform.scale, matrixTransform.scale);
		// The effect is horizontal by default and is turned 90° for a vertical line.
		if (vertical)
		{
			go.transform.Rotate(0f, 0f, 90f);
		}
	}

	/// <summary>
	/// Toggles support item 1. If its pick mode is active, it restores the button colour, clears
	/// pickMode and plays the reverse animations. Otherwise, with stock left, it raises this item,
	/// dims the button to 40% grey, lowers any other raised item and sets pickMode 1. With no stock
	/// it opens the shop popup.
	/// </summary>
	public void ButtonSupport1()
	{
		if (spots.pickMode == 1)
		{
			supports[0].color = Vector4.one;
			spots.pickMode = 0;
			moveSupportItem[0].ReverseY();
			zoomSupportItem[0].Reverse();
		}
		else if (DataController.main.item1 > 0)
		{
			moveSupportItem[0].enabled = true;
			zoomSupportItem[0].enabled = true;
			supports[0].color = new Vector4(0.4f, 0.4f, 0.4f, 1f);
			ReverseOthers(0);
			spots.pickMode = 1;
		}
		else
		{
			PopupController.ActivePopupShopSp1();
		}
	}

	/// <summary>
	/// Same toggle as ButtonSupport1, for item2, slot 1 and pickMode 2.
	/// </summary>
	public void ButtonSupport2()
	{
		if (spots.pickMode == 2)
		{
			supports[1].color = Vector4.one;
			spots.pickMode = 0;
			moveSupportItem[1].ReverseY();
			zoomSupportItem[1].Reverse();
		}
		else if (DataController.main.item2 > 0)
		{
			moveSupportItem[1].enabled = true;
			zoomSupportItem[1].enabled = true;
			supports[1].color = new Vector4(0.4f, 0.4f, 0.4f, 1f);
			ReverseOthers(1);
			spots.pickMode = 2;
		}
		else
		{
			PopupController.ActivePopupShopSp2();
		}
	}

	/// <summary>
	/// Same toggle, for item3, slot 2 and pickMode 3.
	/// </summary>
	public void ButtonSupport3()
	{
		if (spots.pickMode == 3)
		{
			supports[2].color = Vector4.one;
			spots.pickMode = 0;
			moveSupportItem[2].ReverseY();
			zoomSupportItem[2].Reverse();
		}
		else if (DataController.main.item3 > 0)
		{
			moveSupportItem[2].enabled = true;
			zoomSupportItem[2].enabled = true;
			supports[2].color = new Vector4(0.4f, 0.4f, 0.4f, 1f);
			ReverseOthers(2);
			spots.pickMode = 3;
		}
		else
		{
			PopupController.ActivePopupShopSp3();
		}
	}

	/// <summary>
	/// Same toggle, for item4, slot 3 and pickMode 4.
	/// </summary>
	public void ButtonSupport4()
	{
		if (spots.pickMode == 4)
		{
			supports[3].color = Vector4.one;
			spots.pickMode = 0;
			moveSupportItem[3].ReverseY();
			zoomSupportItem[3].Reverse();
		}
		else if (DataController.main.item4 > 0)
		{
			moveSupportItem[3].enabled = true;
			zoomSupportItem[3].enabled = true;
			supports[3].color = new Vector4(0.4f, 0.4f, 0.4f, 1f);
			ReverseOthers(3);
			spots.pickMode = 4;
		}
		else
		{
			PopupController.ActivePopupShopSp4();
		}
	}

	/// <summary>
	/// Treats an enabled Move component as a raised item. It loops over supports.Length, so
	/// moveSupportItem and zoomSupportItem need at least as many entries. pickMode is left to the
	/// caller.
	/// </summary>
	private void ReverseOthers(byte except)
	{
		for (int i = 0; i < supports.Length; i++)
		{
			if (i != except && moveSupportItem[i].enabled)
			{
				moveSupportItem[i].ReverseY();
				zoomSupportItem[i].Reverse();
				supports[i].color = Vector4.one;
			}
		}
	}

	/// <summary>
	/// Lowers one slot's item but leaves pickMode unchanged.
	/// </summary>
	public void Reverse(int serial)
	{
		moveSupportItem[serial].ReverseY();
		zoomSupportItem[serial].Reverse();
		supports[serial].color = Vector4.one;
	}

	/// <summary>
	/// Runs at Start and on every changeTxtEvent, and shows each stock through
	/// StringNumber.ShowNumber with 99 as the limit.
	/// </summary>
	public void UpdateTextNumberSupport()
	{
		if (DataController.main != null)
		{
			supportNumberTxts[0].text = StringNumber.ShowNumber(DataController.main.item1, 99);
			supportNumberTxts[1].text = StringNumber.ShowNumber(DataController.main.item2, 99);
			supportNumberTxts[2].text = StringNumber.ShowNumber(DataController.main.item3, 99);
			supportNumberTxts[3].text = StringNumber.ShowNumber(DataController.main.item4, 99);
		}
	}

	public void NoDotMove()
	{
		spots.NoDotMove();
	}

	public void Reset()
	{
	}

	public void NextStage()
	{
	}

	/// <summary>
	/// Runs as the spots.finish callback. It saves the star and score before stopping play, then
	/// shows the popup after a delay.
	/// </summary>
	private void Finish()
	{
		char currentStar = target.GetCurrentStar();
		DataController.main.SaveMapInfo(currentStar, target.GetScore());
		spots.running = false;
		StartCoroutine(CoroutineFinish());
	}

	public void NoMoreMove()
	{
		StartCoroutine(CoroutineNoMoreMove());
		// Requests a rewarded video with WaitLoading.Destroy as the callback while the popup
		// waits.
		Ads.main.RequestRewardBasedVideo(WaitLoading.Destroy);
	}

	public void OutOfTime()
	{
		// Drops any pending selection before the time-out popup.
		ClearChoose();
		StartCoroutine(CoroutineOutOfTime());
		Ads.main.RequestRewardBasedVideo(WaitLoading.Destroy);
	}

	public void UnFinish()
	{
	}

	/// <summary>
	/// Levels below 3 show the popup directly. When serialMap % 3 != 1 (levels 3, 5, 6…) it tries
	/// an interstitial. At 1 (4, 7…) it tries a video interstitial, then an interstitial. The popup
	/// is shown directly whenever the show call returns false.
	/// </summary>
	private IEnumerator CoroutineFinish()
	{
		yield return new WaitForSeconds(1.5f);
		if (MapController.serialMap < 3)
		{
			ShowPopupFinish();
		}
		else if (MapController.serialMap % 3 != 1)
		{
			if (!Ads.main.ShowInterstitial(ShowPopupFinish))
			{
				ShowPopupFinish();
			}
		}
		else if (!Ads.main.ShowVideoInters(ShowPopupFinish) && !Ads.main.ShowInterstitial(ShowPopupFinish))
		{
			ShowPopupFinish();
		}
	}

	private IEnumerator WaitAMoment(float time, Event todo)
	{
		yield return new WaitForSeconds(time);
		if (todo != null)
		{
			todo();
		}
	}

	private void ShowPopupFinish()
	{
		// Star characters '0' to '3' light that many of the three star images, and any other
		// character leaves their colours as they were.
		char currentStar = target.GetCurrentStar();
		PopupController.ActivePopupWin();
		switch (currentStar)
		{
			case '0':
				foreach (Image image in PopupButton.main.imgStars)
				{
					image.color = Color.black;
				}
				break;
			case '1':
				PopupButton.main.imgStars[0].color = Vector4.one;
				PopupButton.main.imgStars[1].color = Color.black;
				PopupButton.main.imgStars[2].color = Color.black;
				break;
			case '2':
				PopupButton.main.imgStars[0].color = Vector4.one;
				PopupButton.main.imgStars[1].color = Vector4.one;
				PopupButton.main.imgStars[2].color = Color.black;
				break;
			case '3':
				PopupButton.main.imgStars[0].color = Vector4.one;
				PopupButton.main.imgStars[1].color = Vector4.one;
				PopupButton.main.imgStars[2].color = Vector4.one;
				break;
		}
		PopupButton.main.textWinScore.text = target.GetScore().ToString();
		PopupButton.main.testBestScore.text = DataController.main.GetHighScore(MapController.serialMap).ToString();
		PopupButton.main.textSerialMap.text = "LEVEL " + MapController.serialMap;
	}

	private void WaitPopupFinish()
	{
		StartCoroutine(WaitAMoment(0.1f, ShowPopupFinish));
	}

	private IEnumerator CoroutineNoMoreMove()
	{
		// Waits one second before playing the lose sound and reusing the out-of-move popup with a
		// no-moves message.
		yield return new WaitForSeconds(1f);
		Controller.main.SoundLose();
		PopupController.ActivePopupOutOfMove();
		PopupOutOfMove.main.textContent.text = "NO MOVES!\nWoud you like continue?";
	}

	private IEnumerator CoroutineOutOfTime()
	{
		// Same flow as CoroutineNoMoreMove, with a time-out message.
		yield return new WaitForSeconds(1f);
		Controller.main.SoundLose();
		PopupController.ActivePopupOutOfMove();
		PopupOutOfMove.main.textContent.text = "You are running out of time!\nWoud you like continue?";
	}

	public void Escape()
	{
		SceneManager.LoadScene("MapChoose" + Controller.themesName);
	}

	public void ExtraMove()
	{
		spots.ExtraMove();
	}

	public void Setting()
	{
		// The pause popup opens as the interstitial's callback, or directly when ShowInterstitial
		// returns false.
		if (!Ads.main.ShowInterstitial(PopupController.ActivePopupPause))
		{
			PopupController.ActivePopupPause();
		}
	}

	public void PlaySoundButton()
	{
		if (Controller.main != null)
		{
			Controller.main.SoundButton();
		}
	}
}
