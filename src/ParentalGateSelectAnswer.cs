/*
 * Answer button for the quiz gate. Start takes the name of its first child as its answer and uses
 * that child's renderer. DoAction hands the answer to the ParentalGateControllerUni on the
 * configured object.
 */
using UnityEngine;

public class ParentalGateSelectAnswer : BaseSelectedButtonWidget
{
    public GameObject parentalGateController;

    private string _answer = string.Empty;
    private ParentalGateControllerUni _controller;

    protected override void DoAction()
    {
        // Does nothing when the controller object was not set or has no such component.
        if (_controller != null)
        {
            _controller.SelectAnswer(_answer);
        }
    }

    private void TouchAction()
    {
        MgAudioHelper.Click();
        DoAction();
    }

    private void Start()
    {
        if (parentalGateController != null)
        {
            _controller = parentalGateController.GetComponent<ParentalGateControllerUni>();
        }

        if (gameObject.transform.childCount > 0)
        {
            var answerTransform = gameObject.transform.GetChild(0);
            if (answerTransform != null)
            {
                if (renderObject == null)
                {
                    renderObject = answerTransform.GetComponent<Renderer>();
                }
                _answer = answerTransform.gameObject.name;
            }
        }
    }
}
