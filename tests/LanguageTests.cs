/*
 * Checks that the first run takes its language from the system language. A SelectLangButton tap
 * then changes AppState.currentLang, broadcasts the change, raises AppLanguageChanged and saves
 * the choice in PlayerPrefs, and a later run keeps it. Each LangSwitcher component follows
 * currentLang: texture, mesh, object, local position and renderer, each with its own fallback for
 * a language it has nothing for.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using Xunit;

// J5 choosing the language with a button; J6 objects that follow the language.
public class LanguageTests : EngineTest
{
	public LanguageTests()
	{
		// ButtonWidget's touch state is static, so it is reset and no touch in process is carried
		// in from another test.
		ButtonWidget.ResetTouchInProcess();
	}

	// The app's start: AppState makes InputMT, which turns pointer input into messages.
	static void StartApp()
	{
		MakeCamera();
		AppState.Run();
		StandIn.Engine.Step(8);
	}

	static T Added<T>(string name, Action<T> set) where T : Component
	{
		return Added(new GameObject(name), set);
	}

	static MeshRenderer Drawn(string name)
	{
		var r = new GameObject(name).AddComponent<MeshRenderer>();
		// A Sprites/Default material gives the switchers a material whose texture they can
		// replace.
		r.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
		return r;
	}

	[Fact]
	public void TapChoosesLanguageOnceAndALaterRunKeepsIt()
	{
		// With no saved choice, a Russian system language starts the app in ru.
		StandIn.Device.SystemLanguage = SystemLanguage.Russian;
		StartApp();
		var state = AppState.instance;
		Assert.Equal(MageAppUILang.ru, state.currentLang);
		Assert.Equal("Russian", LocalizationManager.CurrentLanguage);

		var heard = new List<MageAppUILang>();
		var changes = new List<LanguageChangedEventArgs>();
		Messenger.AddListener<MageAppUILang>("MageAppUIViewEvent.LangUI", l => heard.Add(l));
		state.AppLanguageChanged += e => changes.Add(e);
		var button = Added<SelectLangButton>("English", b => b.lang = MageAppUILang.en);
		button.gameObject.AddComponent<BoxCollider>();
		Tap(button.gameObject);
		StandIn.Engine.Step(30);
		Assert.Equal(MageAppUILang.en, state.currentLang);
		Assert.Equal("English", LocalizationManager.CurrentLanguage);
		Assert.Equal("en", LocalizationManager.CurrentLanguageCode);
		// The choice is saved as a code under the same key that names the broadcast.
		Assert.Equal("en", PlayerPrefs.GetString("MageAppUIViewEvent.LangUI"));
		Assert.Equal(new[] { MageAppUILang.en }, heard);
		// One tap gives exactly one broadcast and one AppLanguageChanged event.
		Assert.Single(changes);

		// The language already chosen: the tap is refused.
		Tap(button.gameObject);
		StandIn.Engine.Step(30);
		Assert.Single(heard);
		Assert.Single(changes);

		Restart();
		// The system language is Russian again, yet the saved en wins.
		StandIn.Device.SystemLanguage = SystemLanguage.Russian;
		StartApp();
		Assert.Equal(MageAppUILang.en, AppState.instance.currentLang);
		Assert.Equal("English", LocalizationManager.CurrentLanguage);
	}

	[Fact]
	public void LanguageChangeDrivesEachSwitcherAndMissingLanguagesFallBack()
	{
		var state = AppState.instance;
		Assert.Equal(MageAppUILang.en, state.currentLang);
		Drawn("Flag").gameObject.AddComponent<TextureLangSwitcher>();
		var flag = GameObject.Find("Flag").GetComponent<Renderer>();
		var sign = Drawn("Sign");
		sign.gameObject.AddComponent<MeshLangSwitcher>();
		GameObject en = new GameObject("En"), ru = new GameObject("Ru");
		Added<ObjectLangSwitcher>("Objects", s => s.settings = new ObjectLangSwitcher.ObjectLangSwitcherSettings {
			langObjects = new Dictionary<MageAppUILang, GameObject> { { MageAppUILang.en, en }, { MageAppUILang.ru, ru } } });
		var moved = Added<PositionLangSwitcher>("Moved", s => s.localPositions = new PositionLangSwitcher.PositionLangSwitcherSettings {
			positions = new Dictionary<MageAppUILang, Vector3> { { MageAppUILang.none, Vector3.zero }, { MageAppUILang.ru, new Vector3(1f, 2f, 0f) } } });
		MeshRenderer shownRu = Drawn("ShownRu"), hiddenRu = Drawn("HiddenRu");
		Added<RendererLangSwitcher>("Renderers", s => s.settings = new RendererLangSwitcher.RendererLangSwitcherSettings {
			activateRendererCurrLang = new Dictionary<MageAppUILang, GameObject> { { MageAppUILang.ru, shownRu.gameObject } },
			deactivateRendererCurrLang = new Dictionary<MageAppUILang, GameObject> { { MageAppUILang.ru, hiddenRu.gameObject } } });

		// Checks every switcher at once: flag texture name, sign texture and mesh names, en and ru
		// objects active in turn, local position, and the two ru renderers enabled in turn.
		Action<string, string, bool, Vector3, bool> seen = (flagTex, signLang, enActive, pos, ruShown) => {
			Assert.Equal(flagTex, flag.material.mainTexture.name);
			Assert.Equal("Sign_" + signLang, sign.material.mainTexture.name);
			Assert.Equal("Sign_" + signLang + "_mesh", sign.GetComponent<MeshFilter>().sharedMesh.name);
			Assert.Equal(enActive, en.activeSelf);
			Assert.Equal(!enActive, ru.activeSelf);
			Assert.Equal(pos, moved.transform.localPosition);
			Assert.Equal(ruShown, shownRu.enabled);
			Assert.Equal(!ruShown, hiddenRu.enabled);
		};
		seen("Flag_en", "en", true, Vector3.zero, false);
		// Setting currentLang updates every switcher at once, with no frame stepped.
		state.currentLang = MageAppUILang.ru;
		seen("Flag_ru", "ru", false, new Vector3(1f, 2f, 0f), true);
		// French has no texture, mesh, object or position of its own.
		state.currentLang = MageAppUILang.fr;
		// For fr, the flag falls back to Flag_uni, the sign to the en texture and mesh, the
		// objects to en and the position to the none entry, and the renderers stay as for any
		// language other than ru.
		seen("Flag_uni", "en", true, Vector3.zero, false);
		// Textures but no meshes: the mesh fallback leaves the texture's language alone.
		var flat = Drawn("Flag");
		flat.gameObject.AddComponent<MeshLangSwitcher>();
		state.currentLang = MageAppUILang.ru;
		Assert.Equal("Flag_ru", flat.material.mainTexture.name);
	}
}
