/*
 * Holds shared static path data: PathList stores lists of positions, and DIC_PathIndex maps
 * integer keys to integers.
 */
using UnityEngine;
using System.Collections.Generic;//List.

public class Path_Manager : MonoBehaviour {
	public static Path_Manager instance;

	public static List<List<Vector3>> PathList = new List<List<Vector3>>(); //위치 리스트 

	public static Dictionary<int, int> DIC_PathIndex = new Dictionary<int, int>();

	void Awake()
	{
		if (!instance)
		{
			instance = this;
		}
	}
}
