/*
 * One entry in the boost picker: Init stores a boost definition and shows its sprite. SetSelected
 * does nothing.
 */
using UnityEngine;

public class BoostSelectionButton : MonoBehaviour
{
    public BoobRescueItem.BoostDefinition m_BoostDefinition;

    public UISprite m_BoostImage;
    public UISprite m_BoostSelectionFrame;

    public void Init(BoobRescueItem.BoostDefinition boost)
    {
        m_BoostDefinition = boost;
        m_BoostImage.spriteName = m_BoostDefinition.sSpriteName;
    }

    public void SetSelected()
    {
    }
}
