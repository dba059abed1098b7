/*
 * Whether a game state takes input; OptionsMenu switches it on Show and Hide.
 */
namespace Paipa
{
    public enum EGameStateInputStatus
    {
        Active,
        Inactive
    }
}
