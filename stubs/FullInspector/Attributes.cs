// Stand-in for Full Inspector's inspector attributes: they only mark members for the editor, so they hold their arguments and do nothing.
using System;

namespace FullInspector {
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class InspectorAttributeBase : Attribute { }
	public sealed class InspectorCategoryAttribute : InspectorAttributeBase { public string Category; public InspectorCategoryAttribute(string category) { Category = category; } }
	public sealed class InspectorCommentAttribute : InspectorAttributeBase {
		// The severity is the game's own FullInspector.CommentType (src/FullInspector), so it is held as an object.
		public object Type; public string Comment;
		public InspectorCommentAttribute(string comment) { Comment = comment; }
		public InspectorCommentAttribute(object type, string comment) { Type = type; Comment = comment; }
	}
	public sealed class InspectorDisabledAttribute : InspectorAttributeBase { }
	public sealed class InspectorDividerAttribute : InspectorAttributeBase { }
	public sealed class InspectorHeaderAttribute : InspectorAttributeBase { public string Header; public InspectorHeaderAttribute(string header) { Header = header; } }
	public sealed class InspectorHideIfAttribute : InspectorAttributeBase { public string ConditionalMemberName; public InspectorHideIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; } }
	public sealed class InspectorShowIfAttribute : InspectorAttributeBase { public string ConditionalMemberName; public InspectorShowIfAttribute(string conditionalMemberName) { ConditionalMemberName = conditionalMemberName; } }
	public sealed class InspectorHidePrimaryAttribute : InspectorAttributeBase { }
	public sealed class InspectorIndentAttribute : InspectorAttributeBase { }
	public sealed class InspectorMarginAttribute : InspectorAttributeBase { public int Margin; public InspectorMarginAttribute(int margin) { Margin = margin; } }
	public sealed class InspectorNameAttribute : InspectorAttributeBase { public string DisplayName; public InspectorNameAttribute(string displayName) { DisplayName = displayName; } }
	public sealed class InspectorOrderAttribute : InspectorAttributeBase { public double Order; public InspectorOrderAttribute(double order) { Order = order; } }
	public sealed class InspectorRangeAttribute : InspectorAttributeBase { public float Min, Max; public InspectorRangeAttribute(float min, float max) { Min = min; Max = max; } }
	public sealed class InspectorTooltipAttribute : InspectorAttributeBase { public string Tooltip; public InspectorTooltipAttribute(string tooltip) { Tooltip = tooltip; } }
	public sealed class InspectorButtonAttribute : InspectorAttributeBase { }
	public sealed class ShowInInspectorAttribute : InspectorAttributeBase { }
	public sealed class NotSerializedAttribute : InspectorAttributeBase { }
}
