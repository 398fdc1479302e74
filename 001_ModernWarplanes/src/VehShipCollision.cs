/*
 * Handles a ship part's trigger contacts: when the global player's ship touches something outside
 * its own hierarchy, the ship takes damage scaled by its maximum health and its speeds. Start, and
 * IgnoreSelfCollisions when it is called, stop this object's collider from colliding with the
 * VehShip's own collider. ShipCollide raycasts forward from the root, sets VehShip._orient from
 * the hit surface's normal, damages the ship and parents an impact effect to it.
 */
using UnityEngine;




public class VehShipCollision : MonoBehaviour
{
	public VehShip VehShip;
	public Transform Root { get { return transform.root; } }

	public void IgnoreSelfCollisions()
	{
		if (VehShip != null)
		{
			Physics.IgnoreCollision (SafeGetComponent.GetComponentSafe<Collider>(gameObject), SafeGetComponent.GetComponentSafe<Collider>(VehShip));
		}
	}

	void Start()
	{
		if (VehShip != null)
		{
			Physics.IgnoreCollision (SafeGetComponent.GetComponentSafe<Collider>(gameObject), SafeGetComponent.GetComponentSafe<Collider>(VehShip));
		}
	}

    void OnTriggerEnter(Collider other)
    {
		// Only the global player's ship reacts, and not while it is landing or while
		// _vehicleSearchCollider is off.
		if (VehShip._isGlobalPlayer == false)
		{
			return;
		}
        if (VehShip.GetLanding())
        {
            return;
        }
		if (VehShip._vehicleSearchCollider == false)
		{
			return;
		}
		// Colliders under the same root belong to this ship and are ignored.
		if (other.transform.root == transform.root)
		{
			return;
		}

		ShipCollide();
	}

	void ShipCollide()
	{
		Ray ray = new Ray(Root.position, Root.forward);
		RaycastHit hit = new RaycastHit ();

		// If no surface lies straight ahead of the root, the contact does no damage and spawns no
		// effect.
		if (!Physics.Raycast (ray, out hit))
		{
			return;
		}

		VehShip._orient.x = Quaternion.FromToRotation (Vector3.up, hit.normal).x - 90.0f;
		VehShip._orient.y = Quaternion.FromToRotation (Vector3.up, hit.normal).y;
		VehShip._orient.z = Quaternion.FromToRotation (Vector3.up, hit.normal).z;

		float strf = 1;
		if (strf > 0)
		{
			// strf is 1, so the damage always applies: health max 100, _forwardSpeed 40 and
			// _forsageSpeed 20 give 100 * (20 + 10) / 2 = 1500, dealt to this same ship.
			float force = VehShip._fireable.GetHealthMax() * (VehShip._forwardSpeed / 2 + VehShip._forsageSpeed / 2) / 2 * strf;
			
			VehShip.NetworkDamageHim(VehShip.gameObject, force, "KAMIKADZE STRIKE");
		}

		if (VehShip.EffectImpact == null) 
		{
			return;
		}
		GameObject impact = Instantiate(VehShip.EffectImpact, transform.position, transform.rotation);

		if (impact != null) {
			// The effect is parented to the ship so that it moves with it.
			impact.transform.parent = VehShip.gameObject.transform;
		}
	}

    void OnTriggerExit(Collider me)
    {
        if (VehShip.GetLanding())
        {
            return;
        }
    }
}
