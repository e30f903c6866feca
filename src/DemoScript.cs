/*
 * Unity component whose Start is empty, so it has no effect.
 */
using UnityEngine;

public class DemoScript : MonoBehaviour
{
    void Start()
    {
    }
}
