// Stand-in for UnityEngine.Rigidbody (Unity engine): the body's velocities, as set by whoever
// moves it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        /// <summary>World velocity, metres per second.</summary>
        public Vector3 velocity { get; set; }

        /// <summary>World angular velocity, radians per second.</summary>
        public Vector3 angularVelocity { get; set; }
    }
}
