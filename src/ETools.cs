/*
 * Tool choices, with None as the zero default meaning no tool.
 */
namespace Paipa
{
    public enum ETools
    {
        None,
        Wrench,
        Lube,
        Hammer,
        Cloth
    }
}
