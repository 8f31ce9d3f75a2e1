// Stand-in for the iTween tweening library, not iTween itself: only Hash, RotateTo and EaseType.
// RotateTo turns the named Euler angles of an object to their values frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutExpo, easeInOutQuad, linear }

	class Tween { public float from, to, time, elapsed; public EaseType ease; }
	readonly Dictionary<int, Tween> tweens = new Dictionary<int, Tween>();

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	// A new RotateTo on an axis starts over from the current angle, the short way round.
	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween tweener = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
		Vector3 angles = target.transform.eulerAngles;
		for (int axis = 0; axis < 3; axis++)
		{
			string key = "xyz".Substring(axis, 1);
			if (!args.ContainsKey(key))
				continue;
			float turn = (Convert.ToSingle(args[key]) - angles[axis]) % 360;
			turn += turn > 180 ? -360 : turn < -180 ? 360 : 0;
			tweener.tweens[axis] = new Tween { from = angles[axis], to = angles[axis] + turn,
				time = Convert.ToSingle(args["time"]), ease = (EaseType)args["easetype"] };
		}
	}

	static float Ease(EaseType ease, float t)
	{
		if (ease == EaseType.easeOutExpo)
			return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
		if (ease == EaseType.easeInOutQuad)
			return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
		return t;
	}

	void Update()
	{
		Vector3 angles = transform.eulerAngles;
		foreach (KeyValuePair<int, Tween> pair in tweens)
		{
			Tween tween = pair.Value;
			tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.time);
			float t = tween.time > 0 ? tween.elapsed / tween.time : 1;
			angles[pair.Key] = tween.from + (tween.to - tween.from) * Ease(tween.ease, t);
		}
		transform.eulerAngles = angles;
	}
}
