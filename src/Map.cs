/*
 * Holds one level's data as a serializable object. GetMap loads it from a Resources TextAsset with
 * BinaryFormatter. Save writes a map to the first free mapN.txt under Application.dataPath plus
 * path, and FindNext returns that same number without writing.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

[Serializable]
public class Map
{
	public byte[] numberSlotSpots;
	public byte[] numberTargetSpot;
	public byte[] numberIce;

	public bool[,] isSpace;
	public bool[,] isStatic;
	public bool[,] cage;
	public bool[,] ice;
	public bool[,] wood;

	public byte LengthX;
	public byte LengthY;
	public byte randomCage;
	public byte LengthSpace;
	public byte targetStar;
	public byte limitMoves;
	public byte total;

	public byte targetCage;
	public byte targetIce;

	public byte hardItem1;
	public byte hardItem2;

	public float[] scoresOfStar;

	public bool randomSerialSpot;
	public bool clound;
	public bool targetGet3Star;
	public Spot[] targetSpot;
	public Spot[] serialSpots;

	public byte limitMove;
	public float limitTime;

	public float probabilityHardItem;

	static public Map GetMap(string path)
	{
		TextAsset data = Resources.Load(path) as TextAsset;
		// Returns null when the resource is missing. The "as Map" cast also yields null if the
		// stored object is not a Map.
		if (data == null)
		{
			return null;
		}
		Stream stream = new MemoryStream(data.bytes);
		BinaryFormatter binary = new BinaryFormatter();
		return binary.Deserialize(stream) as Map;
	}

	static public void Save(Map map, string path)
	{

		BinaryFormatter binary = new BinaryFormatter();
		int number = 1;
		// Numbers are tried from 1 upward. If map1 and map2 exist, map3.txt is written. If only
		// map2 exists, map1.txt is used, so gaps get filled first.
		while (File.Exists(Application.dataPath + "/" + path + "/map" + number.ToString() + ".txt"))
		{
			number++;
		}
		Debug.Log(Application.dataPath + "/" + path + "/map" + number.ToString() + ".txt");

		Stream stream = new FileStream(Application.dataPath + "/" + path + "/map" + number.ToString() + ".txt", FileMode.Create);
		binary.Serialize(stream, map);
		stream.Close();
	}

	static public int FindNext(string path)
	{
		// Uses the same probe as Save: with map1 to map4 present it returns 5.
		int number = 1;
		while (File.Exists(Application.dataPath + "/" + path + "/map" + number.ToString() + ".txt"))
		{
			number++;
		}
		return number;
	}
}
