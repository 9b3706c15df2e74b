// Stand-in for the NGUI UI kit: only the members that the game's scripts call. Nothing is drawn; the
// widgets keep what they show, and the host prints it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { }
public class UITexture : UIWidget { public Texture mainTexture; }
public class UISlider : UIWidget { public float value; }

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isEnabled = true;

	// Sent by the host when the player taps the button.
	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public OnReposition onReposition;

	public Transform GetChild(int index) { return transform.GetChild(index); }
	public List<Transform> GetChildList() { return new List<Transform>(transform.children); }

	/// <summary>
	/// The rows stand in child order; then onReposition is called.
	/// </summary>
	public void Reposition()
	{
		if (onReposition != null) onReposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	public float dragAmountX;
	public float dragAmountY;

	public void ResetPosition() { SetDragAmount(0, 0, false); }

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		dragAmountX = x;
		dragAmountY = y;
	}
}

public class UITweener : MonoBehaviour
{
	List<EventDelegate> _onFinished = new List<EventDelegate>();
	int _plays;

	public void ResetToBeginning() { }

	public void SetOnFinished(EventDelegate del) { _onFinished = new List<EventDelegate> { del }; }

	/// <summary>
	/// The tween ends on the next frame, unless it is played again before.
	/// </summary>
	public void PlayForward()
	{
		int play = ++_plays;
		enabled = true;
		Host.later.Add(() =>
		{
			if (play != _plays || !enabled) return;
			enabled = false;
			EventDelegate.Execute(_onFinished);
		});
	}
}

public class TweenPosition : UITweener { }
public class TweenAlpha : UITweener { }

[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public object value;
		public Parameter(object value) { this.value = value; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters;

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		parameters = new Parameter[Host.method(target.GetType(), methodName, -1).GetParameters().Length];
	}

	public void Execute()
	{
		Host.invoke(target, methodName, Array.ConvertAll(parameters, p => p == null ? null : p.value));
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate del in list.ToArray()) del.Execute();
	}
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Takes the object out of its parent at once, then destroys it.
	/// </summary>
	public static void Destroy(UnityEngine.Object obj)
	{
		((GameObject)obj).transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static void PlaySound(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
}

/// <summary>
/// Shows Localization.Get(key) on the UILabel beside it when it starts and each time it is enabled again.
/// </summary>
public class UILocalize : MonoBehaviour
{
	public string key;
	bool _started;

	void Start()
	{
		_started = true;
		localize();
	}

	void OnEnable()
	{
		if (_started) localize();
	}

	void localize() { GetComponent<UILabel>().text = Localization.Get(key); }
}

/// <summary>
/// Reads Resources/Localization.txt, one "KEY,English" line a key.
/// </summary>
public static class Localization
{
	static Dictionary<string, string> _texts;

	public static string Get(string key)
	{
		if (_texts == null)
		{
			_texts = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null)
				foreach (string line in asset.text.Split('\n'))
				{
					string[] pair = line.TrimEnd('\r').Split(new[] { ',' }, 2);
					if (pair.Length == 2) _texts[pair[0]] = pair[1];
				}
		}
		string text;
		return _texts.TryGetValue(key, out text) ? text : key;
	}
}
