/**
 *  Estado que muestra una pregunta de respuesta correcta/incorrecta.
 * */

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the first question of a game. Three buttons get one correct and two wrong answers in random
/// order, and a clock runs against AppGameValues.TIME_QUESTION_TYPE_01. After an answer or a
/// timeout, the state switches to GAME_IMAGE_CORRECT.
/// </summary>
public class GameAnswerCorrectState : StateApp
{
	#region	Constants
	/// <summary>
	/// Sprite names for the topic icon. Activate picks one by matching
	/// QuestionManager.TopicSelected against the Question.TOPIC value with the same number.
	/// </summary>
	public static readonly string NAME_ICON_TOPIC_01 = "icon_apasionate";
	public static readonly string NAME_ICON_TOPIC_02 = "icon_en_compania";
	public static readonly string NAME_ICON_TOPIC_03 = "icon_que_tomas";
	public static readonly string NAME_ICON_TOPIC_04 = "icon_en_forma";
	public static readonly string NAME_ICON_TOPIC_05 = "icon_resetea";
	public static readonly string NAME_ICON_TOPIC_06 = "icon_diviertete";

	#endregion
	#region	UI References
	public UISprite iconTopic;
	public UILabel labelTopic;
	public UILabel labelQuestion;
	public UILabel labelTime;
	public UISlider sliderTime;
	public GameAnswerButton[] listGameAnswerButton;

	#endregion


	#region	Properties
	private Question question;
	/// <summary>
	/// Seconds to wait after an answer or a timeout before NextState runs through Invoke.
	/// </summary>
	public float timeToNextState = 3f;
	/// <summary>
	/// Either answer handler sets this flag. While it is true, FixedUpdate stops the clock, so the
	/// timeout fires only once per question. Activate clears it.
	/// </summary>
	private bool finishQuestion = false;
	/// <summary>
	/// Seconds spent on the current question. It feeds the time label, the slider, the best-speed
	/// statistic and GameManager.ResultFirst.
	/// </summary>
	private float timeQuestion = 0f;

	#endregion

	#region	Unity lifecycle

	/// <summary>
	/// The clock advances by the fixed step, not the frame time. The slider shows the fraction of
	/// the limit used: 5 s of a 20 s limit gives 0.25. Passing the limit counts as a wrong answer.
	/// </summary>
	private void FixedUpdate()
	{
		if(!finishQuestion)
		{
			timeQuestion += Time.fixedDeltaTime;
			
			labelTime.text = Utils.TransformSecondsInTimer(timeQuestion);
			
			sliderTime.value = timeQuestion / AppGameValues.TIME_QUESTION_TYPE_01;
			
			if(timeQuestion > AppGameValues.TIME_QUESTION_TYPE_01)
			{
				OnFailAnswerButtonAction();
			}
		}
	}

	#endregion
	
	#region Public API
	public override void InitState()
	{
		
	}
	
	public override void Activate()
	{
		//Establecemos el topic de pregunta
		labelTopic.text = LocalizationApp.TextApp(QuestionManager.TopicSelected.ToString());
		// A topic that matches none of the six cases leaves the sprite from the previous
		// activation unchanged.
		if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_01)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_01;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_02)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_02;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_03)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_03;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_04)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_04;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_05)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_05;
		}
		else if(QuestionManager.TopicSelected == Question.TOPIC.TOPIC_06)
		{
			iconTopic.spriteName = NAME_ICON_TOPIC_06;
		}	
				
		//Asociamos los datos de la pregunta
		question = GameManager.Question01;
		Debug.Log("Texto de pregunta: " + question.question);
		labelQuestion.text = question.question;
		
		//Generamos un indice para cada boton para elegir aleatoriamente las respuestas correctas e incorrectas
		List<int> indexList = new List<int>();
		// Each random pick removes its slot, so every button gets exactly one answer. Random.Range
		// on ints excludes the upper bound. With slots [0,1,2], a pick of 1 makes button 1 correct
		// and leaves [0,2]. A pick of 0 then gives button 0 errorAnswer01, and button 2 gets
		// errorAnswer02. The array needs at least three buttons.
		indexList.Add(0);
		indexList.Add(1);
		indexList.Add(2);
		int index = Random.Range(0, indexList.Count);
		listGameAnswerButton[indexList[index]].InitAnswerButton(OnCorrectAnswerButtonAction, question.correctAnswer, true);
		indexList.RemoveAt(index);
		
		index = Random.Range(0, indexList.Count);
		listGameAnswerButton[indexList[index]].InitAnswerButton(OnFailAnswerButtonAction, question.errorAnswer01, false);
		indexList.RemoveAt(index);
		
		index = Random.Range(0, indexList.Count);
		listGameAnswerButton[indexList[index]].InitAnswerButton(OnFailAnswerButtonAction, question.errorAnswer02, false);
		indexList.RemoveAt(index);

		// These are reset only after the buttons are set up, so FixedUpdate restarts the clock on
		// a ready question.
		timeQuestion = 0f;
		finishQuestion = false;

	}
	
	public override void Desactivate()
	{
		
	}
	#endregion	
	
	#region Local
	private void NextState()
	{
		// Invoke calls this method by its name string, so renaming it silently stops the
		// transition.
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_IMAGE_CORRECT, string.Empty);
	}
	public void OnCorrectAnswerButtonAction()
	{
		Debug.Log("Pulso correcta");
		// The total is counted before the correct answer, so the percentage divides by a total
		// that already includes this answer. Speed is stored in whole milliseconds: 2.345 s
		// becomes 2345.
		UserStatisticsManager.IncrementTotalAnswer();
		UserStatisticsManager.IncrementTotalAnswerCorrect();
		UserStatisticsManager.NewBestSpeedAnswer((int)(timeQuestion * 1000));
		GameManager.ResultFirst(timeQuestion, true);
		
		bool correctAnswerSelected = true;
		// The bool passes through every button in turn. Each AnswerAction call receives the value
		// the previous one returned, starting from true.
		for(int i = 0; i < listGameAnswerButton.Length; i++)
		{
			correctAnswerSelected = listGameAnswerButton[i].AnswerAction(true, correctAnswerSelected);
		}
		
		finishQuestion = true;
		
		Invoke("NextState", timeToNextState);
	}
	
	/// <summary>
	/// Called by the wrong buttons and by the timeout in FixedUpdate. Only the total answer count
	/// rises, so the correct percentage falls.
	/// </summary>
	public void OnFailAnswerButtonAction()
	{
		Debug.Log("Pulso incorrecta");

		UserStatisticsManager.IncrementTotalAnswer();
		GameManager.ResultFirst(timeQuestion, false);

		bool correctAnswerSelected = true;
		for(int i = 0; i < listGameAnswerButton.Length; i++)
		{
			correctAnswerSelected = listGameAnswerButton[i].AnswerAction(false, correctAnswerSelected);
		}
		
		// Stops the clock first, so the pending timeout check cannot call this handler again
		// during the delay.
		finishQuestion = true;
		
		Invoke("NextState", timeToNextState);
	}
	#endregion	

}
