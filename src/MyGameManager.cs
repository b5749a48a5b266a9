/*
 * Turns the player car's movement into km/h on every frame, and holds tallies and flags that other
 * scripts set through its public methods. Each of those methods changes one field and logs the
 * change.
 */
using UnityEngine;

/// <summary>
/// Measures the player car's speed and keeps what CarDetector reports.
/// </summary>
public class MyGameManager : MonoBehaviour
{
    public float speed;
    public int speedLimit, damage, crashes, signsObeyed, signsMissed;
    public bool noPassing, levelComplete;
    Transform car;
    Vector3 lastPosition;
    void Start()
    {
        // Start must run before the first Update. In a scene with no CarDetector the cast gives
        // null and .transform throws.
        car = ((CarDetector)FindObjectOfType(typeof(CarDetector))).transform;
        lastPosition = car.position;
    }
    // km/h, from how far the car moved this frame.
    void Update()
    {
        // With 0.02 s frames, a 0.2 m step gives 0.2 / 0.02 * 3.6 = 36 km/h. A zero deltaTime
        // gives infinity or NaN.
        speed = (car.position - lastPosition).magnitude / Time.deltaTime * 3.6f;
        lastPosition = car.position;
    }
    public void assignspeed(int limit)
    {
        speedLimit = limit;
        Debug.Log("Speed limit " + limit);
    }
    public void Donotpass()
    {
        noPassing = true;
        Debug.Log("No passing");
    }
    public void Passwithcare()
    {
        noPassing = false;
        Debug.Log("Pass with care");
    }
    public void CarDamage()
    {
        damage++;
        Debug.Log("Damage " + damage);
    }
    public void Crash()
    {
        crashes++;
        Debug.Log("Crash " + crashes);
    }
    public void StopSign()
    {
        signsObeyed++;
        Debug.Log("Sign obeyed");
    }
    public void NotStopandyeild()
    {
        signsMissed++;
        Debug.Log("Sign missed");
    }
    public void BeforeComplete()
    {
        levelComplete = true;
        Debug.Log("Level complete");
    }
}
