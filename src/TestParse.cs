using UnityEngine;
using Parse;

public class TestParse : MonoBehaviour {

	public Team team;
	public string name = string.Empty;
	// Use this for initialization
	void Start () {
		team = new Team();
		team.name = "Equipo";
	}
	
	// Update is called once per frame
	void Update () {
	
		// Pressing A saves the team, named from the Inspector field when it is set, else "Equipo".
		if(Input.GetKeyDown(KeyCode.A))
		{
			if(name != string.Empty)
			{
				team.name = name;
			}
			team.Save();
		}
	}
}
