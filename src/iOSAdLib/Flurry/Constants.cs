/*
 * Holds the Flurry provider class name and its hook configuration key.
 */
namespace iOSAdLib.Flurry
{
    public static class Constants
    {
        public const string Class = "FlurryProvider";


        public const string Hook = "hook";
    }
}
