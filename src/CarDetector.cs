/*
 * Turns this object's triggers and collisions into calls on the scene's Levelmanager and
 * MyGameManager, both found once in Start. Entering tagged triggers reports checkpoints, speed
 * limits and passing rules. Staying in a Stop, Yield or completion zone while slow enough reports
 * a proper stop once per visit, and leaving a Stop or Yield zone without that report calls
 * NotStopandyeild. Hard hits on anything but walls report damage, with a three second cooldown
 * between reports.
 */
using UnityEngine;

public class CarDetector : MonoBehaviour
{
    Levelmanager Lmobj;
    MyGameManager GMObj;
    /// <summary>
    /// Each flag arms a one-shot report: stopbool and yeildBool are re-armed on leaving their zone,
    /// Crashbool after a delay, and compbool never.
    /// </summary>
    bool stopbool = true, yeildBool = true, compbool = true, Crashbool=true;
    // Start is called before the first frame update
    void Start()
    {
        Lmobj = (Levelmanager)FindObjectOfType(typeof(Levelmanager));
        GMObj = (MyGameManager)FindObjectOfType(typeof(MyGameManager));
    }

    void Update()
    {
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "CP")
        {
            
            Lmobj.CheckpointUpdater();
        }
        if (col.gameObject.tag == "Speed")
        {
            // The trigger's name must parse as an integer speed, or int.Parse throws.
            GMObj.assignspeed(int.Parse(col.gameObject.name));
        }
        if (col.gameObject.tag == "NoPass")
        {
            GMObj.Donotpass();
        }
        if (col.gameObject.tag == "Pass")
        {
            GMObj.Passwithcare();
        }
    }
    private void OnCollisionEnter(Collision col)
    {
        // A relative speed above 8 units per second counts as a crash.
        if(col.relativeVelocity.magnitude > 8f && Crashbool && col.gameObject.tag != "Wall")
        {
            GMObj.CarDamage();
            GMObj.Crash();
            Crashbool = false;
            Invoke("CrashboolFalse", 3);
        }
    }

    void CrashboolFalse()
    {
        Crashbool = true;
    }
    private void OnTriggerStay(Collider col)
    {
        if(col.gameObject.name == "Stop" && GMObj.speed <= 0.5f && stopbool)
        {
            GMObj.StopSign();
            stopbool = false;
        }
        // Yield accepts any speed up to 20 rather than a full stop, and reports through the same
        // StopSign call.
        if (col.gameObject.name == "Yield" && GMObj.speed <= 20f && yeildBool)
        {
            GMObj.StopSign();
            yeildBool = false;
        }
        if (col.gameObject.tag == "Comp" && GMObj.speed <= 0.5f && compbool)
        {
            GMObj.BeforeComplete();
            compbool = false;
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name == "Stop")
        {
            
            // If the flag is still armed, no qualifying stop happened during this visit.
            if (stopbool)
            {
                GMObj.NotStopandyeild();
            }
            stopbool = true;
        }
        if (col.gameObject.name == "Yield")
        {

            if (yeildBool)
            {
                GMObj.NotStopandyeild();
            }
            yeildBool = true;
        }
    }
}
