using Paipa;
using Xunit;

namespace GameTests
{
    public class SmokeTests
    {
        [Fact]
        public void First()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                Assert.Equal(EStates.MainMenu, run.State);
                run.Do("DPadDown", "wait 0.3", "A").Reach(EStates.HelpMenu);
            }
            });
        }

        [Fact]
        public void Second()
        {
            GameRun.Fresh(() => {
            using (GameRun run = new GameRun())
            {
                run.ToMainMenu();
                Assert.Equal(EStates.MainMenu, run.State);
                Assert.Contains("Buy The Game", run.Output);
            }
            });
        }
    }
}
