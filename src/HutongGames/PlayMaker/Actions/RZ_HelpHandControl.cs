/*
 * Drives a helper hand through a per-frame sequence held in the Action string. The steps are: a
 * wait, an optional wait for OriginalGO's animation, an optional clone of OriginalGO parented
 * under the hand, and a fade-in with scale and rotation toward scaleTo and rotateTo. Then EffectGO
 * plays, the hand moves to moveTo, and it fades back to its start transform, after which the
 * action finishes and sends finishEvent. onlyTap skips the clone and the move. Several steps
 * branch on the active scene's name, and recursive applies the fades to every renderer under the
 * hand.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Syrador")]
	public class RZ_HelpHandControl : FsmStateAction
	{
        [ActionSection("Game Objects")]
		[RequiredField]
		public FsmOwnerDefault handControl;
		public FsmGameObject OriginalGO;
		[RequiredField]
		public FsmGameObject EffectGO;
		private GameObject CloneGO;
        
		[ActionSection("Transform")]
		public FsmVector3 moveTo;
		public FsmVector3 rotateTo;
		public FsmVector3 scaleTo;
		
        [ActionSection("Appearance Settings")]
		[RequiredField]
		public FsmFloat appearanceTime;
		[RequiredField]
		public FsmBool recursive;

		/// <summary>
		/// Time accumulated in the current timed step; each step that starts its own timing resets
		/// it to 0.
		/// </summary>
		private float elapsed;
		private float alpha;
		/// <summary>
		/// Wait time for the current entry. With nonzero startWait and loopWait, this is startWait
		/// on the first entry and loopWait afterwards.
		/// </summary>
		private float currentWait;
		/// <summary>
		/// Divisor for the fade duration. It starts at 1 each entry and grows by one for each
		/// renderer counted while updateCount is 1.
		/// </summary>
		private int childCount;
		/// <summary>
		/// StartParams sets this to 1, so StartAppearanceScaleRotation calls in that same frame
		/// count renderers instead of animating.
		/// </summary>
		private int updateCount;
		private Vector3 startScale;
		private Vector3 startRotation;
		/// <summary>
		/// World scale of the clone right after it is sized; the fades use it to offset the hand's
		/// scale.
		/// </summary>
		private Vector3 cloneStartScale;
		private Vector3 cloneScale;
        
		[ActionSection("Move Settings")]
		public FsmFloat moveSpeed;
		public FsmBool onlyTap;

		private Vector3 startPosition;
		/// <summary>
		/// Unit vector from the hand's start position toward moveTo.
		/// </summary>
		private Vector3 direction;
		
		GameObject GO;	
		
		string Action;
		string thisSceneName;
		
		/// <summary>
		/// Ensures the "again" broadcast in Move happens only once per entry.
		/// </summary>
		bool SortingEvent;
		
		[RequiredField]
		[ActionSection("Other Settings")]
		public FsmBool isAnimationPlayingTest;
		public FsmFloat startWait; 
		public FsmFloat loopWait;

		[UIHint(UIHint.ScriptComponent)]
		[Tooltip("The name of the Components to destroy.")]
		public FsmString [] destroyComponents;
		public FsmEvent finishEvent;
		

		public override void OnEnter()
		{
			childCount = 1;
			
			// On the first entry currentWait matches neither value, so startWait is used; after
			// that it becomes or stays loopWait. Example: startWait 2 and loopWait 5 give waits of
			// 2, 5, 5.
			if((currentWait != startWait.Value) && (currentWait != loopWait.Value))
				currentWait = startWait.Value;
			else if(currentWait == startWait.Value)
				currentWait = loopWait.Value;
			
			SortingEvent = true;
			
			Action = "Wait";
			GO = Fsm.GetOwnerDefaultTarget(handControl);
			
            elapsed = 0;
			alpha = 0;
			
			
			thisSceneName = SceneManager.GetActiveScene().name;
			
			// In MainScene the hand is placed and its start transform and direction are recorded
			// here. Other scenes do this later, in the isAnimationPlaying step.
			if(thisSceneName == "MainScene")
			{
				// With a nonzero appearanceTime, the hand starts over OriginalGO in x and y, at
				// moveTo's depth.
				if(appearanceTime.Value != 0f)
					GO.transform.position = new Vector3(OriginalGO.Value.transform.position.x, OriginalGO.Value.transform.position.y, moveTo.Value.z);
				
				startScale = GO.transform.localScale;
				startRotation = GO.transform.localEulerAngles;
				
				startPosition = GO.transform.position;
				
				direction = (moveTo.Value - GO.transform.position) / (moveTo.Value - GO.transform.position).magnitude;
			}
		}
				
		public override void OnUpdate()
		{
			// Once OriginalGO is destroyed, the action ends early unless appearanceTime is 0.
			if(OriginalGO.Value == null && (appearanceTime.Value != 0f))
			{
				CustomFinish();
				return;
			}
			
			updateCount++;
			// Only StartParams and the two fade steps walk the hierarchy. The other steps act on
			// the hand alone, so their timers and moves advance once per frame.
			if(recursive.Value && (Action != "Move") && (Action != "WaitEffect") && (Action != "Wait") && (Action != "isAnimationPlaying"))
			{
				RecursiveSetAlphaScaleRotation(GO);
			}
			else
			{
				SetAlphaScaleRotation(GO);	
			}		
		}
		
		/// <summary>
		/// Ends the action, then sends finishEvent when one is set.
		/// </summary>
		public void CustomFinish()
		{
			Finish();
			if(finishEvent != null)
				Fsm.Event(finishEvent);
		}
		
		/// <summary>
		/// Visits depth-first: the object itself, then each child in order.
		/// </summary>
		public void RecursiveSetAlphaScaleRotation(GameObject go)
		{
			SetAlphaScaleRotation(go);
			for(int j = 0; j < go.transform.childCount; j++)
			{
				RecursiveSetAlphaScaleRotation(go.transform.GetChild(j).gameObject);
			}
		}
		
		
        /// <summary>
        /// Runs one step of the sequence for a single object. Shared state such as elapsed and
        /// alpha changes on each call, so in recursive mode it advances once per visited object per
        /// frame.
        /// </summary>
        void SetAlphaScaleRotation(GameObject go)
		{
			Renderer tempRend;
			switch(Action)
			{
				case "Wait":
				// A loopWait of 0 skips waiting entirely, even on the first entry when startWait
				// is set.
				if(loopWait.Value != 0f)
				{
					elapsed += Time.deltaTime;
					
					if(elapsed >= currentWait)
					{
						Action = "isAnimationPlaying";
						elapsed = 0;
					}
				}
				else
				{
					Action = "isAnimationPlaying";
				}
				break;
				
				case "isAnimationPlaying":
				
				
				if(thisSceneName != "MainScene")
				{
					if(appearanceTime.Value != 0f)
						GO.transform.position = new Vector3(OriginalGO.Value.transform.position.x, OriginalGO.Value.transform.position.y, moveTo.Value.z);
					
					startScale = GO.transform.localScale;
					startRotation = GO.transform.localEulerAngles;
					
					startPosition = GO.transform.position;
				
					direction = (moveTo.Value - GO.transform.position) / (moveTo.Value - GO.transform.position).magnitude;
				}
				
				// With isAnimationPlayingTest set, this step repeats each frame until OriginalGO
				// reports no animation playing.
				if(isAnimationPlayingTest.Value)
				{
					if(!OriginalGO.Value.IsAnimationPlaying())
					{
						Action = onlyTap.Value ? "StartAppearanceScaleRotation": "StartParams";
					}
				}
				else
				{
					Action = onlyTap.Value ? "StartAppearanceScaleRotation": "StartParams";
				}
				break;

				
				case "StartParams":
				// Cloning happens only with a positive appearanceTime and without onlyTap.
				if(appearanceTime.Value > 0 && !onlyTap.Value)
				{
					// The create action is used as a plain object: its OnEnter is called directly,
					// and the clone is read back from storeObject.
					RZ_CreateObject createObject = new RZ_CreateObject();					
					createObject.DontUseFinish = true;
					createObject.storeObject = CloneGO;					
					createObject.newObjectCount = 1;
					
					createObject.parentObject = null;
					createObject.position = null;
					createObject.LocalPosition = false;
					createObject.resetLocalPosition = false;
					createObject.resetLocalRotation = false;
					createObject.tag = "Untagged";
					createObject.useUnloadAssets = false;
					createObject.getSourceObjectName = true;
					createObject.getSourceObjectRotation = true;
					
					createObject.gameObject = OriginalGO.Value;
					
					createObject.OnEnter();					
					
					CloneGO = createObject.storeObject.Value;
					CloneGO.transform.parent = GO.transform;
					// The clone sits 20 units along the hand's local z, except in PryatkiScene.
					if(thisSceneName != "PryatkiScene") CloneGO.transform.localPosition = new Vector3(0,0,20);

					// Strips the components named in destroyComponents from the clone and its
					// children.
					DestroyComponents destroyComponent = new DestroyComponents();
					destroyComponent.component = destroyComponents;
					destroyComponent.RecursiveDoDestroyComponent(CloneGO);
					
					// Dividing by the hand's local scale makes the clone's world scale match the
					// original's when the hand has no scaled parent. Example: an original lossy
					// scale of 2 under a hand of 0.5 gives a local scale of 4.
					CloneGO.transform.localScale = new Vector3(OriginalGO.Value.transform.lossyScale.x / GO.transform.localScale.x, OriginalGO.Value.transform.lossyScale.y / GO.transform.localScale.y, OriginalGO.Value.transform.lossyScale.z / GO.transform.localScale.z);
					cloneStartScale = CloneGO.transform.lossyScale;
					
					if(thisSceneName == "MainScene" || thisSceneName == "Pomyvka" || thisSceneName == "PomyvkaKontur")
					{
						// In these scenes, the clone's second child is removed.
						UnityEngine.Object.Destroy(CloneGO.transform.GetChild(1).gameObject);
					}
					
					if(thisSceneName == "PryatkiScene")
					{
						CloneGO.SetGlobalScale(Mathf.Sign(CloneGO.transform.lossyScale.x) * 0.45f, 0.45f, 1);
						
						if(CloneGO != null)
						{
							Transform trans;
							
							// In PryatkiScene the hand moves to the clone's first child, and its
							// start position and direction are recomputed from there. That child
							// is then centred on the clone.
							if((trans = CloneGO.transform.GetChild(0)) != null)
							{							
								GO.transform.position = new Vector3(trans.transform.position.x, trans.transform.position.y, moveTo.Value.z);
								startPosition = GO.transform.position;
								direction = (moveTo.Value - GO.transform.position) / (moveTo.Value - GO.transform.position).magnitude;
								
								trans.localPosition = Vector3.zero;
							}
						}
					}
				}
				
				Action = "StartAppearanceScaleRotation";
				// Marks the counting frame for the next step.
				updateCount = 1;				
				break;
				
				case "StartAppearanceScaleRotation":
				tempRend = go.GetComponent<MeshRenderer>();
				if(tempRend != null)
				{
					Color tColor = tempRend.material.color;
					
					// In the counting frame, each visited renderer adds one to childCount instead
					// of animating. In recursive mode elapsed then grows once per renderer per
					// frame, and dividing by childCount offsets that. Example: a hand with two
					// child renderers gives childCount 3 and three deltaTime additions per frame,
					// so alpha still reaches 1 after about appearanceTime seconds.
					if(updateCount == 1)
					{
						childCount += 1;
					}
					else
					{
						elapsed += Time.deltaTime;
						// alpha runs from 0 to 1; the same fraction moves the hand's scale and
						// rotation from their start values toward scaleTo and rotateTo.
						alpha = elapsed / (appearanceTime.Value * childCount);
						
						// With appearanceTime 0 the fraction is not finite, so nothing is applied
						// here and the step ends below.
						if(appearanceTime.Value != 0)
						{
							
							tColor = go.GetComponent<Renderer>().material.color;
							tColor.a = alpha;
							tempRend.material.color = tColor;
							
							GO.transform.localScale = startScale + (elapsed / (appearanceTime.Value * childCount)) * (scaleTo.Value - startScale);
							GO.transform.localEulerAngles = startRotation + (elapsed / (appearanceTime.Value * childCount)) * (rotateTo.Value - startRotation);
						}
						
						if(CloneGO)
						{
							if(thisSceneName == "shopScene" || thisSceneName == "motherDayScene")
							{
								CloneGO.transform.eulerAngles = OriginalGO.Value.transform.eulerAngles;
							}
							else
							{
								CloneGO.transform.eulerAngles = Vector3.zero;
							}
							
							// Dividing the clone's start scale by the hand's current scale keeps
							// the clone's x and y size steady while the hand scales; z is not
							// offset in this step.
							cloneScale.x = cloneStartScale.x / GO.transform.localScale.x;
							cloneScale.y = cloneStartScale.y / GO.transform.localScale.y;
							cloneScale.z = cloneStartScale.z;
							CloneGO.transform.localScale = cloneScale;
						}
										
						
							
						// Snaps to the exact end values so any overshoot from the last frame does
						// not remain.
						if(alpha >= 1 || appearanceTime.Value == 0)
						{
							Action = "WaitEffect";
							elapsed = 0;
							tempRend.material.color = new Color(tempRend.material.color.r, tempRend.material.color.g, tempRend.material.color.b, 1f);
							GO.transform.localScale = scaleTo.Value;
							GO.transform.localEulerAngles = rotateTo.Value;
							
							// A zero appearanceTime hides the hand and turns the effect off. It
							// also destroys every child of the hand other than "HAND" and
							// "PS_Wave", and ends the action without moving.
							if(appearanceTime.Value == 0)
							{
								Action = "";
								tempRend.material.color = new Color(tempRend.material.color.r, tempRend.material.color.g, tempRend.material.color.b, 0f);
								if(EffectGO.Value) EffectGO.Value.SetActive(false);
								for(int i = 0; i < GO.transform.childCount; i++)
								{
									if(GO.transform.GetChild(i).name != "HAND" && GO.transform.GetChild(i).name != "PS_Wave")
									{
										UnityEngine.Object.Destroy(GO.transform.GetChild(i).gameObject);
									}
								}
								CustomFinish();
							}
						}
					}
				}
				break;
				
				case "WaitEffect":
				if(EffectGO.Value)
				{
					Transform trans;
					if(thisSceneName == "PryatkiScene" && (CloneGO != null))
					{
						if((trans = CloneGO.transform.GetChild(0)) != null)
						{
							CloneGO.transform.localPosition = new Vector3(0,0,20);
							trans.localEulerAngles = Vector3.zero;
						}
					}
					
					// The effect is activated each frame while waiting. The step advances once the
					// particle system, not counting its children, is no longer alive.
					if(appearanceTime.Value != 0)
					EffectGO.Value.SetActive(true);
					
					if(!EffectGO.Value.GetComponent<ParticleSystem>().IsAlive(false))
					{
						EffectGO.Value.SetActive(false);
						
						// MainScene recomputes direction here because the hand's position may have
						// changed since OnEnter.
						if(thisSceneName == "MainScene")
						{
							direction = (moveTo.Value - GO.transform.position) / (moveTo.Value - GO.transform.position).magnitude;
						}
						Action = "Move";
						// onlyTap skips the move and goes straight to the fade-out.
						if(onlyTap.Value)
						{
							Action = "FinishAppearanceScaleRotation";
						}	
					}
				}
				else
				{
					Action = "Move";
				}
				break;
				
				case "Move":
				// In MainScene, "again" is broadcast to all FSMs once per entry.
				if(thisSceneName == "MainScene" && SortingEvent == true)
				{
					Fsm.BroadcastEvent("again");
					SortingEvent = false;
				}
				
				if(CloneGO && thisSceneName == "motherDayScene")
				{
					CloneGO.transform.eulerAngles = OriginalGO.Value.transform.eulerAngles;
				}
				else if(CloneGO)
				{
					CloneGO.transform.eulerAngles = Vector3.zero;
				}
				GO.transform.position += direction * moveSpeed.Value * Time.deltaTime;
					
				// Stops when the remaining distance is no more than one frame's step, then snaps
				// to moveTo. Example: at moveSpeed 5 and deltaTime 0.02, that happens within 0.1
				// units.
				if(Time.deltaTime * moveSpeed.Value >= Vector3.Distance(GO.transform.position, moveTo.Value))
				{
					Action = "FinishAppearanceScaleRotation";
					GO.transform.position = moveTo.Value;
				}
				break;
				
				case "FinishAppearanceScaleRotation":
				Renderer t = go.GetComponent<MeshRenderer>();
				
				if(t != null)
				{
					Color tColor = t.material.color;
			
					elapsed += Time.deltaTime;
					// Reverses the fade-in. elapsed was reset to 0 when WaitEffect began, so alpha
					// falls from 1 to 0 while scale and rotation return to their start values.
					alpha = 1 - elapsed/(appearanceTime.Value * childCount);
					
					tColor = go.GetComponent<Renderer>().material.color;
					tColor.a = alpha;
					t.material.color = tColor;
					
					GO.transform.localScale = scaleTo.Value + (elapsed / (appearanceTime.Value * childCount)) * (startScale - scaleTo.Value);
					GO.transform.localEulerAngles = rotateTo.Value + (elapsed / (appearanceTime.Value * childCount)) * (startRotation - rotateTo.Value);
					
					if(CloneGO)
					{
						if(thisSceneName == "motherDayScene")
						{
							CloneGO.transform.eulerAngles = OriginalGO.Value.transform.eulerAngles;
						}
						else
						{
							CloneGO.transform.eulerAngles = Vector3.zero;
						}
						
						cloneScale.x = cloneStartScale.x / GO.transform.localScale.x;
						cloneScale.y = cloneStartScale.y / GO.transform.localScale.y;
						// Unlike the fade-in, z is offset here as well.
						cloneScale.z = cloneStartScale.z / GO.transform.localScale.z;
	
						CloneGO.transform.localScale = cloneScale;
					}
					
					if(alpha <= 0)
					{
						t.material.color = new Color(t.material.color.r, t.material.color.g, t.material.color.b, 0f);
						GO.transform.localScale = startScale;
						GO.transform.localEulerAngles = startRotation;
						
						if(CloneGO)
						{
							// The clone is unparented before destroying so it leaves the hand's
							// children at once.
							CloneGO.transform.parent = null;
							UnityEngine.Object.Destroy(CloneGO);
						}
						
						// Sets alpha 0 across the hand's whole hierarchy through RM_SetAlpha, used
						// directly as a plain object.
						RM_SetAlpha rmSetAlpha = new RM_SetAlpha();
						rmSetAlpha.alpha = 0;
						rmSetAlpha.RecursiveSetAlpha(GO.transform);
						
						CustomFinish();
					}					
				}
				break;
			}
		}
	}
}
