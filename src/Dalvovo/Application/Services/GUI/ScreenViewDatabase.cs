/*
 * Asset that maps each ScreenEnum to its ScreenView; it is filled in the inspector and read by
 * NavigationModel.
 */
using UnityEngine;
using Dalvovo.Utils;

namespace Dalvovo.Application.Services.GUI
{
    [CreateAssetMenu(fileName = "ScreenViewDatabase", menuName = "Scriptable Objects/ScreenViewDatabase")]
    public class ScreenViewDatabase : ScriptableObject
    {
        [SerializeField]
        private SerializableDictionary<ScreenEnum, ScreenView> _screenViewsDatabase;

        public ScreenView GetScreenView(ScreenEnum screenEnum)
        {
            ScreenView screenView;

            if (_screenViewsDatabase.TryGetValue(screenEnum, out screenView))
            {
                return screenView;
            }
            else
            {
                // A missing key is logged and returns null instead of throwing, so callers receive
                // null.
                Debug.LogError($"ScreenViewDatabse doesn't contain {screenEnum}");
                return null;
            }
        }
    }
}
