/*
 * Describes how a ground surface affects vehicles: grip, drag, effect components, surface category
 * and free-form custom data.
 */
using System;
using UnityEngine.Serialization;

namespace VehiclePhysics
    {

[Serializable]
public class GroundMaterial
{
	public float                   grip = 1.0f;
	/// <summary>
	/// Keeps values serialized under the old field name physicMaterial.
	/// </summary>
	[FormerlySerializedAs("physicMaterial")] public UnityEngine.PhysicsMaterial physicsMaterial;
	public float                   drag;
	public VPGroundMarksRenderer   marksRenderer;
	public VPGroundParticleEmitter particleEmitter;
	public VPGroundRumbleEffect    rumbleEffect;
	public SurfaceType             surfaceType;
    public object                   customData;


    public enum SurfaceType
	{
		Hard,
		Soft,
		Neutral
	}

}
}
