/*
 * Declares a class whose constructor and static RequestReview method both have empty bodies.
 */
using UnityEngine;

public class NativeReviewRequest 
{
    public NativeReviewRequest() { }
    public static void RequestReview() { }
}
