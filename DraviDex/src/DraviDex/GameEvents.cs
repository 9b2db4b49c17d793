/*
 * Gathers player lifecycle events in one static place. Each add and remove is forwarded straight
 * onto a static event of CharacterStatInteraction or PlayerDeathCamera, so GameEvents keeps no
 * handler list of its own.
 */
namespace DraviDex
{
    using System;

    public class GameEvents
    {

		public static event PlayerRespawn OnPlayerRespawn
		{
			add { CharacterStatInteraction.OnPlayerRespawn += value;  }
			remove { CharacterStatInteraction.OnPlayerRespawn -= value; }
		}

    	public static event PlayerDeath OnPlayerDeath
	    {
			add { PlayerDeathCamera.OnPlayerDeath += value; }
			remove { PlayerDeathCamera.OnPlayerDeath -= value; }
	    }

    	/// <summary>
    	/// This subscribes to CharacterStatInteraction.OnPlayerDeath, while OnPlayerDeath above
    	/// uses PlayerDeathCamera's event, so they come from different sources.
    	/// </summary>
    	public static event PlayerDeath PlayerPreDeath
	    {
			add { CharacterStatInteraction.OnPlayerDeath += value; }
			remove { CharacterStatInteraction.OnPlayerDeath -= value; }
	    }

		public static event PlayerDeath OnPlayerDefeat
		{
			add { CharacterStatInteraction.OnPlayerDefeat += value; }
			remove { CharacterStatInteraction.OnPlayerDefeat -= value; }
		}

		public static event System.EventHandler OnPlayerResurrect
		{
			add { CharacterStatInteraction.OnPlayerResurrect += value; }
			remove { CharacterStatInteraction.OnPlayerResurrect -= value; }
		}
    }
}
