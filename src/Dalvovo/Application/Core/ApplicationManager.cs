/*
 * Loads the application settings from an XML file under the data folder and turns their profile
 * text into a ProfileType. Once the application orchestrator is ready, it instantiates the PS or
 * PI lifetime-scope prefab as an object that survives scene loads. Any exception while reading or
 * parsing falls back to default settings and the NONE profile. If the orchestrator is not ready
 * yet, creating the scope waits for the flow registry's ready event.
 */
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Managers.Logger;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.PS.Core;
using Dalvovo.Utils;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using VContainer.Unity;

namespace Dalvovo.Application.Core
{
    public class ApplicationManager : IApplicationManager, IInitializable
    {
        private IFlowRegistry  _flowManager            = null;
        private PILifetimeScope _piLifetimeScope        = null;
        private PSLifetimeScope _psLifetimeScope        = null;

        private const string _PATH        = "/configuration/application/ApplicationInfo.xml";

        public ApplicationInfo Info                    { get; private set; }
        public ProfileType ProfileMode                  { get; private set; }

        public ApplicationManager(IFlowRegistry flowManager, PILifetimeScope piLifetimeScope, PSLifetimeScope psLifetimeScope)
        {
            _flowManager = flowManager;
            _piLifetimeScope = piLifetimeScope;
            _psLifetimeScope = psLifetimeScope;
        }

        public void Initialize()
        {
            try
            {
                // The path is the data folder followed by the fixed relative path: a data folder
                // of /Game/Data gives /Game/Data/configuration/application/ApplicationInfo.xml.
                Info = XMLUtils.ParseMessageFromFile<ApplicationInfo>(UnityEngine.Application.dataPath + _PATH); 

                ConfigureProfileMode();
            }
            catch (Exception e)
            {
                Debug.LogError("Failed to load configuration file: " + e.Message);
                Info = new ApplicationInfo();
                ProfileMode = ProfileType.NONE;
            }

            if (_flowManager.IsOrchestratorReady(typeof(ApplicationOrchestrator)))
            {
                CreateExtraLifetimeScope();
                return;
            }

            _flowManager.OnOrchestratorReady += OnGlobalOrchestratorLoadComplete;
        }

        private void OnGlobalOrchestratorLoadComplete(Type orchestratorType)
        {
            // Signals for other orchestrator types are ignored. Unsubscribing after the match
            // keeps a later signal from instantiating a second scope.
            if (orchestratorType != typeof(ApplicationOrchestrator))
                return;

            _flowManager.OnOrchestratorReady -= OnGlobalOrchestratorLoadComplete;
            
            CreateExtraLifetimeScope();
        }
        
        private void ConfigureProfileMode()
        {
            // Parsing ignores case, so "ps" or "Pi" are accepted, and the default text "NONE"
            // gives ProfileType.NONE.
            if (Enum.TryParse(Info.ProfileMode, true, out ProfileType mode))
            {
                ProfileMode = mode;
            }
            else
            {
                Debug.LogWarning($"Invalid SimulationType: {Info.ProfileMode}");
                ProfileMode = ProfileType.NONE;
            }
        }

        private void CreateExtraLifetimeScope()
        {
            // NONE, or any value other than PS and PI, creates no extra scope.
            switch (ProfileMode)
            {
                case ProfileType.PS:
                    UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(_psLifetimeScope));
                    break;
                case ProfileType.PI:
                    UnityEngine.Object.DontDestroyOnLoad(UnityEngine.Object.Instantiate(_piLifetimeScope));
                    break;
            }
        }
        
    }
}
