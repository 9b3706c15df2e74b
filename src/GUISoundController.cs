/*
 * Plays the one button click clip through NGUITools for any script that reaches it through
 * Instance. Instance is set in Awake and logs an error if it is read before then.
 */
using UnityEngine;

public class GUISoundController : MonoBehaviour
{
	#region Public Vars
	public AudioClip buttonClickSound;
	#endregion

	#region Private Vars
	private static GUISoundController _instance;
	#endregion

	#region GetterSetters
	public static GUISoundController Instance {
		get
		{
			if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de GUISoundController hasta que no se haya hecho el Awake del gameobject que contiene el script de GUISoundController. Una causa probable es que se esté llamando a GUISoundController desde un método Awake.");
			return _instance;
		}
	}
	#endregion

	#region Unity Functions
	void Awake(){
		_instance = this;
	}
	#endregion

	#region Public Functions
	public void playButtonClickSound()
	{
		// Plays the clip held in buttonClickSound; the scene builder sets it to a clip named
		// click.
		NGUITools.PlaySound(buttonClickSound);
	}
	#endregion
}
