/*
 * Turns joystick readings into movement, look and attack input for the player, and publishes
 * Attacking changes through PropertyChanged. Each Update marks the player attacking while the
 * right stick is held, but the setter ignores writes while CanInput is false; input is turned on
 * at SecondRun and LevelStarting and off at player death or level end.
 */
using Ninject;
using System;
using DraviDex;
using DraviDex.Controls;
using System.ComponentModel;
using BRARIMEX.Reactive;
using UNinja;


public class PlayerInput : BaseComponent, INotifyPropertyChanged, IPlayerInput
{

    bool CanInput = false;
    public event PropertyChangedEventHandler PropertyChanged = delegate { };


    public PlayerInput()
    {
        PropertyChanged += delegate { };
        // Binds the Attacking value to OnPropertyChanged with false as its starting value.
        mAttacking = ReactiveField.Create<PlayerInput, bool>( this, () => Attacking, OnPropertyChanged, false );
    }

    public override void SecondRun()
    {
        base.SecondRun();
        
        LevelEvents.OnLevelPreLost += LevelEventsOnOnLevelEnd;
        LevelEvents.OnLevelPreWon += LevelEventsOnOnLevelEnd;
        LevelEvents.OnLevelAborted += LevelEventsOnOnLevelEnd;
        GameEvents.OnPlayerDeath += GameEventsOnOnPlayerDeath;
        LevelEvents.LevelStarting += LevelEventsOnLevelStarting;
        CanInput = true;
    }

    private void LevelEventsOnLevelStarting ( object sender, EventArgs eventArgs )
    {
        CanInput = true;
    }

    private void GameEventsOnOnPlayerDeath ( CharacterStatInteraction pcharacterstatinteraction )
    {
        // Attacking is cleared before CanInput goes false, since the setter ignores writes
        // afterwards and the flag would otherwise stay true.
        Attacking = false;
        CanInput = false;
    }
    private void LevelEventsOnOnLevelEnd ( object sender , EventArgs e )
    {
        Attacking = false;
        CanInput = false;
    }


    private void OnPropertyChanged( string propertyName )
    {
        if ( this.PropertyChanged != null )
        {
            this.PropertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }

    public IJoystickControl JoystickControl { get; set; }
    /// <summary>
    /// While attacking, the player looks where the right stick points; otherwise it looks along its
    /// movement direction.
    /// </summary>
    public UnityEngine.Vector2 LookVector  { get { return this.Attacking ? JoystickControl.RightStick : MovementVector; } }
    public UnityEngine.Vector2 MovementVector  
    { 
        get 
        {
            return JoystickControl.LeftStick.normalized;
        } 
    }

    private readonly ReactiveField<bool> mAttacking;
    public bool Attacking { 
        get
        {
            return mAttacking;
        } 
        set
        {
            if (CanInput)
            {
                mAttacking.Set( value );
            }
        }
    }

    public void Awake()
    {
        this.JoystickControl = UKernel.Locator.Get<IJoystickControl>();
    }

    public override void Update()
    {
        base.Update();

        // 0.001 acts as a dead zone for a stick at rest.
        Attacking = this.JoystickControl.RightStick.magnitude > 0.001f;
    }


}
