/*
 * Sends the Upsight "sale" content request and reports a fill at once, without waiting for a
 * result. NetworkName is null, so no adFilled stat is logged, and the placement name is stored as
 * AdManager.LastSalePlacement.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Engine;


public class ShowPlayhavenSaleState : ShowAdState
{
    public ShowPlayhavenSaleState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {     
        NetworkName = null;
    }

    public override void EnterState()
    {
        base.EnterState();
        
        Upsight.sendContentRequest("sale", true, true, null);
        
        AdFilled();
        AdStat("saleDialogRequsted",new Dictionary<string,object>{{"placement",Placement.Name}});
        AdManager.Instance.LastSalePlacement = Placement.Name;
    }
}
