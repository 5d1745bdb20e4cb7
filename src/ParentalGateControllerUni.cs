/*
 * Picture-quiz parental gate. Awake shows one of three question objects at random and takes the
 * last character of its name as the correct answer. It then moves three answer objects from a pool
 * into the answer slots in random order. SelectAnswer, called by the answer buttons, accepts one
 * choice, raises success or reject and destroys the gate.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class ParentalGateControllerUni : BaseParentalGateController
{
    public GameObject question;
    public GameObject answers;
    public GameObject answersPool;

    private const int CountVariant = 3;

    private string _answer;
    private bool _answerDone;

    public void SelectAnswer(string answer)
    {
        // Only the first answer counts; later taps are ignored.
        if (_answerDone || _isDestroying)
        {
            return;
        }

        MgAudioHelper.Click();

        _answerDone = true;

        if (answer == _answer)
        {
            OnParentalGateSuccess(this);
        }
        else
        {
            OnParentalGateReject(this);
        }

        Destroy(gameObject);
    }

    private void Awake()
    {
        // Seeds Unity's random generator from the tick count so that the question and the answer
        // order differ between openings.
        Random.InitState(System.Environment.TickCount);

        GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= MageAppUIViewMode.ParentalGateView;

        if (question == null)
        {
            question = gameObject.FindChild("question");
        }
        if (answers == null)
        {
            answers = gameObject.FindChild("answers");
        }
        if (answersPool == null)
        {
            answersPool = gameObject.FindChild("answersPool");
        }

        var iRow = Random.Range(0, CountVariant);

        var answerQuestion = question.transform.GetChild(iRow).gameObject;
        var renderAnswerQuestion = answerQuestion.GetComponent<Renderer>();

        renderAnswerQuestion.enabled = true;
        // The correct answer is the last character of the question object's name. It is compared
        // with the name that the answer button reads from its child.
        _answer = answerQuestion.name.Substring(answerQuestion.name.Length - 1, 1);

        var renderPos = new Vector3(0f, 0f, -0.1f);
        for (var i = 0; i < CountVariant; ++i)
        {
            // Reparenting removes the picked object from the pool, so each pass picks among the
            // first 3 - i remaining children: 3, then 2, then 1. This places the first three pool
            // objects in a random order.
            var answerPool = answersPool.transform.GetChild(Random.Range(0, CountVariant - i)).gameObject;
            answerPool.transform.parent = answers.transform.GetChild(i);
            answerPool.transform.localPosition = renderPos;
            answerPool.transform.localScale = Vector3.one;
            var renderAnswer = answerPool.GetComponent<Renderer>();

            renderAnswer.enabled = true;
        }
        
        TouchKit.enabledGestureRecognizers(false);
    }

    private void OnDestroy()
    {
        GlobalSingletonBehaviour<AppState>.instance.uiViewMode &= ~MageAppUIViewMode.ParentalGateView;
        TouchKit.enabledGestureRecognizers(true);

        PlayMakerFSM.BroadcastEvent("MG_PG_CLOSE_UIVIEW");
    }
}
