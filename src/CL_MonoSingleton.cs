using UnityEngine;

/// <summary>
/// Base of the scene's single scripts: Instance gives the scene's T once its Awake has run.
/// </summary>
public class CL_MonoSingleton<T> : MonoBehaviour where T : CL_MonoSingleton<T>
{
	private static T _instance;

	public static T Instance
	{
		get
		{
			if (_instance == null) Debug.LogError("ERROR: No se puede llamar a la instancia de " + typeof(T).Name + " hasta que no se haya hecho el Awake del gameobject que contiene el script de " + typeof(T).Name + ".");
			return _instance;
		}
	}

	protected void Awake()
	{
		_instance = (T)this;
	}
}
