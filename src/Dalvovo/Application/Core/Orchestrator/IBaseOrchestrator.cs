/*
 * Declares the loading lifecycle an orchestrator reports through events: start, progress with a
 * message and a float, completion, failure with an error group and code, and finalization. It also
 * declares the hooks an orchestrator works with, which are initialized and shut down and report
 * readiness, or failure with a stack trace, by event.
 */
namespace Dalvovo.Application.Core.Orchestrator
{
    public delegate void LoadStart();
    public delegate void LoadProgress(string message, float progress);
    public delegate void LoadComplete();
    public delegate void LoadFailed(int errorGroup, int errorCode, string reason);
    public delegate void FinalizeComplete();

    public delegate void HookReady(IHook plugin);
    public delegate void HookFailed(int groupCode, int errorCode, string reason, string stackTrace);

    public interface IBaseOrchestrator
    {
        bool IsReady { get; }
        event LoadStart OnLoadStart;
        event LoadProgress OnLoadProgress;
        event LoadComplete OnLoadComplete;
        event LoadFailed OnLoadFailed;
        event FinalizeComplete OnFinalizeComplete;
    }

    public interface IHook
    {
        string HookName { get; }
        event HookReady OnReady;
        event HookFailed OnFailed;
        void Initialize();
        void Shutdown();
    }
}
