/*
 * Whether a game state is drawn; OptionsMenu switches it on Show and Hide.
 */
namespace Paipa
{
    public enum EGameStateRenderStatus
    {
        Visible,
        Hidden
    }
}
