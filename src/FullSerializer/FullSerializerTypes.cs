/*
 * Full Serializer's data kinds, member opt-in and opt-out modes, an AOT converter contract, and
 * per-type hooks. The after-serialize and before-deserialize hooks take fsData by ref, so they may
 * replace it.
 */
using System;

namespace FullSerializer {
	public enum fsDataType {
		Array = 0,
		Object = 1,
		Double = 2,
		Int64 = 3,
		Boolean = 4,
		String = 5,
		Null = 6,
	}

	public interface fsIAotConverter {
		Type ModelType { get; }
		fsAotVersionInfo VersionInfo { get; }
	}

	public interface fsISerializationCallbacks {
		void OnBeforeSerialize( Type storageType );
		void OnAfterSerialize( Type storageType, ref fsData data );
		void OnBeforeDeserialize( Type storageType, ref fsData data );
		void OnAfterDeserialize( Type storageType );
	}

	public enum fsMemberSerialization {
		OptIn = 0,
		OptOut = 1,
		Default = 2,
	}
}
