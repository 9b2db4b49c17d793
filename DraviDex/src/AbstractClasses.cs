/*
 * Links traps by integer id. Each master adds itself to the static TrapMasters list in Awake. Each
 * slave, in Start, subscribes to the first master whose TrapMasterId equals its TrapSlaveId.
 * ExecuteTrap waits TriggerDelayTime seconds in a coroutine, then raises OnTrapTriggered, so every
 * subscribed slave runs ExecutrTrap. The lookup needs the masters' Awake to run before the slaves'
 * Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;


public abstract class AbstractTrapMaster : MonoBehaviour {

    public static List<AbstractTrapMaster> TrapMasters = new List<AbstractTrapMaster>();
    public float TriggerDelayTime;
    public int TrapMasterId = -1;

    public event TrapTrigger OnTrapTriggered;

    public void ExecuteTrap()
    {
        StartCoroutine(DelayedTrigger(TriggerDelayTime));
    }

    IEnumerator DelayedTrigger(float pDelay)
    {
        yield return new WaitForSeconds(pDelay);
        if (OnTrapTriggered != null)
        {
            OnTrapTriggered(TrapMasterId);
        }
    }

    public virtual void Awake()
    {
        TrapMasters.Add(this);

        LevelOperations.LevelChanging += (sender, args) =>
        {
            // A fresh list on level change keeps slaves that start later from binding to masters
            // of the previous level.
            TrapMasters = new List<AbstractTrapMaster>();
        };
    }
    
}

public abstract class AbstractTrapSlave : MonoBehaviour
{
    public int TrapSlaveId = -1;
    
	protected virtual void Start ()
	{
	    if (TrapSlaveId == -1)
	    {
	        return;
	    }

	    var master = AbstractTrapMaster.TrapMasters.FirstOrDefault(item => item.TrapMasterId == TrapSlaveId);
	    if (master != null)
	    {
	        master.OnTrapTriggered += MasterOnOnTrapTriggered;
	    }
	}

    private void MasterOnOnTrapTriggered(int pTrapId)
    {
        ExecutrTrap();
    }

    public abstract void ExecutrTrap();
}
