using UnityEngine;

/// <summary>
/// The player's driving controls, on the object tagged carMainObject. Each frame the held HUD
/// buttons, or the tilt, drive mapCarManager's current car. The tyres pull the velocity onto the
/// heading only gradually, so a hard turn at speed slides sideways: that slide is the drift.
/// </summary>
public class CarMain : MonoBehaviour {

    public float acceleration = 12;
    public float drag = .3f;
    public float brakePower = 2;
    // Degrees per second of turn for each metre per second of speed.
    public float turnRate = 4;
    public float grip = 3;
    public bool tiltControls;
    public bool raceDown;
    public bool brakeDown;
    public bool leftDown;
    public bool rightDown;

    /// <summary>
    /// True steers by tilt, false by the left and right buttons.
    /// </summary>
    public void getConntrolValue(bool tilt)
    {
        tiltControls = tilt;
    }

    public void onRace(bool down)
    {
        raceDown = down;
    }

    public void onBrake(bool down)
    {
        brakeDown = down;
    }

    public void onLeft(bool down)
    {
        leftDown = down;
    }

    public void onRight(bool down)
    {
        rightDown = down;
    }

    /// <summary>
    /// Lets go of every control and stops the car.
    /// </summary>
    public void resetValues()
    {
        raceDown = false;
        brakeDown = false;
        leftDown = false;
        rightDown = false;
        GameObject car = mapCarManager.instance.currCar;
        if (car)
            car.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    void Update ()
    {
        GameObject car = mapCarManager.instance.currCar;
        if (!car || !car.activeSelf)
            return;
        Rigidbody body = car.GetComponent<Rigidbody>();
        float dt = Time.deltaTime;
        if (raceDown)
            body.velocity += car.transform.forward * (acceleration * dt);
        body.velocity = body.velocity * (1 - drag * dt);
        if (brakeDown)
            body.velocity = Vector3.Lerp(body.velocity, Vector3.zero, brakePower * dt);
        float steer = tiltControls ? Input.acceleration.x : (rightDown ? 1 : 0) - (leftDown ? 1 : 0);
        float speed = body.velocity.magnitude;
        // The faster the car goes, the faster it turns.
        car.transform.eulerAngles += new Vector3(0, steer * turnRate * speed * dt, 0);
        body.velocity = Vector3.Lerp(body.velocity, car.transform.forward * speed, grip * dt);
    }
}
