// Stand-in for PlayMaker's action attributes and their enums (HutongGames.PlayMaker): ActionCategory, Tooltip,
// RequiredField, UIHint, HasFloatSlider, ActionSection; MouseButton as the GetMouseButton actions take it.
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory { Input }

	public enum UIHint { Variable, ScriptComponent }

	public enum MouseButton { Left, Right, Middle }

	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) {}
		public ActionCategoryAttribute(ActionCategory category) {}
	}

	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) {}
	}

	public sealed class RequiredFieldAttribute : Attribute
	{
	}

	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) {}
	}

	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue) {}
	}

	public sealed class ActionSectionAttribute : Attribute
	{
		public ActionSectionAttribute(string section) {}
	}
}
