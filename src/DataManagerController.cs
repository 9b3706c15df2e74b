using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Loads the car and circuit catalogues of the game's data.
/// </summary>
public class DataManagerController : MonoBehaviour
{
	#region Public Vars
	[HideInInspector] public QueryCars queryCars;
	[HideInInspector] public QueryTracks queryTracks;
	#endregion

	#region Private Vars
	private static DataManagerController _instance;
	#endregion

	#region GetterSetters
	public static DataManagerController Instance {
		get
		{
			if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de DataManagerController hasta que no se haya hecho el Awake del gameobject que contiene el script de DataManagerController. Una causa probable es que se esté llamando a DataManagerController desde un método Awake.");
			return _instance;
		}
	}
	#endregion

	#region Unity Functions
	void Awake(){
		_instance = this;
		queryCars = new QueryCars(readRows("cars"));
		queryTracks = new QueryTracks(readRows("tracks"));
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// The comma-separated fields of each line of a text asset, blank lines left out.
	/// </summary>
	static List<string[]> readRows(string asset)
	{
		List<string[]> rows = new List<string[]>();
		foreach (string line in Resources.Load<TextAsset>(asset).text.Split('\n'))
		{
			if (line.Trim() != string.Empty) rows.Add(line.Trim().Split(','));
		}
		return rows;
	}
	#endregion
}
