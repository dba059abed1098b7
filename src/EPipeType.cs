/*
 * Four pipe piece kinds, numbered 0 to 3 in declaration order.
 */
namespace Paipa
{
    public enum EPipeType
    {
        Pipe,
        Angle,
        LeftConnector,
        RightConnector
    }
}
