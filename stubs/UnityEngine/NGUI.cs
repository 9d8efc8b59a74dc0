// Stand-in for NGUI, the UI plug-in that no registry serves: the label, slider, root and click
// listener that the scripts use. A click reaches a widget as NGUI sends it, by the OnClick message.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
	public Color color = Color.white;
}

public class UISlider : MonoBehaviour {
	public float value;
}

public class UIRoot : MonoBehaviour {
	public int manualHeight = 720;
}

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;
	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
	void OnClick() => onClick?.Invoke(gameObject);
}
