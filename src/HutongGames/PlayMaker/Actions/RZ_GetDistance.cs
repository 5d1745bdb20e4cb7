/*
 * Watches the 2D distance between two targets every frame and sends Exit once that distance passes
 * targetDistance, in the direction GreaterLess selects. Both targets are resolved only once, on
 * entry. The action never finishes by itself, so it keeps checking until the sent event leaves the
 * state.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    
    
	public class RZ_GetDistance : FsmStateAction
	{

        
		public FsmOwnerDefault GOfrom;
		
		public FsmOwnerDefault GOto;		
		
		public FsmFloat targetDistance;
		
		public FsmEvent Exit;
        public Distance GreaterLess;
		
		
		GameObject from;
		GameObject to;
		Vector2 fromPos;
		Vector2 toPos;
		float distance;
		

		public override void OnEnter()
		{
			from = Fsm.GetOwnerDefaultTarget(GOfrom);
			to = Fsm.GetOwnerDefaultTarget(GOto);
		}

		public override void OnUpdate()
		{
			// Assigning to a Vector2 drops z, so only x and y count: (0,0,5) to (3,4,0) measures
			// 5.
			fromPos = from.transform.position;
			toPos = to.transform.position;
			
			distance = Vector2.Distance(fromPos, toPos);
			
            switch(GreaterLess)
            {
                case Distance.Greater:
				if (distance >= targetDistance.Value)
				{
					Fsm.Event(Exit);
				}
                    break;
                case Distance.Less:
				if (distance <= targetDistance.Value)
				{
					Fsm.Event(Exit);
				}
                    break;
                
            }
			
		}

	}
}
