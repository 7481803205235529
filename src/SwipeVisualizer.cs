using UnityEngine;

/// <summary>
/// Draws the swipe of a single finger as a line a little in front of the camera. A new touch starts
/// a new line; StrikeController colours it by the swipe's speed.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class SwipeVisualizer : MonoBehaviour
{
    public float distanceFromCamera = 1f;

    private LineRenderer _line;

    private void Awake()
    {
        _line = GetComponent<LineRenderer>();
    }

    private void Update()
    {
        if (Input.touchCount != 1 || !Camera.main)
        {
            return;
        }

        Touch touch = Input.GetTouch(0);
        if (touch.phase == TouchPhase.Began)
        {
            _line.positionCount = 0;
        }

        var screenPoint = new Vector3(touch.position.x, touch.position.y, distanceFromCamera);
        _line.positionCount++;
        _line.SetPosition(_line.positionCount - 1, Camera.main.ScreenToWorldPoint(screenPoint));
    }

    public void SetColors(Color start, Color end)
    {
        _line.startColor = start;
        _line.endColor = end;
    }
}
