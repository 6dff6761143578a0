/*
 * One lobby roster row. SetModule fills the name, the name color and three textures. Wipe empties
 * the name and the textures but leaves the name color unchanged.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class GUILobbyRosterModule : MonoBehaviour
{
	public UILabel nameText;
    public UITexture portrait;
    public UITexture gun;
    public UITexture skill;
    #region Set Module
    public virtual void SetModule(string _name, Color _color, Texture _portrait, Texture _gun, Texture _skill)
    {
        nameText.text=_name;
        nameText.color=_color;
        portrait.mainTexture = _portrait;
        gun.mainTexture = _gun;
        skill.mainTexture =_skill;
    }
    #endregion
    #region Wipe
    public virtual void Wipe()
    {
        nameText.text=string.Empty;
        portrait.mainTexture=null;
        gun.mainTexture=null;
        skill.mainTexture=null;
    }
    #endregion
}
