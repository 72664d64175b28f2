/*
 * Declares a custom platform type and the vendor and product ids that identify its controllers.
 */
namespace Rewired.Demos.CustomPlatform
{
    public enum CustomPlatformType
    {
        MyPlatform,
    }

    public struct MyPlatformControllerIdentifier
    {
        public ushort vendorId;
        public ushort productId;
    }
}
