/*
 * Registers the localization service as a singleton created from a new instance of the assigned
 * prefab, exposed through its implemented interfaces.
 */
using UnityEngine;
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.Services.Localization
{
    public class LocalizationServicesInstaller : InstallerComponent
    {
        [SerializeField] private LocalizationService _localizationService;

        public override void Install(IContainerBuilder builder)
        {
            builder.RegisterComponentInNewPrefab(_localizationService, Lifetime.Singleton).AsImplementedInterfaces();
        }
    }
}
