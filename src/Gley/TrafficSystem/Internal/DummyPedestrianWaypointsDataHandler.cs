/*
 * Implements the pedestrian waypoint handler with a SetIntersection that ignores its arguments and
 * does nothing.
 */
using Gley.UrbanSystem.Internal;

namespace Gley.TrafficSystem.Internal
{
    public class DummyPedestrianWaypointsDataHandler : IPedestrianWaypointsDataHandler
    {
        public void SetIntersection(int[] pedestrianWaypointIndexes, IIntersection intersection)
        {
            // noop
        }
    }
}
