/*
 * Lists the traffic system's value sets: give-way kinds, obstacle kinds, road sides, light colours
 * with two yellow phases, and vehicle types, which hold only Car. The intersection kinds sit in
 * the Internal namespace.
 */
namespace Gley.TrafficSystem
{
    public enum GiveWayType
    {
        None,
        Standard,
        Zipper,
        Complex,
        Intersection,
    }

    public enum ObstacleTypes
    {
        Other,
        Player,
        TrafficVehicle,
        DynamicObject,
        StaticObject,
        Road,
    }

    public enum RoadSide
    {
        Any,
        Right,
        Left,
    }

    public enum TrafficLightsColor
    {
        Red,
        YellowRed,
        YellowGreen,
        Green,
    }

    public enum VehicleTypes
    {
        Car,
    }
}

namespace Gley.TrafficSystem.Internal
{
    public enum IntersectionType
    {
        TrafficLights,
        Priority,
        LightsCrossing,
        PriorityCrossing,
    }
}
