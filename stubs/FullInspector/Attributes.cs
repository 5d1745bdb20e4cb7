// Stand-in for Full Inspector's inspector attributes: they only mark members for the editor, so they take their arguments and do nothing.
using System;

namespace FullInspector {
	[AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
	public class InspectorAttributeBase : Attribute { }
	public sealed class InspectorCategoryAttribute : InspectorAttributeBase { public InspectorCategoryAttribute(string category) { } }
	public sealed class InspectorCommentAttribute : InspectorAttributeBase {
		// The severity is the game's own FullInspector.CommentType (src/FullInspector), so it is taken as an object.
		public InspectorCommentAttribute(string comment) { }
		public InspectorCommentAttribute(object type, string comment) { }
	}
	public sealed class InspectorDisabledAttribute : InspectorAttributeBase { }
	public sealed class InspectorDividerAttribute : InspectorAttributeBase { }
	public sealed class InspectorHeaderAttribute : InspectorAttributeBase { public InspectorHeaderAttribute(string header) { } }
	public sealed class InspectorHideIfAttribute : InspectorAttributeBase { public InspectorHideIfAttribute(string conditionalMemberName) { } }
	public sealed class InspectorShowIfAttribute : InspectorAttributeBase { public InspectorShowIfAttribute(string conditionalMemberName) { } }
	public sealed class InspectorHidePrimaryAttribute : InspectorAttributeBase { }
	public sealed class InspectorIndentAttribute : InspectorAttributeBase { }
	public sealed class InspectorMarginAttribute : InspectorAttributeBase { public InspectorMarginAttribute(int margin) { } }
	public sealed class InspectorNameAttribute : InspectorAttributeBase { public InspectorNameAttribute(string displayName) { } }
	public sealed class InspectorOrderAttribute : InspectorAttributeBase { public InspectorOrderAttribute(double order) { } }
	public sealed class InspectorRangeAttribute : InspectorAttributeBase { public InspectorRangeAttribute(float min, float max) { } }
	public sealed class InspectorTooltipAttribute : InspectorAttributeBase { public InspectorTooltipAttribute(string tooltip) { } }
	public sealed class InspectorButtonAttribute : InspectorAttributeBase { }
	public sealed class ShowInInspectorAttribute : InspectorAttributeBase { }
	public sealed class NotSerializedAttribute : InspectorAttributeBase { }
}
