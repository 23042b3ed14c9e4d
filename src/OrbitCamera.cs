using UnityEngine;
using GameKit.Dependencies.Utilities;

public class OrbitCamera : MonoBehaviour
{
    //[SerializeField] or public tag means unity inspector can edit
    //[Range(1f, 360f)] changes the value into a slider with options min to max
    /*
     * [SerializeField] private >-> VARIABLES <-
     *  - distance = how wide the camera is from the object/target (right now expand and contract)
     *  - focus radius = ratio of where object is in relation to the focus point (can't go out of bounds)
     *  - rotation speed = how fast the camera rotates using face buttons or right click
     *  - bounds stuff for min and max rotation with the angles
     * 
     * 
     * >->VARIABLES<-<
     *  - orbitAngles = initial rotation of the camera
     * 
     */

    [SerializeField, Range(1f, 20f)] private float distance = 5f;
    [SerializeField, Min(0f)] private float focusRadius = 1f;
    [SerializeField, Range(1f, 360f)] private float rotationSpeed = 90f;
    [SerializeField, Range(-89f, 89f)] private float minVerticalAngle = -30f, maxVerticalAngle = 60f;

    Vector2 orbitAngles = new Vector2(45f, 0f);

    //Save reference to camera target
    private Transform focus;
    private Vector3 focusPoint;
    private bool IsRightClick;


    /*
     * Awake()
     *  - runs at the very beginning 
     *  - gets the focus from the FindWithTag() - Camera focus is an Empty game obj with a box collider containing the bounds for half the board (which ever is chosen)
     *  - gets the initial position of the focus point also using FindWithTag()
     *      - set `focusPoint` to the transform position of the found gameobj
     */
    private void Awake()
    {
        focus = GameObject.FindWithTag("FocusPoint").transform;
        focusPoint = focus.position;
        transform.localRotation = Quaternion.Euler(orbitAngles);
    }
    /*
     * Start()
     * - nothing here (TEMPORARY)
     */
    void Start()
    {
    }

    /*
     * Update()
     *  - tracks the right mouse button, zooms with the scroll wheel and moves the target with the movement axes
     */
    void Update()
    {
        if(Input.GetMouseButtonDown(1))
        {
            IsRightClick = true;
        }
        if(Input.GetMouseButtonUp(1))
        {
            IsRightClick = false;
        }
        if(Input.mouseScrollDelta.magnitude != 0)
        {
            distance = Mathf.Clamp(distance - Input.mouseScrollDelta.y * 0.1f, 1f, 20f);
        }
        if(Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
        {
            MoveTargetRelative(new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical")));
        }
    }

    /*
     * LateUpdate()
     *  - @ new to me but basically same as update (?)
     *  -           UPDATES
     *  - Update focus point stuff inside UpdateFocusPoint()
     *  - Manual rotation is for when player right clicks (for now)
     *  - NOTE: for first pass, changed this to only orbit when user right clicks- may want this to
     *      operate as default ??
     */
    private void LateUpdate()
    {
        UpdateFocusPoint();
        //if button or right click - only in right click??
        if(IsRightClick)
        {
            ManualRotation();
            ConstrainAngles();
        }
        //(!) The camera is anchored to its local rotation quaternion for orbit (aka down the z-axis of the quaternion)
        Quaternion lookRotation = Quaternion.Euler(orbitAngles);
        //first rotates the vector, then moves it (hence math)
        Vector3 lookDirection = lookRotation * Vector3.forward;

        //(?) Follow up on this later - the camera is moved forward on the center of sphere then offset backward dir * distance to focus point!
        //adding continuous movement support - do not clamp
        Vector3 lookPosition = focusPoint - lookDirection * distance;

        //Set the transformation to the new positions
        transform.SetPositionAndRotation(lookPosition, lookRotation);

    }

    /*
     * UpdateFocusPoint()
     *  
     * NOTES: - took this idea of focusRadius from the gears of war camera
     *          - it is the bounding box checking if we can keep the tagged board 
     *          object in the center of the board (in the play area)
     * 
     *          ** ANOTHER USEFUL METHOD/IDEA: this may help us to signifiy when a user may be playing on an illegal
     *              area or at least being cited why their area is illegal (UX)
     *              - the area of play is restricted with focusPoints to the main board at the start so no 
     *                  infinite x-axis right
     *              - this means we can clamp and block any illegal moves or prompt the player that the area 
     *                  they may be moving isn't valid
     *              
     */

    private void UpdateFocusPoint()
    {
        Vector3 focusTarget = focus.position;
        if(focusRadius > 0)
        {
            float distance = Vector3.Distance(focusTarget, focusPoint);
            //If we are too far from the target, clamp it to radius space 
            //clamping logic
            if (distance > focusRadius)
            {
                //to be more stable at framerate:
                //Sphere center: focusTarget
                //linearly interpolate based on distance and radius 
                focusPoint = Vector3.Lerp(focusTarget, focusPoint, focusRadius / distance);
            }
        }
        else
        {
            focusPoint = focusTarget;
        }
    }

    /*
     * ManualRotation()
     *  - Rotation done with mouse
     *      ** Note: we will need to prob. alter this when we switch (back) to movement support
     *  - Relative to mouse y and x axis (converted to quaternions)
     */
    private void ManualRotation()
    {
        Vector2 input = new Vector2(-Input.GetAxis("Mouse Y"), Input.GetAxis("Mouse X"));
        const float epsilon = 0.001f;
        if(input.x < -epsilon || input.x > epsilon || input.y < -epsilon || input.y > epsilon)
        {
            //(!) time.unscaledDeltaTime - should be used to get consistent rotation time regardless of timescale
            orbitAngles += rotationSpeed * Time.unscaledDeltaTime * input;
        }
        focus.transform.SetRotation(false, Quaternion.Euler(0, orbitAngles.y, 0));
    }

    public void MoveTargetRelative(Vector3 TargetRelativePosition)
    {
        float adjustedDir = 20;
        Vector3 adjusted = TargetRelativePosition * (1 / adjustedDir);
        Debug.Log(string.Format("Passed into function: {0}", adjusted));
        focus.Translate(adjusted, Space.Self);
        MoveTarget(focus.position);
    }

    //Discussion: note this move target with input actions?
    public void MoveTarget(Vector3 targetPoint)
    {
        float t = 1f;

        //linear interpolate focal point
        focusPoint = Vector3.Lerp(focusPoint, targetPoint, t);
    }

    /*
     * ConstrainAngles()
     *  - Sets the min and max values of rotation in terms of quaternion values for x and y
     */
    private void ConstrainAngles()
    {
        orbitAngles.x = Mathf.Clamp(orbitAngles.x, minVerticalAngle, maxVerticalAngle);

        if(orbitAngles.y < 0f)
        {
            orbitAngles.y += 360.0f;
        }
        else if(orbitAngles.y >= 360f)
        {
            orbitAngles.y -= 360.0f;
        }
    }

}
