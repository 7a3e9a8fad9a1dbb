/*
 * Plays a one-shot explosion, one step per FixedUpdate. First the circle fades in. Then the circle
 * shrinks and fades together, and the object destroys itself once the scale reaches zero. The line
 * widens on every step, in both phases.
 */
using UnityEngine;

public class Explosive : MonoBehaviour {


    public Transform explosiveCircleTfm;
    public Transform explosiveLineTfm;

    public SpriteRenderer renderExposiveCircle;

    public SpriteRenderer renderLine1;
    public SpriteRenderer renderLine2;

    bool running = false;
    bool firsProcessCircle = true;
 

    private Vector4 colorCicle = new Vector4(1f, 1f, 1f, 0);

    private Vector2 scaleCircle = new Vector2(1, 1);

    private Vector2 scaleLine = new Vector2(0, 1);

    void FixedUpdate () {

        if (firsProcessCircle)
        {
            // Alpha starts at 0 and needs 14 steps of 0.075 to reach 1.05. Only the following step
            // leaves the fade-in phase.
            if (colorCicle.w < 1f)
            {
                colorCicle.w += 0.075f;
            }
            else
            {
                firsProcessCircle = false;
            }
            renderExposiveCircle.color=colorCicle;
            
        }
        else
        {
            if (scaleCircle.x > 0)
            {

                scaleCircle.x -= .075f;
                // Alpha follows the scale, so scale 1 takes about 14 steps to pass zero, and the
                // lines fade together with the circle.
                colorCicle.w = scaleCircle.x;
                scaleCircle.y = scaleCircle.x;
                explosiveCircleTfm.localScale = scaleCircle;
                renderLine1.color= renderExposiveCircle.color = renderLine2.color = colorCicle;
            }
            else
            {
                Destroy(this.gameObject);
            }

        }

        // The line's x-scale grows 0.15 per step whatever the phase, reaching roughly 4.5 after
        // about 30 steps.
        scaleLine.x += .15f;
        explosiveLineTfm.localScale = scaleLine;

    }


}
