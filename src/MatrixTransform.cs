using UnityEngine;

/// <summary>
/// Cell centres of the board, local to the table transform: x left to right, y bottom to top, the
/// board centred on the origin. Rows at or above lengthY lie above the board (new dots start
/// there).
/// </summary>
public class MatrixTransform
{
	/// <summary>localScale of dots, boxes, cages and lines.</summary>
	public float scale;
	/// <summary>Distance between neighbouring cell centres.</summary>
	public float distance;

	private float left;
	private float bottom;

	/// <param name="lengthX">Columns of the board.</param>
	/// <param name="lengthY">Rows of the board.</param>
	/// <param name="maxDistance">Largest distance between centres (1f): a small board is not blown
	/// up past it.</param>
	/// <param name="halfWidth">Half the width the board may take (3f).</param>
	/// <param name="halfHeight">Half the height the board may take (from the screen's aspect).</param>
	/// <param name="scalePerDistance">localScale per unit of distance (0.343f): the cell sprites
	/// are about 2.9 units wide at scale 1, so a box at scale fills its cell.</param>
	public MatrixTransform(int lengthX, int lengthY, float maxDistance, float halfWidth, float halfHeight, float scalePerDistance)
	{
		distance = Mathf.Min(maxDistance, Mathf.Min(2f * halfWidth / lengthX, 2f * halfHeight / lengthY));
		scale = distance * scalePerDistance;
		left = -(lengthX - 1) * distance / 2f;
		bottom = -(lengthY - 1) * distance / 2f;
	}

	public Vector3 SetPosition(int x, int y)
	{
		return new Vector3(GetPositionX(x), GetPositionY(y), 0f);
	}

	public Vector2 GetPosition(int x, int y)
	{
		return new Vector2(GetPositionX(x), GetPositionY(y));
	}

	public float GetPositionX(int x)
	{
		return left + x * distance;
	}

	public float GetPositionY(int y)
	{
		return bottom + y * distance;
	}
}
