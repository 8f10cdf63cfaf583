/*
 * Pairs a boost definition with an unlocked flag.
 */
using UnityEngine;

public class BoostStatus
{
    public bool bUnlocked;

    public BoobRescueItem.BoostDefinition m_BoostDefinition;
}
