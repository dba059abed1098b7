/*
 * Directional input values, clockwise from Up at zero; None is -1.
 */
namespace Paipa
{
    public enum EDirection
    {
        None = -1,
        Up,
        Right,
        Down,
        Left
    }
}
