/*
 * Base type for per-scenery setting assets; GetSetting returns the instance itself.
 */
using Dalvovo.Application.Configuration;

namespace Dalvovo.Application.PS.Services
{
    public class ScenerySettings : ConfigurableSetting
    {
        public ScenerySettings GetSetting()
        {
            return this;
        }
    }
}
