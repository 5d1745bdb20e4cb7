// Parental gate (J7): gates opened through AppState.parentalGateSvc after start-up, passed or refused by the player.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ParentalGateTests : EngineTest
{
	/// <summary>
	/// Callbacks and messages in the order they arrived; AssertClosed compares this list exactly.
	/// </summary>
	readonly List<string> heard = new List<string>();
	readonly AppState app;
	GameObject view;

	public ParentalGateTests()
	{
		// The listeners are registered before start-up.
		Messenger.AddListener("mg_pgSuccess", () => heard.Add("mg_pgSuccess"));
		Messenger.AddListener("mg_pgReject", () => heard.Add("mg_pgReject"));
		MakeCamera();
		new GameObject("InitializeAppst").AddComponent<InitializeAppst>();
		StandIn.Engine.Step(6);
		app = AppState.instance;
	}

	// de shows the picture gate (UI/ParentalGateUIView_uni), en the two-finger gate; a second gate is refused meanwhile.
	void Open(MageAppUILang lang, Func<IParentalGateService, bool> create)
	{
		app.currentLang = lang;
		Assert.True(create(app.parentalGateSvc));
		Assert.True(app.isShowParentalGate);
		// The refused gate's callback must never appear in heard, which AssertClosed checks
		// through its exact list.
		Assert.False(app.parentalGateSvc.CreateUIView(p => heard.Add("second gate")));
		view = UnityEngine.Object.FindObjectOfType<BaseParentalGateController>().gameObject;
		Assert.StartsWith(lang == MageAppUILang.de ? "ParentalGateUIView_uni" : "ParentalGateUIView(", view.name);
		StandIn.Engine.Step(2);
	}

	// The answer slot holding the picture the shown question asks for (or another one).
	GameObject Answer(bool right)
	{
		string answer = null;
		foreach (Transform row in view.transform.Find("question"))
			if (row.GetComponent<Renderer>().enabled)
				answer = row.name.Substring(row.name.Length - 1);
		foreach (Transform slot in view.transform.Find("answers"))
			if ((slot.GetChild(0).name == answer) == right)
				return slot.gameObject;
		return null;
	}

	static void Touches(float y, TouchPhase phase)
	{
		// Two fingers 200 pixels apart at the same height move together.
		StandIn.Engine.SetTouches(new Touch { fingerId = 0, position = new Vector2(400f, y), phase = phase },
			new Touch { fingerId = 1, position = new Vector2(600f, y), phase = phase });
		StandIn.Engine.Step();
	}

	void AssertClosed(params string[] expected)
	{
		Assert.Equal(expected, heard);
		Assert.True(view == null);
		Assert.False(app.isShowParentalGate);
		Assert.True(Logged("PlayMaker event MG_PG_CLOSE_UIVIEW"));
	}

	[Theory]
	[InlineData("right answer")]
	[InlineData("two fingers down")]
	public void PassingTheGateCallsSuccess(string how)
	{
		MonoBehaviour passed = null;
		if (how == "right answer")
		{
			Open(MageAppUILang.de, s => s.CreateUIView(p => passed = p, p => heard.Add("rejected")));
			Tap(Answer(true));
		}
		else
		{
			var holder = new GameObject("Holder");
			holder.transform.parent = app.uiContainer.transform;
			holder.transform.localPosition = new Vector3(2f, 1f, 0f);
			Open(MageAppUILang.en, s => s.CreateUIView2(p => passed = p, holder, p => heard.Add("rejected")));
			// The gate view is expected at local (0, 0, −1), unaffected by the holder's offset of
			// (2, 1).
			Assert.Equal(Vector3.back, view.transform.localPosition);
			// The pair goes down from y 500 to 300 and is then lifted.
			Touches(500f, TouchPhase.Began);
			Touches(450f, TouchPhase.Moved);
			Touches(300f, TouchPhase.Moved);
			Touches(300f, TouchPhase.Ended);
		}
		Assert.IsAssignableFrom<BaseParentalGateController>(passed);
		Assert.True(Logged("PlayMaker event MG_PG_SUCCESS"));
		AssertClosed("mg_pgSuccess");
	}

	[Theory]
	[InlineData("wrong answer")]
	[InlineData("close button")]
	[InlineData("Escape")]
	[InlineData("CloseUIView")]
	public void EveryRejectPathCallsReject(string how)
	{
		Action<MonoBehaviour> passed = p => heard.Add("passed"), rejected = p => heard.Add("rejected");
		if (how == "Escape")
			Open(MageAppUILang.en, s => s.CreateUIView(passed, rejected, new Vector3(0f, 0f, -9f), Vector3.one));
		else
			Open(how == "wrong answer" ? MageAppUILang.de : MageAppUILang.en, s => s.CreateUIView(passed, rejected));
		switch (how)
		{
			case "wrong answer": Tap(Answer(false)); break;
			case "close button": Tap(view.transform.Find("closeBtn").gameObject); break;
			case "Escape":
				// Escape is held for one frame, then released for another.
				StandIn.Engine.SetKey(KeyCode.Escape, true);
				StandIn.Engine.Step();
				StandIn.Engine.SetKey(KeyCode.Escape, false);
				StandIn.Engine.Step();
				break;
			default:
				Assert.True(app.parentalGateSvc.CloseUIView());
				StandIn.Engine.Step();
				break;
		}
		// On every reject path, the callback comes before the mg_pgReject message.
		AssertClosed("rejected", "mg_pgReject");
		// Closing again with no gate open returns false.
		Assert.False(app.parentalGateSvc.CloseUIView());
	}
}
