/*
 * Unlocks the adopt-cat achievement through the given manager once the cat data reports an adopted
 * cat.
 */
using TalviNex.Cat;

namespace TalviNex.StatsAndAchievement
{
    public class AdoptCatAchievementUnlocker : IAchievementsUnlocker
    {
        public void Unlock(StatsAndAchievementManager manager)
        {
            if (CatDataManager.HasAdoptedCat)
            {
                manager.UnlockAchievement("ACH_ADOPT_CAT");
            }
        }
    }
}
