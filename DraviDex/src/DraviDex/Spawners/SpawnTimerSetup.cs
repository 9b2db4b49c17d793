/*
 * Serializable timing for cyclical spawners: the seconds before the first spawn, then the seconds
 * between spawns.
 */
using System;
using UnityEngine;

namespace DraviDex.Spawners
{
    [Serializable]
    public class SpawnTimerSetup
    {
        [SerializeField]
        public float InitDelay;
        [SerializeField]
        public float SpawnDelay;
    }
}
