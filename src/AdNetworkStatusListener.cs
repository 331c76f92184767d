using System;
using UnityEngine;

/// <summary>
/// Base of the network listeners AdManager makes: each turns its network's callbacks into these two
/// events, which the network's show state subscribes to while it waits.
/// </summary>
public class AdNetworkStatusListener : MonoBehaviour
{
    public event Action OnAdFilled;
    public event Action OnAdFillFailed;

    protected void AdFilled()
    {
        if (OnAdFilled != null)
            OnAdFilled();
    }

    protected void AdFillFailed()
    {
        if (OnAdFillFailed != null)
            OnAdFillFailed();
    }
}
