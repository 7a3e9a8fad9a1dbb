using UnityEngine;

public class TestOscillate : MonoBehaviour
{

    private float x = 0;
    private bool up = true;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (up)
        {
            // Assigning a Vector2 sets local z to 0.
            transform.localPosition = new Vector2(10 * Handle.Oscillate(x), 0);
            x += .01f;
            // Clamp keeps x in 0..1; each sweep takes about 100 frames, so speed follows frame
            // rate.
            if (x > 1) { x = 1; up = false; }
        }
        else
        {
            transform.localPosition = new Vector2(10 * Handle.Oscillate(x), 0);
            x -= .01f;
            if (x < 0)
            {
                x = 0; up = true;
            }
        }

    }
}
