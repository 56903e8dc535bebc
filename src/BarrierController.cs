/*
 * Adds nothing to Defence, so every hit goes to the base TakeDamage, which ignores it.
 */
using UnityEngine;

public class BarrierController : Defence
{

}
