/*
 * Holds a costume item's uid and type on the object it is attached to.
 */
using UnityEngine;

public class ClothingItemIdentifier : MonoBehaviour
{
   public int uid;
   public CostumeItemTypes type;
}
