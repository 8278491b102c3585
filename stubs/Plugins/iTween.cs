// Stand-in for iTween and iTween Visual Editor's iTweenEvent: no interpolation; an "oncomplete" callback is sent after the tween's time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	string tweenName;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args); }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args); }

	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args); }

	public static void ScaleTo(GameObject target, Vector3 scale, float time) { }

	public static void StopByName(GameObject target, string name, bool includechildren)
	{
		foreach (iTween tween in target.GetComponentsInChildren(typeof(iTween), true))
		{
			if (tween.tweenName != name || (!includechildren && tween.gameObject != target)) continue;
			tween.StopAllCoroutines();
			Destroy(tween);
		}
	}

	/// <summary>Each tween with a callback is a component on its target whose coroutine sends the callback on a later frame.</summary>
	static void Launch(GameObject target, Hashtable args)
	{
		if (!args.ContainsKey("oncomplete")) return;
		iTween tween = (iTween)target.AddComponent(typeof(iTween));
		tween.tweenName = (string)args["name"];
		tween.StartCoroutine(tween.Complete(args));
	}

	IEnumerator Complete(Hashtable args)
	{
		yield return new WaitForSeconds(args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f);
		Destroy(this);
		((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
	}
}

public class iTweenEvent : MonoBehaviour
{
	public string tweenName = "";
	public float delay;
	public Dictionary<string, object> Values { get; set; } = new Dictionary<string, object> { { "x", 0f } };

	/// <summary>Unlike the add-on, a name the object lacks gets a new event rather than an error.</summary>
	public static iTweenEvent GetEvent(GameObject obj, string name)
	{
		foreach (iTweenEvent e in obj.GetComponentsInChildren(typeof(iTweenEvent), true))
			if (e.gameObject == obj && e.tweenName == name) return e;
		iTweenEvent created = (iTweenEvent)obj.AddComponent(typeof(iTweenEvent));
		created.tweenName = name;
		return created;
	}

	public void Play() { }
}
