using UnityEngine;

/// <summary>
/// Scores drifts from the car's own slide. While the heading and the velocity differ by more than
/// minAngle at more than minSpeed, the drift in progress gains speed times angle times pointsRate
/// each second, twice as much in a close-corner zone. When the slide ends the drift is banked.
/// </summary>
public class CarVisuals : MonoBehaviour {

    public float minAngle = 10;
    public float minSpeed = 5;
    public float pointsRate = 2;
    public float drift;
    public int bestDrift;
    public float Totalscore;
    public bool closeCorner;

    void Update ()
    {
        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        float angle = Vector3.Angle(transform.forward, velocity);
        if (velocity.magnitude > minSpeed && angle > minAngle)
        {
            drift += velocity.magnitude * angle * pointsRate * Time.deltaTime * (closeCorner ? 2 : 1);
        }
        else
        {
            CalculateScore();
        }
    }

    /// <summary>
    /// Banks the drift in progress: Totalscore grows by it and bestDrift keeps the largest.
    /// </summary>
    public void CalculateScore()
    {
        Totalscore += drift;
        if (drift > bestDrift)
        {
            bestDrift = (int)drift;
        }
        drift = 0;
    }

    /// <summary>
    /// A crash loses the drift in progress.
    /// </summary>
    public void CarCollide()
    {
        drift = 0;
    }

    public void CloseCornerIn()
    {
        closeCorner = true;
    }

    public void CloseCornerOut()
    {
        closeCorner = false;
    }
}
