/*
 * Maps a pivot type and an index to a Pivot taken from either the driving descriptor's list or the
 * external descriptor's list.
 */
namespace Dalvovo.Application.PS.Services
{
    public class CameraPivotManager
    {
        private CameraPivotDescriptor _drivingCameraPivotDescriptor;
        private CameraPivotDescriptor _externalcameraPivotDescriptor;

        public CameraPivotManager(CameraPivotDescriptor drivingCameraPivotDescriptor, CameraPivotDescriptor externalcameraPivotDescriptor)
        {
            _drivingCameraPivotDescriptor = drivingCameraPivotDescriptor;
            _externalcameraPivotDescriptor = externalcameraPivotDescriptor;
        }

        internal Pivot GetPivot(ICameraService.CameraPivotType pivotType, int pivot)
        {
            switch(pivotType)
            {
                case ICameraService.CameraPivotType.DEFAULT:
                // DEFAULT and any unlisted enum value fall back to the driving list. The index is
                // used as given: EXTERNAL with 3 returns the fourth external entry, and an index
                // past the end makes the list indexer throw.
                default:
                    return _drivingCameraPivotDescriptor.pivots[pivot];
                case ICameraService.CameraPivotType.DRIVING:
                    return _drivingCameraPivotDescriptor.pivots[pivot];
                case ICameraService.CameraPivotType.EXTERNAL:
                    return _externalcameraPivotDescriptor.pivots[pivot];
            }
        }
    }
}
