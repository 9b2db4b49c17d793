/*
 * Base for spawners tied to the level lifecycle. Awake hooks the LevelStarting and OnLevelAborted
 * events to two virtual handlers, empty here, that subclasses override, and OnDestroy unhooks
 * them. Subclasses that override Awake or OnDestroy must call the base.
 */
namespace DraviDex.Spawners
{
    public class SubscribedSpawner : BaseSpawner
    {
        public virtual void Awake()
        {
            LevelEvents.LevelStarting += StaticLevelInteractionsLevelStarting;
            LevelEvents.OnLevelAborted += StaticLevelInteractionsOnOnLevelFinish;
        }

        public virtual void OnDestroy()
        {
            LevelEvents.LevelStarting -= StaticLevelInteractionsLevelStarting;
            LevelEvents.OnLevelAborted -= StaticLevelInteractionsOnOnLevelFinish;
        }

        protected virtual void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
        }

        protected virtual void StaticLevelInteractionsLevelStarting(object sender, System.EventArgs eventArgs)
        {
        }
    }
}
