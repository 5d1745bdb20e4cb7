// The start: does the host's part (the build settings' scenes and the player loop) and no more.
// Scene 0 holds a main camera, InitializeAppst and the logo; scene 1, the main scene, a main camera; then the sign-in
// SDK's BugoInit scene, which ships with the SDK.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
	static void MakeCamera()
	{
		var go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.AddComponent<Camera>().orthographic = true;
	}

	static int Main()
	{
		StandIn.Engine.AddScene("Logo", () => {
			MakeCamera();
			new GameObject("InitializeAppst").AddComponent<InitializeAppst>();
			var logo = new GameObject("Logo");
			logo.AddComponent<MageLogoController>();
			logo.GetComponent<Animation>().clip = Resources.Load<AnimationClip>("Anim/Logo");
		});
		StandIn.Engine.AddScene("Main", MakeCamera);
		StandIn.Engine.AddScene(BugoSDK.BugoInitScene.Name, BugoSDK.BugoInitScene.Build);
		SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene " + scene.name + " loaded.");
		SceneManager.LoadScene(0);
		int frames = 0;
		while (SceneManager.GetActiveScene().buildIndex != 1 && frames < 60 * 60)
		{
			StandIn.Engine.Step();
			frames++;
		}
		StandIn.Engine.Step(10);
		bool ok = SceneManager.GetActiveScene().buildIndex == 1;
		Console.WriteLine(ok ? "Main scene loaded after " + frames + " frames." : "The main scene did not load.");
		return ok ? 0 : 1;
	}
}
