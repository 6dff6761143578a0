/*
 * Holds one chat line's sender and text, both empty by default, and a mine flag that starts true.
 */
using System;
using UnityScript.Lang;

[Serializable]
public class ChatEntry
{
    public ChatEntry()
    {
        sender = string.Empty;
        text = string.Empty;
        mine = true;
    }

    public string sender;
    public string text;
    public bool mine;
}
