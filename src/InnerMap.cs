/*
 * Gives a minimap's inner image a cached RectTransform and derives a circle radius from its local
 * corners, so a rectangular image can be treated as a round map.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("MiniMap/Inner map")]
[RequireComponent(typeof(Image))]
public class InnerMap : MonoBehaviour
{
	private RectTransform _innerMapRect;

	public  RectTransform InnerMapRect
	{
		get
		{
			if(!_innerMapRect)
			{
				_innerMapRect = GetComponent<RectTransform>();
			}
			return _innerMapRect;
		}
	}

	public float getMapRadius()
	{
		Vector3[] corners = new Vector3[4];
		InnerMapRect.GetLocalCorners(corners);

		float mapCircleRadius;
		// Corner 0 is bottom-left; with a centred pivot its coordinates are minus half the size,
		// so 200x100 gives 50.
		if (Mathf.Abs(corners[0].x) < Mathf.Abs(corners[0].y))
		{
			mapCircleRadius = Mathf.Abs(corners[0].x);
		}
		else
		{
			mapCircleRadius = Mathf.Abs(corners[0].y);
		}
		return mapCircleRadius;
	}

}
