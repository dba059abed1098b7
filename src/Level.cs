/*
 * Holds a level number and its point threshold; LevelReached returns true just once, the first
 * time points reach the threshold, by latching LevelChanged.
 */
namespace Paipa {
    public class Level {
        public Level(int iLevel, int requiredPoints) { level = iLevel; RequiredPoints = requiredPoints; }
        public int level = 1;
        public int RequiredPoints = 0;
        public bool LevelChanged = false;
        public bool LevelReached(int curPoints) {

            if(!LevelChanged && RequiredPoints <= curPoints) {
                LevelChanged = true;
                return true;
            }

            return false;
        }
    }
}
