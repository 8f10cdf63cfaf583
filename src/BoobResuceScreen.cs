/*
 * Base behaviour for UI screens. On Start it anchors a UIWidget to the nearest UIRoot above it, so
 * the screen follows the root's size. The widget is this object's own, or else the one on its
 * first child. The ScreenSystem reference and screen id are kept for screen switching. The virtual
 * hooks do nothing here, except Close, which destroys the object.
 */
using UnityEngine;

public class BoobResuceScreen : MonoBehaviour 
{
    public ScreenSystem m_ScreenSystem;
    public ScreenSystem.ScreenId m_ScreenId;
    public bool m_ShowBannerAd = false;
    public BoobWorld m_BoobWorld = null;
	
    virtual public void OnEnable()
    {
    }

    virtual public void OnDisable()
    {

    }
    public void OnTouchStart(Gesture gesture)
    {

    }

    virtual public void Resume()
    {
    }



    virtual public void Start () 
	{
		if (gameObject != null)
		{
            UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);


            if (root != null)
			{
                UIWidget widget = null;
                // If this object has no widget, the first child must have one, because SetAnchor
                // below is called on the widget without a null check.
                if (GetComponent<UIWidget>() != null)
                    widget = GetComponent<UIWidget>();
                else
                    widget = gameObject.transform.GetChild(0).GetComponent<UIWidget>();

                widget.SetAnchor(root.transform);                
                // With OnEnable, anchors are recalculated each time the screen is activated rather
                // than every frame.
                widget.updateAnchors = UIRect.AnchorUpdate.OnEnable;

            }
            else
            {
                Debug.LogWarning("Root null");
            }
        }
    }

    public void SetScreenSystem(ScreenSystem ScreenSystem)
    {
        m_ScreenSystem = ScreenSystem;
    }

    // called from screen sys on switching
    virtual public void Close()
    { 
        NGUITools.Destroy(gameObject);        
    }

    // called from screen sys on switching
    virtual public void Open()
    {
    }

    // handles sys keys ...
    virtual public void HandleSystemKey(string key)
    {
    }
    virtual public void CheckTween(TweenAlpha tween)
    {
        // This only logs a warning; the tween is still left to play with no callback.
        if (tween.onFinished == null)
        {
            Debug.LogWarning("Tween Callback for " + this.name + " not set. Something will probalby break...");
        }
    }
}
