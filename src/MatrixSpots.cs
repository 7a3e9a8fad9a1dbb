/*
 * Runs the board of a connect-the-dots match game on a LengthX by LengthY grid, where new dots
 * enter above the top and fall toward row 0. Create builds the board from a Map, and Start then
 * sizes the motion arrays from the LengthX and LengthY that Create set. Each FixedUpdate reads the
 * mouse to grow a same-color chain through AddChoose or to preview a support item, and on release
 * clears the chain with ClearChoose or applies Support1 to Support4. Cleared dots go to the
 * clearDots pool and their colors back to the numberSlotSpots bag, and Request and RequestExtra
 * refill the gaps by straight and diagonal drops that FixedUpdate animates. When the board is
 * still, FindMatcher sweeps it across frames and shuffles when no group of three remains, and a
 * win or a spent limit is reported once, after which CoroutineExtraFinish turns leftover moves
 * into line dots and bonus score.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MatrixSpots : MonoBehaviour {
	/// <summary>
	/// Public numeric fields used in place of literal values throughout the class; Unity serializes
	/// public fields, so a value set in the Inspector replaces these initializers everywhere they
	/// are used.
	/// </summary>
	public float float_0 = 0f, float_2 = 2f;
	public int int_0 = 0, int_1 = 1, int_2 = 2, int_3 = 3, int_5 = 5, int_6 = 6, int_10 = 10, int_16 = 16, int_99 = 99;
	public byte byte_0 = 0, byte_1 = 1, byte_2 = 2, byte_3 = 3, byte_4 = 4, byte_5 = 5, byte_6 = 6;
	/// <summary>
	/// beginCheckTimeOutRequest is the budget that ClearChoose, ClearExtraLine and DropAdot restore
	/// for Request and RequestExtra calls; short_2000 caps how many cells FindMatcher steps through
	/// in one call.
	/// </summary>
	public short short_0 = 0, beginCheckTimeOutRequest = 200, short_2000 = 2000;
	/// <summary>
	/// Cell contents indexed [x, y]. Spot.none marks an empty cell that Request refills; cells
	/// holding Spot.space are never chosen, cleared or refilled.
	/// </summary>
	public Spot[,] spots; //matrix dots
	/// <summary>
	/// Clearing a cell sets its spot to Spot.none and pushes its Dot into clearDots but leaves the
	/// reference here, so checks for an occupied cell test spots or activeInHierarchy rather than
	/// this array.
	/// </summary>
	public Dot[,] dots; // Ma trận chứa các dot
	/// <summary>
	/// Per-cell obstacle objects. Their crash flag is raised whenever the cage, ice, wood panel or
	/// cloud on that cell is hit; for ice, number holds the strength left and checkCrash limits
	/// line blasts to one hit per clear.
	/// </summary>
	public Cage[,] cages;
	/// <summary>
	/// Dots in isStatic cells stay in place: Request and RequestExtra never fill these cells, pull
	/// dots out of them or drop dots through them. Breaking a cage, ice, panel or cloud clears the
	/// flag.
	/// </summary>
	public bool[,] isStatic, isCross, cage, ice, woodPannel, clound;
	public byte[] positionsX = new byte[40];//save position of dot have same color and connecting
	public byte[] positionsY = new byte[40];//save position of dot have same color and connecting
	/// <summary>
	/// Motion state kept per destination cell. When Request retargets a dot that is still falling,
	/// these values move with it, so the fall carries on without a jump.
	/// </summary>
	float[,] speedY, targetY, targetX;
	/// <summary>
	/// Set to false when the CoroutineExtraFinish bonus loop ends; FixedUpdate then fires leftover
	/// line dots one per still frame and sets it back to true once none remain.
	/// </summary>
	bool extraLineDot = true;
	/// <summary>
	/// Seconds left in timed mode; FixedUpdate subtracts the real time elapsed since lastTime.
	/// </summary>
	float currentTime = 100f;
	/// <summary>
	/// Added to a falling dot's speed on every step, so the drop per step grows 0.01, 0.02, 0.03
	/// and covers 0.06 units in three steps.
	/// </summary>
	float force = 0.01f;
	public bool running = true;
	/// <summary>
	/// changeXL and changeXR mark a dot that slides diagonally left or right toward targetX while
	/// it falls.
	/// </summary>
	bool[,] moving, changeXL, changeXR; //dot moving
	/// <summary>
	/// callResult lets the end-of-level result start only once; showSupportItem lets a support-item
	/// preview be drawn once for each hovered dot.
	/// </summary>
	bool callResult = true, showSupportItem = true;
	/// <summary>
	/// Current local position of each moving dot, written to its transform on every step.
	/// </summary>
	Vector2[,] positionsDot;
	/// <summary>
	/// Highlight renderers per cell, with null entries skipped; the ones switched on are pushed
	/// onto renderInsideBoxActives so they can be switched off again.
	/// </summary>
	public SpriteRenderer[,] renderInsideBoxs;
	public int LengthX, LengthY; //size matrix, LengthY for Vertical
	public int countSpotConnect; //number dot have same color and connecting
	public int countClearDot;//number dot destroy
	/// <summary>
	/// Number of cloud cells: CloundSpawn adds to it, each broken cloud subtracts one, and at zero
	/// spawning moves to row 0.
	/// </summary>
	public int countCloud;
	public byte serialChoose;//serial spot color
	public byte[] positionsExtraX, positionsExtraY, numberSlotSpots, rootNumberSlotSpots;//numberSpotsRamdom is number spot in game by order follow serialSpots,rootNumberSpotRamdom is number of spot before game
	/// <summary>
	/// Hard items still to be placed; RandomHardItem places every one of the first kind before any
	/// of the second.
	/// </summary>
	public byte numberHardItem1, numberHardItem2;
	public Spot[] serialSpots;//serial spot in game
	/// <summary>
	/// Pool of Dot objects removed from the board, used as a stack with countClearDot as its size:
	/// each clear pushes a dot and Request pops one to spawn a new dot.
	/// </summary>
	public Dot[] clearDots;
	SpriteRenderer spaceRender;
	/// <summary>
	/// Score gathered by ClearChoose, ClearExtraLine and DropAdot, handed to the target and then
	/// zeroed.
	/// </summary>
	public float addScore;
	/// <summary>
	/// 0 while building a chain; 1 to 4 while a support item is armed, matching Support1 to
	/// Support4. It returns to 0 after the item fires.
	/// </summary>
	public byte pickMode;
	/// <summary>
	/// Total score of the player's own clears made outside extra moves; CoroutineExtraFinish turns
	/// it into the bonus paid per leftover move.
	/// </summary>
	public float unitScore;
	/// <summary>
	/// Number of columns that have at least one playable cell, counted in Create.
	/// </summary>
	public byte numberColumn;
	/// <summary>
	/// Number of new dots spawned in each column during one Request pass, used to stack them above
	/// the board so they start in different rows.
	/// </summary>
	int[] countOuts;
	SpriteRenderer[] renderInsideBoxActives;
	/// <summary>
	/// Set by ExtraMove; it stops unitScore from growing and zeroes the end bonus.
	/// </summary>
	bool isExtraMove;
	/// <summary>
	/// Moves left in limited mode. In timed mode it stays at 0 until CoroutineExtraFinish turns the
	/// remaining time into bonus moves.
	/// </summary>
	int currentMove;
	public bool isLimitMove;

	/// <summary>
	/// probabilityHard is the starting denominator of the hard-item roll and currentProbabilityHard
	/// the one in use; see RandomHardItem.
	/// </summary>
	byte probabilityHard, currentProbabilityHard;
	/// <summary>
	/// Column chosen for each pending hard item; a placed item's entry is set to LengthX, which
	/// matches no column.
	/// </summary>
	byte[] currentHardX;
	Dot sD, pointerNewDot, spaceDot;
	/// <summary>
	/// Shared loop counters: Request, ClearChoose, FindMatcher, ShowMatcher, Shuffle, CloundSpawn
	/// and the animation loop in FixedUpdate all iterate with these fields, so none of them may be
	/// called from inside another one's loop. RequestExtra uses locals because it calls Request
	/// from inside its loops.
	/// </summary>
	int x, y, count, countNone, totalEmptyLineDot, countRenderInsideBoxActive;
	bool check, extraVerical, extraHorizontal;

	/// <summary>
	/// matchers marks the group filled by the last FindAround; historyFind marks the cells already
	/// visited in the current board sweep, so each group is examined once per sweep.
	/// </summary>
	bool[,] matchers, historyFind;
	/// <summary>
	/// countRandomSpot is the total left in the numberSlotSpots bag, changed together with it on
	/// every draw and return.
	/// </summary>
	byte countRandomSpot, countActiveHorizontal, countActiveVertical;//check number spot to random
	/// <summary>
	/// Position where ShowMatcher and FindMatcher resume scanning. Both share it with historyFind
	/// and isFound, so the hint search and the no-move search advance the same cursor.
	/// </summary>
	int xFind, yFind;
	Spot saveSpot;
	/// <summary>
	/// spawnRainbow is the transform of the sixth dot of the current chain, where RandomLineDots
	/// starts its line dot animation.
	/// </summary>
	Transform targetRainbow, spawnRainbow;
	/// <summary>
	/// Set when a cloud breaks or a support item is used; the next NoDotMove clears it and skips
	/// cloud growth that one time.
	/// </summary>
	bool disableCloud;

	/// <summary>
	/// Per column: matrixBottom is the lowest playable row, where a landing hard item is collected.
	/// matrixTop is the highest, where new dots are drawn, and it is -1 for a column with no
	/// playable cell.
	/// </summary>
	public short[] matrixBottom, matrixTop;
	/// <summary>
	/// Counts of collected hard items and broken cages, sent to the target after each increase.
	/// </summary>
	byte currentHard1Got, currentHard2Got, cageGot;
	/// <summary>
	/// Set while the mouse button is held, so the release work in FixedUpdate runs once.
	/// </summary>
	bool buttonUp;
	bool requestExtra;
	float lastTime, totalMove;
	public Event finish;
	bool win = false;
	/// <summary>
	/// True after an animation pass in which no dot was still in flight; it gates FindMatcher and
	/// the end-of-level checks.
	/// </summary>
	bool noOneDotMoving = false;
	/// <summary>
	/// Set when a chain of six or more is cleared; RandomLineDots clears it when it runs, called
	/// either from ClearChoose or from FixedUpdate.
	/// </summary>
	bool spawLineDot = false;
	/// <summary>
	/// True in the step where Dot.dotChoosing differs from lastDotChoosed.
	/// </summary>
	bool changingDotChoosing = false;
	Dot lastDotChoosed;
	int timesOut;

	/// <summary>
	/// Seconds of remaining time that CoroutineExtraFinish counts as one bonus move.
	/// </summary>
	public static float unitMoveTime = 3.5f;
	public static float halfUnitMoveTime = 1.75f;
	/// <summary>
	/// checkTimeOutRequest counts down on every Request and RequestExtra call; at zero they show an
	/// error and stop, which bounds the recursion between RequestExtra and Request.
	/// </summary>
	short checkTimeOutRequest, checkTimeOutNoMoreMove;
	/// <summary>
	/// countFind is the size of the group FindAround is filling; isFound records that some group of
	/// three or more turned up during the current sweep.
	/// </summary>
	int countFind;
	bool isFound;
	Spot findSpot;
	/// <summary>
	/// Builds the board from a Map in this order: play mode and limits, cell layers, the color bag
	/// and the first draw, then per-column bounds and the columns for hard items.
	/// </summary>
	public void Create(Map map){
		// A positive limitMove selects move-limited play; otherwise the level is timed by
		// limitTime seconds.
		if (map.limitMove > byte_0) {
			Controller.main.PlayMusic (int_2);
			isLimitMove = true;
			currentMove = map.limitMove;
			// Single-digit counts are padded, so 7 shows as 07.
			if(currentMove < int_10){
				GameController.main.textMoves.text = "0"+currentMove.ToString();
			} else {
				GameController.main.textMoves.text = currentMove.ToString();
			}
		} else {
			Controller.main.PlayMusic (int_0);
			currentTime = map.limitTime;
			GameController.main.textTitleMove.text = "TIME";
			GameController.main.textMoves.text = TextTime.ShowTimeMinute( currentTime );
		}
		LengthX = map.LengthX;//size matrix, LengthY for Vertical
		LengthY = map.LengthY;
		cage = map.cage;
		ice = map.ice;

		spots = new Spot[LengthX,LengthY];//matrix dots di chuyển
		isCross = new bool[LengthX,LengthY];
		matchers = new bool[LengthX,LengthY];
		historyFind = new bool[LengthX,LengthY];
		positionsExtraX = new byte[LengthX*LengthY];
		positionsExtraY = new byte[LengthX*LengthY];
		matrixBottom = new short[LengthX];
		matrixTop = new short[LengthX];
		isStatic = map.isStatic;
		// numberSlotSpots is the bag: how many dots of each color, in serialSpots order, can still
		// be drawn. The map's array is used directly, and rootNumberSlotSpots keeps the starting
		// counts for Shuffle.
		numberSlotSpots = map.numberSlotSpots;
		rootNumberSlotSpots = new byte[numberSlotSpots.Length];
		numberHardItem1 = map.hardItem1;
		numberHardItem2 = map.hardItem2;

		countClearDot = int_0;
		int i = int_0;
		countOuts = new int[LengthX];
		countRandomSpot = byte_0;

		// countRandomSpot becomes the bag total; for example, slots holding 10, 8 and 6 give 24.
		for (i = int_0; i < numberSlotSpots.Length; i++) {
			rootNumberSlotSpots[i] = numberSlotSpots[i];
			countRandomSpot += numberSlotSpots[i];
		}
		// The six colors are either shuffled into slot order or taken in the map's order.
		if (map.randomSerialSpot == true) {
			RandomSerialSpot ();
		} else {
			serialSpots = map.serialSpots;
		}

		// Playable cells are filled by drawing from the bag; once the bag is empty, RandomSpot
		// returns Spot.space.
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (map.isSpace [x, y] == false) {
					spots [x, y] = RandomSpot ();
				}
			}
		}

		// A Spot.space cell is marked in isCross when some cell not holding Spot.none lies both
		// above it and below it in its column. Leading space cells counted upward from row 0 give
		// matrixBottom.
		for (x = int_0; x < LengthX; x++) {
			bool findFirst = true;
			// Starts at the top row; the next loop lowers it past trailing space cells.
			matrixTop [x] = (byte)(LengthY - int_1);
			for (y = int_0; y < LengthY; y++) {
				if (spots[x,y] == Spot.space) {
					bool above, below;
					{//find spot above and below
						int j = y + int_1;
						above = below = false;
						for (; j < LengthY; j ++) {
							if (spots[x,j] != Spot.none) {
								above = true;
								break;
							}
						}
						j = y - int_1;
						for (; j >= int_0; j--) {
							if (spots[x,j] != Spot.none) {
								below = true;
								break;
							}
						}
					}
					if (above && below) {
						isCross[x,y] = true;
					}
				}
				if (findFirst) {
					if (map.isSpace[x, y]) {
						matrixBottom [x]++;
					} else {
						findFirst = false;
					}
				}
			}
		}
		// Walks down from the top row: each space cell above the first playable one lowers
		// matrixTop by one. A five-row column whose top two cells are space ends at 2, and an
		// all-space column ends at -1.
		for (x = int_0; x < LengthX; x++) {
			bool findFirst = true;
			for (y = LengthY - int_1; y >= int_0; y--) {
				if (findFirst) {
					if (map.isSpace[x, y]) {
						matrixTop [x]--;
					} else {
						numberColumn++;
						findFirst = false;
					}
				}
			}
		}
	
		// Clouds start empty and grow later through CloundSpawn; null means the level has none.
		clound = map.clound ? new bool[LengthX,LengthY] : null;
		currentProbabilityHard = probabilityHard = ( byte )map.probabilityHardItem;
		// Each hard item gets a column drawn among the playable columns, then shifted past
		// all-space columns. With columns 0 to 4 and column 1 all space, draws 0, 1, 2 and 3 map
		// to columns 0, 2, 3 and 4.
		currentHardX = new byte[numberHardItem1 + numberHardItem2];
		for (int h = int_0; h < currentHardX.Length; h++) {
			currentHardX [h] = ( byte )Random.Range (int_0, numberColumn);
			for (i = int_0; i < LengthX; i++) {
				if (matrixTop [i] < short_0 && currentHardX [h] >= i) {
					currentHardX [h]++;
				}
			}
		}
	}

	// Use this for initialization
	void Start () {
		
		// Motion arrays are sized from the board that Create set up; the hint coroutine starts
		// here and runs until the level is won.
		speedY = new float[LengthX, LengthY];
		targetY = new float[LengthX, LengthY];
		targetX = new float[LengthX, LengthY];
		moving = new bool[LengthX, LengthY];
		changeXL = new bool[LengthX, LengthY];
		changeXR = new bool[LengthX, LengthY];
		positionsDot = new Vector2[LengthX, LengthY];
		renderInsideBoxActives = new SpriteRenderer[LengthX*LengthY];
		lastTime = Time.time;

		StartCoroutine (RequestHint ());

		// totalMove keeps the starting budget, in moves or in seconds, for the end bonus.
		if (isLimitMove) {
			totalMove = currentMove;
		}else {
			totalMove = currentTime;
		}
	}

	/// <summary>
	/// Each physics step detects a change of hovered dot, handles press and release, runs the timer
	/// and advances falling dots. It refills the board after landings and, when nothing moves,
	/// checks for moves, win cleanup and spent limits.
	/// </summary>
	void FixedUpdate () {
		if (lastDotChoosed != Dot.dotChoosing) {
			changingDotChoosing = true;
			lastDotChoosed = Dot.dotChoosing;
		} else {
			changingDotChoosing = false;
		}
		if (running && !PopupController.currentActive) {
			// While the button is held, pickMode 0 grows the chain with the hovered dot; modes 1
			// to 4 redraw the item's preview only when the hovered dot changes.
			if (Input.GetMouseButton (byte_0)) {
				buttonUp = true;
				if (Dot.dotChoosing) {
					if (!win) {
						switch (pickMode) {
							case 0:
								AddChoose (Dot.dotChoosing.serialSpot, Dot.dotChoosing.positionX, Dot.dotChoosing.positionY);
								// Cleared after use, so the same dot is not passed to AddChoose
								// again until Dot.dotChoosing is set anew.
								Dot.dotChoosing = null;
								break;
							case 1:
								if (changingDotChoosing) {
									showSupportItem = true;
								}
								if (showSupportItem) {
									showSupportItem = false;
									ActiveInsideBox (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY, byte_1);
								}
								break;
							case 2:
								if (changingDotChoosing) {
									showSupportItem = true;
								}
								if (showSupportItem) {
									showSupportItem = false;
									ActiveInsideBox (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY, byte_2);
								}
								break;
							case 3:
								if (changingDotChoosing) {
									showSupportItem = true;
								}
								if (showSupportItem) {
									showSupportItem = false;
									ActiveInsideBox (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY, byte_3);
								}
								break;
							case 4:
								if (changingDotChoosing) {
									showSupportItem = true;
								}
								if (showSupportItem) {
									showSupportItem = false;
									ActiveInsideBox (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY, byte_4);
								}
								break;
						}
					}
				}
			} else {
				// Runs once on release: fires an armed support item on the dot under the pointer
				// and returns to chain mode, then tries to clear the chain, spawns a pending line
				// dot and refills the board.
				if (buttonUp) {
					if ((!win)) {
						if (Dot.dotChoosing) {
							switch (pickMode) {
								case 1:
									Support1 (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY);
									Dot.dotChoosing = null;
									pickMode = byte_0;
									GameController.main.Reverse (int_0);
									showSupportItem = true;
									break;
								case 2:
									Support2 (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY);
									Dot.dotChoosing = null;
									pickMode = byte_0;
									GameController.main.Reverse (int_1);
									showSupportItem = true;
									break;
								case 3:
									Support3 (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY);
									Dot.dotChoosing = null;
									pickMode = byte_0;
									GameController.main.Reverse (int_2);
									showSupportItem = true;
									break;
								case 4:
									Support4 (Dot.dotChoosing.positionX, Dot.dotChoosing.positionY);
									Dot.dotChoosing = null;
									pickMode = byte_0;
									GameController.main.Reverse (int_3);
									showSupportItem = true;
									break;
							}
						}
						buttonUp = false;
						// A cleared chain sends its score to the target, and unitScore collects it
						// only outside extra moves. On cloud levels GameController.NoDotMove is
						// called after each clear.
						if (ClearChoose ()) {
							noOneDotMoving = false;
							if (GameController.main.target.AddScore (addScore)) {
								Win ();
							}
							if (isExtraMove == false) {
								unitScore += addScore;
							}
							addScore = (float_0);
							if (clound != null) {
								GameController.main.NoDotMove ();
							}
						}

						if (spawLineDot) {
							RandomLineDots ();
						}
						// Request returns true only when no cell needed a straight refill, and
						// only then are diagonal slides tried.
						if (Request ()) {
							RequestExtra ();
						}
						GameController.main.ClearChoose ();
						ClearActiveInsideBox ();
					}
				}
				Dot.dotChoosing = null;
			}

			// Timed mode counts down by real elapsed time. At zero input stops; the result is
			// reported here only if nothing was in flight in the last pass, otherwise the
			// still-board check below reports it.
			if (isLimitMove == false) {
				currentTime -= (Time.time - lastTime);
				GameController.main.textMoves.text = TextTime.ShowTimeMinute( currentTime );
				lastTime = Time.time;
				if (currentTime <= float_0) {
					running = false;
					if (noOneDotMoving) {
						callResult = false;
						if (!win) {
							GameController.main.OutOfTime ();
						}
					}
				}
			}
		}

		// Each moving dot speeds up by force and falls until it passes targetY, where it snaps
		// into place and stops. Any landing sets requestExtra, and any dot still in flight clears
		// noOneDotMoving.
		requestExtra = false;
		noOneDotMoving = true;

		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (moving [x, y] == true) {
					speedY [x, y] += force;
					positionsDot [x, y].y -= speedY [x, y];
					if (positionsDot [x, y].y < targetY [x, y]) {
						speedY[x, y] = float_0;
						moving [x, y] = false;
						positionsDot [x, y].y = targetY [x, y];
						requestExtra = true;

						//Check hard item
						if ((y <= matrixBottom [x]) && dots [x, y].isHard) {
							// A hard item landing at or below the lowest playable row is
							// collected; its dot goes to the pool and the cell empties for the
							// refill this landing triggers.
							Controller.main.SoundItemCollect ();
							dots [x, y].isHard = false;
							dots [x, y].Disappear (Spot.hard1);
							if (spots [x, y] == Spot.hard1) {
								if (GameController.main.target.UpdateTargetHardItem1 (++currentHard1Got))
									Win ();
							} else {
								if (GameController.main.target.UpdateTargetHardItem2 (++currentHard2Got))
									Win ();
							}

							spots [x, y] = Spot.none;
							clearDots [countClearDot++] = dots [x, y];
						}
					} else {
						noOneDotMoving = false;
					}
					// Diagonal slides move sideways at twice the fall speed and snap into place at
					// targetX.
					if (changeXR [x, y] == true) {
						positionsDot [x, y].x += speedY [x, y] * float_2;
						if (positionsDot [x, y].x > targetX [x, y]) {
							changeXR [x, y] = false;
							positionsDot [x, y].x = targetX [x, y];
						}
					} else if (changeXL [x, y] == true) {
						positionsDot [x, y].x -= speedY [x, y] * float_2;
						if (positionsDot [x, y].x < targetX [x, y]) {
							changeXL [x, y] = false;
							positionsDot [x, y].x = targetX [x, y];
						}
					}

					dots [x, y].transform.localPosition = positionsDot [x, y];
				}
			}
		}

		// A landing can open new gaps, so both refill passes run again.
		if (requestExtra) {
			Request ();
			RequestExtra ();
			Controller.main.SoundSpotTouch ();
		}
		// FindMatcher examines at most one group per call, so a full check for available moves
		// spans several still frames.
		if (noOneDotMoving) {
			FindMatcher ();
			if (win) {
				// After CoroutineExtraFinish ends, each still frame fires one leftover line dot;
				// when none are left, finish is invoked.
				if (!extraLineDot) {
					if (ClearLineLineDotRemain ()) {
						extraLineDot = true;
						finish.Invoke ();
					}
					Request ();
				}
				// callResult makes the win sequence, or the out-of-moves or out-of-time report,
				// start only once.
				if (callResult) {
					callResult = false;
					StartCoroutine (CoroutineExtraFinish ());
				}
			} else if (callResult && !win) {
				if (isLimitMove) {
					if (currentMove <= float_0) {
						callResult = false;
						GameController.main.NoMoreMove ();
					}
				} else if (currentTime <= float_0) {
					callResult = false;
					GameController.main.OutOfTime ();
				}
			}
		}
	}
	/// <summary>
	/// Clears the chain stored in positionsX and positionsY and returns true when it has at least
	/// three dots and play is running; otherwise it resets the pick effects and returns false.
	/// Either way the chain is left empty.
	/// </summary>
	public bool ClearChoose(){
		checkTimeOutRequest = beginCheckTimeOutRequest;
		if(countSpotConnect > int_2 && running){
			Controller.main.SoundExplodSpot ();
			if (isLimitMove == true) {
				currentMove--;
				if(currentMove < int_10){
					GameController.main.textMoves.text = "0"+currentMove.ToString();
				} else {
					GameController.main.textMoves.text = currentMove.ToString();
				}

				if (currentMove <= int_0) {
					running = false;
				}

			}
			// historyFind is reset so the next move search starts over. On ice levels every cage's
			// checkCrash is set, so line blasts in this clear hit each ice cell only once.
			if (ice == null) {
				for (x = int_0; x < LengthX; x++) {
					for (y = int_0; y < LengthY; y++) {
						historyFind[x, y] = false;
					}
				}
			} else {
				for (x = int_0; x < LengthX; x++) {
					for (y = int_0; y < LengthY; y++) {
						historyFind[x, y] = false;
						if (cages[x,y])
							cages [x, y].checkCrash = true;
					}
				}
			}
			extraVerical = extraHorizontal = false;

			// Ten points per dot: a chain of four adds 40.
			addScore += (countSpotConnect * int_10);
			if (GameController.main.target.AddSpot (serialSpots[serialChoose], countSpotConnect)) {
				Win ();
			}
			// Each chain cell is cleared, or, on ice, weakened. Line dots in the chain are
			// tallied: the first one of an orientation sets that direction and a second one of the
			// same orientation sets the other, so two vertical line dots give both a column blast
			// and a row blast.
			for (x = int_0; x < countSpotConnect; x++) {
				if (ice == null) {
					spots [positionsX [x], positionsY [x]] = Spot.none;
					clearDots [countClearDot] = dots [positionsX [x], positionsY [x]];
					if (dots[positionsX[x],positionsY[x]].isLineDot) {
						if (dots [positionsX [x], positionsY [x]].isLineDotVertical) {
							if (extraVerical) {
								extraHorizontal = true;
							} else {
								extraVerical = true;
							}
						} else {
							if (extraHorizontal) {
								extraVerical = true;
							} else {
								extraHorizontal = true;
							}
						}
					}
					dots [positionsX [x], positionsY [x]].Disappear (Spot.none);
					countClearDot++;
				} else if (ice [positionsX [x], positionsY [x]]) {
					// Ice loses strength equal to the chain length: ice of strength 5 hit by a
					// chain of 3 keeps 2 and its dot stays. At zero or below, the dot clears and
					// the cell thaws.
					cages [positionsX [x], positionsY [x]].checkCrash = false;
					cages [positionsX [x], positionsY [x]].crash = true;
					cages [positionsX [x], positionsY [x]].number -= countSpotConnect;
					if (cages [positionsX [x], positionsY [x]].number <= int_0) {
						spots [positionsX [x], positionsY [x]] = Spot.none;
						clearDots [countClearDot] = dots [positionsX [x], positionsY [x]];
						if (dots[positionsX[x],positionsY[x]].isLineDot) {
							if (dots [positionsX [x], positionsY [x]].isLineDotVertical) {
								if (extraVerical) {
									extraHorizontal = true;
								} else {
									extraVerical = true;
								}
							} else {
								if (extraHorizontal) {
									extraVerical = true;
								} else {
									extraHorizontal = true;
								}
							}
						}
						dots [positionsX [x], positionsY [x]].Disappear (Spot.none);
						countClearDot++;
						cages [positionsX [x], positionsY [x]].number = int_0;
						ice [positionsX [x], positionsY [x]] = false;
						isStatic [positionsX [x], positionsY [x]] = false;
						cages [positionsX [x], positionsY [x]].isIce = false;
					}
				} else {
					spots [positionsX [x], positionsY [x]] = Spot.none;
					clearDots [countClearDot] = dots [positionsX [x], positionsY [x]];
					if (dots[positionsX[x],positionsY[x]].isLineDot) {
						if (dots [positionsX [x], positionsY [x]].isLineDotVertical) {
							if (extraVerical) {
								extraHorizontal = true;
							} else {
								extraVerical = true;
							}
						} else {
							if (extraHorizontal) {
								extraVerical = true;
							} else {
								extraHorizontal = true;
							}
						}
					}
					dots [positionsX [x], positionsY [x]].Disappear (Spot.none);
					countClearDot++;
				}
				// A cage on a chain cell breaks, freeing the cell and counting toward the cage
				// target.
				if (cage != null) {
					if (cage [positionsX [x], positionsY [x]]) {
						cages [positionsX [x], positionsY [x]].crash = true;
						cage [positionsX [x], positionsY [x]] = false;
						isStatic [positionsX [x], positionsY [x]] = false;
						if (GameController.main.target.UpdateTargetCage (++cageGot)) {
							Win ();
						}
					}
				}

				//check wood pannel
				if (woodPannel != null) {
					//left pannel
					if (positionsX [x] > byte_0) {
						// Wood panels on any of the four orthogonal neighbours break and free
						// their cells; the bounds check before each keeps the neighbour on the
						// board.
						if (woodPannel[positionsX [x] - byte_1, positionsY [x]]) {
							woodPannel [positionsX [x] - byte_1, positionsY [x]] = false;
							isStatic [positionsX [x] - byte_1, positionsY [x]] = false;
							cages [positionsX [x] - byte_1, positionsY [x]].crash = true;
						}
					}
					//right pannel
					if (positionsX [x] + byte_1 < LengthX) {
						if (woodPannel[positionsX [x] + byte_1, positionsY [x]]) {
							woodPannel [positionsX [x] + byte_1, positionsY [x]] = false;
							isStatic [positionsX [x] + byte_1, positionsY [x]] = false;
							cages [positionsX [x] + byte_1, positionsY [x]].crash = true;
						}
					}
					//top pannel
					if (positionsY [x] > byte_0) {
						if (woodPannel[positionsX [x], positionsY [x] - byte_1]) {
							woodPannel [positionsX [x], positionsY [x] - byte_1] = false;
							isStatic [positionsX [x], positionsY [x] - byte_1] = false;
							cages [positionsX [x], positionsY [x] - byte_1].crash = true;
						}
					}
					//bottom pannel
					if (positionsY [x] + byte_1 < LengthY) {
						if (woodPannel[positionsX [x], positionsY [x] + byte_1]) {
							woodPannel [positionsX [x], positionsY [x] + byte_1] = false;
							isStatic [positionsX [x], positionsY [x] + byte_1] = false;
							cages [positionsX [x], positionsY [x] + byte_1].crash = true;
						}

					}
				}
				// Clouds next to a chain cell break the same way; each one lowers countCloud and
				// sets disableCloud, so the next NoDotMove skips cloud growth.
				if (clound != null) {
					//left pannel
					if (positionsX [x] > byte_0) {
						if (clound[positionsX [x] - byte_1, positionsY [x]]) {
							clound [positionsX [x] - byte_1, positionsY [x]] = false;
							isStatic [positionsX [x] - byte_1, positionsY [x]] = false;
							cages [positionsX [x] - byte_1, positionsY [x]].crash = true;
							countCloud--;
							disableCloud = true;
						}
					}
					//right pannel
					if (positionsX [x] + byte_1 < LengthX) {
						if (clound[positionsX [x] + byte_1, positionsY [x]]) {
							clound [positionsX [x] + byte_1, positionsY [x]] = false;
							isStatic [positionsX [x] + byte_1, positionsY [x]] = false;
							cages [positionsX [x] + byte_1, positionsY [x]].crash = true;
							countCloud--;
							disableCloud = true;

						}
					}
					//top pannel
					if (positionsY [x] > byte_0) {
						if (clound[positionsX [x], positionsY [x] - byte_1]) {
							clound [positionsX [x], positionsY [x] - byte_1] = false;
							isStatic [positionsX [x], positionsY [x] - byte_1] = false;
							cages [positionsX [x], positionsY [x] - byte_1].crash = true;
							countCloud--;
							disableCloud = true;

						}
					}
					//bottom pannel
					if (positionsY [x] + byte_1 < LengthY) {
						if (clound[positionsX [x], positionsY [x] + byte_1]) {
							clound [positionsX [x], positionsY [x] + byte_1] = false;
							isStatic [positionsX [x], positionsY [x] + byte_1] = false;
							cages [positionsX [x], positionsY [x] + byte_1].crash = true;
							countCloud--;
							disableCloud = true;

						}
					}
				}
			}

			// The chain's color goes back to the bag, and a chain of six or more asks for a line
			// dot.
			numberSlotSpots[serialChoose] += ( byte )countSpotConnect;
			countRandomSpot += ( byte )countSpotConnect;
			if (countSpotConnect > int_5) {
				spawLineDot = true;
			}

			// Line blasts fire from the last dot of the chain. If none fire, a pending line dot
			// spawns now; otherwise spawLineDot stays set and FixedUpdate spawns it after this
			// method returns.
			if (extraVerical || extraHorizontal) {
				ClearExtraLine (positionsX [countSpotConnect - int_1], positionsY [countSpotConnect - int_1], extraVerical, extraHorizontal);
			}else if(spawLineDot){
				RandomLineDots ();
			}
			countSpotConnect = int_0;

			return true;
		} 
		else
		{
			for (x = int_0; x < countSpotConnect; x++) {
				dots [positionsX [x], positionsY [x]].dotEffect.SetNone ();
			}
			countSpotConnect = int_0;
			return false;
		}
	}

	/// <summary>
	/// Fires a horizontal blast on every row through the middle column. When a row's middle is
	/// empty, the nearest dot left, else right, is used.
	/// </summary>
	public void ClearAll()
	{
		int x = LengthX / int_2;
		for (int y = int_0; y < LengthY; y++) {
			if (dots [x, y]) {
				ClearExtraLine (x, y, false, true);
			} else {
				bool fired = false;
				for (int l = x - int_1; l >= int_0 && !fired; l--) {
					if (dots [l, y]) {
						ClearExtraLine (l, y, false, true);
						fired = true;
					}
				}
				for (int l = x + int_1; l < LengthX && !fired; l++) {
					if (dots [l, y]) {
						ClearExtraLine (l, y, false, true);
						fired = true;
					}
				}
			}

		}
		// Score from all the blasts goes to the target in one call, then one straight refill pass
		// runs and FixedUpdate animates the drops.
		GameController.main.target.AddScore (addScore);
		addScore = (float_0);
		Request ();
	}
	/// <summary>
	/// Clears the column through (positionX, positionY) when extraVerical is set, and its row when
	/// extraHorizontal is set. Hard items and empty or space cells stay; each cleared dot returns
	/// its color to the bag, counts toward the target and adds 10 to addScore.
	/// </summary>
	void ClearExtraLine(int positionX, int positionY,bool extraVerical, bool extraHorizontal){
		checkTimeOutRequest = beginCheckTimeOutRequest;
		if (extraVerical) {
			GameController.main.LineDotExplosive (dots [positionX, positionY].transform.localPosition, true);
			// Another line dot hit by the blast fires with the flags swapped, so a column blast
			// sets off that dot's row. Its cell is already Spot.none before the call, so no cell
			// is cleared twice and the chain of blasts comes to an end.
			for (int y = int_0; y < LengthY; y++) {
				if (spots [positionX, y] != Spot.none && spots [positionX, y] != Spot.space) {
					if (ice == null) {
						if (spots [positionX, y] != Spot.hard1 && spots [positionX, y] != Spot.hard2) {
							saveSpot = spots [positionX, y];
							spots [positionX, y] = Spot.none;
							clearDots [countClearDot] = dots [positionX, y];
							countClearDot++;
							if (dots [positionX, y].isLineDot && dots [positionX, y] != dots [positionX, positionY]) {
								ClearExtraLine (positionX, y, extraHorizontal, extraVerical);
							}
							numberSlotSpots [dots [positionX, y].serialSpot]++;
							countRandomSpot++;
							if (GameController.main.target.AddSpot (serialSpots [dots [positionX, y].serialSpot], int_1)) {
								Win ();
							}
							dots [positionX, y].Disappear (saveSpot);
							addScore += int_10;
						}
						if (cage != null) {
							if (cage [positionX, y]) {
								cages [positionX, y].crash = true;
								cage [positionX, y] = false;
								isStatic [positionX, y] = false;
								if (GameController.main.target.UpdateTargetCage (++cageGot)) {
									Win ();
								}
							}
						}
					} else {
						// On ice, only a cell whose checkCrash is still set is hit, and it loses
						// the current chain length. ClearChoose sets the flag once per clear, so a
						// cell crossed by several blasts loses strength only once.
						if (ice [positionX, y]) {
							if (cages [positionX, y].checkCrash) {
								cages [positionX, y].checkCrash = false;
								cages [positionX, y].crash = true;
								cages [positionX, y].number -= countSpotConnect;
								if (cages [positionX, y].number <= int_0) {
									cages [positionX, y].number = int_0 ;
									saveSpot = spots [positionX, y];
									spots [positionX, y] = Spot.none;
									clearDots [countClearDot] = dots [positionX, y];
									countClearDot++;
									if (dots [positionX, y].isLineDot && dots [positionX, y] != dots [positionX, positionY]) {
										ClearExtraLine (positionX, y, extraHorizontal, extraVerical);
									}
									numberSlotSpots [dots [positionX, y].serialSpot]++;
									countRandomSpot++;
									if (GameController.main.target.AddSpot (serialSpots [dots [positionX, y].serialSpot], int_1)) {
										Win ();
									}
									dots [positionX, y].Disappear (saveSpot);
									addScore += int_10;
									ice [positionX, y] = false;
									isStatic [positionX, y] = false;
									cages [positionX, y].isIce = false;
								}
							}
						} else {
							if (spots [positionX, y] != Spot.hard1 && spots [positionX, y] != Spot.hard2) {
								saveSpot = spots [positionX, y];
								spots [positionX, y] = Spot.none;
								clearDots [countClearDot] = dots [positionX, y];
								countClearDot++;
								if (dots [positionX, y].isLineDot && dots [positionX, y] != dots [positionX, positionY]) {
									ClearExtraLine (positionX, y, extraHorizontal, extraVerical);
								}

								numberSlotSpots [dots [positionX, y].serialSpot]++;
								countRandomSpot++;
								if (GameController.main.target.AddSpot (serialSpots [dots [positionX, y].serialSpot], int_1)) {
									Win ();
								}
								dots [positionX, y].Disappear (saveSpot);
								addScore += int_10;
								if (cage != null) {
									if (cage [positionX, y]) {
										cages [positionX, y].crash = true;
										cage [positionX, y] = false;
										isStatic [positionX, y] = false;
										if (GameController.main.target.UpdateTargetCage (++cageGot)) {
											Win ();
										}
									}
								}
							}
						}
					}
				}
				// Cloud cells hold Spot.none and are skipped above, so they are checked here on
				// their own: every cloud on the line breaks.
				if (clound != null) {
					if (clound [positionX, y]) {
						cages [positionX, y].crash = true;
						clound [positionX, y] = false;
						isStatic [positionX, y] = false;
						cages [positionX, y].crash = true;
						countCloud--;
						disableCloud = true;

					}
				}
			}
		}
		// The row is handled the same way as the column.
		if (extraHorizontal) {
			GameController.main.LineDotExplosive (dots [positionX, positionY].transform.localPosition, false);
			for (int x = int_0; x < LengthX; x++) {
				if (spots [x, positionY] != Spot.none && spots [x, positionY] != Spot.space) {
					if (ice == null) {
						if (spots [x, positionY] != Spot.hard1 && spots [x, positionY] != Spot.hard2) {
							saveSpot = spots [x, positionY];
							spots [x, positionY] = Spot.none;
							clearDots [countClearDot] = dots [x, positionY];
							countClearDot++;
							if (dots [x, positionY].isLineDot && dots [x, positionY] != dots [positionX, positionY]) {
								ClearExtraLine (x, positionY, extraHorizontal, extraVerical);
							}
							numberSlotSpots [dots [x, positionY].serialSpot]++;
							countRandomSpot++;
							if (GameController.main.target.AddSpot (serialSpots [dots [x, positionY].serialSpot], int_1)) {
								Win ();
							}
							dots [x, positionY].Disappear (saveSpot);
							addScore += int_10;
						}
						if (cage != null) {
							if (cage [x, positionY]) {
								cages [x, positionY].crash = true;
								cage [x, positionY] = false;
								isStatic [x, positionY] = false;
								if (GameController.main.target.UpdateTargetCage (++cageGot)) {
									Win ();
								}
							}
						}
					} else {
						if (ice [x, positionY]) {
							if (cages [x, positionY].checkCrash) {
								cages [x, positionY].checkCrash = false;
								cages [x, positionY].crash = true;
								cages [x, positionY].number -= countSpotConnect;
								if (cages [x, positionY].number <= int_0) {
									cages [x, positionY].number = int_0 ;
									saveSpot = spots [x, positionY];	
									spots [x, positionY] = Spot.none;
									clearDots [countClearDot] = dots [x, positionY];
									countClearDot++;
									if (dots [x, positionY].isLineDot && dots [x, positionY] != dots [positionX, positionY]) {
										ClearExtraLine (x, positionY, extraHorizontal, extraVerical);
									}
									numberSlotSpots [dots [x, positionY].serialSpot]++;
									countRandomSpot++;
									if (GameController.main.target.AddSpot (serialSpots [dots [x, positionY].serialSpot], int_1)) {
										Win ();
									}
									dots [x, positionY].Disappear (saveSpot);
									addScore += int_10;
									ice [x, positionY] = false;
									isStatic [x, positionY] = false;
									cages [x, positionY].isIce = false;
								}
							}
						} else {
							if (spots [x, positionY] != Spot.hard1 && spots [x, positionY] != Spot.hard2) {
								saveSpot = spots [x, positionY];
								spots [x, positionY] = Spot.none;
								clearDots [countClearDot] = dots [x, positionY];
								countClearDot++;
								if (dots [x, positionY].isLineDot && dots [x, positionY] != dots [positionX, positionY]) {
									ClearExtraLine (x, positionY, extraHorizontal, extraVerical);
								}
								numberSlotSpots [dots [x, positionY].serialSpot]++;
								countRandomSpot++;
								if (GameController.main.target.AddSpot (serialSpots [dots [x, positionY].serialSpot], int_1)) {
									Win ();
								}
								dots [x, positionY].Disappear (saveSpot);
								addScore += int_10;
							}
							if (cage != null) {
								if (cage [x, positionY]) {
									cages [x, positionY].crash = true;
									cage [x, positionY] = false;
									isStatic [x, positionY] = false;
									if (GameController.main.target.UpdateTargetCage (++cageGot)) {
										Win ();
									}
								}
							}
						}
					}
				}
				if (clound != null) {
					if (clound [x, positionY]) {
						cages [x, positionY].crash = true;
						clound [x, positionY] = false;
						isStatic [x, positionY] = false;
						cages [x, positionY].crash = true;
						countCloud--;
						disableCloud = true;

					}
				}
			}

		}
	}

	/// <summary>
	/// Empties a cell and returns its dot to the pool without scoring, leaving the refill to
	/// Request.
	/// </summary>
	public void TakeItemBottom(int x, int y){
		spots [x, y] = Spot.none;
		clearDots [countClearDot++] = dots [x, y];
	}
	/// <summary>
	/// Straight refill pass: each empty, non-static cell takes the nearest dot above it in its
	/// column, or a new dot from the bag when the column is empty up to matrixTop. A static cell
	/// above stops the search and leaves the gap for RequestExtra. Returns true only when no cell
	/// needed filling.
	/// </summary>
	public bool Request(){
		checkTimeOutRequest--;
		// Returns false once the budget is spent, so callers treat the board as not full.
		if (checkTimeOutRequest <= short_0) {
			Dialog.ShowText("Time out error: MatrixSpots request to much times");
			return false;
		}
		bool isFull = true;
		for (x = int_0; x < LengthX; x++) {
			countOuts [x] = int_0;
		}
		// Rows are scanned upward, so a cell vacated by a moved dot is reached later in the same
		// pass and filled in turn.
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (spots[x,y] != Spot.space && spots[x,y] == Spot.none && isStatic[x,y] == false) {
					// At the top playable row the new dot is taken from the pool and starts above
					// the board.
					if (y == matrixTop [x]) {
						spots [x, y] = RandomSpot ();
						dots [x, y] = clearDots [--countClearDot];
						dots [x, y].serialSpot = GetSerialSpot(spots [x, y]);
						switch (spots[x,y]) {
						case Spot.blue:
							dots [x, y].render.sprite = GameController.main.spriteSpots [0];
							// RandomHardItem may turn the new cell into a hard item after its
							// color sprite is set.
							RandomHardItem (x, y);
							break;
						case Spot.green:
							dots [x, y].render.sprite = GameController.main.spriteSpots [1];
							RandomHardItem (x, y);
							break;
						case Spot.purple:
							dots [x, y].render.sprite = GameController.main.spriteSpots [2];
							RandomHardItem (x, y);
							break;
						case Spot.red:
							dots [x, y].render.sprite = GameController.main.spriteSpots [3];
							RandomHardItem (x, y);
							break;
						case Spot.white:
							dots [x, y].render.sprite = GameController.main.spriteSpots [4];
							RandomHardItem (x, y);
							break;
						case Spot.yellow:
							dots [x, y].render.sprite = GameController.main.spriteSpots [5];
							RandomHardItem (x, y);
							break;
						case Spot.none:
							dots [x, y].render.sprite = null;
							break;
						}
						dots [x, y].gameObject.SetActive (true);
						dots [x, y].positionX = ( byte )x;
						dots [x, y].positionY = ( byte )y;
						// Spawn row is matrixTop + 1 + countOuts: with matrixTop 7, the first new
						// dot in this column starts at row 8 and the second at row 9.
						dots [x, y].transform.localPosition = GameController.main.matrixTransform.GetPosition (x,matrixTop[x] + int_1 + countOuts[x]);
						targetY [x, y] = GameController.main.matrixTransform.GetPositionY (y);
						positionsDot [x, y] = dots [x, y].transform.localPosition;

						moving [x, y] = true;
						isFull = false;
						countOuts [x]++;
					} else {
						// Searches upward for a dot to pull down; a static cell blocks the column
						// and leaves the gap.
						countNone = y + int_1;
						while (true) {
							if (isStatic [x, countNone] == true) {
								break;
							}
							if (spots [x, countNone] != Spot.none && spots [x, countNone] != Spot.space) {
								spots [x, y] = spots [x, countNone];
								spots [x, countNone] = Spot.none;
								dots [x, y] = dots [x, countNone];
								dots [x, y].positionX = ( byte )x;
								dots [x, y].positionY = ( byte )y;
								targetY [x, y] = GameController.main.matrixTransform.GetPositionY (y);
								moving [x, y] = true;
								// A dot still falling keeps its speed, position and slide, which
								// move with it to the new cell; a resting dot starts from where it
								// stands.
								if (moving [x, countNone]) {
									moving [x, countNone] = false;
									speedY [x, y] = speedY [x, countNone];
									positionsDot [x,y] = positionsDot [x,countNone];
									changeXL [x, y] = changeXL [x, countNone];
									changeXR [x, y] = changeXR [x, countNone];
									changeXL [x, countNone] = false;
									changeXR [x, countNone] = false;
									targetX [x, y] = targetX [x, countNone];
								} else {
									positionsDot [x,y] = dots [x,y].transform.localPosition;
								}
								isFull = false;
								break;
							}

							// The top was reached without finding a dot, so a new one is drawn as
							// above.
							if (countNone == matrixTop [x]) {
								if (spots [x, countNone] == Spot.none || spots [x, countNone] == Spot.space) {
									spots [x, y] = RandomSpot (); 
									dots [x, y] = clearDots [--countClearDot];
									dots [x, y].serialSpot = GetSerialSpot(spots [x, y]);
									switch (spots [x, y]) {
									case Spot.blue:
										dots [x, y].render.sprite = GameController.main.spriteSpots [0];
										RandomHardItem (x, y);
										break;
									case Spot.green:
										dots [x, y].render.sprite = GameController.main.spriteSpots [1];
										RandomHardItem (x, y);
										break;
									case Spot.purple:
										dots [x, y].render.sprite = GameController.main.spriteSpots [2];
										RandomHardItem (x, y);
										break;
									case Spot.red:
										dots [x, y].render.sprite = GameController.main.spriteSpots [3];
										RandomHardItem (x, y);
										break;
									case Spot.white:
										dots [x, y].render.sprite = GameController.main.spriteSpots [4];
										RandomHardItem (x, y);
										break;
									case Spot.yellow:
										dots [x, y].render.sprite = GameController.main.spriteSpots [5];
										RandomHardItem (x, y);
										break;
									case Spot.none:
										dots [x, y].render.sprite = null;
										break;
									}
									dots [x, y].positionX = ( byte )x;
									dots [x, y].positionY = ( byte )y;
									dots [x, y].gameObject.SetActive(true);
									targetY [x, y] = GameController.main.matrixTransform.GetPositionY (y);

									moving [x, y] = true;
									if (moving [x, countNone]) {
										moving [x, countNone] = false;
										speedY [x, y] = speedY [x, countNone];
										positionsDot [x,y] = positionsDot [x,countNone];
										changeXL [x, y] = changeXL [x, countNone];
										changeXR [x, y] = changeXR [x, countNone];
										changeXL [x, countNone] = false;
										changeXR [x, countNone] = false;
										targetX [x, y] = targetX [x, countNone];
									} else {
										positionsDot [x,y] = dots [x,y].transform.localPosition;
									}
									if (spots [x, countNone] == Spot.space) {
										while (spots[x, --countNone] == Spot.space) {
										}
										dots [x, y].transform.localPosition = GameController.main.matrixTransform.GetPosition (x, matrixTop [x] + int_1 + countOuts [x]);
									} else {
										dots [x, y].transform.localPosition = GameController.main.matrixTransform.GetPosition (x, matrixTop [x] + int_1 + countOuts [x]);
									}
									positionsDot [x,y] = dots [x,y].transform.localPosition;
									if (moving [x, countNone]) {
										moving [x, countNone] = false;
										speedY [x, y] = speedY [x, countNone];
										positionsDot [x,y] = positionsDot [x,countNone];
										changeXL [x, y] = changeXL [x, countNone];
										changeXR [x, y] = changeXR [x, countNone];
										changeXL [x, countNone] = false;
										changeXR [x, countNone] = false;
										targetX [x, y] = targetX [x, countNone];
									} else {
										positionsDot [x,y] = dots [x,y].transform.localPosition;
									}
									countOuts [x]++;
								}
								isFull = false;
								break;
							}

							countNone++;
						}
					}
				}
			}
		}
		return isFull;
	}
	/// <summary>
	/// Diagonal refill for gaps a straight drop can't reach: an empty, non-static cell whose
	/// upper-left, or else upper-right, neighbour holds a resting, non-static dot takes that dot,
	/// which slides sideways as it falls. Each slide calls Request to refill the cell it left.
	/// </summary>
	void RequestExtra(){
		checkTimeOutRequest--;
		if (checkTimeOutRequest <= int_0) {
			Dialog.ShowText("Time out error: MatrixSpots request to much times");
			return;
		}
		bool findFirst = true;
		int positionY;
		for(int x = int_0; x < LengthX; x++){
			findFirst = true;
			for (int y = int_0; y < LengthY; y++) {
				if (spots[x,y] == Spot.none && isStatic [x, y] == false) {
					if (x > int_0 && y + int_1 < LengthY && spots [x - 1, y + int_1] != Spot.none && spots [x - 1, y + int_1] != Spot.space && isStatic [x - 1, y + int_1] == false && moving [x - 1, y + int_1] == false) {
						//check extra left
						if(spots[x - 1, y] != Spot.none){
							// The left neighbour in row y must not be Spot.none. findFirst allows
							// one slide per column per pass, and more only beside a static cell.
							if (findFirst || isStatic[x - 1, y]) {
								findFirst = false;
								// The dot lands in the lowest empty, non-static cell at or below
								// y: with y 3, rows 2 and 1 empty and row 0 filled, positionY ends
								// at 1.
								positionY = y - int_1;
								while (true) {
									if (positionY < int_0) {
										positionY++;
										break;
									} else {
										if (spots [x, positionY] == Spot.none && isStatic [x, positionY] == false) {
											positionY--;
										} else {
											positionY++;
											break;
										}
									}
								}
								spots [x, positionY] = spots [x - 1, y + int_1];
								spots [x - 1, y + int_1] = Spot.none;
								dots [x, positionY] = dots [x - 1, y + int_1];
								dots [x, positionY].positionX = ( byte )x;
								dots [x, positionY].positionY = ( byte )positionY;
								targetY [x, positionY] = GameController.main.matrixTransform.GetPositionY (positionY);
								positionsDot [x,positionY] = dots [x,positionY].transform.localPosition;
								moving [x, positionY] = true;
								changeXR [x, positionY] = true;
								targetX [x, positionY] = GameController.main.matrixTransform.GetPositionX (x);
								Request ();
							}
						}
					} else if (x < LengthX - int_1 && y + int_1 < LengthY && spots [x + int_1, y + int_1] != Spot.none && spots[x+int_1,y+int_1] != Spot.space && isStatic [x + int_1, y + int_1] == false && moving [x + int_1,y + int_1] == false ) {
						//check extra right
						if(y == int_0 || spots[x + int_1, y] != Spot.none){
							// Mirror of the left case, with the upper-right dot sliding left; in
							// row 0 the right neighbour's own cell may be empty.
							if (findFirst || isStatic[x + int_1, y]) {
								findFirst = false;
								positionY = y-int_1;
								while (true) {
									if (positionY < int_0) {
										positionY ++;
										break;
									} else {
										if (spots [x, positionY] == Spot.none && isStatic [x, positionY] == false) {
											positionY--;
										} else {
											positionY ++;
											break;
										}
									}
								}
								spots [x, positionY] = spots [x + int_1, y + int_1];
								spots [x + int_1, y + int_1] = Spot.none;
								dots [x, positionY] = dots [x + int_1, y + int_1];
								dots [x, positionY].positionX = ( byte )x;
								dots [x, positionY].positionY = ( byte )positionY;
								targetY [x, positionY] = GameController.main.matrixTransform.GetPositionY (positionY);
								positionsDot [x, positionY] = dots [x, positionY].transform.localPosition;
								moving [x, positionY] = true;
								changeXL [x, positionY] = true;
								targetX [x, positionY] = GameController.main.matrixTransform.GetPositionX (x);
								Request ();
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Destroys one cell for the support items. A line dot fires its own line, which includes this
	/// cell; otherwise a colored dot is cleared for 10 points, and the cell's cage, ice and cloud
	/// are each hit once.
	/// </summary>
	void DropAdot(int x, int y){
		checkTimeOutRequest = beginCheckTimeOutRequest;
		if (dots [x, y]) {
			if (dots [x, y].isLineDot) {
				ClearExtraLine (x, y, dots [x, y].isLineDotVertical, !dots [x, y].isLineDotVertical);
			} else {
				// Entries in dots remain after clearing, so this spot check keeps an already empty
				// cell from being scored again; hard items are never destroyed here.
				if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && spots [x, y] != Spot.hard1 && spots [x, y] != Spot.hard2) {
					if (GameController.main.target.AddSpot (spots [x, y],int_1)) {
						Win ();
					}
					dots [x, y].Disappear ( spots[x,y] );
					spots [x, y] = Spot.none;
					addScore += int_10;
					clearDots [countClearDot] = dots [x, y];
					countClearDot++;
					numberSlotSpots [dots [x, y].serialSpot]++;
					countRandomSpot++;
				}
				if (cage != null) {
					if (cage [x, y]) {
						cages [x, y].crash = true;
						cage [x, y] = false;
						isStatic [x, y] = false;
						if (GameController.main.target.UpdateTargetCage (++cageGot)) {
							Win ();
						}
					}
				}
				if (ice != null) {
					if (ice [x, y]) {
						cages [x, y].crash = true;
						// Each hit takes one from the ice strength, and at zero the cell thaws.
						if (--cages [x, y].number <= int_0) {
							cages [x, y].isIce = false;
							ice [x, y] = false;
							isStatic [x, y] = false;
						}
					}
				}
				if(clound != null){
					if (clound [x, y]) {
						clound [x, y] = false;
						cages [x, y].crash = true;
						isStatic [x,y] = false;
						countCloud--;
					}
				}
			}
		}
	}
	/// <summary>
	/// Bomb item: takes one from the stored count, then destroys the 3 by 3 block around (x, y),
	/// clipped at the edges; at (0, 0) only the 2 by 2 corner is hit.
	/// </summary>
	public void Support1(int x, int y){
		DataController.main.item1--;
		GameController.main.supportNumberTxts[ 0 ].text = StringNumber.ShowNumber (DataController.main.item1, 99);
		DataController.main.SaveSupportItem (true, false, false,false);
		disableCloud = true;
		// saveLeft and saveButton are inclusive bounds; saveRight and saveTop are exclusive.
		int saveLeft = x - int_1;
		int saveButton = y - int_1;
		int saveRight = x + int_2;
		int saveTop = y + int_2;
		if (saveLeft < int_0) {
			saveLeft = int_0;
		}
		if (saveButton < int_0) {
			saveButton = int_0;
		}
		if (saveRight >= LengthX) {
			saveRight = LengthX;
		}
		if (saveTop >= LengthY) {
			saveTop = LengthY;
		}
		for (x = saveLeft; x < saveRight; x++) {
			for (y = saveButton; y < saveTop; y++) {
				DropAdot (x, y);
			}
		}

		// Score goes to the target, and historyFind is reset so the move search restarts on the
		// changed board.
		if (GameController.main.target.AddScore (addScore)) {
			Win ();
		}
		addScore = int_0;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		Controller.main.SoundItemBoom ();
		Analitics.SendEvent ("Item_boom");
	}
	/// <summary>
	/// Clears the whole row and column through (x, y); x is saved in stand because the row loop
	/// reuses it.
	/// </summary>
	public void Support2(int x, int y){
		
		DataController.main.item2--;
		GameController.main.supportNumberTxts[ 1 ].text = StringNumber.ShowNumber (DataController.main.item2, 99);
		DataController.main.SaveSupportItem (false, true, false, false);
		disableCloud = true;
		int stand = x;
		for (x = int_0; x < LengthX; x++) {
			DropAdot (x, y);
		}
		x = stand;
		for (y = int_0; y < LengthY; y++) {
			DropAdot (x, y);
		}
		if (GameController.main.target.AddScore (addScore)) {
			Win ();
		}
		addScore = float_0;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		Controller.main.SoundExplodeRow ();
		Analitics.SendEvent ("Item_bolt");
	}
	/// <summary>
	/// Single-cell item: destroys only the dot at (x, y).
	/// </summary>
	public void Support3(int x, int y){
		
		DataController.main.item3--;
		GameController.main.supportNumberTxts[ 2 ].text = StringNumber.ShowNumber (DataController.main.item3, 99);
		DataController.main.SaveSupportItem (false, false, true, false);
		disableCloud = true;
		DropAdot (x, y);
		if (GameController.main.target.AddScore (addScore)) {
			Win ();
		}
		addScore = float_0;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		Controller.main.SoundExplodeRow ();
		Analitics.SendEvent ("Item_cut");
	}
	/// <summary>
	/// Clears every cell that holds the same spot as (x, y).
	/// </summary>
	public void Support4(int x, int y){
		DataController.main.item4--;
		GameController.main.supportNumberTxts[ 3 ].text = StringNumber.ShowNumber (DataController.main.item4, int_99);
		DataController.main.SaveSupportItem (false, false, false, true);
		disableCloud = true;
		// The target spot is read before any clearing, because DropAdot changes spots while the
		// loop runs.
		Spot target = spots[x,y];
		for (int x1 = int_0; x1 < LengthX; x1++) {
			for (int y1 = int_0; y1 < LengthY; y1++) {
				if (spots [x1, y1] == target) {
					DropAdot (x1, y1);
				}
			}
		}
		if (GameController.main.target.AddScore (addScore)) {
			Win ();
		}
		addScore = float_0;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		Controller.main.SoundItemThunder ();
		Analitics.SendEvent ("Item_thunder");
	}
	/// <summary>
	/// Adds the dot at (positionX, positionY) to the chain, backs up one step, or ignores the dot.
	/// A chain starts only when it is empty and the serial is below 6, which excludes the 255 that
	/// GetSerialSpot returns for spots not in serialSpots; later dots must share the chain's
	/// serial.
	/// </summary>
	public void AddChoose(byte serialChoose, byte positionX, byte positionY){
		int i;
		if (countSpotConnect == int_0 && serialChoose < byte_6) {
			this.serialChoose = serialChoose;
			positionsX [countSpotConnect] = positionX;
			positionsY [countSpotConnect++] = positionY;
			GameController.main.ShowChoose (dots [positionX, positionY].transform, false);
			dots [positionX, positionY].dotEffect.StartPick ();
			ColorController.main.SetColor (serialSpots[serialChoose]);
			ActiveInsideBox (positionX, positionY);
		} else if (this.serialChoose == serialChoose) {
			// Returning to the second-to-last dot removes the last one: with chain A, B, C,
			// hovering B again leaves A, B.
			if (countSpotConnect > int_1 && positionX == positionsX [countSpotConnect - int_2] && positionY == positionsY [countSpotConnect - int_2]) {
				GameController.main.DeleteChoose ();
				dots [positionsX [countSpotConnect - int_1], positionsY [countSpotConnect - int_1]].dotEffect.SetNone ();
				countSpotConnect--;
				ActiveInsideBox (positionX, positionY);
				return;
			}
			check = true;
			// A dot already in the chain is ignored, so the chain never loops back on itself.
			for (i = int_0; i < countSpotConnect; i++) {
				if (positionsX [i] == positionX && positionsY [i] == positionY) {
					check = false;
					return;
				}
			}
			// The new dot must touch the last one in any of the eight directions, diagonals
			// included.
			i = countSpotConnect - int_1;
			if (check == true) {
				check = false;
				if (positionsX [i] == positionX) {
					if (positionsY [i] == positionY + byte_1 || positionsY [i] == positionY - byte_1) {
						check = true;							
					}
				} else if (positionsX [i] == positionX + byte_1 || positionsX [i] == positionX - byte_1) {
					if (positionsY [i] == positionY) {
						check = true;
					} else if (positionsY [i] == positionY + byte_1 || positionsY [i] == positionY - byte_1) {
						check = true;
					}
				}
			}
			if (check == true) {
				// The sixth dot gets the special marker and is remembered as spawnRainbow.
				if (countSpotConnect == int_5) {
					GameController.main.ShowChoose (dots [positionX, positionY].transform, true);
					spawnRainbow = dots [positionX, positionY].transform;
				}else{
					GameController.main.ShowChoose (dots [positionX, positionY].transform, false);
				}
				dots [positionX, positionY].dotEffect.StartPick ();
				positionsX [countSpotConnect] = positionX;
				positionsY [countSpotConnect++] = positionY;
				// Refreshes the line-blast preview from the new last dot.
				ActiveInsideBox (positionX, positionY);
			}
		}
	}
	/// <summary>
	/// Draws one color from the bag without replacement, weighted by the counts. With counts 3, 2,
	/// 0 and a draw of 4, slot 0 takes 3 and leaves 1, so slot 1 is chosen and decremented. An
	/// empty bag gives Spot.space.
	/// </summary>
	public Spot RandomSpot(){
		int random = Random.Range (int_0, countRandomSpot);
		for (int s = int_0; s < numberSlotSpots.Length; s++) {
			if (numberSlotSpots [s] <= random) {
				random -= numberSlotSpots [s];
			} else {
				numberSlotSpots [s]--;
				countRandomSpot--;
				return serialSpots [s];
			}
		}
		return Spot.space;
	}
	/// <summary>
	/// Builds a random order of the six colors: each step picks one of the first high entries and
	/// shifts the entries after it left to close the gap.
	/// </summary>
	void RandomSerialSpot(){
		int high = int_6;
		int serialSpotMove;
		Spot[] holderSpot = { Spot.blue, Spot.green, Spot.purple, Spot.red, Spot.white, Spot.yellow };
		serialSpots = new Spot[int_6];
		int j;
		for (int i = int_0; i < holderSpot.Length; i++) {
			serialSpotMove = Random.Range (int_0, high);
			serialSpots [i] = holderSpot [serialSpotMove];
			for (j = serialSpotMove+int_1; j < high; j++) {
				holderSpot [j - int_1] = holderSpot [j];
			}
			high--;
		}
	}
	/// <summary>
	/// Returns the slot index of a color in serialSpots, or 255 when the color is absent.
	/// </summary>
	public byte GetSerialSpot(Spot spot){
		for (byte i = byte_0; i < serialSpots.Length; i++) {
			if (serialSpots [i] == spot) {
				return i;
			}
		}
		return 255;
	}

	/// <summary>
	/// Hint search, resumed from xFind and yFind: finds the next unvisited ordinary colored cell
	/// and flood-fills its group. A group of three or more has its dots' hint effect played and
	/// returns true. A smaller group returns false, its cells staying marked in historyFind so the
	/// next call moves past them; reaching the end of the board resets the sweep.
	/// </summary>
	public bool ShowMatcher(){
		while (true) {
			if (yFind < LengthY) {
				if (xFind < LengthX) {
					if (historyFind [xFind, yFind] == false && spots [xFind, yFind] != Spot.none && spots [xFind, yFind] != Spot.space && spots [xFind, yFind] != Spot.hard1 && spots [xFind, yFind] != Spot.hard2) {
						findSpot = spots [xFind, yFind];
						countFind = int_0;
						FindAround (xFind, yFind);
						if (countFind > int_2) {
							isFound = true;
							for (x = int_0; x < LengthX; x++) {
								for (y = int_0; y < LengthY; y++) {
									if (matchers [x, y] == true) {
										matchers [x, y] = false;
										if (dots [x, y]) {
											dots [x, y].dotEffect.Hint ();
										}
									}
								}
							}
							return true;
						} else {
							for (x = int_0; x < LengthX; x++) {
								for (y = int_0; y < LengthY; y++) {
									matchers [x, y] = false;
								}
							}
							return false;
						}
					}
					xFind++;
				} else {
					xFind = int_0;
					yFind++;
				}
			} else {
				break;
			}
		}
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		xFind = yFind = int_0;
		return false;
	}
	/// <summary>
	/// Waits 16 seconds, then calls ShowMatcher every frame until a hint shows, pausing 16 seconds
	/// after each hint; it stops once the level is won.
	/// </summary>
	IEnumerator RequestHint () {
		yield return new WaitForSeconds( int_16 );
		while (win == false) {
			if (ShowMatcher ()) {
				yield return new WaitForSeconds( int_16 );
			} else {
				yield return null;
			}
		}
	}
	/// <summary>
	/// Same sweep as ShowMatcher without the hint, one group per call. When a sweep ends with no
	/// group of three found during it, NoMoreMove shuffles the board. Stepping past 2000 cells in
	/// one call stops the sweep with an error message.
	/// </summary>
	public bool FindMatcher () {
		checkTimeOutNoMoreMove = short_2000;
		while (true) {
			if (yFind < LengthY) {
				if (xFind < LengthX) {
					if (historyFind [xFind, yFind] == false && spots [xFind, yFind] != Spot.none && spots [xFind, yFind] != Spot.space && spots [xFind, yFind] != Spot.hard1 && spots [xFind, yFind] != Spot.hard2) {
						findSpot = spots [xFind, yFind];
						countFind = int_0;
						FindAround (xFind, yFind);
						if (countFind > int_2) {
							isFound = true;
							for (x = int_0; x < LengthX; x++) {
								for (y = int_0; y < LengthY; y++) {
									if (matchers [x, y] == true) {
										matchers [x, y] = false;
									}
								}
							}
							return true;
						} else {
							for (x = int_0; x < LengthX; x++) {
								for (y = int_0; y < LengthY; y++) {
									matchers [x, y] = false;
								}
							}
							return false;
						}
					}
					xFind++;
				} else {
					xFind = int_0;
					yFind++;
				}
			} else {
				break;
			}
			if (--checkTimeOutNoMoreMove <= short_0) {
				break;
			}
		}
		if (checkTimeOutNoMoreMove <= short_0) {
			Dialog.ShowText("Time out error: MatrixSpots FindMacherIsLoop");
		}
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				historyFind [x, y] = false;
			}
		}
		xFind = yFind = int_0;
		// isFound carries over between calls and is reset only here, so it reflects the whole
		// sweep.
		if (isFound) {
			isFound = false;
		} else {
			NoMoreMove ();
		}
		return false;
	}
	/// <summary>
	/// Recursive flood fill over the eight neighbours of cells equal to findSpot, marking matchers
	/// and historyFind and counting cells in countFind. Marking a cell before recursing keeps each
	/// cell visited once; the recursion depth grows with the group size.
	/// </summary>
	void FindAround(int x, int y){
		
		countFind++;
		matchers [x, y] = true;
		historyFind [x, y] = true;
		int up = x + int_1;
		int to = y + int_1;
		if (up < LengthX && historyFind [up, y] == false && spots [up, y] == findSpot) {
			FindAround (up, y);
		}
		if (up < LengthX && to < LengthY && historyFind [up, to] == false && spots [up, to] == findSpot) {
			FindAround (up, to);
		} 
		if (to < LengthY && historyFind [x, to] == false && spots [x, to] == findSpot) {
			FindAround (x, to);
		} 
		up = x - int_1;
		if (up >= int_0 && historyFind [up, y] == false && spots [up, y] == findSpot) {
			FindAround (up, y);
		}
		if (up >= int_0 && to < LengthY && historyFind [up, to] == false && spots [up, to] == findSpot) {
			FindAround (up, to);
		}
		to = y - int_1;
		if (up >= int_0 && to >= int_0 && historyFind [up, to] == false && spots [up, to] == findSpot) {
			FindAround (up, to);
		}
		if (to >= int_0 && historyFind [x, to] == false && spots [x, to] == findSpot) {
			FindAround (x, to);
		}
		up = x + int_1;
		if (up < LengthX && to >= int_0 && historyFind [up, to] == false && spots [up, to] == findSpot) {
			FindAround (up, to);
		}
	}
	/// <summary>
	/// Refills the bag to its starting counts and redraws every ordinary colored cell from it; hard
	/// items, empty cells and space cells keep their state. The new board may still have no move,
	/// which the next FindMatcher sweep detects.
	/// </summary>
	public void Shuffle(){
		countRandomSpot = byte_0;
		int i = int_0;
		for(;i < numberSlotSpots.Length; i++){
			numberSlotSpots [i] = rootNumberSlotSpots [i];
			countRandomSpot += rootNumberSlotSpots [i];
		}
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && spots[x,y] != Spot.hard1 && spots[x,y] != Spot.hard2) {
					spots [x, y] = RandomSpot ();
					dots [x, y].Change (spots [x, y]);
				}
			}
		}
	}
	/// <summary>
	/// Grows clouds by one cell. With clouds present, a random dot orthogonally next to a cloud
	/// becomes a cloud; with none, a random dot in row 0 does. The dot returns its color to the bag
	/// and goes to the pool, and the cell becomes static.
	/// </summary>
	public void CloundSpawn(){
		int countCalImageSpot;
		bool check;
		if (countCloud > int_0) {
			//find dot can be start spawn next to a cloud

			countCalImageSpot = int_0;
			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < LengthY; y++) {
					if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && isStatic [x, y] == false) {
						check = true;

						//left
						if (x > int_0) {
							if (clound [x - int_1, y] == true) {
								countCalImageSpot++;
								check = false;
							}
						}
						//right
						if (check && x < LengthX - int_1) {
							if (clound [x + int_1, y] == true) {
								countCalImageSpot++;
								check = false;
							}
						}

						//top
						if (check && y > int_0) {
							if (clound [x, y - int_1] == true) {
								countCalImageSpot++;
								check = false;
							}
						}

						//bottom
						if (check && y < LengthY - int_1) {
							if (clound [x, y + int_1] == true) {
								countCalImageSpot++;
							}
						}

					}
				}
			}

			//spawn on a random dot next to a cloud
			int checkSpawnTemp = Random.Range (int_0, countCalImageSpot);
			// The second pass walks the candidates in the same order and turns the
			// checkSpawnTemp-th one into a cloud. Random.Range(0, 0) returns 0, so with no
			// candidate nothing grows.
			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < LengthY; y++) {
					if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && isStatic [x, y] == false && spots[x,y] != Spot.hard1 && spots[x,y] != Spot.hard2) {
						check = true;

						//left
						if (x > int_0) {
							if (clound [x - int_1, y] == true) {
								check = false;
							}
						}
						//right
						if (check && x < LengthX - int_1) {
							if (clound [x + int_1, y] == true) {
								check = false;
							}
						}

						//top
						if (check && y > int_0) {
							if (clound [x, y - int_1] == true) {
								check = false;
							}
						}

						//bottom
						if (check && y < LengthY - int_1) {
							if (clound [x, y + int_1] == true) {
								check = false;
							}
						}
						if(check == false){
							if (checkSpawnTemp <= int_0) {
								clound [x, y] = true;
								isStatic [x, y] = true;
								countCloud++;
								GameController.main.SpawCloud (x, y);
								numberSlotSpots [dots [x, y].serialSpot]++;
								countRandomSpot++;
								spots [x, y] = Spot.none;
								clearDots [countClearDot++] = dots [x, y];
								dots [x, y].Disappear ();
								return;
							} else {
								checkSpawnTemp--;
							}
						}

					}
				}
			}
		} else {
			// Without clouds, the seed is picked among row 0 only.
			countCalImageSpot = int_0;
			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < int_1; y++) {
					if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && isStatic [x, y] == false && spots[x,y] != Spot.hard1 && spots[x,y] != Spot.hard2) {
						countCalImageSpot++;
					}
				}
			}
			int checkSpawnTemp = Random.Range (int_0, countCalImageSpot);
			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < int_1; y++) {
					if (spots [x, y] != Spot.none && spots [x, y] != Spot.space && isStatic [x, y] == false && spots[x,y] != Spot.hard1 && spots[x,y] != Spot.hard2) {
						if (checkSpawnTemp-- <= int_0) {
							clound [x, y] = true;
							isStatic [x, y] = true;
							countCloud++;
							GameController.main.SpawCloud (x, y);
							numberSlotSpots [dots [x, y].serialSpot]++;
							countRandomSpot++;
							spots [x, y] = Spot.none;
							clearDots [countClearDot++] = dots [x, y];
							dots [x, y].Disappear ();
							return;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Turns one random eligible dot into a line dot through GameController.SpawDotRainbow,
	/// starting from spawnRainbow. Eligible dots are active, are not line dots or already ordered
	/// to become one, are not hard items, and are not on ice or cloud; with none eligible, nothing
	/// spawns.
	/// </summary>
	public void RandomLineDots(){
		spawLineDot = false;
		totalEmptyLineDot = int_0;
		int x;
		int y;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (dots [x, y] && dots [x, y].gameObject.activeInHierarchy  && dots [x, y].isLineDot == false && dots [x, y].orderLineDot == false) {
					if (ice == null || ice [x, y] == false) {
						if (clound == null || clound [x, y] == false) {
							if (dots[x,y].isHard == false) {
								totalEmptyLineDot++;
							}
						}
					}
				}
			}
		}
		int checkLineDot = Random.Range (int_0, totalEmptyLineDot);
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (dots [x, y] && dots [x, y].gameObject.activeInHierarchy && dots[x,y].isLineDot == false && dots[x,y].orderLineDot == false) {
					if (ice == null || ice [x, y] == false) {
						if (clound == null || clound [x, y] == false) {
							if (dots[x,y].isHard == false) {
								if (checkLineDot <= int_0) {
									Vector2 position = spawnRainbow.localPosition;
									GameController.main.SpawDotRainbow (position, dots [x, y], true);
									return;
								} else {
									checkLineDot--;
								}
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// May turn the new dot at (x, y) into a hard item when x is the column of a pending one. Each
	/// roll succeeds with chance 1 in currentProbabilityHard and lowers it by one, so with
	/// probabilityHard 4 the rolls go 1/4, 1/3, 1/2, then certain. A success adds probabilityHard
	/// back and retires the slot by setting it to LengthX.
	/// </summary>
	public void RandomHardItem(int x, int y){
		if (dots [x, y].orderLineDot == false) {
			for (int i = int_0; i < currentHardX.Length; i++) {
				if (currentHardX [i] == x) {
					if (numberHardItem1 > int_0) {
						if (Random.Range (int_0, currentProbabilityHard--) == int_0) {
							spots [x, y] = Spot.hard1;
							dots[x,y].SetHard(Spot.hard1);
							currentProbabilityHard += probabilityHard;
							numberHardItem1--;
							currentHardX [i] = ( byte )LengthX;
							break;
						}
					} else {
						if (numberHardItem2 > int_0) {
							if (Random.Range (int_0, currentProbabilityHard--) == int_0) {
								spots [x, y] = Spot.hard2;
								dots[x,y].SetHard(Spot.hard2);
								currentProbabilityHard += probabilityHard;
								numberHardItem2--;
								currentHardX [i] = ( byte )LengthX;
								break;
							}
						}
					}
				}
			}
		}
	}
	public void NoMoreMove(){
		Shuffle ();
	}
	/// <summary>
	/// When disableCloud is set, clears it and skips cloud growth this time; otherwise calls
	/// CloundSpawn three times.
	/// </summary>
	public void NoDotMove(){
		if (disableCloud) {
			disableCloud = false;
		}else{
			for (int i = int_0; i < int_3; i++) {
				CloundSpawn ();
			}
		}
	}
	/// <summary>
	/// Resumes play after a limit ran out, with 10 more moves or 35 more seconds; isExtraMove keeps
	/// these turns out of unitScore and zeroes the end bonus.
	/// </summary>
	public void ExtraMove(){
		running = true;
		callResult = true;
		isExtraMove = true;
		countSpotConnect = int_0;
		if (isLimitMove == true) {
			currentMove += int_10;
			GameController.main.textMoves.text = StringNumber.ShowNumberLimitNumeric2 (currentMove);
		}else{
			currentTime += 35f;
			lastTime = Time.time;
			GameController.main.textMoves.text = TextTime.ShowTimeMinute( currentTime );
		}
	}
	/// <summary>
	/// Switches off every highlight on the active stack.
	/// </summary>
	void ClearActiveInsideBox () {
		while (countRenderInsideBoxActive > int_0) {
			renderInsideBoxActives [--countRenderInsideBoxActive].enabled = false;
		}
	}
	/// <summary>
	/// Redraws the line-blast preview for the current chain: tallies its line dots as ClearChoose
	/// does, then highlights the column, the row or both through (x, y), the chain's last dot.
	/// </summary>
	void ActiveInsideBox(int x, int y){
		while (countRenderInsideBoxActive > int_0) {
			renderInsideBoxActives [--countRenderInsideBoxActive].enabled = false;
		}

		extraVerical = extraHorizontal = false;
		for (int i = int_0; i < countSpotConnect; i++) {
			if (dots [positionsX [i], positionsY [i]].isLineDot) {
				if (dots [positionsX [i], positionsY [i]].isLineDotVertical) {
					if (extraVerical) {
						extraHorizontal = true;
					} else {
						extraVerical = true;
					}
				} else {
					if (extraHorizontal) {
						extraVerical = true;
					} else {
						extraHorizontal = true;
					}
				}
			}
		}
		if (extraVerical == true) {
			for (int j = int_0; j < LengthY; j++) {
				if (renderInsideBoxs [x, j] != null) {
					if (renderInsideBoxs [x, j].enabled == false) {
						renderInsideBoxActives [countRenderInsideBoxActive++] = renderInsideBoxs [x, j];
						renderInsideBoxActives [countRenderInsideBoxActive - int_1].enabled = true;
					}
				}
			}
		} 
		if (extraHorizontal == true) {
			for (int j = int_0; j < LengthX; j++) {
				if (renderInsideBoxs [j, y] != null) {
					if (renderInsideBoxs [j, y].enabled == false) {
						renderInsideBoxActives [countRenderInsideBoxActive++] = renderInsideBoxs [j, y];
						renderInsideBoxActives [countRenderInsideBoxActive - int_1].enabled = true;
					}
				}
			}
		}
	}
	/// <summary>
	/// Preview for an armed support item, covering the same cells its Support method will destroy:
	/// 1 the clipped 3 by 3 block, 2 the row and column, 3 the single cell, 4 every cell with the
	/// same spot.
	/// </summary>
	void ActiveInsideBox(int x, int y, byte serialSupportItem){
		while (countRenderInsideBoxActive > int_0) {
			renderInsideBoxActives [--countRenderInsideBoxActive].enabled = false;
		}
		switch (serialSupportItem) {
		case 1:
			int saveRight = x + int_2;
			int saveTop = y + int_2;
			if (saveRight > LengthX) {
				saveRight = LengthX;
			}
			if (saveTop > LengthY) {
				saveTop = LengthY;
			}
			if (x > int_0) {
				x--;
			}
			if (y > int_0) {
				y--;
			}
			int saveY = y;
			for (; x < saveRight; x++) {
				for (y = saveY; y < saveTop; y++) {
					if (renderInsideBoxs [x, y] != null) {
						if (renderInsideBoxs [x, y].enabled == false) {
							renderInsideBoxActives [countRenderInsideBoxActive] = renderInsideBoxs [x, y];
							renderInsideBoxActives [countRenderInsideBoxActive++].enabled = true;
						}
					}
				}
			}
			break;
		case 2:
			for (int j = int_0; j < LengthY; j++) {
				if (renderInsideBoxs [x, j] != null) {
					if (renderInsideBoxs [x, j].enabled == false) {
						renderInsideBoxActives [countRenderInsideBoxActive] = renderInsideBoxs [x, j];
						renderInsideBoxActives [countRenderInsideBoxActive++].enabled = true;
					}
				}
			}
			for (int j = int_0; j < LengthX; j++) {
				if (renderInsideBoxs [j, y] != null) {
					if (renderInsideBoxs [j, y].enabled == false) {
						renderInsideBoxActives [countRenderInsideBoxActive] = renderInsideBoxs [j, y];
						renderInsideBoxActives [countRenderInsideBoxActive++].enabled = true;
					}
				}
			}
			break;
		case 3:
			if (renderInsideBoxs [x, y] != null) {
				if (renderInsideBoxs [x, y].enabled == false) {
					renderInsideBoxActives [countRenderInsideBoxActive] = renderInsideBoxs [x, y];
					renderInsideBoxActives [countRenderInsideBoxActive++].enabled = true;
				}
			}
			break;
		case 4:
			Spot target = spots[x,y];
			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < LengthY; y++) {
					if (spots [x, y] == target) {
						if (renderInsideBoxs [x, y] != null) {
							if (renderInsideBoxs [x, y].enabled == false) {
								renderInsideBoxActives [countRenderInsideBoxActive] = renderInsideBoxs [x, y];
								renderInsideBoxActives [countRenderInsideBoxActive++].enabled = true;
							}
						}
					}
				}
			}
			break;
		}
	}
	/// <summary>
	/// Runs its effects once: marks the win, adds a life and requests an interstitial ad.
	/// </summary>
	void Win(){
		if (win == false) {
			win = true;
			DataController.main.Add1Live ();
			Ads.main.RequestInterstitial();
		}
	}
	/// <summary>
	/// End-of-level bonus: leftover moves, or remaining time at 3.5 seconds per move, become bonus
	/// steps 0.2 seconds apart, each turning a random dot into a line dot and adding unitScore.
	/// Afterward it fires one leftover line dot and hands the rest to FixedUpdate by clearing
	/// extraLineDot.
	/// </summary>
	IEnumerator CoroutineExtraFinish(){
		extraLineDot = true;
		Controller.main.SoundWin ();
		GameController.main.levelComplete.SetActive (true);
		// In move mode unitScore becomes the average score per move used: 300 over 6 moves used
		// gives 50.
		if (isLimitMove) {
			unitScore /= (totalMove - currentMove);
		} else {
			// In timed mode currentMove is still 0, so both become (int)(currentTime / 3.5 +
			// 1.75), for example 11 for 35 seconds, and because the two are equal, unitScore is
			// set to 50 below.
			currentMove += (int)(currentTime / unitMoveTime + halfUnitMoveTime);
			totalMove = (int)(currentTime / unitMoveTime + halfUnitMoveTime);
			unitScore /= (totalMove - currentMove);
		}

		// Extra moves earn no bonus; a level won with no moves used pays 50 per move.
		if (isExtraMove) {
			unitScore = 0f;
		} else if (totalMove == currentMove) {
			unitScore = 50f;
		}
		yield return new WaitForSeconds (1.1f);
		while (currentMove-- > int_0) {
			if (isLimitMove) {
				GameController.main.textMoves.text = StringNumber.ShowNumberLimitNumeric2 (currentMove);
			} else {
				currentTime -= unitMoveTime;
				GameController.main.textMoves.text = TextTime.ShowTimeMinute( currentTime );
			}
			ExtraOneLineDot ();
			GameController.main.target.AddScore (unitScore);
			yield return new WaitForSeconds (0.2f);
		}
		yield return new WaitForSeconds (0.5f);
		ClearLineLineDotRemain ();
		Request ();
		extraLineDot = false;
	}
	/// <summary>
	/// Fires the first active line dot found, scores it and returns false; returns true when none
	/// is left.
	/// </summary>
	bool ClearLineLineDotRemain(){
		int x, y;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (dots [x, y] && dots [x, y].gameObject.activeInHierarchy) {
					if (dots [x, y].isLineDot) {
						ClearExtraLine (x, y, dots [x, y].isLineDotVertical, !dots [x, y].isLineDotVertical);
						GameController.main.target.AddScore (addScore);
						addScore = float_0;
						return false;
					}
				}
			}
		}
		return true;
	}
	/// <summary>
	/// Picks a random active dot that is not a line dot, not ordered to become one, not a hard item
	/// and not under a cloud, and converts it in place. Returns that dot, or null when no dot
	/// qualifies.
	/// </summary>
	Dot ExtraOneLineDot(){
		int x, y;
		int countLineDot = int_0;
		for (x = int_0; x < LengthX; x++) {
			for (y = int_0; y < LengthY; y++) {
				if (dots [x, y] && dots [x, y].gameObject.activeInHierarchy && dots [x, y].isLineDot == false && dots [x, y].orderLineDot == false) {
					if(clound == null || clound[x,y] == false){
						if (dots[x,y].isHard == false) {
							countLineDot++;
						}
					}
				}
			}
		}
		if (countLineDot > int_0) {
			countLineDot = Random.Range (int_0, countLineDot);

			for (x = int_0; x < LengthX; x++) {
				for (y = int_0; y < LengthY; y++) {
					if (dots [x, y] && dots [x, y].gameObject.activeInHierarchy && dots [x, y].isLineDot == false && dots [x, y].orderLineDot == false) {
						if(clound == null || clound[x,y] == false){
							if (dots[x,y].isHard == false) {
								if (countLineDot > int_0) {
									countLineDot--;
								} else {
									GameController.main.SpawDotRainbow (dots [x, y].transform.localPosition, dots [x, y], false);
									return dots [x, y];

								}
							}
						}
					}
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Restarts play unless the level is won; resetting lastTime keeps the paused time from being
	/// charged to the timer.
	/// </summary>
	public void Resume(){
		if (win == false) {
			running = true;
			if (isLimitMove == false) {
				lastTime = Time.time;
			}
		}
	}
	public bool IsWin(){
		return win;
	}
}
