/*
 * Declares Full Inspector's shared enums and interfaces: comment severities, serialization hooks,
 * object-reference storage, serialized-state holders, metadata and serializer descriptions,
 * inspector controls, a cullable dictionary, and layout and reorderable-list options.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullInspector {
	public enum CommentType {
		None = 0,
		Info = 1,
		Warning = 2,
		Error = 3,
	}

	public interface IGraphMetadataItemPersistent {
		bool ShouldSerialize();
	}

	public interface IInspectedMemberFilter {
		bool IsInterested( InspectedProperty property );
		bool IsInterested( InspectedMethod method );
	}

	public interface IInspectorAttributeOrder {
		double Order { get; }
	}

	/// <summary>
	/// Four hooks, one before and one after each of serialization and deserialization.
	/// </summary>
	public interface ISerializationCallbacks {
		void OnBeforeSerialize();
		void OnAfterSerialize();
		void OnBeforeDeserialize();
		void OnAfterDeserialize();
	}

	/// <summary>
	/// StoreObjectReference turns a Unity object into an int id, and RetrieveObjectReference maps
	/// such an id back to the object, so serialized data can hold plain ints.
	/// </summary>
	public interface ISerializationOperator {
		UnityEngine.Object RetrieveObjectReference( int storageId );
		int StoreObjectReference( UnityEngine.Object obj );
	}

	/// <summary>
	/// Exposes saved state as string key and value lists plus a list of Unity object references,
	/// together with SaveState, RestoreState and an IsRestored flag.
	/// </summary>
	public interface ISerializedObject {
		void RestoreState();
		void SaveState();
		bool IsRestored { get; set; }
		string SharedStateGuid { get; }
		List<UnityEngine.Object> SerializedObjectReferences { get; set; }
		List<string> SerializedStateKeys { get; set; }
		List<string> SerializedStateValues { get; set; }
	}

	/// <summary>
	/// None is 1, not 0, so it is a real bit. Testing for None needs that bit set, and a zero mask
	/// matches no member.
	/// </summary>
	[ Flags ]
	public enum VerifyPrefabTypeFlags {
		None = 1,
		Prefab = 2,
		ModelPrefab = 4,
		PrefabInstance = 8,
		ModelPrefabInstance = 16,
		MissingPrefabInstance = 32,
		DisconnectedPrefabInstance = 64,
		DisconnectedModelPrefabInstance = 128,
	}

	public struct fiGraphMetadataChild {
		public fiGraphMetadata Metadata;
	}

	public interface fiICollectionAttributeProvider {
		IEnumerable<object> GetAttributes();
	}

	public interface fiIPersistentMetadataProvider {
		void RestoreData( FullInspector.Internal.fiUnityObjectReference target );
		void Reset( FullInspector.Internal.fiUnityObjectReference target );
		Type MetadataType { get; }
	}

	public interface fiISerializerMetadata {
		Guid SerializerGuid { get; }
		Type SerializerType { get; }
		Type[] SerializationOptInAnnotationTypes { get; }
		Type[] SerializationOptOutAnnotationTypes { get; }
	}

	public enum fiLogicalOperator {
		AND = 0,
		OR = 1,
	}

	public interface fiSettingsProcessor {
		void Process();
	}

	public interface tkContextLabelRequest {
		GUIContent Label { get; set; }
	}

	public interface tkCustomEditor {
		tkControlEditor GetEditor();
	}

	/// <summary>
	/// InitializeId receives the id counter by reference, so any ids a control takes advance the
	/// counter for the next control.
	/// </summary>
	public interface tkIControl {
		object Edit( Rect rect, object obj, object context, fiGraphMetadata metadata );
		float GetHeight( object obj, object context, fiGraphMetadata metadata );
		void InitializeId( ref int nextId );
		Type ContextType { get; }
	}
}

namespace FullInspector.Internal {
	public interface ICullableDictionary<TKey, TValue> {
		TValue this[ TKey key ] { get; set; }
		bool TryGetValue( TKey key, out TValue value );
		void BeginCullZone();
		void EndCullZone();
		IEnumerable<KeyValuePair<TKey, TValue>> Items { get; }
		bool IsEmpty { get; }
	}

	public interface fiIGraphMetadataStorage {
		void RestoreData( fiUnityObjectReference target );
	}

	public interface fiILoadedSerializers {
		Type DefaultSerializerProvider { get; }
		Type[] AllLoadedSerializerProviders { get; }
	}

	public interface fiIValueProxyAPI {
		object Value { get; set; }
		void SaveState();
		void LoadState();
	}
}

namespace FullInspector.LayoutToolkit {
	public enum fiExpandMode {
		Expand = 0,
		Fixed = 1,
	}
}

namespace FullInspector.Rotorz.ReorderableList {
	/// <summary>
	/// Each option is one bit and options combine with bitwise OR; for example, HideAddButton |
	/// HideRemoveButtons is 6.
	/// </summary>
	[ Flags ]
	public enum ReorderableListFlags {
		DisableReordering = 1,
		HideAddButton = 2,
		HideRemoveButtons = 4,
		DisableContextMenu = 8,
		DisableDuplicateCommand = 16,
		DisableAutoFocus = 32,
		ShowIndices = 64,
		DisableClipping = 128,
	}
}
