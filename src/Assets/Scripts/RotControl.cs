/*
 * Lets the player spin all generated rows by dragging. Each frame it measures the pointer's angle
 * around the control row, turns the change since the last frame into a clamped step, and starts a
 * coroutine that turns every row by that step, one row per short wait. After release the last step
 * keeps being applied while it decays toward zero, so the rows coast to a stop.
 */
using UnityEngine;
using System.Collections;

public class RotControl : MonoBehaviour
{
    public Generator generatorScript;
    private Row controlRow;
    public float deltaLimit;
    public float deltaReduce;
    public bool canRotate;

    private float deltaRotation;
    private float previousRotation;
    private float currentRotation;

    public void SetGenerator(Generator g)
    {
        generatorScript = g;
    }

    private void Start()
    {
        // Overwrites whatever values were set in the inspector.
        deltaLimit = 8f;
        deltaReduce = 4f;
        canRotate = false;
    }

    private void Update()
    {
        if (controlRow == null)
        {
            // Retried every frame until the generator returns a row, then kept.
            controlRow = generatorScript.GetControlRow();
        }

        RotateThis();
    }


    private void RotateThis()
    {
        if (Input.GetMouseButtonDown(0) && canRotate) // first frame
        {
            // Zeroing the step stops any coasting spin on touch, and the press angle becomes the
            // baseline for the first drag frame.
            deltaRotation = 0f;
            previousRotation = AngleBetweenPoints(controlRow.gameObject.transform.position,                             Camera.main.ScreenToWorldPoint(Input.mousePosition));

        }
        else if (Input.GetMouseButton(0) && canRotate) // remaining frames
        {
            currentRotation = AngleBetweenPoints(controlRow.gameObject.transform.position, Camera.main.ScreenToWorldPoint(Input.mousePosition));

            // Gives the shortest signed difference in -180 to 180, so crossing 0/360 causes no
            // jump: current 359 and previous 1 give 2, not -358.
            deltaRotation = Mathf.DeltaAngle(currentRotation, previousRotation);

            if (Mathf.Abs(deltaRotation) > deltaLimit)
            {
                // A step of -12 becomes -8.
                deltaRotation = deltaLimit * Mathf.Sign(deltaRotation);
            }

            previousRotation = currentRotation;

            StartCoroutine(RotateAll(deltaRotation));
        }
        else // free mouse
        {
            StartCoroutine(RotateAll(deltaRotation));
            // At 60 fps the factor is 4/60, about 0.067, so each frame removes roughly 6.7% of the
            // remaining step.
            deltaRotation = Mathf.Lerp(deltaRotation, 0f, deltaReduce * Time.deltaTime); // <-- kills the angle deter
        }
    }

    private float AngleBetweenPoints(Vector2 v2Position1, Vector2 v2Position2)
    {
        var v2VertexAngleFrom = v2Position2 - v2Position1;

        var v2ReferenceAngle = new Vector2(1f, 0f);

        var fAngle = Vector2.Angle(v2VertexAngleFrom, v2ReferenceAngle);

        // The z of this cross product is -y of the direction, so points below the row get 360
        // minus the angle: straight down gives 270.
        if (Vector3.Cross(v2VertexAngleFrom, v2ReferenceAngle).z > 0)
        {
            fAngle = 360 - fAngle;
        }

        return fAngle;
    }

    private IEnumerator RotateAll(float rotation)
    {
        for (int r = 0; r < generatorScript.numRows; r++)
        {
            generatorScript.rows[r].gameObject.transform.Rotate(Vector3.back * Time.deltaTime, rotation);
            // Each row turns 0.01 s after the previous one, so later rows lag slightly behind.
            yield return new WaitForSeconds(0.0100f);
        }
    }
}
