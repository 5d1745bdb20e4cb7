using UnityEngine;
using System;
using Beldero.Utils;

/// <summary>
/// Singleton component that makes the mouse be emulated by a game object.
/// It simply rewrites the functions that return mouse state.
/// </summary>
[MonoBehaviourSingleton(
  false, false, false,
  OnlyActive = false,
  AutoCreate = true
)]
public class MouseEmulator : MonoBehaviourSingleton<MouseEmulator> {

  public bool UserInput = true; //process actual user mouse input and update the emulator

  public bool Button0;  //left mouse button
  public bool Button1;  //right mouse button
  public bool Button2;  //middle mouse button

  public int Button0_Delta; //< 0, == 0 or > 0, just like Input.mouseScrollDelta
  public int Button1_Delta;
  public int Button2_Delta;

  private float update_time = -1;

  private void Update(){
    if (!UserInput) return;
    if (Time.time == update_time) return;
    update_time = Time.time;

    int b0st = Button0 ? 1 : 0;
    int b1st = Button1 ? 1 : 0;
    int b2st = Button2 ? 1 : 0;

    int b0inst = InputMT.GetMouseButton(0) ? 1 : 0;
    int b1inst = InputMT.GetMouseButton(1) ? 1 : 0;
    int b2inst = InputMT.GetMouseButton(2) ? 1 : 0;

    Button0_Delta = b0inst - b0st;
    Button1_Delta = b1inst - b1st;
    Button2_Delta = b2inst - b2st;

    Button0 = b0inst != 0;
    Button1 = b1inst != 0;
    Button2 = b2inst != 0;

    //move gameobject to model the event
    if (Button0 || Button1){
      transform.position = ActualMousePos3D;
    }
  }

  public bool GetButton(int id){
    Update();
    if (id == 0) return Button0;
    if (id == 1) return Button1;
    if (id == 2) return Button2;
    return false;
  }

  public void SetButton(int id, bool v){
    if (id == 0) Button0 = v;
    if (id == 1) Button1 = v;
    if (id == 2) Button2 = v;
  }

  public bool GetButtonDown(int id){
    Update();
    if (id == 0) return Button0_Delta > 0;
    if (id == 1) return Button1_Delta > 0;
    if (id == 2) return Button2_Delta > 0;
    return false;
  }

  public bool GetButtonUp(int id){
    Update();
    if (id == 0) return Button0_Delta < 0;
    if (id == 1) return Button1_Delta < 0;
    if (id == 2) return Button2_Delta < 0;
    return false;
  }

  public void SetButtonDelta(int id, int v){
    if (id == 0) Button0_Delta = Math.Sign(v);
    if (id == 1) Button1_Delta = Math.Sign(v);
    if (id == 2) Button2_Delta = Math.Sign(v);
  }

  public Vector3 GetPos(){
    Update();
    return transform.position;
  }

  public void SetPos(Vector3 p){
    transform.position = p;
  }

  public static Vector3 ActualMousePos3D{
    get{ return Camera.main.ScreenToWorldPoint(InputMT.mousePosition); }
  }

  //helper methods
  private void ButtonOn(int id){
    if (id == 0) Button0 = true;
    if (id == 1) Button1 = true;
    if (id == 2) Button2 = true;
  }

  private void ButtonOff(int id){
    if (id == 0) Button0 = false;
    if (id == 1) Button1 = false;
    if (id == 2) Button2 = false;
  }
}
