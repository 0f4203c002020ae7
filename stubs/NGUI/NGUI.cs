// Stand-in for the NGUI widgets that the game calls. Nothing is drawn: labels keep their text, sprites their
// colour, textures their picture; a click reaches a widget as NGUI sends it, as the OnClick message.
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour { }
public class UILabel : UIWidget { public string text = ""; }
public class UISprite : UIWidget { public Color color = Color.white; }
public class UITexture : UIWidget { public Texture mainTexture; }
public class UIAtlas : MonoBehaviour { }

// Plays the show animation of its target: forward shows the target, back hides it. onFinished runs in the
// next frame, when the animation would end.
public class UIPlayAnimation : MonoBehaviour
{
	public GameObject target;
	public System.Action onFinished;

	public void Play(bool forward)
	{
		(target ?? gameObject).SetActive(forward);
		if (onFinished != null && gameObject.activeInHierarchy) StartCoroutine(Finish());
	}

	IEnumerator Finish()
	{
		yield return null;
		onFinished();
	}
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

	void OnClick() { onClick?.Invoke(gameObject); }
}

// Lays its active children out in a column, cellHeight apart, in sibling order.
public class UIGrid : MonoBehaviour
{
	public float cellHeight = 1;

	public void Reposition()
	{
		var rows = transform.children.Where(t => t.gameObject.activeSelf).ToList();
		for (int i = 0; i < rows.Count; i++) rows[i].localPosition = new Vector3(0, -i * cellHeight, 0);
	}
}
