/*
 * Provides a single pointer that follows the real mouse or one tracked touch, adds keyboard or
 * gamepad navigation of registered menus, and sends OnMouse…MT messages to the objects under the
 * pointer. Refresh does all the work at most once per rendered frame, guarded by a counter that
 * the end-of-frame coroutine advances, and is triggered by Update, FixedUpdate and every public
 * getter. Each pass picks the pointer source, updates three emulated button states, moves menu
 * selection, raycasts through the game cameras and sends enter, exit, over, down, drag and up
 * messages. All state is static and shared through the singleton instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

using Beldero.Utils;


namespace UnityEngine
{
	[MonoBehaviourSingleton(true, true, true)]
	public class InputMT : MonoBehaviourSingleton<InputMT>
	{
		public enum TrackingMode {
			Unity,
			Any,
			First,
			Last,
		}

		public enum SwitchingCondition {
			Always,
			NotWhileDrag,
			OnCollider,
		}

		/// <summary>
		/// Last lets a newly begun touch take over the pointer; Any also accepts a touch already in
		/// progress when none is tracked; First keeps the tracked touch until it ends; Unity reads
		/// only the real mouse with touch simulation on.
		/// </summary>
		public static TrackingMode trackingMode {get; set;} = TrackingMode.Last;
		/// <summary>
		/// Used only in Last mode while a touch is tracked: OnCollider switches only to a touch
		/// whose position hits an object, and NotWhileDrag blocks switching while an object is
		/// dragged.
		/// </summary>
		public static SwitchingCondition switchingCondition {get; set;} = SwitchingCondition.OnCollider;
		public enum RaycastPreference {Closest, Collider2D, Collider3D}
		/// <summary>
		/// Chooses between a 3D and a 2D hit from the same camera; the default, Closest, compares
		/// their distances.
		/// </summary>
		public static RaycastPreference raycastPreference {get; set;}


		/// <summary>
		/// frame_count advances at each end of frame, and last_frame records the count Refresh last
		/// ran for, so repeated calls within one frame return early.
		/// </summary>
		private static int frame_count = 0;
		private static int last_frame = -1;
		private static bool tracking = false;
		/// <summary>
		/// tracking_id is the fingerId of the touch driving the pointer, or -1 when no touch is
		/// tracked.
		/// </summary>
		private static int tracking_id = -1;
		private static GameObject prev_hit_obj = null;
		private static GameObject drag_obj = null;
		private static bool any_key_prev = false;
		/// <summary>
		/// Signs (-1, 0 or 1) of the Horizontal and Vertical axes this frame and the previous
		/// frame; presses are detected as sign changes.
		/// </summary>
		private static int moveX = 0;
		private static int moveY = 0;
		private static int moveX_prev = 0;
		private static int moveY_prev = 0;

		private const float min_navigation_delay = 0.05f;

		private void Start()
		{
			StartCoroutine(EndFrameCoroutine());
			_mousePosition = new Vector3(Screen.width, Screen.height, 0f) * 0.5f;

			// Seeding the previous any-key state stops a key held at startup from counting as a
			// press on the first refresh.
			any_key_prev = AnyKey;
		}

		private static void Refresh()
		{
			int frame = frame_count;
			if(frame == last_frame)
				return;
			last_frame = frame;

			// With simulation off, a touch does not make Input.GetMouseButton true, so the check
			// below takes the touch branch.
			Input.simulateMouseWithTouches = trackingMode == TrackingMode.Unity;

			bool keep_tracking = false;
			bool touch_exists = false;
			bool read_only = trackingMode == TrackingMode.Unity;
			// Any held real mouse button, or Unity mode, takes the real mouse path and drops any
			// tracked touch.
			if(Input.GetMouseButton(0) | Input.GetMouseButton(1) | Input.GetMouseButton(2) || read_only)
			{
				// prefer mouse
				_mousePosition = Input.mousePosition;
				touch_exists = true;

				// reset to defaults
				_mouseButton0.Read(0);
				_mouseButton1.Read(1);
				_mouseButton2.Read(2);
				_touchPressure		= DEFAULT_touchPressure;
				_touchAltitude		= DEFAULT_touchAltitude;
				_touchAzimuth		= DEFAULT_touchAzimuth;
				
				tracking		= false;
				tracking_id		= -1;
			}
			else
			{
				if(Input.touchCount == 0)
				{
					tracking		= false;
					tracking_id		= -1;
				}
				else if(tracking == false)
				{
					// not (yet) tracking touch -> find new touch
					bool move_found	= false;
					bool xdown_found= false;
					var move_touch	= new Touch();
					var xdown_touch	= new Touch();
					// xdown_touch ends as the last touch to have begun, in index order, and
					// move_touch as the first one already moving or stationary.
					for(int i=0; i<Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						if(touch.phase == TouchPhase.Began)
						{
							xdown_found	= true;
							xdown_touch	= touch;
						}
						else if(touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved)
						{
							if(!move_found)
							{
								move_found	= true;
								move_touch	= touch;
							}
						}
					}
					// Any prefers a touch already in progress, so a finger resting on the screen
					// is picked up; the other modes wait for a fresh touch.
					if(trackingMode == TrackingMode.Any)
					{
						tracking = move_found | xdown_found;
						if(tracking)
							tracking_id = (move_found ? move_touch : xdown_touch).fingerId;
					}
					else
					{
						tracking = xdown_found;
						if(tracking)
							tracking_id = xdown_touch.fingerId;
					}
				}
				else if(trackingMode == TrackingMode.Last)
				{
					// let track the last
					if(switchingCondition != SwitchingCondition.NotWhileDrag || !drag_obj)
					{
						// Switching sets keep_tracking, so this frame releases button 0 and skips
						// the position update; the next frame presses again at the new touch,
						// which makes the switch read as a release followed by a new press.
						for(int i=0; i<Input.touchCount; i++)
						{
							Touch touch = Input.GetTouch(i);
							if(touch.phase == TouchPhase.Began)
								if(switchingCondition != SwitchingCondition.OnCollider || Raycast(touch.position))
								{
									tracking = true;
									tracking_id = touch.fingerId;
									keep_tracking = true;
								}
						}
					}
				}


				// tracking touch -> find the same touch
				if(tracking && keep_tracking == false)
				{
					// An ended or cancelled touch still supplies its final position this frame
					// before tracking is cleared.
					for(int i=0; i<Input.touchCount; i++)
					{
						Touch touch = Input.GetTouch(i);
						if(touch.fingerId == tracking_id)
						{
							_mousePosition = new Vector3(touch.position.x, touch.position.y, 0f);
							
							if(touch.type == TouchType.Stylus)
							{
								_touchPressure		= touch.pressure;
								_touchAltitude		= touch.altitudeAngle;
								_touchAzimuth		= touch.azimuthAngle;
							}
							else
							{
								// resetting values
								_touchPressure		= DEFAULT_touchPressure;
								_touchAltitude		= DEFAULT_touchAltitude;
								_touchAzimuth		= DEFAULT_touchAzimuth;
							}
							
							touch_exists	= true;
							
							if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
							{
								tracking		= false;
								tracking_id		= -1;
							}
							break;
						}
					}

					// emulate mouse button
					if(tracking)
					{
						// Press sets down only on the first frame of holding, so a continuing
						// touch reads as held.
						_mouseButton0.Press();
					}
				}

				// No touches or tracking touch ended -> release all touch buttons
				if(!tracking || keep_tracking)
				{
					_mouseButton0.Unpress();
					_touchPressure	= DEFAULT_touchPressure;
					_touchAltitude	= DEFAULT_touchAltitude;
					_touchAzimuth	= DEFAULT_touchAzimuth;
				}

				// touch screeen doesnt need that block
				_mouseButton1.Unpress();
				_mouseButton2.Unpress();
			}

			// The count from the previous pass lets _GetMouseButtonDown ignore presses made while
			// another button was already held.
			_prev_count_held_buttons = _count_held_buttons;
			_count_held_buttons = CountHeldButtons();

			// navigation

			moveX_prev 				= moveX;
			moveY_prev 				= moveY;

			moveX					= AxisSign("Horizontal");
			moveY					= AxisSign("Vertical");

			// A press is a change to a nonzero sign: moving from 1 to -1 counts, while holding at
			// 1 does not.
			bool press_x			= moveX != 0 & moveX != moveX_prev;
			bool press_y			= moveY != 0 & moveY != moveY_prev;

			bool any_key			= AnyKey;
			// Any change of the any-key state, a release included, counts as a key event for
			// navigation.
			bool any_key_press		= any_key != any_key_prev;
			any_key_prev			= any_key;

			// Sorting by ascending Priority puts the top menu last; the loop takes the last live
			// one and removes destroyed menus found after it.
			menus.Sort((menuA, menuB)=>menuA.Priority.CompareTo(menuB.Priority));
			InputMTMenu menu = null;
			for(int i=menus.Count-1; i>=0; i--)
			{
				if(!(menu = menus[i]))
					menus.RemoveAt(i);
				else
					break;
			}
			// While no direction is held, the repeat period resets to the initial delay. Example:
			// RepeatDelay 0.4 and RepeatTime 0.1 give a first repeat 0.4 s after the press and
			// then one every 0.1 s.
			if(moveX == 0 & moveY == 0)
				if(menu)
					key_repeat_period = Mathf.Max(
						menu.RepeatDelay,
						Mathf.Max(menu.RepeatTime, min_navigation_delay));

			if(menu)
			{
				// OnActivation runs on the frame a menu becomes the top one, and again whenever it
				// returns to the top.
				if(last_menu != menu)
					menu.OnActivation();

				float time = Time.realtimeSinceStartup;
				if(press_x | press_y)
				{
					// A new press within min_navigation_delay (0.05 s) of the last navigation is
					// dropped.
					if(time > last_navigation_time + min_navigation_delay)
						last_navigation_time = time;
					else
					{
						press_x = false;
						press_y = false;
					}
				}

				if((moveX != 0 | moveY != 0) &
					menu.RepeatTime > 0f & time > last_navigation_time + key_repeat_period)
				{
					last_navigation_time = time;
					key_repeat_period = Mathf.Max(
						menu.RepeatTime,
						min_navigation_delay);

					press_x		= moveX != 0;
					press_y	= moveY != 0;
				}

				// navigate
				if(any_key_press | (press_x | press_y))
				{
					Bounds total_bounds = default(Bounds);
					bool bounds_init	= false;

					// Selectable buttons extend the bounds that enclose all candidates; the others
					// are only checked against their own button names.
					menu.Process((btn)=>
						{
							if(btn.Selectable)
							{
								btn.UpdateBounds(
									ref total_bounds,
									ref bounds_init);
							}
							else
							{
								CheckButton(menu, btn);
							}
						});

					// Selection moves only when a direction was pressed, at least one selectable
					// button has bounds, and nothing is being dragged.
					if(((press_x | press_y) & bounds_init) &&
						!drag_obj)
					{
						GameObject new_selected = MoveSelection(
							menu,
							total_bounds,
							press_x,
							press_y);

						GameObject prev_selected = menu.Selected;

						if(press_x)
						{
							// Navigate messages go to menu.Selected before new_selected is
							// applied.
							TrySendMessage(
								menu.Selected,
								"OnMouseNavigate" +
								(moveX<0 ? "Left" : "Right") +
								"MT");
						}

						if(press_y)
						{
							TrySendMessage(
								menu.Selected,
								"OnMouseNavigate" +
								(moveY<0 ? "Down" : "Up") +
								"MT");
						}

						// The new item is applied only if the navigate handlers left the selection
						// unchanged, so a handler that sets its own target wins.
						if((new_selected && menu.Selected == prev_selected))
							menu.Selected	= new_selected;

						if(menu.Selected && menu.EmulateMouse)
						{
							var btn = menu.Selected.GetComponent<InputMTButton>();
							Bounds bounds = btn ? btn.bounds :
												InputMTButton.CalcBounds(menu.Selected);

							// Mouse emulation moves the pointer to the centre of the selected
							// item, so hover state follows the selection.
							MousePosFromBounds(bounds);

							if(btn && btn.ReactToSelection)
							{
								_mouseButton0.Press();
								// with no pointer held, the press below clicks the selected item
								if(read_only || touch_exists)
								{
									TrySendMessage(menu.Selected, "OnMouseDownMT");
									TrySendMessage(menu.Selected, "OnMouseUpAsButtonMT");
									TrySendMessage(menu.Selected, "OnMouseUpMT");
								}
							}
						}
					}

					if(menu.Selected)
					{
						// The selected button also answers the menu's default button name, which
						// CheckButton ignores unless the button has ReactToDefault.
						var btn = menu.Selected.GetComponent<InputMTButton>();
						if(btn)
							CheckButton(menu, btn, menu.ButtonName);
					}

					
				}
			}

			last_menu = menu;
			// With no active pointer, the hovered object is the menu selection, or the previous
			// hover when there is no menu; with a pointer, the raycast under it wins and is
			// written back as the selection.
			GameObject hit_obj = menu ? menu.Selected : prev_hit_obj;
			if(read_only || touch_exists)
				hit_obj = Raycast(mousePosition);

			if(menu)
				menu.Selected = hit_obj;

			if(prev_hit_obj != hit_obj)
			{
				TrySendMessage(prev_hit_obj,	"OnMouseExitMT");
				TrySendMessage(hit_obj,		"OnMouseEnterMT");

				// The broadcast is made only when the event table has an entry for it.
				if(Messenger.eventTable.ContainsKey("OnHightlightChange"))
					Messenger.Broadcast<GameObject, GameObject>(
						"OnHightlightChange",
						prev_hit_obj, hit_obj);
			}

			if(hit_obj)
			{
				TrySendMessage(hit_obj, "OnMouseOverMT");

				// A press over an object starts a drag on it, and that object receives drag
				// messages until the buttons are released.
				if(_GetMouseButtonDown())
				{
					drag_obj = hit_obj;
					TrySendMessage(drag_obj, "OnMouseDownMT");
				}
			}
			else
				hit_obj = null;

			if(drag_obj)
			{
				// A release over the same object counts as a click, except on a frame where Last
				// mode switched touches, because that release is a handover.
				if(_GetMouseButtonUp() || !_GetMouseButton())
				{
					if(drag_obj == hit_obj & !keep_tracking)
						TrySendMessage(drag_obj, "OnMouseUpAsButtonMT");
					TrySendMessage(drag_obj, "OnMouseUpMT");
					drag_obj = null;
				}
				else
					TrySendMessage(drag_obj, "OnMouseDragMT");
			}
			else
				drag_obj = null;

			prev_hit_obj = hit_obj;
		}

		/// <summary>
		/// Cameras are tried front to back. Within one camera a 3D hit is taken unless
		/// raycastPreference favours the 2D hit, and the first camera with any hit decides.
		/// </summary>
		private static GameObject Raycast(Vector3 screen_pos)
		{
			foreach(var camera in IterCameras(screen_pos))
			{
				var ray	= camera.ScreenPointToRay(screen_pos);

				GameObject hit_obj = null;
				
				var	hit = new RaycastHit();
				if(Physics.Raycast(ray, out hit, float.PositiveInfinity, camera.cullingMask))
					hit_obj = hit.transform.gameObject;


				var hit2 = Physics2D.GetRayIntersection(ray, float.PositiveInfinity, camera.cullingMask);
				if(hit2.transform)
				{
					if(!hit_obj)
						hit_obj = hit2.transform.gameObject;
					else if(raycastPreference == RaycastPreference.Closest)
					{
						if(hit2.distance < hit.distance)
							hit_obj = hit2.transform.gameObject;
					}
					else if(raycastPreference == RaycastPreference.Collider2D)
						hit_obj = hit2.transform.gameObject;
				}

				if(hit_obj)
					return hit_obj;
			}

			return null;
		}

		/// <summary>
		/// Collects active game cameras that render to the screen and whose pixel rectangle
		/// contains pos, then yields them by descending depth. Iteration stops after a camera that
		/// clears to a solid colour or skybox, since it paints over everything rendered beneath it.
		/// </summary>
		private static IEnumerable<Camera> IterCameras(Vector3 pos)
		{
			List<Camera> res_cameras = null;
			foreach(var c in Camera.allCameras)
				if(c.cameraType == CameraType.Game &
					c.isActiveAndEnabled &
					c.targetTexture == null &
					c.pixelRect.Contains(pos))
				{
					if(res_cameras == null)
						res_cameras = new List<Camera>();
					
					res_cameras.Add(c);
				}

			if(res_cameras == null)
				yield break;

			res_cameras.Sort((cam0, cam1)=>-cam0.depth.CompareTo(cam1.depth));
			for(int i=0; i<res_cameras.Count; i++)
			{
				var cam = res_cameras[i];
				yield return cam;

				switch(cam.clearFlags)
				{
					case CameraClearFlags.SolidColor:
					case CameraClearFlags.Skybox:
						yield break;
				}
			}
		}

		private static void TrySendMessage(GameObject obj, string msg)
		{
			if(!obj)
				return;

			obj.SendMessage(msg, SendMessageOptions.DontRequireReceiver);

			var arr = obj.GetComponents<PlayMakerFSM>();
			if(arr.Length < 1)
				return;
				
			// Strips the "OnMouse" prefix and "MT" suffix: "OnMouseDownMT" gives "MouseMT/Down",
			// and "OnMouseNavigateLeftMT" gives "MouseMT/NavigateLeft".
			string playMakerEvent = "MouseMT/"+msg.Substring(7, msg.Length-9);
			for(int i=0; i<arr.Length; i++)
				if(arr[i] != null)
					arr[i].SendEvent(playMakerEvent);
		}

		static List<InputMTMenu> menus = new List<InputMTMenu>();
		private static InputMTMenu last_menu = null;
		private static float key_repeat_period = 0f;
		private static float last_navigation_time = 0f;

		public static void AddMenu(InputMTMenu menu)
		{
			// Refreshing first means the current frame is already processed, so a newly added menu
			// takes part from the next frame; adding the same menu twice has no effect.
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			if(!menus.Contains(menu))
				menus.Add(menu);
		}

		public static void RemoveMenu(InputMTMenu menu)
		{
			menus.Remove(menu);
		}

		// check button by name
		private static void CheckButton(InputMTMenu menu, InputMTButton btn, string btnName = null)
		{
			if(!btn.ReactToDefault)
				btnName = null;

			// an emulated press on the selected item reaches it through the drag logic
			bool direct = !menu.EmulateMouse || btn.gameObject != menu.Selected;
			// Both the passed name (the menu default, or null) and the button's own name are
			// checked; null or empty names never match.
			if (_BtnDown(btnName) || _BtnDown(btn.ButtonName))
			{
				if (direct)
					TrySendMessage(btn.gameObject, "OnMouseDownMT");
				if (menu.EmulateMouse)
				{
					// With emulation, the press goes through button 0 at the button's centre, so
					// the drag logic sees it like a pointer press.
					MousePosFromBounds(btn.bounds);
					_mouseButton0.Press();
				}
			}
			if (_BtnUp(btnName) || _BtnUp(btn.ButtonName))
			{

				if (direct)
				{
					TrySendMessage(btn.gameObject, "OnMouseUpAsButtonMT");
					TrySendMessage(btn.gameObject, "OnMouseUpMT");
				}
				if (menu.EmulateMouse)
				{
					MousePosFromBounds(btn.bounds);
					_mouseButton0.Unpress();
				}
			}
		}


		private static bool _BtnDown(string btnName)
		{
			// Pseudo-names map to edges of the axis sign: Left goes down when moveX turns negative
			// and goes up when it stops being negative.
			if (btnName == "Horizontal:Left")
			{
				return moveX < 0 & moveX_prev >= 0;
			}
			else if(btnName == "Horizontal:Right")
			{
				return moveX > 0 & moveX_prev <= 0;
			}
			else if(btnName == "Vertical:Up")
			{
				return moveY > 0 & moveY_prev <= 0;
			}
			else if (btnName == "Vertical:Down")
			{
				return moveY < 0 & moveY_prev >= 0;
			}
			return !string.IsNullOrEmpty(btnName) && Input.GetButtonDown(btnName);
		}


		private static bool _BtnUp(string btnName)
		{
			if (btnName == "Horizontal:Left")
			{
				return moveX >= 0 & moveX_prev < 0;
			}
			else if (btnName == "Horizontal:Right")
			{
				return moveX <= 0 & moveX_prev > 0;
			}
			else if (btnName == "Vertical:Up")
			{
				return moveY <= 0 & moveY_prev > 0;
			}
			else if (btnName == "Vertical:Down")
			{
				return moveY >= 0 & moveY_prev < 0;
			}

			return !string.IsNullOrEmpty(btnName) && Input.GetButtonUp(btnName);
		}

		/// <summary>
		/// Returns the axis sign with a dead zone: with the default threshold 0.1, 0.05 gives 0 and
		/// -0.7 gives -1.
		/// </summary>
		private static int AxisSign(string axis, bool raw = true, float threshold = AxisSign_Threshold)
		{
			float axis_val	= raw ? Input.GetAxisRaw(axis) : Input.GetAxis(axis);
			return Mathf.Abs(axis_val) < threshold ? 0 : (int)(Mathf.Sign(axis_val));
		}

		const float AxisSign_Threshold = 0.1f;


		private static bool AnyKey
		{
			get
			{
				return Input.anyKey;
			}
		}

		private static void MousePosFromBounds(Bounds bounds)
		{
			_mousePosition = bounds.center;
			_mousePosition.z = 0f;
		}

		private static GameObject MoveSelection(InputMTMenu menu,
												Bounds total_bounds,
												bool pressX,
												bool pressY)
		{
			// 1 in case of initialized menu without selected item:
			if(!menu.Selected && menu.FistItem)
			{
				// With no selection, FirstImplicit makes the first item the starting point and
				// navigation continues from it; otherwise the first press just selects the first
				// item.
				if(menu.FirstImplicit)
					menu.Selected 	= menu.FistItem;
				else
					return menu.FistItem;
			}

			// Without a selected item, the search starts from the centre of all selectable bounds.
			Bounds src_bounds = new Bounds(total_bounds.center, Vector3.zero);
			InputMTButton sel_btn = null;
			if(menu.Selected)
			{
				sel_btn		= menu.Selected.GetComponent<InputMTButton>();
				src_bounds	= (sel_btn ? sel_btn.bounds :
							   InputMTButton.CalcBounds(menu.Selected));
			}

			// 2 search for hard-setted transitions

			if(sel_btn)
			{
				// ANDing with -1 keeps the sign and ANDing with 0 clears it, so only a pressed
				// axis asks for a fixed transition: moveX 1 gives 1 with pressX true and 0 with
				// pressX false.
				GameObject to_obj = sel_btn.GetTransition(
					moveX & (pressX ? -1 : 0),
					moveY & (pressY ? -1 : 0));

				if(to_obj && to_obj.activeInHierarchy)
					return to_obj;
			}

			// 3 search for the best candidate

			Vector3 p0				= src_bounds.center;
			// With looping, each candidate is also tried shifted by one total-bounds width or
			// height either way, so moving past an edge can reach the opposite side.
			int flipX				= menu.LoopX ? 1 : 0;
			int flipY				= menu.LoopY ? 1 : 0;
			Vector2 direction		= new Vector2(moveX, moveY).normalized;
			float best_cost			= float.PositiveInfinity;
			InputMTButton best_btn	= null;
			menu.Process((btn)=>
			{
				if(!btn.Selectable)
					return;

				if(!btn.bounds_initialized)
					return;

				if(menu.Selected == btn.gameObject)
					return;

				if(!btn.CanConnect(menu.Selected, pressX, pressY))
					return;

				if(sel_btn && !sel_btn.CanConnect(btn.gameObject, pressX, pressY))
					return;

				for(int fy=-flipY; fy<=flipY; fy++)
					for(int fx=-flipX; fx<=flipX; fx++)
					{
						Vector3 p	= btn.bounds.center;
						p.x 		+= total_bounds.size.x*fx;
						p.y 		+= total_bounds.size.y*fy;
						Vector2 d	= p - p0;

						// pr is the distance along the direction; candidates behind or level with
						// the start are skipped.
						float pr	= Vector2.Dot(d, direction);
						if(pr <= 0f)
							continue;

						Vector2 u 		= d - direction*pr;
						float angle		= Mathf.Atan2(u.magnitude, pr)*Mathf.Rad2Deg;
						if(angle > menu.AngleLimit)
							continue;

						// Cost adds straight distance and sideways offset, favouring items in
						// line. Example: direction (1,0) and d (3,4) give pr 3, u (0,4), angle
						// about 53° and cost 5+4=9.
						float cost 		= d.magnitude + u.magnitude;
						if(cost < best_cost)
						{
							best_cost 	= cost;
							best_btn	= btn;
						}
					}
			});

			if(!best_btn)
				return null;

			return best_btn.gameObject;
		}


		public static bool _GetMouseButton()
		{
			return _mouseButton0.held | _mouseButton1.held | _mouseButton2.held;
		}

		/// <summary>
		/// Down counts only when no button was held on the previous pass, so adding a second finger
		/// or button does not start a new press.
		/// </summary>
		public static bool _GetMouseButtonDown()
		{
			// ignore multitouches
			if(_prev_count_held_buttons != 0)
				return false;

			return _mouseButton0.down |
					_mouseButton1.down |
					_mouseButton2.down
					;
		}

		/// <summary>
		/// Up counts only once no button is held, so releasing one of several buttons does not end
		/// the press.
		/// </summary>
		public static bool _GetMouseButtonUp()
		{
			// ignore multitouches
			if(CountHeldButtons() != 0)
				return false;

			return _mouseButton0.up |
					_mouseButton1.up |
					_mouseButton2.up
					;
		}

		/// <summary>
		/// Holds one frame of button state: held, down on the frame holding began, and up on the
		/// frame it ended. Read copies Unity's real state, while Press and Unpress emulate the
		/// transitions.
		/// </summary>
		private struct ButtonState
		{
			public bool held, down, up;
			
			public void Read(int button)
			{
				held = Input.GetMouseButton(button);
				down = Input.GetMouseButtonDown(button);
				up   = Input.GetMouseButtonUp(button);
			}
			
			public void Press()
			{
				up	= false;
				down = !held;
				held = true;
			}
			
			public void Unpress() 
			{
				up	= held;
				down 	= false;
				held 	= false;
			}
		}

		private static Vector3 _mousePosition;
		public static Vector3 mousePosition
		{
			get
			{
				// Getters refresh first, so a value read before this component's Update still
				// reflects the current frame.
				MonoBehaviourSingleton<InputMT>.Instance.Update();
				return _mousePosition;
			}
		}

		private static ButtonState _mouseButton0;
		private static ButtonState _mouseButton1;
		private static ButtonState _mouseButton2;

		/// <summary>
		/// These values are reported when no stylus supplies them: full pressure, altitude π/2
		/// radians and azimuth 0.
		/// </summary>
		private static float DEFAULT_touchPressure		= 1f;
		private static float DEFAULT_touchAltitude		= 0.5f*Mathf.PI;
		private static float DEFAULT_touchAzimuth		= 0f;

		private static float _touchPressure = DEFAULT_touchPressure;
		private static float _touchAltitude = DEFAULT_touchAltitude;
		private static float _touchAzimuth = DEFAULT_touchAzimuth;


		public static float touchPressure
		{
			get
			{
				MonoBehaviourSingleton<InputMT>.Instance.Update();
				return _touchPressure;
			}
		}

		public static float touchAltitude
		{
			get
			{
				MonoBehaviourSingleton<InputMT>.Instance.Update();
				return _touchAltitude;
			}
		}

		public static float touchAzimuth
		{
			get
			{
				MonoBehaviourSingleton<InputMT>.Instance.Update();
				return _touchAzimuth;
			}
		}


		// number of combined multitouches being in processing
		private static int _count_held_buttons;
		private static int _prev_count_held_buttons;

		public static bool GetMouseButton(int button)
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			switch(button)
			{
				case 0: return _mouseButton0.held;
				case 1: return _mouseButton1.held;
				case 2: return _mouseButton2.held;
				default: return false;
			}
		}

		public static bool GetMouseButton()
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			return _GetMouseButton();
		}

		public static bool GetMouseButtonDown(int button)
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			switch(button)
			{
				case 0: return _mouseButton0.down;
				case 1: return _mouseButton1.down;
				case 2: return _mouseButton2.down;
				default: return false;
			}
		}


		public static bool GetMouseButtonDown()
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			return _GetMouseButtonDown();
		}

		public static bool GetMouseButtonUp(int button)
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			switch(button)
			{
				case 0: return _mouseButton0.up;
				case 1: return _mouseButton1.up;
				case 2: return _mouseButton2.up;
				default: return false;
			}
		}

		public static bool GetMouseButtonUp()
		{
			MonoBehaviourSingleton<InputMT>.Instance.Update();

			return _GetMouseButtonUp();
		}

		private static int CountHeldButtons()
		{
			int res = 0;
			if(_mouseButton0.held) res++;
			if(_mouseButton1.held) res++;
			if(_mouseButton2.held) res++;
			return res;
		}

		/// <summary>
		/// Both loops call Refresh; the frame guard makes only the first call per frame do any
		/// work, and only the singleton instance refreshes.
		/// </summary>
		private void FixedUpdate()
		{
			if(this == InputMT.Instance)
				Refresh();
		}

		private void Update()
		{
			if(this == InputMT.Instance)
				Refresh();
		}

		/// <summary>
		/// Advances frame_count after rendering, so every Refresh call before the next end of frame
		/// sees the same count.
		/// </summary>
		private IEnumerator EndFrameCoroutine()
		{
			while(true)
			{
				yield return new WaitForEndOfFrame();
				frame_count ++;
			}
		}
	}

}
