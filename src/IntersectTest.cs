/*
 * A debug component that, every frame, logs the XZ rectangle of the vehicle's BoxCollider and
 * whether the circle overlaps it, using MyMath.CircleRectangleIntersectTest. Reparenting is used
 * to express the circle in the vehicle's unrotated frame, and the circle's pose is restored
 * afterwards.
 */
using UnityEngine;

public class intersectTest : MonoBehaviour {

    public Transform vehicle;
    public Transform circle;
    public Transform rectangle;

    Vector3 savedCirclePosition;
    Quaternion savedCircleRotation;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        savedCirclePosition = circle.position;
        savedCircleRotation = circle.rotation;

        BoxCollider collider = vehicle.GetComponent<BoxCollider>();
        rectangle.parent = vehicle;
        rectangle.localPosition = Vector3.zero + collider.center;
        rectangle.localRotation = Quaternion.identity;
        rectangle.parent = null;

        // The circle is parented to the rectangle, which sits at the collider centre with the
        // vehicle's rotation. Setting the rectangle's rotation to identity then swings the circle
        // around that centre so the box can be tested as an axis-aligned Rect.
        circle.parent = rectangle;
        rectangle.rotation = Quaternion.identity;

        Rect vehicleRect = new Rect(rectangle.position.x - collider.size.x / 2.0f, rectangle.position.z - collider.size.z / 2.0f, collider.size.x, collider.size.z);
        Debug.Log(vehicleRect);
        // The radius is half the circle's local X scale. The Rect uses the collider's size without
        // the vehicle's scale.
        Debug.Log(MyMath.CircleRectangleIntersectTest(vehicleRect, new Vector2(circle.position.x, circle.position.z), circle.localScale.x / 2.0f));

        circle.parent = null;
        circle.position = savedCirclePosition;
        circle.rotation = savedCircleRotation;
    }
}
