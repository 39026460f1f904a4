/*
 * On Awake, adds every state and popup GameObject to RootApp in array order; if RootApp.Instance
 * is null, nothing is registered.
 */
using UnityEngine;

public class StateManager : MonoBehaviour
{
    public GameObject[] statesGO;
    public GameObject[] popupStatesGO;

    private void Awake(){

        if(RootApp.Instance!=null){
            for (int i = 0; i < this.statesGO.Length; i++){
                RootApp.Instance.AddStateGO(this.statesGO[i]);
            }

            for (int i = 0; i < this.popupStatesGO.Length; i++){
                RootApp.Instance.AddPopupStateGO(this.popupStatesGO[i]);
            }
        }
  }
}
