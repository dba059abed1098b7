/*
 * Two instancing choices; VFetchInstancing is zero and so the default.
 */
namespace Paipa
{
    public enum InstancingTechnique
    {
        VFetchInstancing,
        NoInstancing
    }
}
