// Stand-in for iTween (Pixelplacement): Hash, and ShakePosition as a no-op (nothing is drawn to shake).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// Pairs of name and value to a Hashtable.
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// A shake ends where it started, so the target's position is left as it is.
    public static void ShakePosition(GameObject target, Hashtable args) { }
}
