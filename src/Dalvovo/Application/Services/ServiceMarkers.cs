namespace Dalvovo.Application.Services
{
    /// <summary>
    /// Each marker names the orchestrator that starts the services carrying it: the application
    /// scope's, the PS scope's, the host or client simulation's, the training manager's, the
    /// exercise editor's, or the PI instructor's.
    /// </summary>
    public interface IGlobalService : IService { }
    public interface ISimulationService : IService { }
    public interface IPSService : IService { }
    public interface ITMService : IService { }
    public interface ITrainingManagerEditorService : IService { }
    public interface IPIService : IService { }
    public interface IInstructorService : IService { }
}
