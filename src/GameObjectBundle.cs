/*
 * Holds, in a static field, the Map that GameController.Start builds the level from.
 */
using UnityEngine;

public class GameObjectBundle : MonoBehaviour 
{
	public static GameObjectBundle main;
	public static Map map;

    private void Start()
    {
        main = this;
    }
}
