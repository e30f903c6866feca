/*
 * Spins a UI element clockwise about its Z axis at 200 degrees per second, scaled by frame time.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour 
{
    private RectTransform rectComponent;
    private float rotateSpeed = 200f;

	void Start ()
    {
        rectComponent = GetComponent<RectTransform>();
    }

    void Update()
    {
        rectComponent.Rotate(0f, 0f, -rotateSpeed * Time.deltaTime);
    }
}
