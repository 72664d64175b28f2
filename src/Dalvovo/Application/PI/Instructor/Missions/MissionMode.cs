/*
 * Distinguishes a free practice mission from an exercise; FreePractice is the zero value.
 */
namespace Dalvovo.Application.PI.Instructor.Missions
{
    public enum MissionMode
    {
        FreePractice,
        Exercise,
    }
}
