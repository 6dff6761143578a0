/*
 * Shows one rebindable input key as a text label and a button, and lets the player rebind it.
 * AwakeRoutine and AssignValues both wait for the NetworkLevelLoad singleton to exist. They then
 * fill the label from keyBindingsStrings and the button text from the current binding. A click
 * clears the binding to KeyCode.None and stores this key's index in keyToChange. Update then polls
 * each frame until the binding reads back as something other than None, and restores the button's
 * normal look. When the box is idle and keyToChange already names its key, Update starts the same
 * capture itself.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUIControlBox : MonoBehaviour
{
    public InputKey inputKey;
    public UIButton button;
    public TweenScale buttonTweener;
    public UILabel buttonLabel;
    public UILabel label;
    /// <summary>
    /// True from ButtonClicked until Update reads a non-None binding for inputKey.
    /// </summary>
    private bool keyChanging;
    #region Awake
    public virtual void Awake()
    {
        StartCoroutine(AwakeRoutine());
    }
    #endregion
    #region Awake Routine
    public virtual System.Collections.IEnumerator AwakeRoutine()
    {
        while(!NetworkLevelLoad.networkLevelLoad)
            yield return null;
        
        label.text = NetworkLevelLoad.keyBindingsStrings[(int)inputKey];
        buttonLabel.text = string.Empty+NetworkLevelLoad.networkLevelLoad.GetKeyBinding(inputKey);
    }
    #endregion    
    #region OnEnable
    public virtual void OnEnable()
    {
        StartCoroutine(AssignValues(inputKey));
    }
    #endregion
    #region Assign Values
    public virtual System.Collections.IEnumerator AssignValues(InputKey _inputKey)
    {
        inputKey = _inputKey;
        while(!NetworkLevelLoad.networkLevelLoad)
            yield return null;
        
        label.text = NetworkLevelLoad.keyBindingsStrings[(int)_inputKey];
        buttonLabel.text = string.Empty+NetworkLevelLoad.networkLevelLoad.GetKeyBinding(_inputKey);
    }
    #endregion
    #region ButtonClicked
    public virtual void ButtonClicked()
    {
        keyChanging=true;
        buttonLabel.text = "???";
        buttonTweener.to=Vector3.one*1.2f;
        ((UIWidget)GetComponent(typeof(UIWidget))).color = Color.red;
        // Clearing to None is the state Update waits on, so any binding other than None ends the
        // capture.
        NetworkLevelLoad.networkLevelLoad.SetKeyBinding(inputKey,KeyCode.None);
        NetworkLevelLoad.networkLevelLoad.keyToChange = (int)inputKey;
    }
    #endregion
    #region Update
    public virtual void Update()
    {
        if(keyChanging)
        {
            KeyCode key = NetworkLevelLoad.networkLevelLoad.GetKeyBinding(inputKey);
            if(key!=KeyCode.None)
            {
                keyChanging=false;
                buttonLabel.text = string.Empty+key;
                ((UIWidget)GetComponent(typeof(UIWidget))).color = Color.white;
                buttonTweener.to=Vector3.one;
            }
        }
        else if(NetworkLevelLoad.networkLevelLoad && NetworkLevelLoad.networkLevelLoad.keyToChange==(int)inputKey)
            ButtonClicked();
    }
    #endregion
}
