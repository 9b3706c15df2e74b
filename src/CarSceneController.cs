/*
 * Holds the scene's CarSceneController and its ApplicationIsQuiting flag, reachable through
 * Instance once Awake has run.
 */
using UnityEngine;

public class CarSceneController : MonoBehaviour
{
	#region Public Vars
	/// <summary>
	/// Set when the menu leaves for a race level.
	/// </summary>
	public bool ApplicationIsQuiting = false;
	#endregion

	#region Private Vars
	/// <summary>
	/// Until Awake sets this, Instance logs an error and returns null.
	/// </summary>
	private static CarSceneController _instance;
	#endregion

	#region GetterSetters
	public static CarSceneController Instance {
		get
		{
			if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de CarSceneController hasta que no se haya hecho el Awake del gameobject que contiene el script de CarSceneController. Una causa probable es que se esté llamando a CarSceneController desde un método Awake.");
			return _instance;
		}
	}
	#endregion

	#region Unity Functions
	void Awake(){
		_instance = this;
	}
	#endregion
}
