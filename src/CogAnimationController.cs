/*
 * Animates a currency pickup: it pauses briefly, drops slightly, then flies to the HUD icon for
 * its currency type and destroys itself on arrival. Three flags form a one-way phase sequence
 * advanced each frame by Update, using targets Start sets first.
 */
using UnityEngine;

public class CogAnimationController : MonoBehaviour
{
	private float timePassed;

	[SerializeField]
	private GameObject gatherPoint;

	private GameObject finalPoint;

	private bool canRotate;

	private bool canMoveTowardGatherPoint;

	private bool canMoveTowardsGear;

	private Vector3 moveDown;

	[SerializeField]
	private CurrencyAnimationType currencyAnimationType;

	private void Start()
	{
		timePassed = 0f;
		canMoveTowardGatherPoint = false;
		canMoveTowardsGear = false;
		canRotate = true;
		// Drop target is fixed 0.4 units below the spawn point, e.g. y 2.0 gives 1.6.
		moveDown = new Vector3(base.transform.position.x, base.transform.position.y - 0.4f, base.transform.position.z);
		// Without the HUD group there is no destination, so the object removes itself immediately.
		if (!GameObject.Find("Canvas/HUDGroup"))
		{
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (currencyAnimationType == CurrencyAnimationType.cog)
		{
			finalPoint = GameObject.Find("Canvas/HUDGroup/GearGroup/GearButton/GearImage");
		}
		else if (currencyAnimationType == CurrencyAnimationType.cash)
		{
			finalPoint = GameObject.Find("Canvas/HUDGroup/CashGroup/CashButton/CashImage");
		}
		else if (currencyAnimationType == CurrencyAnimationType.gold)
		{
			finalPoint = GameObject.Find("Canvas/HUDGroup/CoinGroup/CoinButton/CoinImage");
		}
	}

	private void Update()
	{
		timePassed += Time.deltaTime;
		if (canRotate)
		{
			if (timePassed > 0.3f && !canMoveTowardGatherPoint && !canMoveTowardsGear)
			{
				canRotate = false;
				canMoveTowardGatherPoint = true;
			}
		}
		else if (canMoveTowardGatherPoint)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, moveDown, 6f * Time.deltaTime);
			// Exact equality holds because MoveTowards returns the target itself once within one
			// step.
			if (base.transform.position == moveDown)
			{
				canMoveTowardGatherPoint = false;
				canMoveTowardsGear = true;
			}
		}
		else if (canMoveTowardsGear)
		{
			base.transform.position = Vector3.MoveTowards(base.transform.position, finalPoint.transform.position, 4f * Time.deltaTime);
			if (base.transform.position == finalPoint.transform.position)
			{
				canMoveTowardsGear = false;
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
		// Lifetime cap: destroyed after 3 seconds in any phase, even mid-flight.
		if (timePassed >= 3f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
