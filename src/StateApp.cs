/*
 * Base for every app state: Awake caches RootApp.Instance before calling InitState, so overrides
 * can use rootApp; Desactivate hides the object.
 */
using UnityEngine;

public class StateApp : MonoBehaviour {

   protected RootApp rootApp;

	private void Awake ()
	{
        this.rootApp = RootApp.Instance;
        this.InitState();
	}

    public virtual void InitState(){}

    public virtual void Activate (){

    }
    public virtual void Desactivate ()
	{
        this.gameObject.SetActive(false);
    }
}
