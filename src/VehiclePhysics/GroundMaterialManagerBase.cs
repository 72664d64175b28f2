namespace VehiclePhysics
    {

// Common functionality that must be provided by the different managers.
// The MonoBehaviours will inherit from GroundMaterialManagerBase and the VehicleBase
// script will be able to access it.

public abstract class GroundMaterialManagerBase : UnityEngine.MonoBehaviour
{
	public abstract GroundMaterial GetGroundMaterial(VehicleBase vehicle, GroundMaterialHit groundHit);

	/// <summary>
	/// A new lookup happens only when the physics material changes. Hits with the same physics
	/// material reuse the cached groundMaterial.
	/// </summary>
	public virtual void GetGroundMaterialCached(VehicleBase vehicle, GroundMaterialHit groundHit, ref GroundMaterialHit cachedGroundHit, ref GroundMaterial groundMaterial)
	{
		if (groundHit.physicsMaterial != cachedGroundHit.physicsMaterial)
		{
			// The whole hit is cached, but it is compared only by its physics material.
			cachedGroundHit = groundHit;
			groundMaterial = GetGroundMaterial(vehicle, groundHit);
		}
	}
}
}
