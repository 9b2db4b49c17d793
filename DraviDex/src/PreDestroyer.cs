/*
 * Declares a callback type that takes a single GameObject.
 */
using UnityEngine;

public delegate void PreDestoyer(GameObject pGameObject);
