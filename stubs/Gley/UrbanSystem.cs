// Stand-in for Gley.UrbanSystem.Internal.IVehicleLightsComponent and IIntersection (Gley urban
// system): the lights a traffic vehicle switches, and an intersection (no members used).
namespace Gley.UrbanSystem.Internal
{
    public interface IVehicleLightsComponent
    {
        void Initialize();
        void DeactivateLights();
        void SetBlinker(BlinkType blinkType);
        void SetBrakeLights(bool brake);
        void SetMainLights(bool mainLights);
        void SetReverseLights(bool reverse);
        void UpdateLights(float realtimeSinceStartup);
    }

    public interface IIntersection
    {
    }
}
