/*
 * Moves a single tutorial arrow sprite to one of several preset child transforms. SetTutorialArrow
 * casts the location to an index into arrowLocations and activates every child under this object.
 * It waits a frame, then moves the arrow to that marker's position and shows it. Off hides the
 * children and the arrow instead. Awake publishes the instance through the static
 * guiTutorialArrow.
 */
using System;
using UnityEngine;

[Serializable]
public class GUITutorialArrow : MonoBehaviour
{    
    public UISprite arrowSprite;
    public Transform[] arrowLocations;
    
    [NonSerialized]
    [HideInInspector]
    public static GUITutorialArrow guiTutorialArrow;

    #region Awake
    public virtual void Awake()
    {
        guiTutorialArrow = this;
    }
    #endregion
    #region Initialize
    public virtual System.Collections.IEnumerator Initialize()
    {
        EnableArrow(false);
        yield return null;
        // Initialize waits three frames before hiding the other children.
        yield return null;
        yield return null;
        StartCoroutine(EnableLocations(false));
    }
    #endregion
    #region Set Tutorial Arrow
    public virtual System.Collections.IEnumerator SetTutorialArrow(TutorialArrowLocation location)
    {
        if(location==TutorialArrowLocation.Off)
        {
            StartCoroutine(EnableLocations(false));
            EnableArrow(false);
        }
        else
        {
            int i = (int)location;
            yield return StartCoroutine(EnableLocations(true));
            yield return null;
            
            SetTutorialArrow(arrowLocations[i].position);
            EnableArrow(true);
        }
    }
    #endregion
    #region Set Tutorial Arrow
    public virtual void SetTutorialArrow(Vector3 location)
    {
        arrowSprite.transform.position = location;
    }
    #endregion
    #region Enable Arrow
    public virtual void EnableArrow(bool on)
    {
        arrowSprite.active=on;
    }
    #endregion
    #region EnableLocations
    public virtual System.Collections.IEnumerator EnableLocations(bool on)
    {
        // Passing true includes inactive children, so those hidden by an earlier call are found
        // again. The root and the arrow sprite are skipped, so the arrow's visibility stays under
        // EnableArrow.
        Component[] transforms = GetComponentsInChildren(typeof(Transform), true);
        for(int i=0;i<transforms.Length;i++)
        {
            if(transforms[i] == transform || transforms[i] == arrowSprite.transform)
                continue;
            transforms[i].gameObject.active=on;
        }
        yield break;
    }
    #endregion
}
