using UnityEngine;

/// <summary>
/// A board cell's background; render is its highlight (shown by the board on previews).
/// </summary>
public class Box : MonoBehaviour
{
	public SpriteRenderer render;
}
