/*
 * Non-player variant that adds nothing, so attacks happen only when other code calls SetAttack.
 */
using UnityEngine;

public class NPCActionScript : BaseActionScript
{
}
