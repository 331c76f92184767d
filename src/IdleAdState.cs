/*
 * Resting state with no placement; the machine starts here and returns here.
 */
using UnityEngine;
using Engine;

public class IdleAdState : AdState
{
    public IdleAdState() : base(null, null)
    {
    }
}
