/*
 * What a branded application tells the framework about itself: its product name and icon.
 */
namespace QUAREVIA.Framework.UI.BrandingContract
{
    public interface IBrandInfo
    {
        string ProductName { get; }

        object Icon { get; }
    }
}
