// Stand-in for the NGUI plug-in: a tap is the OnClick message, passed on to the listener's delegate;
// widgets keep their text and on/off state and draw nothing.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	void OnClick() {
		if (onClick != null) {
			onClick(gameObject);
		}
	}
}

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
}

public class UITexture : MonoBehaviour {
}

public static class NGUITools {
	public static GameObject AddChild(GameObject parent, GameObject prefab) {
		GameObject go = (GameObject)Object.Instantiate(prefab, prefab.transform.localPosition, prefab.transform.rotation);
		go.transform.parent = parent.transform;
		return go;
	}
}
