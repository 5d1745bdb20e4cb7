// Stand-in for Full Inspector's base classes: a MonoBehaviour, a plain object and a ScriptableObject whose
// members the stand-in engine serializes (fields and dictionaries) when assets load or objects are cloned.
using UnityEngine;

namespace FullInspector {
	public abstract class BaseSerializer { }
	public sealed class FullSerializerSerializer : BaseSerializer { }

	public abstract class BaseBehavior<TSerializer> : MonoBehaviour where TSerializer : BaseSerializer {
		protected virtual void Awake() { }
	}
	public abstract class BaseBehavior : BaseBehavior<FullSerializerSerializer> { }

	public abstract class BaseObject { }

	public abstract class BaseScriptableObject<TSerializer> : ScriptableObject where TSerializer : BaseSerializer { }

	// Editor-side types that src/FullInspector names in its interfaces.
	public sealed class fiGraphMetadata { }
	public sealed class InspectedProperty { }
	public sealed class InspectedMethod { }
	public sealed class tkControlEditor { }
}

namespace FullInspector.Internal {
	public sealed class fiUnityObjectReference { }
}

namespace FullSerializer {
	public sealed class fsData { }
	public struct fsAotVersionInfo { }
}
