/*
 * Registers the bus service as a singleton under its interfaces, and the serialized DatabusWriter,
 * instantiated from that prefab, as the singleton IDatabusWriter.
 */
using VContainer;
using VContainer.Unity;

namespace Dalvovo.Application.PS.Services
{
    public class DatabusInstaller : InstallerComponent
    {
        [UnityEngine.SerializeField] private DatabusWriter _databusWriter;
        
        public override void Install(IContainerBuilder builder)
        {
            builder.Register<DatabusService>(Lifetime.Singleton).AsImplementedInterfaces();
            builder.RegisterComponentInNewPrefab(_databusWriter, Lifetime.Singleton).As<IDatabusWriter>();
        }
    }
}
