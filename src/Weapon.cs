/*
 * Declares the Weapon enum, with its values set explicitly to 0 and 8.
 */
using UnityEngine;

public enum Weapon
{
    UNARMED=0,
    RELAX = 8
}
