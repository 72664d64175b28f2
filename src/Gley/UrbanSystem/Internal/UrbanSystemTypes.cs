/*
 * Declares shared urban-system types: blink commands that include hazard start and stop, a
 * destroyable contract, comparable heap items that track their heap index, and a binding from
 * pedestrian waypoints to an intersection.
 */
using System;

namespace Gley.UrbanSystem.Internal
{
    public enum BlinkType
    {
        None,
        Start,
        Stop,
        Left,
        Right,
        StartHazard,
        StopHazard,
    }

    public interface IDestroyable
    {
        void Assign();
        void OnDestroy();
    }

    public interface IHeapItem<T> : IComparable<T>
    {
        int HeapIndex { get; set; }
    }

    public interface IPedestrianWaypointsDataHandler
    {
        void SetIntersection(int[] pedestrianWaypointIndexes, IIntersection intersection);
    }
}
