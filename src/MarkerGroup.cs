/*
 * Exposes a minimap marker container's RectTransform, fetched on first use and cached;
 * RequireComponent ensures it exists.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[AddComponentMenu("MiniMap/Marker Group")]
public class MarkerGroup : MonoBehaviour
{
	private RectTransform _rectTransform;

	public  RectTransform MarkerGroupRect
	{
		get
		{
			if (!_rectTransform) {
				_rectTransform = GetComponent<RectTransform> ();
			}
			return _rectTransform;
		}
	}

}
