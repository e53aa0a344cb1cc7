/*
 * Holds the category name that groups custom web part properties.
 */
namespace Peldadex.UI.FormManager.Util
{
    public static class Constants
    {
        public const string CUSTOM_PROPERTY = "Custom Property Group";
    }
}
