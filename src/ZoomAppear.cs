using UnityEngine;

/// <summary>
/// Grows in from nothing when enabled; once disappear is set it shrinks away and then sends
/// OnDisappear to its object.
/// </summary>
public class ZoomAppear : MonoBehaviour
{
    public bool disappear;
    /// <summary>
    /// Seconds to grow in or shrink away.
    /// </summary>
    public float time = 0.2f;
    private Vector3 rootScale;
    private float size;

    private void Awake()
    {
        rootScale = transform.localScale;
    }

    private void OnEnable()
    {
        disappear = false;
        size = 0f;
        transform.localScale = Vector3.zero;
    }

    private void Update()
    {
        if (disappear)
        {
            size -= Time.deltaTime / time;
            if (size <= 0f)
            {
                transform.localScale = Vector3.zero;
                enabled = false;
                gameObject.SendMessage("OnDisappear");
                return;
            }
        }
        else if (size < 1f)
        {
            size = Mathf.Min(1f, size + Time.deltaTime / time);
        }
        transform.localScale = rootScale * size;
    }
}
