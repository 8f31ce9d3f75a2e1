/*
 * Turns this object into a draggable stick knob that stays within radius of its starting point and
 * reports its offset as a fraction of radius. Update sends touches or the left mouse button to the
 * down, drag and up handlers. Those handlers share the drag plane and grab offset set on press.
 * Drag moves the transform, release snaps it back, and GetPosition reads the result.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    Vector3 oldPosition;
    public float radius = 3f;
    public GameObject cameraObject;
    Camera _camera;
    float dist;
    Vector3 v3Offset;
    Plane plane;
    float distanceOffset;
    /// <summary>
    /// Finger that grabbed the knob, or -1 when none; moves and releases of any other touch are
    /// ignored.
    /// </summary>
    float fingerId = -1;
    Ray ray;
    RaycastHit hit;

    void Start()
    {
        oldPosition = transform.position;
        _camera = cameraObject.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {

                ray = _camera.ScreenPointToRay(Input.GetTouch(i).position);
                if (Input.GetTouch(i).phase == TouchPhase.Began )
                {
                    if (Physics.Raycast(ray, out hit))
                    {
                        // Only a touch whose ray hits this object's own collider takes ownership;
                        // the mouse path does no hit test.
                        if (hit.collider != null && hit.collider.transform == transform)
                        {
                            fingerId = Input.GetTouch(i).fingerId;
                            OnMouseDownEvent(Input.GetTouch(i).position);

                        }

                    }

                }

                if (Input.GetTouch(i).phase == TouchPhase.Moved)
                {
                    if (Input.GetTouch(i).fingerId == fingerId) OnMouseDragEvent(Input.GetTouch(i).position);
                }

                if (Input.GetTouch(i).phase == TouchPhase.Ended || Input.GetTouch(i).phase == TouchPhase.Canceled)
                {
                    if (Input.GetTouch(i).fingerId == fingerId)
                    {
                        OnMouseUpEvent(Input.GetTouch(i).position);
                        fingerId = -1;
                    }

                }

            }
        }
        else
        {
            ray = _camera.ScreenPointToRay(Input.mousePosition);

            if (Input.GetMouseButtonDown(0))
            {
                OnMouseDownEvent(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }

            // GetMouseButton is also true in the press frame, so a drag runs right after the down
            // handler.
            if (Input.GetMouseButton(0))
            {
                OnMouseDragEvent(new Vector2(Input.mousePosition.x, Input.mousePosition.y));

            }
            if (Input.GetMouseButtonUp(0))
            {
                OnMouseUpEvent(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
            }

        }
    }
    public Vector3 GetPosition()
    {

        // Drag clamps to radius, so this has length at most 1: with radius 3 and the knob 1.5
        // right of rest it gives (0.5, 0, 0).
        return (transform.position- oldPosition) / radius;

    }

    private void OnMouseDownEvent(Vector2 touch)
    {

        plane.SetNormalAndPosition(_camera.transform.forward, transform.position);
        Ray mRay = _camera.ScreenPointToRay(touch);
        plane.Raycast(mRay, out dist);
        // The offset is taken before the reset, so the knob does not jump to sit under the
        // pointer.
        v3Offset = transform.position - mRay.GetPoint(dist);
        transform.position = oldPosition;

    }

    private void OnMouseDragEvent(Vector2 touch)
    {

        Ray mRay = _camera.ScreenPointToRay(touch);

        plane.Raycast(mRay, out dist);
        Vector3 pos = mRay.GetPoint(dist);
        Vector3 v3Pos = pos + v3Offset;
        Vector3 newPosition = v3Pos - oldPosition;
        // With radius 3, a raw displacement of (6, 0, 0) is clamped to (3, 0, 0).
        transform.position = oldPosition + Vector3.ClampMagnitude(newPosition, radius);
    }

    private void OnMouseUpEvent(Vector2 touch)
    {


        transform.position = oldPosition;
    }
}
