/*
 * Identifiers for game states; Invalid is zero, so a default EStates value names no playable
 * state.
 */
namespace Paipa
{
    public enum EStates
    {
        Invalid,
        Label,
        Intro,
        Singleplayer,
        MainMenu,
        HelpMenu,
        GameMenu,
        OptionsMenu,
        Scoreboard,
        ExitScreen,
        ConnectController,
        Credits,
        JoinIn,
        GameOver,
        SignedOut
    }
}
