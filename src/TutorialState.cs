/*
 * Shows the tutorial pages in inspector order, starting after a 5-second splash. The queue is
 * filled once in InitState, so pages used up are not refilled if the state is activated again. The
 * next button advances one page; after the last page it calls ViQuizFlurry.GameTest and moves to
 * the game scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialState : StateApp {
    public GameObject currentTutorialPage;
    public GameObject[] tutorialsPages;

    private Queue<GameObject> queueTutorialPages;

    public readonly static float timeInSplash = 5f; 
    
    public override void InitState()
    {
        this.queueTutorialPages = new Queue<GameObject>();
        for(int i = 0; i < tutorialsPages.Length; i++)
        {
            queueTutorialPages.Enqueue(tutorialsPages[i]);
        }
    }

    public override void Activate()
    {
        //el splash dura 5 segundos
        this.Invoke("NextTutorialPage", TutorialState.timeInSplash);
    }

    public override void Desactivate ()
	{
        base.Desactivate();
    }

    private void NextTutorialPage()
    {
        if(this.currentTutorialPage!=null)
        {
            this.currentTutorialPage.SetActive(false);
        }
        // Dequeue throws InvalidOperationException on an empty queue. OnNextButtonAction checks
        // Count first, but the timed call from Activate does not, so at least one page must exist.
        this.currentTutorialPage = queueTutorialPages.Dequeue();
        this.currentTutorialPage.SetActive(true);
    }

     public void OnNextButtonAction(){

        if(queueTutorialPages.Count>0){
            NextTutorialPage();
        }
        else
        {
            ViQuizFlurry.GameTest();
            rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_ANSWER_CORRECT, AppScenes.SCENE_GAME);
        }
    }
}
