/*
 * A cyclical spawner that skips each round while the level already holds MaxBonusBoxesOnLevel or
 * more crate-role creatures.
 */
using BRARIMEX.Utility.NavMesh;
using UnityEngine;

namespace DraviDex.Spawners
{
    public class BonusBoxSpawner : CyclicalSpawner
    {
        public int MaxBonusBoxesOnLevel = 5;

        protected override bool SpawningStopped()
        {
            return CreatureRegistry.FindByRole(CreatureRole.Crate).Count >= MaxBonusBoxesOnLevel;
        }
    }
}
