/*
 * Forwards clicks to the EraSelectButton on the parent object, which is looked up on first use and
 * then cached.
 */
using UnityEngine;

public class EraSelectClickButton : MonoBehaviour {
	EraSelectButton _command;
	public EraSelectButton command{
		get {
			if(_command == null)
				_command = gameObject.transform.parent.gameObject.GetComponent<EraSelectButton>();
			return _command;	
		}
		set { _command = value;}
	}
	
	void OnClick(){
		command.Pressed();
	}	
}
