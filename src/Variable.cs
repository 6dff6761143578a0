/*
 * Holds a float that can be added to, multiplied or overwritten, and can be rounded after each
 * change. Each public Modify method checks for a NetworkView. If one exists, it sends the matching
 * RPC buffered to all peers, so every peer and any later joiner applies the same change. Without
 * one it applies the change locally.
 */
using System;

[Serializable]
public class Variable : UnityEngine.MonoBehaviour
{
    public float variable;
    public bool roundResult;

    public virtual void ModifyAdd(float value)
    {
        if (GetComponent<UnityEngine.NetworkView>())
            GetComponent<UnityEngine.NetworkView>().RPC("ModifyAddRPC", UnityEngine.RPCMode.AllBuffered, value);
        else
            ModifyAddRPC(value);
    }

    [UnityEngine.RPC]
    public virtual void ModifyAddRPC(float value)
    {
        variable += value;

        // Rounding follows each operation; e.g. 2.4 + 0.3 gives 2.7, which is stored as 3.
        // Mathf.Round sends halves to the even neighbour, so 2.5 becomes 2.
        if (roundResult)
            variable = UnityEngine.Mathf.Round(variable);
    }

    public virtual void ModifyMultiply(float value)
    {
        if (GetComponent<UnityEngine.NetworkView>())
            GetComponent<UnityEngine.NetworkView>().RPC("ModifyMultiplyRPC", UnityEngine.RPCMode.AllBuffered, value);
        else
            ModifyMultiplyRPC(value);
    }

    [UnityEngine.RPC]
    public virtual void ModifyMultiplyRPC(float value)
    {
        variable *= value;

        if (roundResult) variable = UnityEngine.Mathf.Round(variable);
    }

    public virtual void ModifySet(float value)
    {
        if (GetComponent<UnityEngine.NetworkView>())
            GetComponent<UnityEngine.NetworkView>().RPC("ModifySetRPC", UnityEngine.RPCMode.AllBuffered, value);
        else
            ModifySetRPC(value);
    }

    [UnityEngine.RPC]
    public virtual void ModifySetRPC(float value)
    {
        variable = value;

        if (roundResult)
            variable = UnityEngine.Mathf.Round(variable);
    }

    public virtual void Main() {}
}
