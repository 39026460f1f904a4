/**
 *  Estado que muestra una pregunta tactil de respuesta correcta/incorrecta.
 * */

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows GameManager.Question03 with five answers dealt to random buttons and a running timer. A
/// tap on an answer or running out of time records the result through GameManager.ResultThird.
/// After timeToNextState seconds, the game goes to the saving screen.
/// </summary>
public class GameTouchAnswerCorrectState : StateApp
{
	#region	UI References
	public UISprite iconTopic;
	public UILabel labelTopic;
	public UILabel labelQuestion;
	public UILabel labelTime;
	public UISlider sliderTime;
	public GameTouchAnswerButton[] listGameTouchAnswerButton;
	#endregion

	#region	Properties
	private Question question;
	public float timeToNextState = 3f;
	/// <summary>
	/// Once set, this stops the timer in FixedUpdate, so a timeout can't record a second result
	/// after an answer.
	/// </summary>
	private bool finishQuestion = false;
	private float timeQuestion = 0f;
	#endregion

	#region	Unity lifecycle
	/// <summary>
	/// Same timer as the text question, measured against the touch question's time limit.
	/// </summary>
	private void FixedUpdate()
	{
		if(!finishQuestion)
		{
			timeQuestion += Time.fixedDeltaTime;

			labelTime.text = Utils.TransformSecondsInTimer(timeQuestion);

			// The slider fills as the fraction of the time limit used. With a 10-second limit, 5
			// seconds gives 0.5.
			sliderTime.value = timeQuestion / AppGameValues.TIME_QUESTION_TYPE_03;

			if(timeQuestion > AppGameValues.TIME_QUESTION_TYPE_03)
			{
				// A timeout counts as a wrong answer. FinishQuestion sets finishQuestion, so this
				// fires only once.
				OnFailTouchAnswerButtonAction();
			}
		}
	}
	#endregion

	#region Public API
	public override void Activate()
	{
		//Establecemos el topic de pregunta
		labelTopic.text = LocalizationApp.TextApp(QuestionManager.TopicSelected.ToString());
		string[] icons = { GameAnswerCorrectState.NAME_ICON_TOPIC_01, GameAnswerCorrectState.NAME_ICON_TOPIC_02, GameAnswerCorrectState.NAME_ICON_TOPIC_03,
			GameAnswerCorrectState.NAME_ICON_TOPIC_04, GameAnswerCorrectState.NAME_ICON_TOPIC_05, GameAnswerCorrectState.NAME_ICON_TOPIC_06 };
		// The topic's enum value indexes the six icon names.
		iconTopic.spriteName = icons[(int)QuestionManager.TopicSelected];

		//Asociamos los datos de la pregunta
		question = GameManager.Question03;
		labelQuestion.text = question.question;

		//Cada respuesta va a un boton elegido al azar
		string[] answers = { question.correctAnswer, question.errorAnswer01, question.errorAnswer02, question.errorAnswer03, question.errorAnswer04 };
		List<int> indexList = new List<int>() { 0, 1, 2, 3, 4 };
		// Each answer takes a random remaining button index, which is then removed, so every
		// button gets exactly one answer. For example, if index 2 is drawn first, button 2 gets
		// the correct answer and the list becomes {0, 1, 3, 4}.
		for(int i = 0; i < answers.Length; i++)
		{
			int index = Random.Range(0, indexList.Count);
			if(i == 0)
			{
				listGameTouchAnswerButton[indexList[index]].InitTouchAnswerButton(OnCorrectTouchAnswerButtonAction, answers[i], true);
			}
			else
			{
				listGameTouchAnswerButton[indexList[index]].InitTouchAnswerButton(OnFailTouchAnswerButtonAction, answers[i], false);
			}
			indexList.RemoveAt(index);
		}

		// The timer restarts on every activation, because the same screen object is reused for
		// each match.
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
		rootApp.ChangeState(StateReferenceApp.TYPE_STATE.GAME_SAVING, string.Empty);
	}

	public void OnCorrectTouchAnswerButtonAction()
	{
		UserStatisticsManager.IncrementTotalAnswer();
		UserStatisticsManager.IncrementTotalAnswerCorrect();
		// The speed is recorded in milliseconds, so 2.345 seconds becomes 2345.
		UserStatisticsManager.NewBestSpeedAnswer((int)(timeQuestion * 1000));
		GameManager.ResultThird(timeQuestion, true);
		FinishQuestion();
	}

	public void OnFailTouchAnswerButtonAction()
	{
		UserStatisticsManager.IncrementTotalAnswer();
		GameManager.ResultThird(timeQuestion, false);
		FinishQuestion();
	}

	private void FinishQuestion()
	{
		for(int i = 0; i < listGameTouchAnswerButton.Length; i++)
		{
			// Every button gets TouchAnswerAction(false), including the one tapped.
			listGameTouchAnswerButton[i].TouchAnswerAction(false);
		}

		finishQuestion = true;

		// Invoke calls NextState by name after the delay.
		Invoke("NextState", timeToNextState);
	}
	#endregion
}
