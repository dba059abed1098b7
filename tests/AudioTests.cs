/*
 * Plays one game run on fresh assembly copies and checks the audio categories: their default
 * volumes, their pause on the title until Start, the cues the main menu prints, and their pause
 * while the window is deactivated.
 */
using Microsoft.Xna.Framework.Audio;
using Paipa;
using Xunit;

namespace GameTests
{
    public class AudioTests
    {
        [Fact]
        public void CuesPlayVolumesReachCategoriesAndLosingFocusPausesThem()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                AudioCategory sfx = (AudioCategory)Drive.Audio("SfxCategory");
                AudioCategory ambient = (AudioCategory)Drive.Audio("AmbientCategory");
                Assert.Equal(0.5f, Drive.Volume(sfx));
                Assert.Equal(0.25f, Drive.Volume(ambient));

                // The title holds the sound; Start plays its cue and lets it go.
                run.Until(() => StateManager.GetState(EStates.Intro).InputStatus == EGameStateInputStatus.Active);
                // Both categories stay paused on the title even once it takes input; only Start
                // releases them.
                Assert.True(Drive.IsPaused(sfx) && Drive.IsPaused(ambient));
                run.Do("Start").Reach(EStates.MainMenu);
                Assert.Contains("cue menu_select", run.Output);
                Assert.False(Drive.IsPaused(sfx) || Drive.IsPaused(ambient));
                run.Do("DPadDown", "wait 0.3");
                Assert.EndsWith("cue menu_move_down\n", run.Output);

                // A one-second wait lets the deactivation reach both categories, while activation
                // takes effect within 0.1 s.
                run.Do("deactivate", "wait 1");
                Assert.True(Drive.IsPaused(sfx) && Drive.IsPaused(ambient));
                run.Do("activate", "wait 0.1");
                Assert.False(Drive.IsPaused(sfx) || Drive.IsPaused(ambient));
            }
            });
        }
    }
}
