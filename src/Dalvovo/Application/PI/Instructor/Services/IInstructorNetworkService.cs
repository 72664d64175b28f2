/*
 * Combines the instructor, PI and base service contracts and adds the instructor network sync
 * object.
 */
using Dalvovo.Application.Services;

namespace Dalvovo.Application.PI.Instructor.Services
{
    public interface IInstructorNetworkService : IInstructorService, IPIService, IService
    {
        InstructorNetworkSync InstructorNetworkSync { get; }
    }
}
