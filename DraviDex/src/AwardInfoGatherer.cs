/*
 * Tracks three per-level award flags: all perks collected, player lost no health, and tower lost
 * no health. A static constructor hooks LevelEvents so that LevelStarting resets the flags on the
 * instance registered in Awake, and OnLevelWon logs them. StartLevel and EndLevel set the flags to
 * true, and PerkMissed, PlayerLostHp and TowerLostHp clear them during play. The values live in
 * ReactiveField instances created by one ReactiveObject, and this class's PropertyChanged event
 * subscribes callers to that object's event.
 */
using Ninject;
using BRARIMEX.Reactive;
using UnityEngine;
using UNinja;
using System.ComponentModel;
using System.Linq;

public class AwardInfoGatherer : MonoBehaviour, INotifyPropertyChanged, IAwardInfoGatherer
{
    /// <summary>
    /// Set by Awake, and every static method here reads it, so an instance must have woken before
    /// LevelStarting or OnLevelWon fires.
    /// </summary>
    public static AwardInfoGatherer Instance;

    private readonly ReactiveObject mReactiveObject;
    private readonly ReactiveField<bool> mAllPerksCollected;
    private readonly ReactiveField<bool> mPlayerLostNoHp;
    private readonly ReactiveField<bool> mTowerLostNoHp;

    public AwardInfoGatherer()
    {
        mReactiveObject = new ReactiveObject();
        mAllPerksCollected = mReactiveObject.Bind(() => AllPerksAreCollected, false);
        mPlayerLostNoHp = mReactiveObject.Bind(() => PlayerLostNoHp, false);
        mTowerLostNoHp = mReactiveObject.Bind(() => TowerLostNoHp, false);
    }

    static AwardInfoGatherer()
    {
        LevelEvents.LevelStarting += LevelEventsOnLevelStarting;
        LevelEvents.OnLevelWon += LevelEventsOnOnLevelWon;
    }
    
    #region Public events
    /// <summary>
    /// Event that is fired when one elements value is changed
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
        add { mReactiveObject.PropertyChanged += value; }
        remove { mReactiveObject.PropertyChanged -= value; }
    }
    #endregion

    public static void StartLevel()
    {
        Instance.AllPerksAreCollected = true;
        Instance.PlayerLostNoHp = true;
        // Starts true only when the current level's persistent awards include a TowerLostNoHp
        // entry; otherwise it is false from the start. CurrentLevelInfo must already be set, which
        // ChangeLevel does.
        Instance.TowerLostNoHp = LevelOperations.CurrentLevelInfo.Value.PersistentLevelFinishAwards
            .Any(item => item.LevelAwardType == LevelAwardType.TowerLostNoHp);
    }

    public static void EndLevel()
    {
        Instance.AllPerksAreCollected = true;
        Instance.PlayerLostNoHp = true;
        Instance.TowerLostNoHp = true;
    }

    private static void LevelEventsOnLevelStarting(object sender, System.EventArgs eventArgs)
    {
        StartLevel();
    }

    private static void LevelEventsOnOnLevelWon(object sender, System.EventArgs eventArgs)
    {
        Debug.Log("All perks collected "+Instance.AllPerksAreCollected);
        Debug.Log("No hp Lost "+Instance.PlayerLostNoHp);
        Debug.Log("Tower lost no hp "+ Instance.TowerLostNoHp);
    }

    #region Properties

    public bool AllPerksAreCollected
    {
        get { return mAllPerksCollected; }
        private set { mAllPerksCollected.Set(value); }
    }

    public bool PlayerLostNoHp
    {
        get { return mPlayerLostNoHp; }
        set { mPlayerLostNoHp.Set(value); }
    }

    public bool TowerLostNoHp
    {
        get { return mTowerLostNoHp; }
        private set { mTowerLostNoHp.Set(value); }
    }
    #endregion
    #region MonoBehaviour voodoo
    public void Awake()
    {
        Instance = this;
    }

    public void PerkMissed()
    {
        AllPerksAreCollected = false;
    }

    public void PlayerLostHp()
    {
        PlayerLostNoHp = false;
    }

    public void TowerLostHp()
    {
        TowerLostNoHp = false;
    }
    #endregion
}
