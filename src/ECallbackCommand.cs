/*
 * Commands attached to menu items; OptionsMenu reads each item's ECommand to decide which
 * highlighted entry becomes ActiveItem.
 */
namespace Paipa
{
    public enum ECallbackCommand
    {
        MainMenu,
        Singleplayer,
        Options,
        Scoreboard,
        Dashboard,
        Help,
        SfxVolume,
        AmbientVolume,
        Resume,
        Back,
        Exit,
        UnlockGame,
        Credits,
        AbandonGame,
        ShowTutorial,
        UseVibration,
        ChangeStorage,
        ChangeController,
    }
}
