using UnityEngine;

/// <summary>
/// Upsight content about to display is a fill; a failed content request is a failure.
/// </summary>
public class PlayhavenStatusListener : AdNetworkStatusListener
{
    void Awake()
    {
        UpsightManager.contentWillDisplayEvent += placement => AdFilled();
        UpsightManager.contentRequestFailedEvent += (placement, error) => AdFillFailed();
    }
}
