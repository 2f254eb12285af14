// Stands in for Lorvolin360UnWarpWpfControl.IMAGE_TYPES, the picture kinds of the vendor's WPF 360-degree dewarp
// control. The library only names the type (EvVideo.DewarpImageType is always null), so it has no members here.
namespace Lorvolin360UnWarpWpfControl
{
    /// <summary>
    /// Dewarped picture kind.
    /// </summary>
    public enum IMAGE_TYPES
    {
    }
}
