/*
 * Writes an upper- or lower-case copy of a string variable into another, chosen by the register
 * field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
    public class RZ_StringRegister : FsmStateAction
    {
        [RequiredField]
        public FsmString startString;
        [RequiredField]
        public FsmString resultString;
        public global::Register register;

		public override void OnEnter()
		{
			// Null or empty input leaves the result untouched, as does any register value other
			// than the two handled.
			if (!string.IsNullOrEmpty(startString.Value))
			{
				switch (register)
				{
					case global::Register.Uppercase:
						resultString.Value = startString.Value.ToUpper();
						break;
					case global::Register.Lowercase:
						resultString.Value = startString.Value.ToLower();
						break;
				}
			}

			Finish();
		}
	}
}
