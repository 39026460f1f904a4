using UnityEngine;
using Parse;

public class TestUserParse : MonoBehaviour {

	public User user;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.A))
		{
			// This makes no login call; it only subscribes to the login result events, and adds
			// the handlers again on each press.
			UserManager.onLoginFailEvent += Fail;
			UserManager.onLoginSuccessEvent += Success;
		}
	}

	private void Fail()
	{
		Debug.Log("Fail!!!");
	}

	private void Success(User user)
	{
		Debug.Log("Success!! " + user.Username);
	}
}
