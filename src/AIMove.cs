/*
 * Drives a vehicle around a looping list of waypoints and halts it when forward raycasts find
 * other traffic. Start gathers the waypoints from PathGroup's children and schedules Sensors every
 * 0.1 seconds. Sensors sets five stop flags from its rays, and LateUpdate reads those flags each
 * frame to pick the speed and whether the tyres spin. LateUpdate also steers toward the current
 * waypoint and moves intAICounter on once the vehicle is within distFrompath of it, wrapping to
 * the first waypoint after the last.
 */
using System.Collections.Generic;
using UnityEngine;
public class AIMove : MonoBehaviour
{
    /// <summary>
    /// Filled in Start, so any list assigned in the inspector is replaced.
    /// </summary>
    public List<Transform> transformsWayPoints;
    public Transform PathGroup;
    /// <summary>
    /// LateUpdate overwrites this with 0 or 8 every frame, so a value set in the inspector only
    /// drives the very first frame's move.
    /// </summary>
    public float speed;
    private Transform _me;
    /// <summary>
    /// Index of the waypoint being driven toward; it must stay below the list's count or
    /// LateUpdate's indexing throws.
    /// </summary>
    public int intAICounter;
    public GameObject gobjTyre1, gobjTyre2, gobjTyre3, gobjTyre4, gobjTyre5, gobjTyre6;
    public bool sixTyres;
    public float sensorPlace;
    public float sensorLength = 5f;
    public float frontSensorstartpoint = 4.19f;
    public float frontSensorSideDist = 1.28f;
    public float frontSensorAngle = 30;
    /// <summary>
    /// One flag per sensor ray, written by Sensors and read in LateUpdate; any true flag stops the
    /// vehicle.
    /// </summary>
    private bool Stop1, Stop2, Stop3, Stop4, Stop5;
    private bool TyresRotating;
    /// <summary>
    /// Horizontal distance, measured in this object's local space, at which the current waypoint
    /// counts as reached.
    /// </summary>
    public float distFrompath;
    public bool DestroyMe;
    // Use this for initialization
    void Start()
    {
        TyresRotating = true;
        if (!_me)
        {
            _me = transform;
        }

        // GetComponentsInChildren includes PathGroup itself and returns descendants in hierarchy
        // order, so the check below drops the parent and the child order sets the route.
        var paths = PathGroup.GetComponentsInChildren<Transform>();
        transformsWayPoints = new List<Transform>();
        foreach (Transform pathTransform in paths)
        {
            if (pathTransform != PathGroup)
            {
                transformsWayPoints.Add(pathTransform);
            }
        }
        // Rays run ten times a second rather than every frame, and the stop flags keep their last
        // values in between.
        InvokeRepeating("Sensors", .1f, .1f);
    }
    // Update is called once per frame
    void LateUpdate()
    {
        float step = speed * Time.deltaTime;
        // Uses the speed chosen on the previous frame, since speed is only updated further down.
        transform.position = Vector3.MoveTowards(transform.position, transformsWayPoints[intAICounter].position, step);
        // Multiplying both positions by deltaTime scales the direction without changing it, so
        // this turns toward the waypoint by a fraction of twice deltaTime per frame.
        _me.rotation = Quaternion.Slerp(_me.rotation, Quaternion.LookRotation((transformsWayPoints[intAICounter].position * Time.deltaTime) - (_me.position * Time.deltaTime)), Time.deltaTime * 2f);
        // Keeps only yaw so the vehicle never pitches or rolls toward a waypoint at a different
        // height.
        _me.eulerAngles = new Vector3(0, _me.eulerAngles.y, 0);

        if (Stop1 || Stop2 || Stop3 || Stop4 || Stop5)
        {
            speed = 0;
            TyresRotating = false;
        }
        else
        {
            speed = 8;
            TyresRotating = true;
        }
        if (TyresRotating)
        {
            // Each tyre spins 500 degrees per second about its local x axis.
            gobjTyre1.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
            gobjTyre2.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
            gobjTyre3.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
            gobjTyre4.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
            if (sixTyres)
            {
                gobjTyre5.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
                gobjTyre6.transform.Rotate(Time.deltaTime * 500, 0f, 0f);
            }
        }

        // The waypoint's height is replaced by the vehicle's own, so only horizontal distance
        // counts; with unit scale, a waypoint 3 units ahead and 10 above gives a magnitude of 3.
        Vector3 relateVecs = transform.InverseTransformPoint(new Vector3(transformsWayPoints[intAICounter].position.x, transform.position.y, transformsWayPoints[intAICounter].position.z));
        if (relateVecs.magnitude <= distFrompath)
        {
            intAICounter++;
            if (intAICounter >= transformsWayPoints.Count)
            {
                intAICounter = 0;
            }
        }

    }
    void Sensors()
    {
        RaycastHit hit;
        Vector3 sensorStart;

        // Rotating forward by +frontSensorAngle about up leans it to the vehicle's right in
        // Unity's axes, and the negative angle leans it left; with the default of 30, each
        // diagonal is 30 degrees off forward.
        Vector3 frontLeft = Quaternion.AngleAxis(frontSensorAngle, transform.up) * transform.forward;
        Vector3 frontRight = Quaternion.AngleAxis(-frontSensorAngle, transform.up) * transform.forward;

        //center
        sensorStart = transform.position;
        // Rays start frontSensorstartpoint ahead of the pivot (4.19 by default) and sensorPlace
        // above it in world height.
        sensorStart += transform.forward * frontSensorstartpoint;
        sensorStart.y += sensorPlace;

        if (Physics.Raycast(sensorStart, transform.forward, out hit, sensorLength))
        {
            // Only objects with these tags or names count as blockers; any other hit clears the
            // flag, just as a miss does.
            if (hit.transform.tag == "Traffic" || hit.transform.tag == "Red" || hit.transform.tag == "Player" || hit.transform.tag == "Yellow" || hit.transform.name == "PYes" || hit.transform.name == "PYesYes")
            {
                Debug.DrawLine(sensorStart, hit.point, Color.blue);
                Stop1 = true;
            }
            else
            {
                Stop1 = false;
            }
        }
        else
        {
            Stop1 = false;
        }
        //right sideslide
        sensorStart += transform.right * frontSensorSideDist;
        if (Physics.Raycast(sensorStart, transform.forward, out hit, sensorLength))
        {
            if (hit.transform.tag == "Traffic" || hit.transform.tag == "Red" || hit.transform.tag == "Player" || hit.transform.tag == "Yellow" || hit.transform.name == "PYes" || hit.transform.name == "PYesYes")
            {
                Debug.DrawLine(sensorStart, hit.point, Color.blue);
                Stop2 = true;
            }
            else
            {
                Stop2 = false;
            }
        }
        else
        {
            Stop2 = false;
        }

        //right diagonal
        if (Physics.Raycast(sensorStart, frontLeft, out hit, sensorLength))
        {
            if (hit.transform.tag == "Traffic" || hit.transform.tag == "Red" || hit.transform.tag == "Player" || hit.transform.tag == "Yellow" || hit.transform.name == "PYes" || hit.transform.name == "PYesYes")
            {
                Debug.DrawLine(sensorStart, hit.point, Color.blue);
                Stop3 = true;
            }
            else
            {
                Stop3 = false;
            }
        }
        else
        {
            Stop3 = false;
        }

        //left
        sensorStart = transform.position;
        // Rebuilt from the pivot rather than shifted from the right-hand point, then moved
        // frontSensorSideDist to the left.
        sensorStart += transform.forward * frontSensorstartpoint;
        sensorStart.y += sensorPlace;
        sensorStart -= transform.right * frontSensorSideDist;

        if (Physics.Raycast(sensorStart, transform.forward, out hit, sensorLength))
        {
            if (hit.transform.tag == "Traffic" || hit.transform.tag == "Red" || hit.transform.tag == "Player" || hit.transform.tag == "Yellow" || hit.transform.name == "PYes" || hit.transform.name == "PYesYes")
            {
                Debug.DrawLine(sensorStart, hit.point, Color.blue);
                Stop4 = true;
            }
            else
            {
                Stop4 = false;
            }
        }
        else
        {
            Stop4 = false;
        }

        //left diagonal
        if (Physics.Raycast(sensorStart, frontRight, out hit, sensorLength))
        {
            // Uses frontRight, which leans left, from the same left-side start point.
            if (hit.transform.tag == "Traffic" || hit.transform.tag == "Red" || hit.transform.tag == "Player" || hit.transform.tag == "Yellow" || hit.transform.name == "PYes" || hit.transform.name == "PYesYes")
            {
                Debug.DrawLine(sensorStart, hit.point, Color.blue);
                Stop5 = true;
            }
            else
            {
                Stop5 = false;
            }
        }
        else
        {
            Stop5 = false;
        }
    }
    private void OnTriggerEnter(Collider col)
    {
        // The vehicle removes itself only when DestroyMe is set and the trigger it enters is named
        // Destroyer.
        if (col.gameObject.name == "Destroyer" && DestroyMe)
        {
            Destroy(gameObject);
        }
    }
}
