/*
 * Text sizes declared from FontSize4 down, so FontSize4 is zero.
 */
namespace Paipa
{
    public enum ETextSize
    {
        FontSize4,
        FontSize3,
        FontSize2,
        FontSize1
    }
}
