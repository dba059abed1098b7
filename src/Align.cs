/*
 * Placement values: Left, Center and Right set horizontal alignment, Top, Middle and Bottom
 * vertical.
 */
namespace Paipa
{
    public enum Align
    {
        Left,
        Center,
        Right,

        Top,
        Middle,
        Bottom
    }
}
