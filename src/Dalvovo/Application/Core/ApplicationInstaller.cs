/*
 * Registers the application-wide services in the VContainer builder. These are the PI and PS
 * lifetime-scope prefabs assigned in the inspector, the orchestrator and the flow, error, product
 * and application managers as entry points, and the configuration manager as a plain singleton.
 * ApplicationManager later receives both scope prefabs and the flow registry from these
 * registrations.
 */
using Dalvovo.Application.Core.Orchestrator;
using Dalvovo.Application.Managers.Errors;
using Dalvovo.Application.Managers.Logger;
using Dalvovo.Application.PI.Core;
using Dalvovo.Application.Managers.Product;
using Dalvovo.Application.PS.Core;
using VContainer;
using VContainer.Unity;
using UnityEngine;
using Dalvovo.Application.Managers.Flow;
using Dalvovo.Application.Configuration;

namespace Dalvovo.Application.Core
{
    public class ApplicationInstaller : InstallerComponent
    {
        [SerializeField]
        private PILifetimeScope _piLifetimeScope = null;
        [SerializeField]
        private PSLifetimeScope _psLifetimeScope = null;
        
        public override void Install(IContainerBuilder builder)
        {   
            var logger = new BuildLogger();
            
            // Registered as instances so ApplicationManager can take both prefabs in its
            // constructor and instantiate the one that matches the profile mode.
            builder.RegisterInstance(_piLifetimeScope)
                .As<PILifetimeScope>();
            
            builder.RegisterInstance(_psLifetimeScope)
                .As<PSLifetimeScope>();

            // The three ordered lists are matched to constructor parameters by name, so renaming
            // those parameters in ApplicationOrchestrator breaks resolution.
            builder.RegisterEntryPoint<ApplicationOrchestrator>()
                .As<IApplicationOrchestrator>()
                .WithParameter
                (
                    "preHookInitializationOrder", InitializationList.applicationPreHooksInitializationOrder
                )
                .WithParameter
                (
                    "postHookInitializationOrder", InitializationList.applicationPostHooksInitializationOrder
                )
                .WithParameter
                (
                    "initializationServiceOrder", InitializationList.applicationInitializationOrder
                );
            // One FlowManager registration serves both interfaces, and ApplicationManager depends
            // on it through IFlowRegistry.
            builder.RegisterEntryPoint<FlowManager>()
                .As<IFlowManager>()
                .As<IFlowRegistry>();

            builder.RegisterEntryPoint<ErrorManager>()
                .As<IErrorManager>();

            builder.RegisterEntryPoint<ProductManager>()
                .As<IProductManager>();

            builder.Register<ConfigurationManager>(Lifetime.Singleton)
                .As<IConfiguration>();
            
            builder.RegisterEntryPoint<ApplicationManager>()
                .As<IApplicationManager>();
        }
    }
}
