/*
 * Adds nothing to StoreKeeper and behaves exactly like it.
 */
using UnityEngine;

public class HouseNpc : StoreKeeper 
{
}
