/*
 * Shows or hides a transmission panel depending on whether LevelManager's current transmissionType
 * is in this panel's list. Awake normalizes the list. Each frame, Update activates every direct
 * child and copies the text, sender and portrait when the type matches; otherwise it deactivates
 * the children.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUITransmission : MonoBehaviour
{
    public TransmissionType[] transmissionTypes;
    public UILabel text;
    public UITexture portrait;
    public UILabel sender;
    
    #region Awake
    public virtual void Awake()
    {
        // An empty list becomes {Classic}. A None first entry becomes Classic, and later None
        // entries copy the first, so {None, X, None} becomes {Classic, X, Classic}.
        if(transmissionTypes.Length<=0)
            transmissionTypes = new TransmissionType[1]{TransmissionType.Classic};
        if(transmissionTypes[0]==TransmissionType.None)
            transmissionTypes[0]=TransmissionType.Classic;
        for(int i=0;i<transmissionTypes.Length;i++)
            if(transmissionTypes[i]==TransmissionType.None)
                transmissionTypes[i]=transmissionTypes[0];
    }
    #endregion
    #region Update
    public virtual void Update()
    {
        if(!LevelManager.levelManager)
            return;
        
        bool proper=false;
        foreach(TransmissionType type in transmissionTypes)
            if(LevelManager.levelManager.transmissionType == type)
                proper=true;
        
        if(proper)
        {
            foreach(Transform t in transform)
                t.gameObject.active=true;
            
            if(text!=null)
                text.text = LevelManager.levelManager.transmissionText;            
            if(sender!=null)
                sender.text = LevelManager.levelManager.transmissionSender;            
            if(portrait!=null)
                portrait.mainTexture = LevelManager.levelManager.transmissionPortrait;
        }
        else
            foreach(Transform t in transform)
                t.gameObject.active=false;
    }
    #endregion
}
