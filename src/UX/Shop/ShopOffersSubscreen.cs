/*
 * Shop subscreen that adds nothing to the base class's empty default hooks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopOffersSubscreen : ShopSubscreenBase
{
    
}
