/*
 * Lists the scenery names that strings are parsed into, with DEFAULT as fallback.
 */
namespace Dalvovo.Application.PS.Services
{
    public class SceneryParams
    {
        public enum TScenery
        {
            DEFAULT,
            TRAININGAREA_8X8,
            NAVACERRADA,
        }
    }
}
