/*
 * Adds nothing to BaseMenu; the mystery box menu uses inherited behaviour unchanged.
 */
using UnityEngine;

public class MysteryBoxMenuController : BaseMenu {

}
