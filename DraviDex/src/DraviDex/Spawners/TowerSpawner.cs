using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DraviDex.Spawners
{
    /// <summary>
    /// Spawns towers one at a time in ascending SpawnOrder after the level starts.
    /// </summary>
    public class TowerSpawner : FixedObjectSpawner
    {
        public static List<TowerSpawner> OrderList = new List<TowerSpawner>();
        public int SpawnOrder;

        protected override void StaticLevelInteractionsLevelStarting(object sender, System.EventArgs eventArgs)
        {
            StartCoroutine(SpawnInOrder());
        }

        IEnumerator SpawnInOrder()
        {
            OrderList.Add(this);
            // Waiting one frame lets every tower add itself to the list before any of them
            // compares.
            yield return new WaitForEndOfFrame();
            // Equal SpawnOrder values spawn in the same frame.
            while (OrderList.Min(item => item.SpawnOrder) < SpawnOrder)
            {
                yield return null;
            }
            OrderList.Remove(this);
            Spawn(SpawnObject, transform.position, transform.rotation);
        }

        protected override void StaticLevelInteractionsOnOnLevelFinish(object sender, System.EventArgs eventArgs)
        {
            // Clears the list on abort so the next level does not wait on towers from the last
            // one, and stops this tower's wait, which would otherwise read the empty list.
            StopAllCoroutines();
            OrderList=new List<TowerSpawner>();
        }

    }
}
