/*
 * Runs a shared kill-streak combo in static reactive fields, so every instance reads and changes
 * the same Score, ScoreMultiply and KillStreak. When the owner kills a mob or crate, that victim's
 * ScoreForKill is added and the streak grows, which raises the multiplier (at most 5) and refills
 * the timer. Update drains the timer over MultiplyTime seconds. When it runs out, ClaimStreakScore
 * adds Score × ScoreMultiply to Scoreboard and resets everything.
 */
using System.ComponentModel;
using BRARIMEX.Reactive;
using BRARIMEX.Reactive.Extensions;
using UnityEngine;

public class KillingInteractions : BaseComponent
{
    private static readonly ReactiveObject Reactive;
    private static readonly ReactiveField<int> StreakField;
    private static readonly ReactiveField<int> ScoreField; 
    private static readonly ReactiveField<int> MultiplyField; 

    static KillingInteractions()
    {
        Reactive = new ReactiveObject();
        ScoreField = Reactive.Bind(() => Score, 0);
        MultiplyField = Reactive.Bind(() => ScoreMultiply, 0);
        StreakField = Reactive.Bind(() => KillStreak, 0);
        MultiplyTime = 4f;
    }

    public static INotifyPropertyChanged Notifier
    {
        get { return Reactive; }
    }

    public static int KillStreak
    {
        get { return StreakField; }
        set
        {
            // No multiplier step or claim happens when Set reports false.
            if (!StreakField.Set(value))
            {
                return;
            }
            // Any positive value is a step up; 0 or below banks the combo.
            if (value > 0)
            {
                MoveNextMultiplier();
            }
            else
            {
                ClaimStreakScore();
            }
        }
    }

    public static int Score
    {
        get { return ScoreField; }
        set { ScoreField.Set(value); }
    }

    public static int ScoreMultiply
    {
        get { return MultiplyField; }
        set { MultiplyField.Set(value); }
    }

    public static float MultiplyTimeRelative { get; private set; }

    public static float MultiplyTime { get; set; }

    public static void ClaimStreakScore()
    {
        // Example: three kills worth 10 points each give Score 30 and multiplier 3, so 90 is
        // banked. Score and ScoreMultiply are zeroed before KillStreak, so if the KillStreak
        // setter re-enters this method it banks 0.
        Scoreboard.IncrementScore(Score * ScoreMultiply);
        Score = 0;
        ScoreMultiply = 0;
        KillStreak = 0;
        MultiplyTimeRelative = 0;
    }

    public static void MoveNextMultiplier()
    {
        MultiplyTimeRelative = 1;
        ScoreMultiply = Mathf.Min(ScoreMultiply + 1, 5);
    }


    public override void Update()
    {
        base.Update();
        if (MultiplyTimeRelative > 0)
        {
            // The fraction drops by deltaTime / MultiplyTime each frame. With MultiplyTime 4 and a
            // 0.02 s frame, 1 becomes 0.995, so the combo lapses about 4 s after the last kill.
            MultiplyTimeRelative = (MultiplyTime*MultiplyTimeRelative - Time.deltaTime)/MultiplyTime;

            if (MultiplyTimeRelative <= 0)
            {
                ClaimStreakScore();
            }
        }
    }

    public override void SecondRun()
    {
        base.SecondRun();

        characterStatInteraction.OnKillCommitted += OnKillCommitted;
    }

    public void OnDisable()
    {
        characterStatInteraction.OnKillCommitted -= OnKillCommitted;
    }

    private void OnKillCommitted(CharacterStatInteraction pCharacterStatInteraction)
    {
        if (pCharacterStatInteraction.characterInfo.CreatureRole != CreatureRole.Mob
            && pCharacterStatInteraction.characterInfo.CreatureRole != CreatureRole.Crate)
        {
            return;
        }

        Score += pCharacterStatInteraction.characterInfo.ScoreForKill;
        KillStreak++;
    }
}
