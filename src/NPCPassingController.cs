/*
 * Moves an object at constant speed along world X or Z and, on passing limit, pulls it back by
 * limit minus start, so it loops between the two points.
 */
using UnityEngine;

public class NPCPassingController : MonoBehaviour 
{
    public enum Axis 
    {
        X,
        Z
    };

    // Use this for initialization
	void Start () 
    {
        // Example: start -50 and limit 50 give offset 100, so x 50.5 wraps to -49.5.
        offset = limit - start;
	}
	
	// Update is called once per frame
	void FixedUpdate () 
    {            
        auxPosition = transform.position;
        if (movementAxis == Axis.X)
        {
            auxPosition.x += speed * Time.deltaTime;

            // The sign of speed sets the direction, so limit must lie on the far side of start in
            // that direction.
            if (speed > 0.0f && auxPosition.x > limit || speed < 0.0f && auxPosition.x < limit)
            {
                auxPosition.x -= offset;
            }
        }
        else if (movementAxis == Axis.Z)
        {
            auxPosition.z += speed * Time.deltaTime;

            if (speed > 0.0f && auxPosition.z > limit || speed < 0.0f && auxPosition.z < limit)
            {
                auxPosition.z -= offset;
            }
        }
        transform.position = auxPosition;  
	}

    public Axis movementAxis;
    public float speed;
    public float start;
    public float limit;

    private Vector3 auxPosition;
    private float offset;
}
