/*
 * Starts a cloud sync of the data model on click, passing false and no callback.
 */
using UnityEngine;

public class ButtonSaveCloud : MonoBehaviour
{   
    public void OnClick()
    {
        DataModel.SyncWithCloud(false, null);
    }
}
