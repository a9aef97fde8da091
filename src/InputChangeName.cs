/*
 * Prefills the input with the player name and saves submitted text back as the new name.
 */
using UnityEngine;

public class InputChangeName : MonoBehaviour {
	public UIInput input;
	
	void Start()
	{
		input.value = DataModel.PlayerInfo.PlayerName;
	}
	
	public void SubmitFinished(string value)
	{
		DataModel.PlayerInfo.PlayerName = value;
	}
}
