/*
 * An empty component with no fields or methods; attaching it adds no behavior.
 */
using UnityEngine;
using P31Extensions;
using UnityEngine.UI;


public class SportsCarsProgress : MonoBehaviour
{
	
}
